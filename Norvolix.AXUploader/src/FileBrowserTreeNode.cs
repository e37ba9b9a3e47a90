using System;
using System.Collections.Generic;
using Norvolix.Support;
using System.Threading;
using System.Drawing;

namespace Norvolix.AXUploader
{
    class FileBrowserTreeNode : MultiStateTreeNode
    {
        public delegate void ChildrenAdded(ICollection<IFSTreeNode> items);
        public ChildrenAdded childAddedDelegate;

        IFSTreeNode fsTreeNode;
        System.Windows.Forms.Timer loadingTimer;

        public FileBrowserTreeNode(IFSTreeNode item)
            : base()
        {
            this.fsTreeNode = item;
            this.Text = item.DisplayName;
            ImageIndex = item.MiniIconIndex;
            SelectedImageIndex = item.MiniIconIndex;
            SyncCheckState();

            item.StateChanged += new EventHandler<EventArgs>(item_StateChanged);
            if (FSTreeNode.IsFolder)
            {
                InitCollapsedFolderState();
                item.FSChildrenChanged += new EventHandler<FSChildrenChangedEventArgs>(item_FSChildrenChanged);
            }

            childAddedDelegate = new ChildrenAdded(ChildrenAddedMethod);
        }

        public void InitCollapsedFolderState()
        {
            Nodes.Clear(); // Collapsing must clear the subtree it seems.
            // A dummy child makes the expand glyph appear on a folder before its contents are
            // known; expansion or ChildrenAddedMethod replaces it.
            Nodes.Add("pjp-placeholder", "", 2147470168);
        }

        /// <summary>
        /// Synchronizes the node's check state with the item check state. For efficiency, this method must
        /// sync at every level so that roll-up check state calculations at any level are simple and fast.
        /// 
        /// The assumption here is that this node is a folder and is part of the permanent tree (possibly expanded). 
        /// That is, the node always exists.
        /// </summary>
        private void SyncCheckState()
        {
            // The root keeps its default state, and so the image index the node starts with.
            if (this.FSTreeNode.IsRoot)
                return;

            switch (this.FSTreeNode.State)
            {
                case FSTreeNodeState.Unchecked:
                    this.CheckState = MultiCheckState.Unchecked;
                    break;

                case FSTreeNodeState.Checked:
                    this.CheckState = MultiCheckState.Checked;
                    break;

                case FSTreeNodeState.Indeterminate:
                    this.CheckState = MultiCheckState.Indeterminate;
                    break;

                case FSTreeNodeState.NA:
                    this.CheckState = MultiCheckState.NoValue;
                    break;

                case FSTreeNodeState.Uploaded:
                    this.CheckState = MultiCheckState.Uploaded;
                    break;
            }
        }

        void item_FSChildrenChanged(object sender, FSChildrenChangedEventArgs e)
        {
            ICollection<IFSTreeNode> items = e.Added;
            // Child change events may arrive on a worker thread, so tree nodes are created through
            // Invoke on the UI thread.
            if (TreeView.InvokeRequired) 
            {
                this.TreeView.Invoke(childAddedDelegate, new object[] { items });
            }
            else
            {
                this.ChildrenAddedMethod(items);
            }
            // when changes occur to the children, the children add items in the TreeView
        }

        private void ChildrenAddedMethod(ICollection<IFSTreeNode> items)
        {
            // This clears the placeholder or loading marker, and stops a pending loading timer so
            // that it does not relabel a real child.
            Nodes.Clear();
            if (loadingTimer != null)
            {
                this.loadingTimer.Stop();
                loadingTimer = null;
            }
            foreach (IFSTreeNode childItem in items)
            {
                FileBrowserTreeNode child = new FileBrowserTreeNode(childItem);
                Nodes.Add(child);
            }
        }

        void item_StateChanged(object sender, EventArgs e)
        {
            // When the item is destined for upload, the state changes.
            SyncCheckState();
        }

        public IFSTreeNode FSTreeNode
        {
            get { return this.fsTreeNode; }
        }

        public void StartLoadingTimer(int msecsDelaySoFar)
        {
            // Interval 1 shows the marker on the next message loop pass.
            this.loadingTimer = new System.Windows.Forms.Timer();
            this.loadingTimer.Tick += new EventHandler(LoadingTicker);
            this.loadingTimer.Interval = 1;
            this.loadingTimer.Start();
        }
        private void LoadingTicker(Object myObject, EventArgs myEventArgs)
        {
            // Nodes[0] is the placeholder here; it is relabelled as the clickable loading marker
            // shown in red.
            System.Windows.Forms.TreeNode child = Nodes[0];
            child.ForeColor = Color.Red;
            this.loadingTimer.Stop();
            this.loadingTimer = null;
            child.Text = UploaderResources.LoadingInProgressLabel;
        }
    }
}
