using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Tree, "config"));
            Desktop.Properties.Settings.Default["ServiceUrl"] = Site.BaseUrl;
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Tree;
            Application.ThreadException += (s, e) => Errors.Add(e.Exception);
            Timer timer = new Timer { Interval = 50 };
            DateTime giveUp = DateTime.Now.AddSeconds(30);
            timer.Tick += delegate
            {
                Form window = Application.OpenForms.OfType<Desktop.BrisaNo>().FirstOrDefault();
                if ((window == null || !window.Visible) && DateTime.Now < giveUp)
                    return;
                timer.Stop();
                QueuedAtStart = FileBrowserController.Instance.FilesToUploadSet.Files.Select(f => f.FullName).ToList();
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
        }

        static void Detach(object source, string eventName)
        {
            Delegate handlers = (Delegate)source.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(source);
            foreach (Delegate handler in handlers.GetInvocationList().Where(h => h.Target is Form))
                source.GetType().GetEvent(eventName).RemoveEventHandler(source, handler);
        }

        public void Dispose()
        {
            FileBrowserController.Instance.RemoveFromUpload(Tree);
            Site.Stop();
        }
    }

    public class DesktopTests : IClassFixture<DesktopFixture>
    {
        readonly DesktopFixture fixture;

        public DesktopTests(DesktopFixture fixture)
        {
            this.fixture = fixture;
            Service.ServiceUrl = fixture.Site.BaseUrl;
        }

        static void ResetCredentials()
        {
            typeof(Credentials).GetProperty("Instance").SetValue(null, null);
        }

        [Fact]
        public void StartQueuesTheCommandLineFiles()
        {
            Assert.Empty(fixture.Errors);
            Assert.Equal(new[] { "a.pdf", "d.pdf" }, fixture.QueuedAtStart.Select(Path.GetFileName));
        }

        [Fact]
        public void OptionsRejectInvalidParameters()
        {
            foreach (string[] args in new[] { new[] { "/Bogus" }, new[] { "/TN", "a", "/TN", "b" }, new[] { "/Auto", "a.pdf" }, new[] { "/TI" } })
                Assert.Throws<ArgumentException>(() => new Options(true).Process(args));

            Options options = new Options(true);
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
            Assert.DoesNotContain("alice-pw", File.ReadAllText(store));

            ResetCredentials();
            Assert.True(Credentials.Initialize(Program.AppDataPath, Program.RegistryRootPath));
            Assert.Equal("alice", Credentials.Instance.CurrentUser);
            Assert.Equal("alice-pw", Credentials.Instance.CurrentPassword);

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
            Assert.False(library.Add(new DocumentTemplate("quarterly")));
            Assert.False(library.SetTemplateName(template, "a/b"));
            library.Save();

            TemplateLibrary.TemplateStore saved;
            using (StreamReader reader = new StreamReader(TemplateLibrary.TemplateBackingStorePath))
                saved = (TemplateLibrary.TemplateStore)new XmlSerializer(typeof(TemplateLibrary.TemplateStore)).Deserialize(reader);
            DocumentTemplate read = saved.Templates.Single(t => t.Name == "Quarterly");
            Assert.Equal(new object[] { template.Id, "alice", true, "Figures", "Business", "Finance", "q3, money", true, DownloadAndDRMTypes.PdfAndOriginal },
                new object[] { read.Id, read.Account, read.Private, read.UberDocument.Document.Description, read.UberDocument.Document.Category,
                    read.UberDocument.Document.Subcategory, DocumentLibrary.TagsString(read.UberDocument.Document), read.UberDocument.ForSale, read.UberDocument.AllowableDownloads });
            Assert.Equal(new[] { 3, 7 }, read.Collections);
            DocumentStore readStore = read.UberDocument.Document.StoreSettings;
            Assert.Equal(new object[] { 4.5f, 9f, PageRestrictionTypes.RestrictToMaxPages, 3, "1-3" },
                new object[] { readStore.Price, readStore.ListPrice, readStore.RestrictionType, readStore.MaxPages, readStore.PageRange });
            library.Remove(template);
        }

        [Fact]
        public void UpdateCheckFindsOnlyANewerVersion()
        {
            Assert.Null(UpdateAvailable.IsUpdateAvailable(true));

            string data = Path.Combine(fixture.Tree, "SiteData.xml");
            File.WriteAllText(data, File.ReadAllText(fixture.Site.DataFile).Replace("latest=\"1.0.0.0\"", "latest=\"1.2.0.0\""));
            SiteServer newer = new SiteServer(TestSupport.FreePort(), Path.Combine(fixture.Tree, "store"));
            newer.DataFile = data;
            newer.Start();
            Service.ServiceUrl = newer.BaseUrl;
            Assert.Equal("1.2.0.0", UpdateAvailable.IsUpdateAvailable(true));
            newer.Stop();
        }
    }
}
