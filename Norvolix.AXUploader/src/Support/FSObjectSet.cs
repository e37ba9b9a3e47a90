using System;
using System.Collections.Generic;
using System.IO;

namespace Norvolix.Support
{
    public enum TreeMatch
    {
        None,
        Partial,
        Complete
    }

    public class FSObjectSetChangedEventArgs : EventArgs
    {
        public FSObjectSetChangedEventArgs(IEnumerable<IFSObject> added, ICollection<IFSObject> removed)
        {
            Added = added;
            Removed = removed;
        }

        /// <summary>
        /// Either may be null.
        /// </summary>
        public IEnumerable<IFSObject> Added { get; private set; }
        public ICollection<IFSObject> Removed { get; private set; }
    }

    /// <summary>
    /// The files to upload, keyed by full name, in the order they were added. It also remembers
    /// the folders that were queued whole. Read and changed on the UI thread.
    /// </summary>
    public class FSObjectSet
    {
        readonly List<IFSObject> files = new List<IFSObject>();
        readonly Dictionary<string, IFSObject> byName = new Dictionary<string, IFSObject>(StringComparer.Ordinal);
        readonly HashSet<string> selected = new HashSet<string>(StringComparer.Ordinal);
        readonly HashSet<string> wholeFolders = new HashSet<string>(StringComparer.Ordinal);
        bool selectionDropped;

        internal FSObjectSet()
        {
        }

        public event EventHandler<FSObjectSetChangedEventArgs> FSObjectSetChanged;
        public event EventHandler FSObjectSelectionChanged;

        public int FileCount
        {
            get { return files.Count; }
        }

        public IEnumerable<IFSObject> Files
        {
            get { return files.ToArray(); }
        }

        public IEnumerable<IFSObject> SelectedItems
        {
            get { return files.FindAll(f => selected.Contains(f.FullName)); }
        }

        /// <summary>
        /// Key = full name, value = selected. Unknown keys are ignored.
        /// </summary>
        public void Select(Dictionary<string, bool> changes)
        {
            foreach (KeyValuePair<string, bool> change in changes)
            {
                if (!byName.ContainsKey(change.Key))
                    continue;
                if (change.Value)
                    selected.Add(change.Key);
                else
                    selected.Remove(change.Key);
            }
            RaiseSelectionChanged();
        }

        public TreeMatch Contains(string path)
        {
            if (string.IsNullOrEmpty(path))
                return TreeMatch.None;
            if (byName.ContainsKey(path) || wholeFolders.Contains(path))
                return TreeMatch.Complete;
            return files.Exists(f => IsUnder(f.FullName, path)) ? TreeMatch.Partial : TreeMatch.None;
        }

        internal bool IsQueued(string path)
        {
            return byName.ContainsKey(path);
        }

        internal void AddWholeFolder(string path)
        {
            wholeFolders.Add(path);
        }

        /// <summary>
        /// Queues a file that is not queued yet and returns its object, or null.
        /// </summary>
        internal IFSObject Add(string fullName)
        {
            if (byName.ContainsKey(fullName))
                return null;
            IFSObject fso = new FSObject(new FSDocument(fullName));
            files.Add(fso);
            byName.Add(fullName, fso);
            return fso;
        }

        /// <summary>
        /// Removes the file, or every file under the folder, and forgets the whole folders that
        /// held it or lie under it. Returns the removed objects.
        /// </summary>
        internal List<IFSObject> Remove(string path)
        {
            List<IFSObject> removed = files.FindAll(f => f.FullName == path || IsUnder(f.FullName, path));
            foreach (IFSObject fso in removed)
            {
                byName.Remove(fso.FullName);
                selectionDropped |= selected.Remove(fso.FullName);
            }
            files.RemoveAll(f => !byName.ContainsKey(f.FullName));
            wholeFolders.RemoveWhere(w => w == path || IsUnder(path, w) || IsUnder(w, path));
            return removed;
        }

        internal void RaiseChanged(List<IFSObject> added, List<IFSObject> removed)
        {
            EventHandler<FSObjectSetChangedEventArgs> handler = FSObjectSetChanged;
            if (handler != null)
                handler(this, new FSObjectSetChangedEventArgs(added, removed));
            if (selectionDropped)
            {
                selectionDropped = false;
                RaiseSelectionChanged();
            }
        }

        void RaiseSelectionChanged()
        {
            EventHandler handler = FSObjectSelectionChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// True when path lies below folder.
        /// </summary>
        internal static bool IsUnder(string path, string folder)
        {
            string prefix = folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
            return path.Length > prefix.Length && path.StartsWith(prefix, StringComparison.Ordinal);
        }
    }
}
