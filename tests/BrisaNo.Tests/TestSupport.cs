using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Norvolix.Support;
using NorvolixSite;
using Xunit;

// WinForms and the process-wide controller are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrisaNo.Tests
{
    static class TestSupport
    {
        /// <summary>
        /// A fresh folder: a.pdf, b.txt, c.exe, .hidden.pdf, sub/d.pdf, sub/e.bin.
        /// </summary>
        public static string TempTree()
        {
            string root = Path.Combine(Path.GetTempPath(), "brisano-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            foreach (string name in new[] { "a.pdf", "b.txt", "c.exe", ".hidden.pdf", "sub/d.pdf", "sub/e.bin" })
                File.WriteAllText(Path.Combine(root, name), "content of " + name);
            return root;
        }

        /// <summary>
        /// The process-wide controller, rooted at the given folder, allowing pdf and txt.
        /// </summary>
        public static FileBrowserController Controller(string rootFolder)
        {
            Configuration.SetAllowedTypes("pdf, txt");
            Configuration.DepthLimit = 0;
            FileBrowserController.Init(new ShellItem(rootFolder, "root", 0), Path.Combine(Path.GetTempPath(), "brisano-appdata"));
            return FileBrowserController.Instance;
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The stand-in site on a free port with a temporary store.
        /// </summary>
        public static SiteServer StartSite()
        {
            SiteServer site = new SiteServer(FreePort(), Path.Combine(Path.GetTempPath(), "brisano-store-" + Guid.NewGuid().ToString("N")));
            site.Start();
            return site;
        }

        /// <summary>
        /// The documents the stand-in site keeps in its state file.
        /// </summary>
        public static IEnumerable<XElement> StoredDocuments(SiteServer site)
        {
            return XElement.Load(Path.Combine(site.StorePath, "state.xml")).Elements("document");
        }

        /// <summary>
        /// Runs the action, closing each message box it shows, and returns how many it showed.
        /// </summary>
        public static int CloseMessageBoxes(Action action)
        {
            return CloseForms(f => f.GetType().Name == "MessageBoxForm", action);
        }

        /// <summary>
        /// Runs the action, closing each form it shows that matches, and returns how many it closed.
        /// </summary>
        public static int CloseForms(Func<Form, bool> matches, Action action)
        {
            int shown = 0;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(matches).ToList())
                    {
                        shown++;
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }

        /// <summary>
        /// Handles window messages until the condition holds.
        /// </summary>
        public static void PumpUntil(Func<bool> condition, int timeoutMs = 30000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }
    }
}
