/*
 * Drives the uploader control, shown in a Form, against a site server and a temporary file tree
 * from TestSupport. The constructor roots the control's tree at that folder, allows pdf and txt
 * files and sends uploads to the site's TestEndpoint.aspx. xUnit builds a new instance for each
 * test, so each test gets its own form, site and tree. Tests act through the child TreeView,
 * ListView and Button, calling their protected handlers by reflection, and check the shared
 * FileBrowserController and the site's store folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Norvolix.AXUploader;
using Norvolix.Support;
using NorvolixSite;
using Xunit;

namespace BrisaNo.Tests
{
    public class ControlTests : IDisposable
    {
        readonly string tree = TestSupport.TempTree();
        readonly SiteServer site = TestSupport.StartSite();
        readonly Form form = new Form();
        readonly AXUploaderCtrl uploader = new AXUploaderCtrl();

        public ControlTests()
        {
            DocumentServerFactory.SetFactory(null);
            // The hook's ShellItem becomes the tree's single top node, named "root", so Check
            // looks for entries one level under view.Nodes[0].
            uploader.InitializeFileSystemHook = () => new ShellItem(tree, "root", 0);
            uploader.AllowedExtensions = "pdf, txt";
            uploader.ShowTopLevelCheckboxes = true;
            uploader.ExpandAsync = false;
            uploader.CopyrightWarning = "";
            uploader.EndpointURI = site.BaseUrl + "TestEndpoint.aspx";
            uploader.EnableUploadRequestedHook = true;
            form.Controls.Add(uploader);
            form.Show();
        }

        public void Dispose()
        {
            // The controller is one instance shared by every test, so the files this test queued
            // are taken out before the next test starts.
            FileBrowserController.Instance.RemoveFromUpload(tree);
            form.Dispose();
            site.Stop();
        }

        /// <summary>
        /// Looks only at the uploader's direct children and their direct children; First throws
        /// when no control of type T is there.
        /// </summary>
        T Child<T>() where T : Control
        {
            return uploader.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).OfType<T>().First();
        }

        static void Call(object target, string method, object argument)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new[] { argument });
        }

        /// <summary>
        /// Single throws unless exactly one child of the root has that text; Space sent to the
        /// selected node is how these tests tick a file or a folder.
        /// </summary>
        void Check(string name)
        {
            TreeView view = Child<TreeView>();
            view.SelectedNode = view.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == name);
            Call(view, "OnKeyDown", new KeyEventArgs(Keys.Space));
        }

        [Fact]
        public void CheckedFilesBecomeRowsAndTheRemoveIconRemovesThem()
        {
            Check("a.pdf");
            Check("sub");
            ListView rows = Child<ListView>();
            // Ticking the folder sub adds its file d.pdf as a row, not the folder itself; column 1
            // holds the file name and column 3 the size text.
            Assert.Equal(new[] { "a.pdf", "d.pdf" }, rows.Items.Cast<ListViewItem>().Select(r => r.SubItems[1].Text));
            Assert.Equal("size: 0 KB", rows.Items[0].SubItems[3].Text);

            ListViewItem first = rows.Items[0];
            // One left click 12 pixels right of the first row's left edge, at half its height,
            // where the row's remove icon is expected.
            Call(rows, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, first.Bounds.X + 12, first.Bounds.Y + first.Bounds.Height / 2, 0));
            Assert.Equal(new[] { "d.pdf" }, rows.Items.Cast<ListViewItem>().Select(r => r.SubItems[1].Text));
            Assert.Equal(TreeMatch.None, FileBrowserController.Instance.FilesToUploadSet.Contains(Path.Combine(tree, "a.pdf")));
        }

        [Fact]
        public void CheckStatesHaveTheirOwnImages()
        {
            ImageList states = Child<TreeView>().StateImageList;
            // Joins the ARGB values of a 16 by 16 block of one state image, with point p at column
            // p % 16 and row p / 16, so images compare as strings.
            Func<int, string> pixels = i => string.Join(",", Enumerable.Range(0, 256).Select(p => ((Bitmap)states.Images[i]).GetPixel(p % 16, p / 16).ToArgb()));
            Assert.Equal(5, states.Images.Count);
            Assert.Equal(3, new[] { pixels(0), pixels(1), pixels(2) }.Distinct().Count());
        }

        [Fact]
        public void UploadRequestedThenBeginUploadSendsTheFiles()
        {
            Check("sub");
            Check("b.txt");
            int requested = 0;
            bool inProgress = false;
            List<string> uploaded = new List<string>();
            ArrayList all = null;
            uploader.UploadRequested += n =>
            {
                // Raised by the button click with the number of queued files, here d.pdf from sub
                // and b.txt; BeginUpload starts inside the handler and UploadInProgress is read at
                // once.
                requested = n;
                uploader.BeginUpload();
                inProgress = uploader.UploadInProgress;
            };
            uploader.FileUploaded += (path, isPrivate, status, response) => uploaded.Add(Path.GetFileName(path) + " " + status);
            uploader.FilesUploaded += (files, arePrivate) => all = files;
            Child<Button>().PerformClick();

            TestSupport.PumpUntil(() => all != null);
            Assert.Equal(2, requested);
            Assert.True(inProgress);
            Assert.False(uploader.UploadInProgress);
            Assert.Equal(new[] { "d.pdf 200", "b.txt 200" }, uploaded);
            Assert.Equal(new[] { Path.Combine(tree, "sub", "d.pdf"), Path.Combine(tree, "b.txt") }, all.Cast<string>());
            // The site writes endpoint uploads under files/endpoint in its store folder, by file
            // name.
            Assert.True(File.Exists(Path.Combine(site.StorePath, "files", "endpoint", "d.pdf")));
        }

        [Fact]
        public void AbortUploadInterruptsARunAndOtherwiseOnlyResets()
        {
            uploader.AbortUpload();
            Assert.Equal("Upload", Child<Button>().Text);

            Check("a.pdf");
            bool interrupted = false;
            uploader.UploadInterrupted += () => interrupted = true;
            uploader.BeginUpload();
            Assert.Equal("Cancel", Child<Button>().Text);
            uploader.AbortUpload();
            TestSupport.PumpUntil(() => interrupted);
            Assert.Equal("Upload", Child<Button>().Text);
            Assert.Equal(1, FileBrowserController.Instance.FilesToUploadSet.FileCount);
        }
    }
}
