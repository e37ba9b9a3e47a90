/*
 * Runs the command-line path of the uploader. It resolves a template from the TN or TI options,
 * then either opens that template for editing or picks an account, logs in and queues the file
 * parameters for a background upload. A found template with no file parameters ends in the
 * template editor. Otherwise the account comes from the template, the Acct option or a login
 * dialog under DefaultAcct. Each early exit shows a message box and returns before any upload
 * window runs. Main parses the options and runs Init before it calls Run.
 */
using Norvolix.Net;
using Norvolix.Support;
using System.Windows.Forms;

namespace Desktop {
    class AutoMode {
        #region Entry Point
        /// <summary>
        /// Every failure path returns after showing a message, so Application.Run is reached at
        /// most once per call, either for the editor or for the background upload.
        /// </summary>
        public static void Run() {
            // Default cmd line is to bring up template dialog
            string templateName;
            int templateId;

            FileBrowserController = FileBrowserController.Instance;

            DocumentTemplate template = FindTemplate(
                Program.ApplicationOptions,
                out templateName,
                out templateId);

            // True when either option was given, even if no template matched; a TI of zero counts
            // as not given.
            bool templateRequested = (Program.ApplicationOptions["TN"] != null) ||
                ((int)Program.ApplicationOptions["TI"] != 0);

            int parameterCount = Program.ApplicationOptions.Parameters.Count;

            // With a template and no file paths there is nothing to upload, so the template opens
            // for editing in its own multi-window context and Run returns when that context ends.
            if ((template != null) && (parameterCount == 0)) {
                TemplateLibrary.Instance.SetSelectedForEdit(template, true);
                TemplateEditor te = new TemplateEditor();
                AppContextMultiWindow c = new AppContextMultiWindow();
                c.AddForm(te);
                te.Show();
                Application.Run(c);
                return;
            }

            // Stops before any login when the user asked for a template that FindTemplate did not
            // find; the name is quoted in the message when one was given.
            if ((template == null) && (templateRequested)) {
                if (!string.IsNullOrEmpty(templateName)) {
                    MessageBox.Show(
                        string.Format("Template \"{0}\" could not be found.", templateName),
                        Properties.Resources.DialogTitle);
                }
                else {
                    MessageBox.Show(
                        "The specified template could not be found.",
                        Properties.Resources.DialogTitle);
                }
                return;
            }

            // A template, found by name or id, takes priority over Acct, and Acct over DefaultAcct.
            if (template != null) {
                TemplateLibrary.Instance.SetSelected(template, true);
                Credentials.Instance.CurrentUser = template.Account;
                // The template's Private flag becomes the private_flag post parameter through
                // Configuration, as the text true or false.
                Configuration.SetPostParam("private_flag", template.Private ? "true" : "false" );
            }
            else if (Program.ApplicationOptions["Acct"] != null) {
                Credentials.Instance.CurrentUser = (string)Program.ApplicationOptions["Acct"];
            }
            else if ((bool)Program.ApplicationOptions["DefaultAcct"]) {
                // A login dialog appears only when no user is stored; cancelling it, or closing it
                // without a logged-in service user, stops the run.
                if (string.IsNullOrEmpty(Credentials.Instance.CurrentUser)) {
                    LoginPanel login = new LoginPanel();
                    DialogResult dr = login.ShowDialog();
                    if (dr != DialogResult.OK) {
                        return;
                    }
                    if (!Service.User.IsLoggedIn) {
                        MessageBox.Show("You must be logged in before uploading documents.",
                            Properties.Resources.DialogTitle);
                        return;
                    }
                }
            }
            else {
                MessageBox.Show("Bad command line. Should never be here",
                    Properties.Resources.DialogTitle);
                return;
            }

            // showError is false because the messages below replace Login's own, naming the
            // template account when a template was requested.
            if (!Program.Login(false)) {
                if (templateRequested) {
                    // templateRequested with no template returned above, so a template was found.
                    if (string.IsNullOrEmpty(template.Account)) {
                        MessageBox.Show(@"Login failed. No account specified by the Template.",
                            Properties.Resources.DialogTitle);
                    }
                    else {
                        MessageBox.Show(string.Format(@"Login failed. Please verify the login credentials for the ""{0}"" account specified by the Template.", Credentials.Instance.CurrentUser),
                            Properties.Resources.DialogTitle);
                    }
                }
                else {
                    MessageBox.Show(string.Format(@"Login failed. Please verify the login credentials for the ""{0}"" account.", Credentials.Instance.CurrentUser),
                        Properties.Resources.DialogTitle);
                }
                return;
            }

            // Each path that AddToUpload rejects is logged as a preflight error and counted in
            // PreflightFailedCount, which UploadCompleteMessage adds to the failed total.
            foreach (string item in Program.ApplicationOptions.Parameters) {
                if (!FileBrowserController.AddToUpload(item)) {
                    // preflight errors above don't get posted in the transaction; write them to the file when we know we've got a log file, i.e. we got this far
                    Program.CurrentUpload.LogPreflightError(item, message:"File not found");
                }
            }

            // Reached when no parameters were given or every one was rejected.
            if (FileBrowserController.FilesToUploadSet.FileCount == 0) {
                MessageBox.Show("No files to upload. None of the files were of types that can be uploaded to Norvolix.com. Please try again.",
                    Properties.Resources.DialogTitle);
                return;
            }

            // Blocks until the background upload context exits, then disposes it.
            AppContextBackgroundUpload cx = new AppContextBackgroundUpload();
            Application.Run(cx);
            cx.Dispose();
        }

        /// <summary>
        /// Holds FileBrowserController.Instance, captured at the start of Run; although the
        /// property shares its type's name, FileBrowserController.Instance on the right of that
        /// assignment still resolves to the type's static member.
        /// </summary>
        private static FileBrowserController FileBrowserController { get; set; }

        /// <summary>
        /// Looks up by name first and falls back to the id only when no name matched and the id is
        /// positive; for example, a TN matching nothing with a TI of 7 searches for id 7.
        /// </summary>
        private static DocumentTemplate FindTemplate(Options options, out string templateName, out int templateId) {
            templateName = (string)options["TN"];
            templateId = (int)options["TI"];

            DocumentTemplate tmplt = TemplateLibrary.Instance.Find(templateName);
            if ((tmplt == null) && (templateId > 0)) {
                tmplt = TemplateLibrary.Instance.Find(templateId);
            }
            return tmplt;
        }

        #endregion
    }
}
