/*
 * Starts the desktop uploader. It parses the command line, wires service events, initializes the
 * file browser, template library, document library and credentials, then runs either the automatic
 * mode or the main window. It also holds upload-wide state: UploadState counts progress events for
 * the summary message, and ErrorState collects service errors for the file being uploaded. Service
 * errors flow through Service_Error into CurrentErrorState unless SuspendErrorLogging is set, and
 * a nonzero ErrorCount there turns a successful upload into a warning. Login reads Credentials and
 * reports failures from the last service error.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;

using Norvolix.Support;
using Norvolix.Net;

namespace Desktop {
    static class Program {
        #region Constants
        private const string c_templateStorageFile = "TemplateLib.xml";
        private const string c_apiKey = "YOUR_API_KEY";
        private const string c_secretKey = "YOUR_SECRET_KEY";
        #endregion
        #region Properties
        /// <summary>
        /// Registry path under the current user that TemplateLibrary and Credentials use; assigned
        /// in the static constructor.
        /// </summary>
        public static string RegistryRootPath;
        public static string AppDataPath { get; private set; }
        public static string AppPath { get; private set; }
        public static Options ApplicationOptions { get; private set; }
        #endregion
        #region Main and Init
        /// <summary>
        /// Runs before any Program member is used, so the registry key, the crypto registration and
        /// AppDataPath exist before Main calls Init.
        /// </summary>
        static Program() {
            RegistryRootPath = @"Software\norvolix Inc\BrisaNo";
            // the key must exist before TemplateLibrary and Credentials open it
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegistryRootPath).Close();
            // EncryptedXml must know the AES-256 URL, so that saved credentials decrypt on Mono
            System.Security.Cryptography.CryptoConfig.AddAlgorithm(typeof(System.Security.Cryptography.RijndaelManaged), System.Security.Cryptography.Xml.EncryptedXml.XmlEncAES256Url);

            string userAppData = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            Assembly exe = Assembly.GetExecutingAssembly();
            AppPath = exe.Location;

            Attribute[] attribs;

            // Expects the assembly to carry company and product attributes; indexing the first
            // element throws if either is missing.
            attribs = Attribute.GetCustomAttributes(exe, typeof(AssemblyCompanyAttribute));
            string companyAttr = ((AssemblyCompanyAttribute)attribs[0]).Company;
            attribs = Attribute.GetCustomAttributes(exe, typeof(AssemblyProductAttribute));
            string appNameAttr = ((AssemblyProductAttribute)attribs[0]).Product;

            // Joins the user's application-data folder, company and product with backslashes,
            // giving <appdata>\<company>\<product>; the template file is stored in this folder.
            AppDataPath = string.Format(@"{0}\{1}\{2}", userAppData, companyAttr, appNameAttr);

            // suspendErrorLogging property is used in the Upload method of DesktopDocumentServer class
            // during the times under which the requirement is to suspend operation recording
            SuspendErrorLogging = false;
        }
        [STAThread]
        static void Main(string[] args) {
            try {
                // Invalid arguments surface as ArgumentException from Options and end the program
                // before any window or service setup.
                ApplicationOptions = new Options(true);
                ApplicationOptions.Process(args);
            }
            catch (ArgumentException ) {
                MessageBox.Show("BrisaNo launched with invalid parameters");
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Initialize the application
            Init("http://unknown", Desktop.Properties.Settings.Default.AllowedTypes);

            // The Auto option routes to AutoMode, which runs its own message loop; otherwise the
            // file parameters are queued once the main window loads.
            if ((bool)ApplicationOptions["Auto"]) {
                AutoMode.Run();
                return;
            }

            // Run the app with standard window
            BrisaNo mainWindow = new BrisaNo();
            mainWindow.Load += new EventHandler(mainWindow_Load);
            Application.Run(mainWindow);
        }

        /// <summary>
        /// Service events are hooked before anything else, and TemplateLibrary's registry key and
        /// backing store path are assigned before its Initialize runs. Failures to read saved
        /// templates or credentials do not stop startup; they become one message passed to
        /// OnDelay.InAMoment.
        /// </summary>
        private static void Init(string endPoint, string allowedTypes) {
            string errMessage = null;

            Service.Error += new EventHandler<NorvolixEventArgs>(Service_Error);
            Service.BeforePost += new EventHandler<ServicePostEventArgs>(Service_BeforePost);

            Configuration.SetAllowedTypes(Desktop.Properties.Settings.Default.AllowedTypes);

            // DefaultInitFileSystem also registers DesktopDocumentServer as the document server
            // factory, since the argument is evaluated before the browser's Init runs.
            FileBrowserController.Init(DefaultInitFileSystem(), AppDataPath);
            CurrentUpload = new UploadState();
            // UploadState receives every upload progress event from the shared controller; it is
            // created once here and reused across uploads.
            FileBrowserController.Instance.UploadProgress +=
                new EventHandler<UploadProgressEventArgs>(CurrentUpload.Instance_UploadProgress);

            SetupServiceCreds();

            TemplateLibrary.RegistryKeyPath = RegistryRootPath;
            TemplateLibrary.TemplateBackingStorePath =
                string.Format(@"{0}\{1}", AppDataPath, c_templateStorageFile);
            bool success = TemplateLibrary.Instance.Initialize();

            if (!success) {
                errMessage = "Saved Templates are not readable and have been lost.";
            }

            // A second call, this time with the allowedTypes argument; Main passes the same
            // settings value.
            Configuration.SetAllowedTypes(allowedTypes);
            Configuration.EndpointURI = endPoint;

            DocumentLibrary.Initialize();
            bool credsSuccess = Credentials.Initialize(AppDataPath, RegistryRootPath);

            // When both stores are unreadable the message names both; with readable templates but
            // unreadable credentials, only the credentials message is used.
            if (!credsSuccess) {
                if (!success) {
                    errMessage = "Saved Templates and credentials are not readable and have been lost.";
                }
                else {
                    errMessage = "Saved credentials are not readable and have been lost.";
                }
            }
            if (!string.IsNullOrEmpty(errMessage)) {
                OnDelay.InAMoment(delegate() {
                    MessageBox.Show(
                        string.Format("Unexpected error when starting Uploader. {0}", errMessage),
                        Properties.Resources.DialogTitle);
                });
            }
        }

        /// <summary>
        /// Queues each command-line path when the main window loads; AddToUpload's result is
        /// ignored here, unlike in AutoMode.
        /// </summary>
        static void mainWindow_Load(object sender, EventArgs e) {
            // When the app is launched, the command line parameters are checked
            if (ApplicationOptions.Parameters.Count > 0) {
                foreach (string path in ApplicationOptions.Parameters) {
                    FileBrowserController.Instance.AddToUpload(path);
                }
            }
        }

        /// <summary>
        /// Sets the API key, the secret as UTF-8 bytes, an empty publisher id, enforced signing and
        /// the service URL from settings.
        /// </summary>
        static internal void SetupServiceCreds() {
            Service.APIKey = c_apiKey;
            Service.SecretKeyBytes = UTF8Encoding.UTF8.GetBytes(c_secretKey);
            Service.PublisherID = string.Empty;
            Service.EnforceSigning = true;
            Service.ServiceUrl = Properties.Settings.Default.ServiceUrl;
        }

        static internal IShellItem DefaultInitFileSystem() {
            DocumentServerFactory.SetFactory(DesktopDocumentServer.Factory);
            return ShellItem.DesktopItem();
        }
        /// <summary>
        /// Returns false without a login call when no user is stored, logging out in that case and
        /// on failure. With showError, the failure text is the exception message of the last
        /// service error if one was recorded, else a generic hint, passed to OnDelay.InAMoment.
        /// </summary>
        static internal bool Login(bool showError) {
            using (new ChangeCursor(Cursors.WaitCursor)) {
                bool success = false;
                if (string.IsNullOrEmpty(Credentials.Instance.CurrentUser)) {
                    Norvolix.Net.User.Logout();
                }
                else {
                    success = Norvolix.Net.User.Login(Credentials.Instance.CurrentUser, Credentials.Instance.CurrentPassword);
                    if (!success) {
                        Norvolix.Net.User.Logout();
                        if (showError) {
                            string msg = "please verify username and password";
                            if (LastError != null && LastError.Exception != null) {
                                msg = LastError.Exception.Message;
                            }
                            OnDelay.InAMoment(delegate() {
                                MessageBox.Show(
                                    string.Format("Login failed: {0}", msg),
                                    Properties.Resources.DialogTitle);
                            });
                        }
                    }
                }
                return success;
            }
        }
        #endregion
        #region Response and Error Handling
        /// <summary>
        /// Holds the most recent service error; Service_BeforePost clears it, so it refers only to
        /// the latest post.
        /// </summary>
        public static NorvolixEventArgs LastError { get; private set; }
        static void Service_Error(object sender, NorvolixEventArgs e) {
            LastError = e;
            // Errors still set LastError while logging is suspended, but they are neither logged
            // nor counted in ErrorCount.
            if (CurrentErrorState != null && !SuspendErrorLogging) {
                CurrentErrorState.LogIt(e);
            }
        }
        static void Service_BeforePost(object sender, ServicePostEventArgs e) {
            LastError = null;
        }

        /// <summary>
        /// Builds the end-of-upload summary, counting preflight failures as failures. For example,
        /// 3 uploaded and 2 failed gives "3 files successfully uploaded and 2 files failed. See log
        /// for details."; 7 uploaded gives "All 7 files were uploaded."; cancelled after 1 gives "1
        /// file was uploaded before the upload was interrupted."
        /// </summary>
        public static string UploadCompleteMessage(bool canceled) {
            int upcnt, failcnt, warncnt;
            upcnt = CurrentUpload.UploadedCount;
            failcnt = CurrentUpload.FailedCount + CurrentUpload.PreflightFailedCount;
            warncnt = CurrentUpload.WarningCount;

            // Stays empty when nothing was cancelled, uploaded or failed, so the result can hold
            // only warning text, or nothing.
            string message = string.Empty;
            if (canceled) {
                if (failcnt>0) {
                    message = string.Format("{0} file{1} uploaded and {2} file{3} failed before the upload was interrupted.",
                        upcnt, upcnt != 1 ? "s were" : " was",
                        failcnt, failcnt != 1 ? "s" : ""
                        );
                }
                else {
                    message = string.Format("{0} file{1} uploaded before the upload was interrupted.",
                        upcnt, upcnt != 1 ? "s were" : " was"
                        );
                }
            }
            else if (failcnt > 0 && upcnt > 0) {
                message = string.Format("{0} file{1} successfully uploaded and {2} file{3} failed.",
                    upcnt, upcnt > 1 ? "s" : "",
                    failcnt, failcnt > 1 ? "s" : ""
                    );
            }
            else if (upcnt == 1) {
                message = "The one file was uploaded.";
            }
            else if (upcnt > 1) {
                // Counts above five get the prefix "All".
                message = string.Format("{0}{1} files were uploaded.", upcnt > 5 ? "All " : "", upcnt);
            }
            else if (failcnt == 1) {
                message = "The one file failed to upload.";
            }
            else if (failcnt > 1) {
                message = string.Format("{0}{1} files failed to upload.", failcnt > 5 ? "All " : "", failcnt);
            }

            if (warncnt > 0) {
                message += " ";
                // The singular sentence is used only when exactly one file uploaded and it had one
                // warning.
                if (warncnt == 1 && upcnt == 1) {
                    message += "There was an error setting metadata for the uploaded file.";
                }
                else {
                    string s = warncnt > 1 ? "s" : "";
                    message += String.Format("{0} uploaded file{1} had an error setting metadata.", warncnt, s);
                }
            }

            if (failcnt + warncnt > 0) {
                message += " See log for details.";
            }

            return message;
        }

        #region Upload Progress Reporting
        /// <summary>
        /// Tracks counts for one upload run from progress events; it also replaces
        /// CurrentErrorState for each file, which the nested class can do through Program's private
        /// setter.
        /// </summary>
        public class UploadState {
            public UploadState() {
            }
            #region Properties
            public int FileCount {
                get;
                private set;
            }
            public string CurrentFileName {
                get;
                private set;
            }
            public int CurrentFileNumber {
                get;
                private set;
            }
            public int UploadedCount {
                get;
                private set;
            }
            public int PreflightFailedCount {
                get;
                private set;
            }
            public int WarningCount {
                get;
                private set;
            }
            public int FailedCount {
                get;
                private set;
            }
            #endregion
            #region Event Handlers
            public void Instance_UploadProgress(object sender, UploadProgressEventArgs e) {
                switch (e.State) {
                    case UploadProgressEventArgs.UploadState.Initializing:
                        // Reset Counts
                        CurrentFileNumber = UploadedCount = FailedCount = WarningCount = 0;
                        FileCount = FileBrowserController.Instance.FilesToUploadSet.FileCount;
                        CurrentFileName = string.Empty;
                        break;
                    case UploadProgressEventArgs.UploadState.Complete:
                    case UploadProgressEventArgs.UploadState.Aborted:
                        // Both completion and abort end the logger session.
                        FileBrowserController.Instance.Logger.EndSession();
                        break;
                    case UploadProgressEventArgs.UploadState.UploadFile:
                        UploadProgress(e.FileState, e.CurrentFile);
                        break;
                }
            }

            /// <summary>
            /// Called for files rejected before upload; it logs with a null exception and counts
            /// toward the failed total in UploadCompleteMessage.
            /// </summary>
            public void LogPreflightError(string filepath, string message) {
                PreflightFailedCount ++;
                FileBrowserController.Instance.Logger.LogError(filepath, string.Format("Upload failed - {0}", message), null);
            }
            #endregion
            #region Private Methods
            void UploadProgress(UploadProgressEventArgs.UploadFileState state, IFSObject file) {
                switch (state) {
                    case UploadProgressEventArgs.UploadFileState.Uploading:
                        CurrentFileName = file.LeafName;
                        CurrentFileNumber++;
                        // A fresh ErrorState for each file starts ErrorCount at zero, so warnings
                        // reflect only errors raised while this file uploads.
                        Program.CurrentErrorState = new Program.ErrorState(file.FullName, "Uploading");
                        break;
                    case UploadProgressEventArgs.UploadFileState.Failed:
                        FailedCount ++;
                        FileBrowserController.Instance.Logger.LogError(file.FullName, "Upload failed", null);
                        break;
                    case UploadProgressEventArgs.UploadFileState.Success:
                        UploadedCount ++;
                        // report errors
                        if (Program.CurrentErrorState.ErrorCount>0) {
                            WarningCount ++;
                            FileBrowserController.Instance.Logger.LogWarning(file.FullName, "Uploaded, but some errors in setting metadata details");
                        }
                        else {
                            FileBrowserController.Instance.Logger.LogInfo(file.FullName, "Uploaded");
                        }
                        break;
                }
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Collects service errors for one file, counting them and writing each to the log with a
        /// prefix built from BaseMessage and SubMessage.
        /// </summary>
        internal class ErrorState {

            #region Properties
            public string BaseMessage {
                get;
                private set;
            }
            public string SubMessage {
                get;
                set;
            }

            public int ErrorCount {
                get;
                private set;
            }
            #endregion

            private string fullPath;

            #region Constructor
            public ErrorState(string fullPath, string baseMessage) {
                ErrorCount = 0;
                this.fullPath = fullPath;
                BaseMessage = baseMessage;
            }
            #endregion
            #region Methods

            /// <summary>
            /// Message forms are "Uploading - Setting metadata: msg" when both parts are set,
            /// "Uploading: msg" without SubMessage, and the bare message without BaseMessage;
            /// SubMessage is ignored when BaseMessage is empty.
            /// </summary>
            public void LogIt(NorvolixEventArgs errorInfo) {
                ErrorCount ++;
                string what;
                if (!string.IsNullOrEmpty(BaseMessage)) {
                    if (!string.IsNullOrEmpty(SubMessage)) {
                        what = string.Format("{0} - {1}: {2}",
                            BaseMessage, SubMessage,
                            errorInfo.Message);
                    }
                    else {
                        what = string.Format("{0}: {1}",
                            BaseMessage, errorInfo.Message);
                    }
                }
                else {
                    what = errorInfo.Message;
                }
                FileBrowserController.Instance.Logger.LogError(fullPath, what, errorInfo.Exception);
            }
            #endregion

        }
        public static UploadState CurrentUpload {
            get;
            private set;
        }
        public static ErrorState CurrentErrorState {
            get;
            private set;
        }
        /// <summary>
        /// DesktopDocumentServer.Upload sets this around its retries; while it is true,
        /// Service_Error skips CurrentErrorState.
        /// </summary>
        public static bool SuspendErrorLogging {
            get;
            set;
        }
        #endregion
        #region App Version
        public static string VersionForUI {
            get {
                string version = Program.Version;
                if (version.EndsWith(".0.0")) {
                    version = version.Substring(0, version.Length - ".0.0".Length);
                }
                else if (version.EndsWith(".0")) {
                    version = version.Substring(0, version.Length - ".0".Length);
                }
                return string.Format("v{0}", version);
            }
        }
        /// <summary>
        /// The full assembly version string, for example 2.1.0.0.
        /// </summary>
        public static string Version {
            get {
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                return version.ToString();
            }
        }
        #endregion
    }
}
