/*
 * Exercises the desktop program's forms, options, credentials, templates and uploads against a
 * site server on the local machine. DesktopFixture is built once for the whole DesktopTests class:
 * it runs the program's non-public Main with a.pdf and sub, closes every form once the main window
 * shows, and records which files were queued. The tests share the program's single instances and
 * the site's stored data, so each test removes the templates and files it adds. Each also detaches
 * the handlers that closed windows leave on the controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using Desktop;
using Norvolix.Net;
using Norvolix.Support;
using NorvolixSite;
using Xunit;

namespace BrisaNo.Tests
{
    /// <summary>
    /// Starts BrisaNo once through Program.Main, with two files on its command line, against the
    /// stand-in site, and closes the main window once it shows.
    /// </summary>
    public class DesktopFixture : IDisposable
    {
        public readonly string Tree = TestSupport.TempTree();
        public readonly SiteServer Site = TestSupport.StartSite();
        public readonly List<Exception> Errors = new List<Exception>();
        public List<string> QueuedAtStart;

        public DesktopFixture()
        {
            // Set before Main runs, so any code that reads it during start-up finds the config
            // folder inside the temporary tree.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Tree, "config"));
            Desktop.Properties.Settings.Default["ServiceUrl"] = Site.BaseUrl;
            string cwd = Environment.CurrentDirectory;
            // The command-line names a.pdf and sub are relative, so they resolve inside the tree;
            // the previous folder is restored once Main returns.
            Environment.CurrentDirectory = Tree;
            // UI-thread exceptions go to this list instead of the default error dialog, and
            // StartQueuesTheCommandLineFiles requires the list to stay empty.
            Application.ThreadException += (s, e) => Errors.Add(e.Exception);
            // A Windows Forms timer, started before Main because Invoke doesn't return until Main
            // does; its ticks run on this thread.
            Timer timer = new Timer { Interval = 50 };
            // After 30 seconds the tick closes whatever is open, even if the main window never
            // became visible.
            DateTime giveUp = DateTime.Now.AddSeconds(30);
            timer.Tick += delegate
            {
                Form window = Application.OpenForms.OfType<Desktop.BrisaNo>().FirstOrDefault();
                if ((window == null || !window.Visible) && DateTime.Now < giveUp)
                    return;
                // Stopped first so that no later tick repeats the snapshot or the closing.
                timer.Stop();
                // Snapshot of the queue, by full path, at the moment the main window shows.
                QueuedAtStart = FileBrowserController.Instance.FilesToUploadSet.Files.Select(f => f.FullName).ToList();
                // ToList copies the open forms, because closing one changes Application.OpenForms
                // during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Close();
            };
            timer.Start();
            typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new[] { "a.pdf", "sub" } });
            Environment.CurrentDirectory = cwd;
            // The closed main window stays subscribed to the process-wide controller; the
            // program would have ended here.
            Detach(FileBrowserController.Instance, "UploadProgress");
            Detach(FileBrowserController.Instance.FilesToUploadSet, "FSObjectSelectionChanged");
            // Takes everything under the tree off the shared queue, the command-line files
            // included, before any test runs.
            FileBrowserController.Instance.RemoveFromUpload(Tree);
        }

        /// <summary>
        /// Reads the delegate held in the event's private field of the same name, then removes
        /// through the public event only the handlers whose target is a Form or an
        /// ApplicationContext, so handlers added by tests stay. With no subscribers that field is
        /// null and GetInvocationList throws.
        /// </summary>
        internal static void Detach(object source, string eventName)
        {
            Delegate handlers = (Delegate)source.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(source);
            foreach (Delegate handler in handlers.GetInvocationList().Where(h => h.Target is Form || h.Target is ApplicationContext))
                source.GetType().GetEvent(eventName).RemoveEventHandler(source, handler);
        }

        public void Dispose()
        {
            Site.Stop();
        }
    }

    public class DesktopTests : IClassFixture<DesktopFixture>
    {
        readonly DesktopFixture fixture;

        /// <summary>
        /// xUnit builds this class again for each test; the service address is reset each time
        /// because UpdateCheckFindsOnlyANewerVersion points it at a second server and leaves it
        /// there.
        /// </summary>
        public DesktopTests(DesktopFixture fixture)
        {
            this.fixture = fixture;
            Service.ServiceUrl = fixture.Site.BaseUrl;
        }

        /// <summary>
        /// Drops the loaded credentials by setting the static Instance to null, so the next
        /// Credentials.Initialize reads the store from disk as a new run would.
        /// </summary>
        static void ResetCredentials()
        {
            typeof(Credentials).GetProperty("Instance").SetValue(null, null);
        }

        /// <summary>
        /// Runs AutoMode as Program.Main does for these arguments, then detaches what it left
        /// subscribed to the controller.
        /// </summary>
        void RunAutoMode(params string[] args)
        {
            // The options are set on Program through reflection before AutoMode.Run, and the
            // working folder is the tree while it runs so relative file names resolve there.
            Options options = new Options(true);
            options.Process(args);
            typeof(Program).GetProperty("ApplicationOptions").SetValue(null, options);
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = fixture.Tree;
            AutoMode.Run();
            Environment.CurrentDirectory = cwd;
            DesktopFixture.Detach(FileBrowserController.Instance, "UploadProgress");
        }

        XElement StoredDocument(string fileName)
        {
            // The site keeps each document under a file name ending in an underscore and the
            // uploaded name. Single throws on none or on several, and stored documents last for
            // the whole class, so each test must upload a file name no other test uses.
            return TestSupport.StoredDocuments(fixture.Site).Single(d => ((string)d.Attribute("file")).EndsWith("_" + fileName));
        }

        /// <summary>
        /// The named template as the template library file holds it.
        /// </summary>
        static DocumentTemplate SavedTemplate(string name)
        {
            // Read from the file rather than from TemplateLibrary.Instance, so a test sees what
            // was saved, not the objects in memory; Single throws if the name is missing or
            // repeated.
            using (StreamReader reader = new StreamReader(TemplateLibrary.TemplateBackingStorePath))
                return ((TemplateLibrary.TemplateStore)new XmlSerializer(typeof(TemplateLibrary.TemplateStore)).Deserialize(reader)).Templates.Single(t => t.Name == name);
        }

        string NewFile(string name)
        {
            string path = Path.Combine(fixture.Tree, name);
            File.WriteAllText(path, "content of " + name);
            return path;
        }

        /// <summary>
        /// Closes a main window and detaches what it left subscribed to the controller.
        /// </summary>
        static void CloseMainWindow(Desktop.BrisaNo window)
        {
            window.Close();
            DesktopFixture.Detach(FileBrowserController.Instance, "UploadProgress");
            DesktopFixture.Detach(FileBrowserController.Instance.FilesToUploadSet, "FSObjectSelectionChanged");
        }

        static void SelectOnly(string path)
        {
            FSObjectSet queue = FileBrowserController.Instance.FilesToUploadSet;
            // Every currently selected file maps to false and then path to true, so one Select
            // call leaves only path selected: with x and y selected and path z, the map is x
            // false, y false, z true.
            Dictionary<string, bool> changes = queue.SelectedItems.ToDictionary(f => f.FullName, f => false);
            changes[path] = true;
            queue.Select(changes);
        }

        [Fact]
        public void StartQueuesTheCommandLineFiles()
        {
            Assert.Empty(fixture.Errors);
            // The folder sub on the command line is queued as the d.pdf inside it.
            Assert.Equal(new[] { "a.pdf", "d.pdf" }, fixture.QueuedAtStart.Select(Path.GetFileName));
        }

        [Fact]
        public void OptionsRejectInvalidParameters()
        {
            // Refused: an unknown switch, /TN given twice, /Auto with a file and nothing else, and
            // /TI with no value.
            foreach (string[] args in new[] { new[] { "/Bogus" }, new[] { "/TN", "a", "/TN", "b" }, new[] { "/Auto", "a.pdf" }, new[] { "/TI" } })
                Assert.Throws<ArgumentException>(() => new Options(true).Process(args));

            Options options = new Options(true);
            // Switches match without regard to case and are read back as Auto and Acct; a bare
            // switch gives true, one with a value gives the next argument, and what remains ends
            // up in Parameters.
            options.Process(new[] { "/auto", "/Acct", "alice", "a.pdf" });
            Assert.Equal(true, options["Auto"]);
            Assert.Equal("alice", options["Acct"]);
            Assert.Equal(new[] { "a.pdf" }, options.Parameters);
        }

        [Fact]
        public void LoginPanelLogsInAndCredentialsSurviveARestart()
        {
            using (LoginPanel panel = new LoginPanel())
            {
                panel.Show();
                TextBox[] boxes = panel.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "alice";
                boxes[1].Text = "alice-pw";
                panel.AcceptButton.PerformClick();
                Assert.Equal(DialogResult.OK, panel.DialogResult);
            }
            Assert.True(Service.User.IsLoggedIn);
            string store = Path.Combine(Program.AppDataPath, "Credentials.xml");
            // The credentials file must not hold the password as plain text.
            Assert.DoesNotContain("alice-pw", File.ReadAllText(store));

            // After the reset, Initialize reads the same file back and yields the user and
            // password as typed, as after a restart.
            ResetCredentials();
            Assert.True(Credentials.Initialize(Program.AppDataPath, Program.RegistryRootPath));
            Assert.Equal("alice", Credentials.Instance.CurrentUser);
            Assert.Equal("alice-pw", Credentials.Instance.CurrentPassword);

            // A key store that can't be written leaves the store as it was, with no plain passwords.
            string keys = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "keypairs");
            // The keypairs folder is moved aside and a plain file put at its path, so nothing can
            // be written there while Save runs; the folder is put back right after.
            Directory.Move(keys, keys + ".aside");
            File.WriteAllText(keys, "");
            Credentials.Instance["dave"] = "dave-pw";
            Credentials.Instance.Save();
            File.Delete(keys);
            Directory.Move(keys + ".aside", keys);
            Assert.DoesNotContain("dave-pw", File.ReadAllText(store));
            Credentials.Instance.Remove("dave");

            // An unreadable store: Initialize returns false with no entries, and the file is gone
            // from Credentials.xml while exactly one Credentials.*.xml file is in the folder.
            File.WriteAllText(store, "<not encrypted");
            ResetCredentials();
            Assert.False(Credentials.Initialize(Program.AppDataPath, Program.RegistryRootPath));
            Assert.Equal(0, Credentials.Instance.Count);
            Assert.False(File.Exists(store));
            Assert.Single(Directory.GetFiles(Program.AppDataPath, "Credentials.*.xml"));
        }

        [Fact]
        public void LoginPanelKeepsAFailedLoginOpen()
        {
            using (LoginPanel panel = new LoginPanel())
            {
                panel.Show();
                TextBox[] boxes = panel.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "alice";
                boxes[1].Text = "wrong";
                panel.AcceptButton.PerformClick();
                // A refused login leaves DialogResult at None, so the panel stays open, and shows
                // a label starting with "Login failed: ".
                Assert.Equal(DialogResult.None, panel.DialogResult);
                Assert.Contains(panel.Controls.OfType<Label>(), l => l.Text.StartsWith("Login failed: "));
            }
        }

        [Fact]
        public void TemplatesSaveWithAllTheirFieldsAndRefuseBadNames()
        {
            DocumentTemplate template = new DocumentTemplate("Quarterly");
            template.Account = "alice";
            template.Private = true;
            template.Collections = new List<int> { 3, 7 };
            template.UberDocument.Document.Description = "Figures";
            template.UberDocument.Document.Category = "Business";
            template.UberDocument.Document.Subcategory = "Finance";
            template.UberDocument.Document.TagList.AddRange(new[] { "q3", "money" });
            template.UberDocument.ForSale = true;
            template.UberDocument.AllowableDownloads = DownloadAndDRMTypes.PdfAndOriginal;
            DocumentStore store = template.UberDocument.Document.StoreSettings;
            store.Price = 4.5f;
            store.ListPrice = 9f;
            store.RestrictionType = PageRestrictionTypes.RestrictToMaxPages;
            store.MaxPages = 3;
            store.PageRange = "1-3";
            TemplateLibrary library = TemplateLibrary.Instance;
            Assert.True(library.Add(template));
            // Names compare without regard to case, so quarterly clashes with Quarterly; a name
            // containing a slash is refused.
            Assert.False(library.Add(new DocumentTemplate("quarterly")));
            Assert.False(library.SetTemplateName(template, "a/b"));
            // Prices are written the same way whatever the user's number format.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under German formatting 4.5 prints as 4,5; reading back runs under the restored
            // culture and must still give 4.5 and 9.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            library.Save();
            CultureInfo.CurrentCulture = culture;

            DocumentTemplate read = SavedTemplate("Quarterly");
            Assert.Equal(new object[] { template.Id, "alice", true, "Figures", "Business", "Finance", "q3, money", true, DownloadAndDRMTypes.PdfAndOriginal },
                new object[] { read.Id, read.Account, read.Private, read.UberDocument.Document.Description, read.UberDocument.Document.Category,
                    read.UberDocument.Document.Subcategory, DocumentLibrary.TagsString(read.UberDocument.Document), read.UberDocument.ForSale, read.UberDocument.AllowableDownloads });
            Assert.Equal(new[] { 3, 7 }, read.Collections);
            DocumentStore readStore = read.UberDocument.Document.StoreSettings;
            Assert.Equal(new object[] { 4.5f, 9f, PageRestrictionTypes.RestrictToMaxPages, 3, "1-3" },
                new object[] { readStore.Price, readStore.ListPrice, readStore.RestrictionType, readStore.MaxPages, readStore.PageRange });
            // The library is shared by all tests of the class, so the template is taken out again.
            library.Remove(template);
        }

        [Fact]
        public void UpdateCheckFindsOnlyANewerVersion()
        {
            // Against the fixture's site the check finds no newer version and returns null.
            Assert.Null(UpdateAvailable.IsUpdateAvailable(true));

            string data = Path.Combine(fixture.Tree, "SiteData.xml");
            File.WriteAllText(data, File.ReadAllText(fixture.Site.DataFile).Replace("latest=\"1.0.0.0\"", "latest=\"1.2.0.0\""));
            // A second server on a free port with its own store folder, so the fixture's site and
            // its stored documents stay untouched; Service.ServiceUrl stays on it until the next
            // constructor call.
            SiteServer newer = new SiteServer(TestSupport.FreePort(), Path.Combine(fixture.Tree, "store"));
            newer.DataFile = data;
            newer.Start();
            Service.ServiceUrl = newer.BaseUrl;
            Assert.Equal("1.2.0.0", UpdateAvailable.IsUpdateAvailable(true));
            newer.Stop();
        }

        [Fact]
        public void BackgroundUploadSendsTheFilesAndDisposesTheTray()
        {
            // The password is stored under the account that /Acct names, for AutoMode to log in
            // with.
            Credentials.Instance["alice"] = "alice-pw";
            NewFile("notes.txt");
            RunAutoMode("/Auto", "/Acct", "alice", "notes.txt");
            // The document must be stored for user 1; afterwards the tray icon is gone and the
            // queue is empty.
            Assert.Equal("1", (string)StoredDocument("notes.txt").Attribute("user"));
            Assert.Null(AppContextBackgroundUpload.Instance.Tray.Icon);
            Assert.Equal(0, FileBrowserController.Instance.FilesToUploadSet.FileCount);
        }

        [Fact]
        public void AutoModeUploadsWithATemplateFoundByIdAndLeavesTheTemplateAsItWas()
        {
            Credentials.Instance["bob"] = "bob-pw";
            DocumentTemplate template = new DocumentTemplate("Monthly");
            template.Account = "bob";
            template.Private = false;
            TemplateLibrary.Instance.Add(template);
            NewFile("monthly.txt");
            // /TI names the template by its Id; the run must show no message box, and the document
            // must be stored for user 2.
            Assert.Equal(0, TestSupport.CloseMessageBoxes(() => RunAutoMode("/Auto", "/TI", template.Id.ToString(), "monthly.txt")));
            Assert.Equal("2", (string)StoredDocument("monthly.txt").Attribute("user"));
            // The template's own document must keep public access after the upload.
            Assert.Equal(AccessTypes.Public, template.UberDocument.Document.AccessType);
            TemplateLibrary.Instance.Remove(template);
        }

        [Fact]
        public void AutoModeWithATemplateAndNoFilesEditsTheTemplate()
        {
            DocumentTemplate template = new DocumentTemplate("Weekly");
            template.Account = "alice";
            TemplateLibrary.Instance.Add(template);
            TemplateLibrary.Instance.Save();
            // Started before RunAutoMode, which isn't expected to return while the editor is open;
            // the tick fills in the description and tags of the open TemplateEditor and presses
            // Done.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                TemplateEditor editor = Application.OpenForms.OfType<TemplateEditor>().FirstOrDefault();
                if (editor == null || !editor.Visible)
                    return;
                timer.Stop();
                editor.Controls.Find("descriptionTextBox", true)[0].Text = "Week by week";
                editor.Controls.Find("tagsTextBox", true)[0].Text = "weekly, plans";
                ((Button)editor.Controls.Find("doneButton", true)[0]).PerformClick();
            };
            timer.Start();
            RunAutoMode("/Auto", "/TN", "Weekly");

            // Done must have saved the edits to the library file.
            Document read = SavedTemplate("Weekly").UberDocument.Document;
            Assert.Equal("Week by week", read.Description);
            Assert.Equal("weekly, plans", DocumentLibrary.TagsString(read));
            TemplateLibrary.Instance.Remove(template);
        }

        [Fact]
        public void TemplateEditorKeepsEditingWhenValidationCancelsTheClose()
        {
            DocumentTemplate template = new DocumentTemplate("Hourly");
            TemplateLibrary.Instance.Add(template);
            TemplateLibrary.Instance.SetSelectedForEdit(template, true);
            using (TemplateEditor editor = new TemplateEditor())
            {
                editor.Show();
                // .NET starts a close with Cancel set when the active box fails validation.
                typeof(TemplateEditor).GetMethod("OnClosing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { new CancelEventArgs(true) });
                Assert.Same(template, TemplateLibrary.Instance.SelectedForEditTemplate);
                editor.Controls.Find("descriptionTextBox", true)[0].Text = "Hour by hour";
                editor.Close();
            }
            Assert.Equal("Hour by hour", SavedTemplate("Hourly").UberDocument.Document.Description);
            TemplateLibrary.Instance.Remove(template);
        }

        [Fact]
        public void AClosedProgressWindowNoLongerFollowsTheUpload()
        {
            MiniUploader window = new MiniUploader();
            window.Show();
            window.Close();
            // Reads the controller's private UploadProgress delegate; the closed window must not
            // be the target of any handler left in it.
            Delegate handlers = (Delegate)typeof(FileBrowserController).GetField("UploadProgress", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(FileBrowserController.Instance);
            Assert.DoesNotContain(window, handlers.GetInvocationList().Select(h => h.Target));
        }

        [Fact]
        public void ManageTemplatesInTheTemplateMenuKeepsTheSelectedTemplate()
        {
            DocumentTemplate template = new DocumentTemplate("Daily");
            TemplateLibrary.Instance.Add(template);
            using (Desktop.BrisaNo window = new Desktop.BrisaNo())
            {
                window.Show();
                TemplateLibrary.Instance.SetSelected(template, true);
                // The last item of the private template menu is expected to open the template
                // editor; CloseForms closes it and returns how many such forms it closed, and the
                // selected template must not change.
                ToolStripDropDownItem menu = (ToolStripDropDownItem)typeof(Desktop.BrisaNo).GetField("selectTemplateMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
                Assert.Equal(1, TestSupport.CloseForms(f => f is TemplateEditor, menu.DropDownItems[menu.DropDownItems.Count - 1].PerformClick));
                Assert.Same(template, TemplateLibrary.Instance.SelectedTemplate);
                CloseMainWindow(window);
            }
            TemplateLibrary.Instance.Remove(template);
        }

        [Fact]
        public void MainWindowStaysOpenWhileAnUploadRuns()
        {
            // Setting the private flag makes the controller report an upload in progress without
            // starting one.
            FieldInfo inProgress = typeof(FileBrowserController).GetField("uploadInProgress", BindingFlags.Instance | BindingFlags.NonPublic);
            using (Desktop.BrisaNo window = new Desktop.BrisaNo())
            {
                window.Show();
                inProgress.SetValue(FileBrowserController.Instance, true);
                // Closing then shows one message box, closed by CloseMessageBoxes, and the window
                // stays visible; the flag is cleared before CloseMainWindow so that close goes
                // through.
                Assert.Equal(1, TestSupport.CloseMessageBoxes(window.Close));
                inProgress.SetValue(FileBrowserController.Instance, false);
                Assert.True(window.Visible);
                CloseMainWindow(window);
            }
        }

        [Fact]
        public void DetailsPanelRefusesAPriceThatIsNotANumber()
        {
            string path = NewFile("priced.pdf");
            using (Desktop.BrisaNo window = new Desktop.BrisaNo())
            {
                window.Show();
                FileBrowserController.Instance.AddToUpload(path);
                SelectOnly(path);
                ((CheckBox)window.Controls.Find("docSellableCheckBox", true)[0]).CheckState = CheckState.Checked;
                TextBox price = (TextBox)window.Controls.Find("priceTextBox", true)[0];
                Control listPrice = window.Controls.Find("listPriceTextBox", true)[0];
                ErrorProvider errors = (ErrorProvider)typeof(Desktop.BrisaNo).GetField("errorProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
                UberDocument uber = DocumentLibrary.Instance.Lookup(path);
                Assert.True(uber.ForSale);

                // Leaving the box validates it; a refused price keeps the focus there.
                window.ActiveControl = price;
                price.Text = "abc";
                window.ActiveControl = listPrice;
                Assert.Same(price, window.ActiveControl);
                Assert.Equal("Please enter a dollar amount like 7.99", errors.GetError(price));
                Assert.Equal(0f, uber.Document.StoreSettings.Price);

                // A valid amount lets the focus move on, clears the error to an empty string and
                // is stored as 4.99.
                price.Text = "4.99";
                window.ActiveControl = listPrice;
                Assert.Same(listPrice, window.ActiveControl);
                Assert.Equal("", errors.GetError(price));
                Assert.Equal(4.99f, uber.Document.StoreSettings.Price);
                CloseMainWindow(window);
            }
            FileBrowserController.Instance.RemoveFromUpload(path);
        }

        [Fact]
        public void UploadSendsEachFileWithItsDetailsAndLogsIt()
        {
            Credentials.Instance["alice"] = "alice-pw";
            Credentials.Instance.CurrentUser = "alice";
            Assert.True(Program.Login(false));
            string report = NewFile("report.pdf"), secret = NewFile("secret.txt");
            FileBrowserController controller = FileBrowserController.Instance;
            controller.AddToUpload(report);
            SelectOnly(report);
            // report.pdf is the only selected document, so the title, category, tags and
            // collection 7 go to it alone.
            DetailsModel details = new DetailsModel(null, DocumentLibrary.Instance.SelectedDocs());
            details.SetTitle("Yearly report");
            details.SetCategory("Business", "Finance");
            details.SetTag("money, plans");
            details.SetCollections(new List<int> { 7 }, new List<int>());
            controller.AddToUpload(secret);
            SelectOnly(secret);
            // Now secret.txt alone is selected and is made private.
            new DetailsModel(null, DocumentLibrary.Instance.SelectedDocs()).SetPrivate(true);

            bool done = false;
            // The |= keeps done true once a Complete state arrives, whatever later events say.
            EventHandler<UploadProgressEventArgs> onEnd = (s, e) => done |= e.State == UploadProgressEventArgs.UploadState.Complete;
            controller.UploadProgress += onEnd;
            using (Form owner = new Form())
            {
                // Reading Handle creates the owner's window handle before UploadStart is given the
                // form.
                IntPtr handle = owner.Handle;
                controller.UploadStart(owner, false, null, null);
                TestSupport.PumpUntil(() => done);
            }
            controller.UploadProgress -= onEnd;

            // The site stores the tags without the space typed after the comma, and the
            // collections as a plain list.
            XElement stored = StoredDocument("report.pdf");
            Assert.Equal(new[] { "1", "Yearly report", "Business", "Finance", "money,plans", "7" },
                new[] { "user", "title", "category", "subcategory", "tags", "collections" }.Select(a => (string)stored.Attribute(a)));
            Assert.Equal("private", (string)StoredDocument("secret.txt").Attribute("access"));
            // Each uploaded file is logged as its full path, a tab and Uploaded in the session
            // log.
            string log = File.ReadAllText(controller.Logger.CurrentSessionLogFilePath);
            Assert.Contains(report + "\tUploaded", log);
            Assert.Contains(secret + "\tUploaded", log);
        }
    }
}
