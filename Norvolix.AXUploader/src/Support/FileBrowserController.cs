/*
 * Keeps the browser tree, the upload queue and the upload run in step through one shared instance
 * created by Init. Expanding a node builds fresh child nodes and records each by path in
 * latestNodes. Each child gets a state computed from the queue and the set of uploaded paths.
 * Checking a node, or adding or removing a path, changes the FSObjectSet under the sync lock.
 * Changed then recomputes every recorded node's state and raises the events. UploadStart copies
 * the queue and posts each file through an IDocumentServer on a worker thread, sending progress
 * and each success to the owner control's thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace Norvolix.Support
{
    public interface IFileBrowserController
    {
        FSObjectSet FilesToUploadSet { get; }
        bool IsUploadInProgress { get; }
        IFSTreeNode RootNode { get; }
        void RemoveFromUpload(string fullName);
        /// <summary>
        /// Returns a handle that only ExpandAbort reads; null means the expansion already finished
        /// on the calling thread.
        /// </summary>
        object Expand(IFSTreeNode node, bool async);
        void ExpandAbort(object handle);
        void AdvanceState(IFSTreeNode node);
    }

    /// <summary>
    /// The file browser's model: the tree, the files to upload and the upload run. One instance
    /// per process. Tree states and the set change on the UI thread; folder listings and the
    /// upload run on worker threads.
    /// </summary>
    public class FileBrowserController : IFileBrowserController
    {
        /// <summary>
        /// The handle of an asynchronous expansion.
        /// </summary>
        class ExpandJob
        {
            /// <summary>
            /// Volatile because the UI thread sets it while the worker polls it between entries.
            /// </summary>
            public volatile bool Cancelled;
        }

        static FileBrowserController instance;

        /// <summary>
        /// Guards the queue, the uploaded paths and latestNodes, which worker listings and UI
        /// actions both touch.
        /// </summary>
        readonly object sync = new object();
        readonly FSObjectSet filesToUpload = new FSObjectSet();
        /// <summary>
        /// Paths that got an OK status; a file listed here and no longer queued shows as Uploaded.
        /// </summary>
        readonly HashSet<string> uploaded = new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// Holds the last node object made for each path. A new expansion of a folder replaces its
        /// older nodes here, so only the newest ones get state updates from Changed.
        /// </summary>
        readonly Dictionary<string, FSTreeNode> latestNodes = new Dictionary<string, FSTreeNode>(StringComparer.Ordinal);
        FSTreeNode rootNode;
        volatile bool uploadInProgress;
        /// <summary>
        /// Set by UploadAbort; the worker checks it before each file, and again at the end to pick
        /// the Aborted outcome.
        /// </summary>
        volatile bool abortRequested;

        FileBrowserController(string appDataPath)
        {
            Logger = new UploadLogger(appDataPath);
        }

        public static FileBrowserController Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The first call creates the instance; later calls keep it and only swap the root. A
        /// null appDataPath keeps the earlier one.
        /// </summary>
        public static void Init(IShellItem root, string appDataPath)
        {
            // Instance stays null until the first Init, so readers before then get null.
            if (instance == null)
                instance = new FileBrowserController(appDataPath);
            else if (appDataPath != null)
                instance.Logger.AppDataPath = appDataPath;
            // The root is NA, so AdvanceState ignores it.
            instance.rootNode = new FSTreeNode(root);
            instance.rootNode.SetState(FSTreeNodeState.NA);
        }

        public static void Launch(string fullPath, string fileType)
        {
            // Opens the file with its associated program through the shell.
            Process.Start(new ProcessStartInfo(fullPath) { UseShellExecute = true });
        }

        /// <summary>
        /// Always raised through the owner control given to UploadStart.
        /// </summary>
        public event EventHandler<UploadProgressEventArgs> UploadProgress;

        public UploadLogger Logger { get; private set; }

        public FSObjectSet FilesToUploadSet
        {
            get { return filesToUpload; }
        }

        public bool IsUploadInProgress
        {
            get { return uploadInProgress; }
        }

        public IFSTreeNode RootNode
        {
            get { return rootNode; }
        }

        #region Tree
        /// <summary>
        /// Lists the node's children as new node objects. Synchronously it raises FSChildrenChanged
        /// once and returns null; otherwise a worker raises it every 100 entries and at the end,
        /// always with the whole list so far, and the returned handle aborts it.
        /// </summary>
        public object Expand(IFSTreeNode node, bool async)
        {
            FSTreeNode parent = (FSTreeNode)node;
            if (!async)
            {
                ListChildren(parent, null);
                return null;
            }
            ExpandJob job = new ExpandJob();
            // Exceptions are caught inside the worker, so a failing listing ends quietly instead
            // of reaching the thread's top level.
            Thread worker = new Thread(delegate()
            {
                try
                {
                    ListChildren(parent, job);
                }
                catch (Exception)
                {
                    // The node may have left its tree meanwhile.
                }
            });
            // Background, so an unfinished listing does not keep the process alive.
            worker.IsBackground = true;
            worker.Start();
            return job;
        }

        /// <summary>
        /// Only sets a flag: the worker may be waiting on the UI thread.
        /// </summary>
        public void ExpandAbort(object handle)
        {
            ExpandJob job = handle as ExpandJob;
            if (job != null)
                job.Cancelled = true;
        }

        void ListChildren(FSTreeNode parent, ExpandJob job)
        {
            List<IFSTreeNode> children = new List<IFSTreeNode>();
            // ChildNodes reads the whole folder on the first step and then yields lazily, so
            // cancellation is checked between yielded nodes, not during the read.
            foreach (FSTreeNode child in ChildNodes(parent))
            {
                if (job != null && job.Cancelled)
                    return;
                // The node is registered and its state computed under one lock. Any Changed that
                // runs afterwards will include it, and a concurrent queue change cannot
                // interleave.
                lock (sync)
                {
                    latestNodes[child.FullPath] = child;
                    child.SetState(ComputeState(child));
                }
                children.Add(child);
                // Batch events get copies, so handlers keep a stable list while the worker adds
                // more. With 250 children, the events carry 100, then 200, then all 250.
                if (job != null && children.Count % 100 == 0)
                    parent.RaiseChildrenChanged(new List<IFSTreeNode>(children));
            }
            if (job == null || !job.Cancelled)
                parent.RaiseChildrenChanged(children);
        }

        static IEnumerable<FSTreeNode> ChildNodes(FSTreeNode parent)
        {
            // A root with no path lists its shell item's children as top-level folders; a root
            // with a path lists that folder.
            if (parent.IsRoot && parent.FullPath == null)
            {
                foreach (IShellItem item in parent.ShellItem.Children)
                    yield return new FSTreeNode(item.Path, item.DisplayName, true, item.MiniIconIndex) { IsTopLevel = true };
                yield break;
            }
            List<string> folders, files;
            ListFolder(parent.FullPath, out folders, out files);
            foreach (string folder in folders)
                yield return new FSTreeNode(folder, Path.GetFileName(folder), true, 0) { IsTopLevel = parent.IsRoot };
            foreach (string file in files)
                yield return new FSTreeNode(file, Path.GetFileName(file), false, 1) { IsTopLevel = parent.IsRoot };
        }

        /// <summary>
        /// The visible subfolders and files, each sorted by name; nothing when unreadable.
        /// </summary>
        static void ListFolder(string path, out List<string> folders, out List<string> files)
        {
            folders = new List<string>();
            files = new List<string>();
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                foreach (DirectoryInfo sub in dir.GetDirectories())
                {
                    if (IsVisible(sub))
                        folders.Add(sub.FullName);
                }
                foreach (FileInfo file in dir.GetFiles())
                {
                    if (IsVisible(file))
                        files.Add(file.FullName);
                }
            }
            catch (Exception)
            {
                // Any failure partway, such as denied access, empties both lists, so a half-read
                // folder shows as empty.
                folders.Clear();
                files.Clear();
            }
            // Sorts by leaf name, case-insensitively: "A.pdf" comes before "b.pdf".
            Comparison<string> byName = (a, b) => StringComparer.OrdinalIgnoreCase.Compare(Path.GetFileName(a), Path.GetFileName(b));
            folders.Sort(byName);
            files.Sort(byName);
        }

        static bool IsVisible(FileSystemInfo info)
        {
            // Names starting with a dot count as hidden even without the Hidden attribute.
            return !info.Name.StartsWith(".") && (info.Attributes & FileAttributes.Hidden) == 0;
        }

        static bool IsAllowed(string path)
        {
            // Compares the extension with its dot through the set's case-insensitive comparer, so
            // "Report.PDF" matches an allowed ".pdf".
            return Configuration.AllowedTypes.Contains(Path.GetExtension(path));
        }

        FSTreeNodeState ComputeState(FSTreeNode node)
        {
            if (node.IsTopLevel && !Configuration.ShowTopLevelCheckboxes)
                return FSTreeNodeState.NA;
            if (node.IsFolder)
            {
                // A folder is Checked when it was queued whole, and Indeterminate when some queued
                // file lies below it. For example, with C:\a\b\x.pdf queued on its own, folder
                // C:\a shows Indeterminate.
                switch (filesToUpload.Contains(node.FullPath))
                {
                    case TreeMatch.Complete:
                        return FSTreeNodeState.Checked;
                    case TreeMatch.Partial:
                        return FSTreeNodeState.Indeterminate;
                    default:
                        return FSTreeNodeState.Unchecked;
                }
            }
            if (!IsAllowed(node.FullPath))
                return FSTreeNodeState.NA;
            // Queued wins over Uploaded, so a file that was uploaded and then queued again shows
            // Checked.
            if (filesToUpload.IsQueued(node.FullPath))
                return FSTreeNodeState.Checked;
            return uploaded.Contains(node.FullPath) ? FSTreeNodeState.Uploaded : FSTreeNodeState.Unchecked;
        }

        /// <summary>
        /// Checks an unchecked, partly checked or uploaded node and unchecks a checked one, then
        /// updates every node's state and the set's listeners.
        /// </summary>
        public void AdvanceState(IFSTreeNode node)
        {
            FSTreeNode fsNode = (FSTreeNode)node;
            switch (fsNode.State)
            {
                case FSTreeNodeState.NA:
                    return;
                case FSTreeNodeState.Checked:
                    RemoveFromUpload(fsNode.FullPath);
                    break;
                // Unchecked, Indeterminate and Uploaded nodes land here; for a folder, files
                // already queued are skipped and only the rest are added.
                default:
                    Changed(Queue(fsNode.FullPath, fsNode.IsFolder), null);
                    break;
            }
        }
        #endregion

        #region Files to upload
        /// <summary>
        /// Queues a file of an allowed type, or a folder's allowed files down to DepthLimit.
        /// Returns false only when the path is neither a file nor a folder.
        /// </summary>
        public bool AddToUpload(string path)
        {
            // Makes a full path without a trailing separator, so keys match the paths ListFolder
            // produces: C:\docs\ becomes C:\docs. A one-character path such as "/" stays as it is.
            string fullPath = Path.GetFullPath(path);
            if (fullPath.Length > 1)
                fullPath = fullPath.TrimEnd(Path.DirectorySeparatorChar);
            bool isFolder = Directory.Exists(fullPath);
            if (!isFolder && !File.Exists(fullPath))
                return false;
            // A file of a type that is not allowed adds nothing, yet the method still returns
            // true.
            Changed(Queue(fullPath, isFolder), null);
            return true;
        }

        public void RemoveFromUpload(string fullName)
        {
            List<IFSObject> removed;
            lock (sync)
                removed = filesToUpload.Remove(fullName);
            // Tree states are refreshed even when nothing matched; the set's event fires only for
            // actual removals.
            Changed(null, removed);
        }

        List<IFSObject> Queue(string path, bool isFolder)
        {
            List<IFSObject> added = new List<IFSObject>();
            lock (sync)
            {
                if (isFolder)
                    QueueFolder(path, 1, added);
                else if (IsAllowed(path))
                    QueueFile(path, added);
            }
            return added;
        }

        void QueueFolder(string folder, int depth, List<IFSObject> added)
        {
            // The folder is recorded whole before listing, so Contains reports it Complete even
            // when it holds no allowed files.
            filesToUpload.AddWholeFolder(folder);
            List<string> folders, files;
            ListFolder(folder, out folders, out files);
            foreach (string file in files)
            {
                if (IsAllowed(file))
                    QueueFile(file, added);
            }
            // With DepthLimit 2, the checked folder (depth 1) and its subfolders (depth 2) are
            // read, and nothing deeper. Each subfolder read is also recorded whole.
            if (Configuration.DepthLimit > 0 && depth >= Configuration.DepthLimit)
                return;
            foreach (string sub in folders)
            {
                // A linked folder could lead back up the tree.
                if ((File.GetAttributes(sub) & FileAttributes.ReparsePoint) == 0)
                    QueueFolder(sub, depth + 1, added);
            }
        }

        void QueueFile(string path, List<IFSObject> added)
        {
            // Add returns null for a path already queued, so added holds only new files.
            IFSObject fso = filesToUpload.Add(path);
            if (fso != null)
                added.Add(fso);
        }

        /// <summary>
        /// Brings the node states up to date, then tells the set's listeners.
        /// </summary>
        void Changed(List<IFSObject> added, List<IFSObject> removed)
        {
            // StateChanged is raised after the lock is released, so UI handlers do not hold up
            // worker listings.
            List<FSTreeNode> changed = new List<FSTreeNode>();
            lock (sync)
            {
                foreach (FSTreeNode node in latestNodes.Values)
                {
                    // Every recorded node is rechecked. Unchecking one file of a whole folder
                    // forgets that folder, so its node turns Indeterminate, or Unchecked when
                    // nothing under it remains queued.
                    if (node.SetState(ComputeState(node)))
                        changed.Add(node);
                }
            }
            foreach (FSTreeNode node in changed)
                node.RaiseStateChanged();
            if ((added != null && added.Count > 0) || (removed != null && removed.Count > 0))
                filesToUpload.RaiseChanged(added, removed);
        }
        #endregion

        #region Upload
        /// <summary>
        /// Uploads a snapshot of the queued files on a worker thread. Progress is raised on the
        /// owner's thread, and the worker waits for each handler.
        /// </summary>
        public void UploadStart(Control owner, bool isPrivate, NameValueCollection postParams, string endpointUri)
        {
            if (uploadInProgress)
                return;
            // Works on a snapshot, so files queued later wait for the next run.
            List<IFSObject> files = new List<IFSObject>(filesToUpload.Files);
            // Explicit postParams replace the configured ones entirely. private_flag is added only
            // when neither carries it, so a supplied value wins over isPrivate.
            NameValueCollection fields = new NameValueCollection(postParams ?? Configuration.PostParams);
            if (fields["private_flag"] == null)
                fields["private_flag"] = isPrivate ? "true" : "false";
            string uri = endpointUri ?? Configuration.EndpointURIWithParams;

            // Set before the worker starts, so IsUploadInProgress is already true when this
            // returns.
            uploadInProgress = true;
            abortRequested = false;
            Thread worker = new Thread(delegate() { UploadRun(owner, files, fields, uri); });
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// The worker stops after the current file.
        /// </summary>
        public void UploadAbort()
        {
            if (uploadInProgress)
                abortRequested = true;
        }

        void UploadRun(Control owner, List<IFSObject> files, NameValueCollection fields, string uri)
        {
            UploadProgressEventArgs.UploadState end = UploadProgressEventArgs.UploadState.Complete;
            try
            {
                Report(owner, new UploadProgressEventArgs(UploadProgressEventArgs.UploadState.Initializing, UploadProgressEventArgs.UploadFileState.Uploading, null));
                Report(owner, new UploadProgressEventArgs(UploadProgressEventArgs.UploadState.Started, UploadProgressEventArgs.UploadFileState.Uploading, null));
                // One server is created per run and used for every file in it.
                IDocumentServer server = DocumentServerFactory.Create();
                foreach (IFSObject file in files)
                {
                    if (abortRequested)
                        break;
                    Report(owner, new UploadProgressEventArgs(UploadProgressEventArgs.UploadState.UploadFile, UploadProgressEventArgs.UploadFileState.Uploading, file));

                    // Stays 0 when Upload throws, so handlers then see status 0 and the exception
                    // message as ResponseText.
                    HttpStatusCode status = 0;
                    string response;
                    try
                    {
                        status = server.Upload(new FSDocument(file.FullName), fields, uri, out response);
                    }
                    catch (Exception ex)
                    {
                        response = ex.Message;
                    }
                    // Only 200 counts as success; any other status, including other 2xx codes, is
                    // reported as Failed.
                    bool success = status == HttpStatusCode.OK;
                    if (success)
                        OnOwnerThread(owner, delegate() { MarkUploaded(file); });

                    UploadProgressEventArgs done = new UploadProgressEventArgs(UploadProgressEventArgs.UploadState.UploadFile,
                        success ? UploadProgressEventArgs.UploadFileState.Success : UploadProgressEventArgs.UploadFileState.Failed, file);
                    done.HttpStatus = status;
                    done.ResponseText = response;
                    Report(owner, done);
                }
            }
            catch (Exception)
            {
                // A failing handler ends the run; the end is still reported below.
            }
            // Abort wins over Complete even when it was requested after the last file was sent.
            if (abortRequested)
                end = UploadProgressEventArgs.UploadState.Aborted;
            // Cleared before the final report, so its handlers can start a new run.
            uploadInProgress = false;
            try
            {
                Report(owner, new UploadProgressEventArgs(end, UploadProgressEventArgs.UploadFileState.Uploading, null));
            }
            catch (Exception)
            {
            }
        }

        void MarkUploaded(IFSObject file)
        {
            lock (sync)
                uploaded.Add(file.FullName);
            // Removing the file refreshes node states and raises the set event, so the file's node
            // turns Uploaded.
            RemoveFromUpload(file.FullName);
        }

        void Report(Control owner, UploadProgressEventArgs e)
        {
            OnOwnerThread(owner, delegate()
            {
                EventHandler<UploadProgressEventArgs> handler = UploadProgress;
                if (handler != null)
                    handler(this, e);
            });
        }

        static void OnOwnerThread(Control owner, MethodInvoker action)
        {
            // Invoke blocks the worker until the action finishes, and it passes the action's
            // exceptions back to the worker. That is how a failing progress handler ends the run.
            if (owner.InvokeRequired)
                owner.Invoke(action);
            else
                action();
        }
        #endregion
    }
}
