/*
 * Exercises the shared file browser controller on a fresh temporary folder holding a.pdf, b.txt,
 * c.exe, .hidden.pdf, sub/d.pdf and sub/e.bin, with only pdf and txt allowed. Each test instance
 * re-roots the controller at its own tree and reads child nodes through the FSChildrenChanged
 * event raised by Expand. The tests then drive check states and the shared upload set. Dispose
 * takes the tree back out of that set and turns top-level checkboxes off, so the next test starts
 * from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Norvolix.Support;
using Xunit;

namespace BrisaNo.Tests
{
    public class FileBrowserTests : IDisposable
    {
        readonly string tree = TestSupport.TempTree();
        readonly FileBrowserController controller;

        public FileBrowserTests()
        {
            // Init re-roots the one process-wide controller at this tree; every test then sees the
            // same instance.
            controller = TestSupport.Controller(tree);
            Configuration.ShowTopLevelCheckboxes = true;
        }

        public void Dispose()
        {
            controller.RemoveFromUpload(tree);
            Configuration.ShowTopLevelCheckboxes = false;
        }

        /// <summary>
        /// A synchronous expansion returns no handle and raises FSChildrenChanged before returning,
        /// so the captured list is complete when read; it stays null if the event never fires.
        /// </summary>
        List<IFSTreeNode> Expand(IFSTreeNode node)
        {
            List<IFSTreeNode> children = null;
            ((FSTreeNode)node).FSChildrenChanged += (s, e) => children = e.Added.ToList();
            Assert.Null(controller.Expand(node, false));
            return children;
        }

        IFSTreeNode Child(IFSTreeNode node, string name)
        {
            // Single fails the test if the name is missing or appears twice among the children.
            return Expand(node).Single(n => n.DisplayName == name);
        }

        [Fact]
        public void ExpandListsFoldersFirstWithoutHiddenEntries()
        {
            // The hidden file is left out while c.exe, whose type is not allowed, is still listed;
            // the folder comes first with icon index 0, then the files by name with index 1.
            List<IFSTreeNode> sync = Expand(controller.RootNode);
            Assert.Equal(new[] { "sub", "a.pdf", "b.txt", "c.exe" }, sync.Select(n => n.DisplayName));
            Assert.Equal(new[] { 0, 1, 1, 1 }, sync.Select(n => n.MiniIconIndex));

            List<ICollection<IFSTreeNode>> arrived = new List<ICollection<IFSTreeNode>>();
            ((FSTreeNode)controller.RootNode).FSChildrenChanged += (s, e) => { lock (arrived) arrived.Add(e.Added); };
            // An asynchronous expansion returns a handle that ExpandAbort takes; PumpUntil keeps
            // window messages flowing until the batch arrives.
            Assert.NotNull(controller.Expand(controller.RootNode, true));
            TestSupport.PumpUntil(() => { lock (arrived) return arrived.Count == 1; });
            Assert.Equal(sync.Select(n => n.DisplayName), arrived[0].Select(n => n.DisplayName));
            // Expanding again builds new node objects with the same names rather than reusing the
            // earlier ones.
            Assert.NotSame(sync[0], arrived[0].First());
        }

        [Fact]
        public void ExpandAbortStopsAPendingExpansion()
        {
            string big = Path.Combine(tree, "big");
            Directory.CreateDirectory(big);
            // The folder holds 250 entries and the first batch holds 100, so entries are still
            // pending when the abort comes.
            for (int i = 0; i < 250; i++)
                File.WriteAllText(Path.Combine(big, "f" + i + ".pdf"), "x");
            IFSTreeNode bigNode = Child(controller.RootNode, "big");

            List<int> counts = new List<int>();
            ManualResetEvent release = new ManualResetEvent(false);
            ((FSTreeNode)bigNode).FSChildrenChanged += (s, e) => { lock (counts) counts.Add(e.Added.Count); release.WaitOne(); };
            object handle = controller.Expand(bigNode, true);
            TestSupport.PumpUntil(() => { lock (counts) return counts.Count == 1; });
            controller.ExpandAbort(handle);
            release.Set();
            // Half a second gives any leftover batch time to arrive; the list must still hold just
            // the one batch of 100.
            Thread.Sleep(500);
            Assert.Equal(new[] { 100 }, counts);
        }

        [Fact]
        public void AdvanceStateChecksFilesAndRollsUpFolders()
        {
            // With top-level checkboxes off, the nodes under the root are built with the NA state.
            Configuration.ShowTopLevelCheckboxes = false;
            Assert.All(Expand(controller.RootNode), n => Assert.Equal(FSTreeNodeState.NA, n.State));
            Configuration.ShowTopLevelCheckboxes = true;

            List<FSObjectSetChangedEventArgs> changes = new List<FSObjectSetChangedEventArgs>();
            controller.FilesToUploadSet.FSObjectSetChanged += (s, e) => changes.Add(e);
            IFSTreeNode sub = Child(controller.RootNode, "sub");
            List<IFSTreeNode> subChildren = Expand(sub);
            // Children come in name order, so index 0 is d.pdf and index 1 is e.bin, whose type is
            // not allowed.
            IFSTreeNode pdf = subChildren[0], bin = subChildren[1];
            Assert.Equal(FSTreeNodeState.NA, bin.State);
            // Advancing an NA node changes nothing and raises no set change.
            controller.AdvanceState(bin);
            Assert.Empty(changes);

            int stateChanges = 0;
            sub.StateChanged += (s, e) => stateChanges++;
            // Checking the folder's only allowed file makes the folder Indeterminate with one
            // StateChanged, and the set reports the folder as Partial.
            controller.AdvanceState(pdf);
            Assert.Equal(FSTreeNodeState.Checked, pdf.State);
            Assert.Equal(FSTreeNodeState.Indeterminate, sub.State);
            Assert.Equal(1, stateChanges);
            Assert.Equal(Path.Combine(tree, "sub", "d.pdf"), changes.Single().Added.Single().FullName);
            Assert.Equal(TreeMatch.Partial, controller.FilesToUploadSet.Contains(Path.Combine(tree, "sub")));

            // Advancing the Indeterminate folder checks it and the set reports it as Complete;
            // advancing once more unchecks both the folder and its file.
            controller.AdvanceState(sub);
            Assert.Equal(FSTreeNodeState.Checked, sub.State);
            Assert.Equal(TreeMatch.Complete, controller.FilesToUploadSet.Contains(Path.Combine(tree, "sub")));

            controller.AdvanceState(sub);
            Assert.Equal(FSTreeNodeState.Unchecked, sub.State);
            Assert.Equal(FSTreeNodeState.Unchecked, pdf.State);
            // The object reported as removed is the same instance that was first added.
            Assert.Same(changes[0].Added.Single(), changes.Last().Removed.Single());
            Assert.Equal(TreeMatch.None, controller.FilesToUploadSet.Contains(Path.Combine(tree, "sub", "d.pdf")));
        }

        [Fact]
        public void AddToUploadQueuesAllowedFilesOnly()
        {
            // The set is shared by all tests, so counts are measured against this starting value.
            FSObjectSet set = controller.FilesToUploadSet;
            int before = set.FileCount;
            Assert.True(controller.AddToUpload(Path.Combine(tree, "a.pdf")));
            // c.exe exists, so the call returns true, yet only a.pdf raises the count; a missing
            // path returns false.
            Assert.True(controller.AddToUpload(Path.Combine(tree, "c.exe")));
            Assert.False(controller.AddToUpload(Path.Combine(tree, "missing.pdf")));
            Assert.Equal(before + 1, set.FileCount);

            // Adding the folder queues a.pdf, b.txt and sub/d.pdf, skips the hidden file and the
            // types that are not allowed, and does not queue a.pdf twice.
            Assert.True(controller.AddToUpload(tree));
            Assert.Equal(new[] { "a.pdf", "b.txt", "d.pdf" }, set.Files.Where(f => f.FullName.StartsWith(tree)).Select(f => f.LeafName));
            Assert.Equal(TreeMatch.Complete, set.Contains(tree));

            // Removing one subfolder drops the tree to Partial; removing the tree itself restores
            // the starting count.
            controller.RemoveFromUpload(Path.Combine(tree, "sub"));
            Assert.Equal(TreeMatch.Partial, set.Contains(tree));
            controller.RemoveFromUpload(tree);
            Assert.Equal(before, set.FileCount);
        }

        [Fact]
        public void ShortcutSavesAndReadsBack()
        {
            string link = Path.Combine(tree, "doc.lnk");
            ShellShortcut shortcut = new ShellShortcut(link);
            shortcut.Path = Path.Combine(tree, "a.pdf");
            shortcut.Arguments = "/TN \"My Template\" /TI 3 /Auto";
            shortcut.Description = "Upload with My Template";
            // Save writes the link file, and a second ShellShortcut on the same path reads the
            // stored values back.
            shortcut.Save();

            ShellShortcut read = new ShellShortcut(link);
            Assert.Equal(shortcut.Path, read.Path);
            Assert.Equal(shortcut.Arguments, read.Arguments);
            Assert.Equal(shortcut.Description, read.Description);

            // A file that is not a valid shortcut reads back as an empty Path rather than
            // throwing.
            File.WriteAllText(link, "not a link");
            Assert.Equal("", new ShellShortcut(link).Path);
        }
    }
}
