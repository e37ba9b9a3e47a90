using System;
using System.Collections.Generic;
using System.IO;

namespace Norvolix.Support
{
    /// <summary>
    /// A file queued for upload. The set hands out one instance per file.
    /// </summary>
    public interface IFSObject
    {
        string FullName { get; }
        string LeafName { get; }
        bool IsFile { get; }
        long Size { get; }
        string Type { get; }
    }

    /// <summary>
    /// A document path as given; the constructor does not touch the disk.
    /// </summary>
    public class FSDocument
    {
        public FSDocument(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; private set; }
    }

    public class FSObject : IFSObject
    {
        long size = -1;

        public FSObject(FSDocument doc)
        {
            FullName = doc.FullPath;
        }

        public string FullName { get; private set; }

        public string LeafName
        {
            get { return Path.GetFileName(FullName); }
        }

        public bool IsFile
        {
            get { return true; }
        }

        /// <summary>
        /// Read from disk on first access; 0 when the file has gone.
        /// </summary>
        public long Size
        {
            get
            {
                if (size < 0)
                {
                    FileInfo fi = new FileInfo(FullName);
                    size = fi.Exists ? fi.Length : 0;
                }
                return size;
            }
        }

        public string Type
        {
            get { return Path.GetExtension(FullName).ToLowerInvariant(); }
        }
    }

    public enum FSTreeNodeState
    {
        Unchecked,
        Checked,
        Indeterminate,
        NA,
        Uploaded
    }

    public interface IFSTreeNode
    {
        string DisplayName { get; }
        /// <summary>
        /// Index into the tree's image list: 0 folder, 1 document, 2 drive.
        /// </summary>
        int MiniIconIndex { get; }
        bool IsFolder { get; }
        bool IsRoot { get; }
        FSTreeNodeState State { get; }
        /// <summary>
        /// Raised on the UI thread only.
        /// </summary>
        event EventHandler<EventArgs> StateChanged;
        /// <summary>
        /// May be raised on a worker thread.
        /// </summary>
        event EventHandler<FSChildrenChangedEventArgs> FSChildrenChanged;
    }

    public class FSChildrenChangedEventArgs : EventArgs
    {
        public FSChildrenChangedEventArgs(ICollection<IFSTreeNode> added)
        {
            Added = added;
        }

        /// <summary>
        /// The full child list so far, not only the newest children.
        /// </summary>
        public ICollection<IFSTreeNode> Added { get; private set; }
    }

    public class FSTreeNode : IFSTreeNode
    {
        FSTreeNodeState state;

        internal FSTreeNode(IShellItem shellItem)
        {
            ShellItem = shellItem;
            IsRoot = true;
            IsFolder = true;
            DisplayName = shellItem.DisplayName;
            MiniIconIndex = shellItem.MiniIconIndex;
            FullPath = shellItem.Path;
            FileType = "";
        }

        internal FSTreeNode(string fullPath, string displayName, bool isFolder, int miniIconIndex)
        {
            FullPath = fullPath;
            DisplayName = displayName;
            IsFolder = isFolder;
            MiniIconIndex = miniIconIndex;
            FileType = isFolder ? "" : Path.GetExtension(fullPath).ToLowerInvariant();
        }

        /// <summary>
        /// The shell item of the root node; null for every other node.
        /// </summary>
        internal IShellItem ShellItem { get; private set; }
        internal bool IsTopLevel { get; set; }

        public string FullPath { get; private set; }
        public string FileType { get; private set; }
        public string DisplayName { get; private set; }
        public int MiniIconIndex { get; private set; }
        public bool IsFolder { get; private set; }
        public bool IsRoot { get; private set; }

        public FSTreeNodeState State
        {
            get { return state; }
        }

        /// <summary>
        /// Stores the state and tells whether it changed; the caller raises StateChanged.
        /// </summary>
        internal bool SetState(FSTreeNodeState newState)
        {
            bool changed = state != newState;
            state = newState;
            return changed;
        }

        internal void RaiseStateChanged()
        {
            EventHandler<EventArgs> handler = StateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        internal void RaiseChildrenChanged(ICollection<IFSTreeNode> children)
        {
            EventHandler<FSChildrenChangedEventArgs> handler = FSChildrenChanged;
            if (handler != null)
                handler(this, new FSChildrenChangedEventArgs(children));
        }

        public event EventHandler<EventArgs> StateChanged;
        public event EventHandler<FSChildrenChangedEventArgs> FSChildrenChanged;
    }
}
