/*
 * Tests the controller's upload with xUnit. Each test queues files from a temporary tree, then Run
 * starts the upload against the local test site or a port that has no server. It waits until
 * Progress sees Complete or Aborted, then checks the recorded event sequence, the stored files and
 * what stays queued. Dispose unhooks the handler, clears the queue and stops the site.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Norvolix.Support;
using NorvolixSite;
using Xunit;

namespace BrisaNo.Tests
{
    public class UploadTests : IDisposable
    {
        readonly string tree = TestSupport.TempTree();
        readonly FileBrowserController controller;
        readonly SiteServer site = TestSupport.StartSite();
        readonly Form owner = new Form();
        /// <summary>
        /// Each progress event is recorded as one text entry, such as "Uploading a.pdf", so a whole
        /// run can be compared as one sequence.
        /// </summary>
        readonly List<string> events = new List<string>();
        bool ended;
        bool abortOnFirstFile;

        public UploadTests()
        {
            controller = TestSupport.Controller(tree);
            DocumentServerFactory.SetFactory(null);
            // Reading Handle creates the form's window. Without a window, InvokeRequired reports
            // false on any thread, so the check in Progress would prove nothing.
            IntPtr handle = owner.Handle;
            controller.UploadProgress += Progress;
        }

        public void Dispose()
        {
            controller.UploadProgress -= Progress;
            controller.RemoveFromUpload(tree);
            owner.Dispose();
            site.Stop();
        }

        void Progress(object sender, UploadProgressEventArgs e)
        {
            Assert.False(owner.InvokeRequired);
            switch (e.State)
            {
                case UploadProgressEventArgs.UploadState.UploadFile:
                    events.Add(e.FileState + " " + e.CurrentFile.LeafName);
                    // The abort is requested while the first file is being uploaded. The abort
                    // test expects that file still to succeed before Aborted is reported.
                    if (abortOnFirstFile)
                        controller.UploadAbort();
                    break;
                case UploadProgressEventArgs.UploadState.Complete:
                    events.Add("Complete");
                    break;
                case UploadProgressEventArgs.UploadState.Aborted:
                    events.Add("Aborted");
                    break;
                default:
                    events.Add(e.State.ToString());
                    break;
            }
            // Either end state ends the logger session and sets ended, which lets Run stop
            // waiting.
            if (e.State == UploadProgressEventArgs.UploadState.Complete || e.State == UploadProgressEventArgs.UploadState.Aborted)
            {
                controller.Logger.EndSession();
                ended = true;
            }
        }

        void Run(string endpoint)
        {
            controller.UploadStart(owner, true, new NameValueCollection { { "user", "12348765" } }, endpoint);
            Assert.True(controller.IsUploadInProgress);
            // Waits on the ended flag, so an upload that never reports Complete or Aborted keeps
            // the test here.
            TestSupport.PumpUntil(() => ended);
            Assert.False(controller.IsUploadInProgress);
        }

        [Fact]
        public void UploadSendsEachQueuedFileToTheEndpoint()
        {
            controller.AddToUpload(Path.Combine(tree, "a.pdf"));
            controller.AddToUpload(Path.Combine(tree, "b.txt"));
            Run(site.BaseUrl + "TestEndpoint.aspx");

            Assert.Equal(new[] { "Initializing", "Started", "Uploading a.pdf", "Success a.pdf", "Uploading b.txt", "Success b.txt", "Complete" }, events);
            string stored = Path.Combine(site.StorePath, "files", "endpoint");
            Assert.Equal("content of a.pdf", File.ReadAllText(Path.Combine(stored, "a.pdf")));
            Assert.Contains("private_flag=true", File.ReadAllText(Path.Combine(stored, "b.txt.fields")));
            // After both files succeed, no part of the tree remains queued.
            Assert.Equal(TreeMatch.None, controller.FilesToUploadSet.Contains(tree));
        }

        [Fact]
        public void UnreachableEndpointFailsTheFile()
        {
            controller.AddToUpload(Path.Combine(tree, "a.pdf"));
            // Nothing listens on this port, so the request cannot connect.
            Run("http://127.0.0.1:" + TestSupport.FreePort() + "/TestEndpoint.aspx");
            Assert.Equal(new[] { "Initializing", "Started", "Uploading a.pdf", "Failed a.pdf", "Complete" }, events);
            // A failed file stays fully queued, although the run still ends with Complete.
            Assert.Equal(TreeMatch.Complete, controller.FilesToUploadSet.Contains(Path.Combine(tree, "a.pdf")));
        }

        [Fact]
        public void UploadAbortStopsAfterTheCurrentFile()
        {
            controller.AddToUpload(tree);
            abortOnFirstFile = true;
            Run(site.BaseUrl + "TestEndpoint.aspx");
            Assert.Equal(new[] { "Initializing", "Started", "Uploading a.pdf", "Success a.pdf", "Aborted" }, events);
        }
    }
}
