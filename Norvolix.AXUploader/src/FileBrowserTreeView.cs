/*
 * Shows file-system items from an IFileBrowserController as a tree with multi-state check boxes,
 * folders that load on demand, and a right-click menu to open a file or its folder. On expand, the
 * controller is asked to expand the node; a non-null result is stored in the node's Tag and the
 * node's loading timer is started. Clicking the loading label passes that Tag to ExpandAbort and
 * collapses the parent on a later timer tick. Collapsing puts the placeholder child back. Check
 * clicks are sent to the controller's AdvanceState. BrowserController must be set before
 * expanding, collapsing, checking or clicking a loading label.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Norvolix.Support;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using System.Media;

namespace Norvolix.AXUploader
{
    class FileBrowserTreeView : MultiStateTreeView
    {
        /// <summary>
        /// Win32 tree-view messages and flags used for double buffering and for painting through
        /// WM_PRINTCLIENT.
        /// </summary>
        const int TVS_EX_DOUBLEBUFFER = 0x0004;
        const int TV_FIRST = 0x1100;
        const int TVM_SETEXTENDEDSTYLE = TV_FIRST + 44;
        const int TVM_GETEXTENDEDSTYLE = TV_FIRST + 45;
        const int TVM_SETBKCOLOR = TV_FIRST + 29;
        const int WM_PRINTCLIENT = 792;
        const int PRF_CLIENT = 0x00000004;

        /// <summary>
        /// Assigned through BrowserController; the expand, collapse, abort and check handlers use
        /// it without a null check.
        /// </summary>
        IFileBrowserController browserController;
        private IContainer components;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem openFolderMenuItem;
        private ContextMenuStrip contextMenuStrip1;

        public FileBrowserTreeView()
        {
            InitializeComponent();
            // Menu items are looked up by Name, so these keys must match the names set in
            // InitializeComponent, which has to run first.
            this.contextMenuStrip1.Items["openMenuItem"].Click += new EventHandler(OpenMenuItem_Click);
            this.contextMenuStrip1.Items["openFolderMenuItem"].Click += new EventHandler(OpenFolderMenuItem_Click);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Styles are applied here because SendMessage needs the native handle, which exists
            // only from this point.
            base.OnHandleCreated(e);

            if (Configuration.UseDoubleBufferOnList)
            {
                this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                // Outside Vista, UserPaint is turned on, so OnPaint has to ask the native control
                // to draw itself.
                if (!XShellAPI.IsWinVista)
                    this.SetStyle(ControlStyles.UserPaint, true);

                UpdateExtendedStyles();
                // Outside XP, the native control is also given BackColor, converted to a Win32
                // color value.
                if (!XShellAPI.IsWinXP)
                    SendMessage(this.Handle, TVM_SETBKCOLOR, 0, ColorTranslator.ToWin32(this.BackColor));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // With UserPaint on, the native tree is asked through DefWndProc to print its client
            // area into the paint Graphics' device context. The HDC must be released before
            // base.OnPaint uses the Graphics again.
            if (this.GetStyle(ControlStyles.UserPaint))
            {
                Message m = new Message();
                m.HWnd = this.Handle;
                m.Msg = FileBrowserTreeView.WM_PRINTCLIENT;
                m.WParam = e.Graphics.GetHdc();
                m.LParam = (IntPtr)FileBrowserTreeView.PRF_CLIENT;

                DefWndProc(ref m);
                e.Graphics.ReleaseHdc(m.WParam);
            }
            base.OnPaint(e);
        }

        private void UpdateExtendedStyles()
        {
            int exStyle = 0;

            exStyle |= TVS_EX_DOUBLEBUFFER;

            if (exStyle != 0)
                SendMessage(this.Handle, TVM_SETEXTENDEDSTYLE, TVS_EX_DOUBLEBUFFER, exStyle);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern int SendMessage(IntPtr handle, int messg, int wparam, int lparam);

        private void OpenFolderMenuItem_Click(object sender, EventArgs e)
        {
            FileBrowserTreeNode selectedNode = this.SelectedNode as FileBrowserTreeNode;
            if (selectedNode == null)
                return;

            FSTreeNode fsNode = selectedNode.FSTreeNode as FSTreeNode;
            if (fsNode == null)
                return;

            try
            {
                // The /select switch opens the item's folder in Explorer with the item
                // highlighted; the quotes keep paths with spaces whole. Any failure to start
                // Explorer is ignored.
                string argument = string.Format("/select, \"{0}\"", fsNode.FullPath);
                Process.Start("explorer.exe", argument);
            }
            catch
            {
            }
        }

        private void OpenMenuItem_Click(object sender, EventArgs e)
        {
            FileBrowserTreeNode selectedNode = this.SelectedNode as FileBrowserTreeNode;
            if (selectedNode == null)
                return;

            // Only concrete FSTreeNode items have FullPath; for any other IFSTreeNode, the menu
            // action does nothing.
            FSTreeNode fsNode = selectedNode.FSTreeNode as FSTreeNode;
            if (fsNode == null)
                return;

            try
            {
                FileBrowserController.Launch(fsNode.FullPath, fsNode.FileType);                
            }
            catch 
            {
                // If the launch throws, the user gets a message box instead of an exception.
                MessageBox.Show(UploaderResources.OpenDocumentFailed, UploaderResources.PopupDialogTitle, MessageBoxButtons.OK);
            }
        }

        public IFileBrowserController BrowserController
        {
            get { return this.browserController; }
            set { this.browserController = value; }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            FileBrowserTreeNode node = e.Node as FileBrowserTreeNode;
            if (node != null)
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // The stopwatch only measures this call. A non-null result is kept in Tag so that
                // OnMouseClick can hand it to ExpandAbort later.
                object expandResult = this.browserController.Expand(node.FSTreeNode, Configuration.ExpandAsync);
                sw.Stop();

                if (expandResult != null)
                {
                    node.StartLoadingTimer((int)sw.ElapsedMilliseconds);
                    node.Tag = expandResult;
                }
            }
            base.OnBeforeExpand(e);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            FileBrowserTreeNode node = e.Node as FileBrowserTreeNode;
            if (node != null)
            {
                // The root can never collapse. Returning early also skips base.OnBeforeCollapse,
                // so no BeforeCollapse event is raised.
                if (node.FSTreeNode == this.browserController.RootNode)
                {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnBeforeCollapse(e);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            FileBrowserTreeNode node = e.Node as FileBrowserTreeNode;
            if (node != null)
            {
                // The children are replaced with the placeholder, so the expand glyph stays and
                // the next expand loads the folder again.
                node.InitCollapsedFolderState();
            }
            base.OnAfterCollapse(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // The loading row is the plain TreeNode placeholder, not a FileBrowserTreeNode, and is
            // recognised by the start of its text. The abort handle is in its parent's Tag, set in
            // OnBeforeExpand.
            TreeViewHitTestInfo info = HitTest(e.X, e.Y);
            // Being in the process of loading a folder.
            if (!(info.Node is FileBrowserTreeNode) && 
                info.Location == TreeViewHitTestLocations.Label &&
                info.Node.Text.StartsWith(UploaderResources.LoadingInProgressLabel))
            {
                TreeNode parentNode = info.Node.Parent;
                object expandInProgress = parentNode.Tag;
                browserController.ExpandAbort(expandInProgress);
                // The collapse runs on a timer tick after this click instead of inside the click
                // handler. The return skips base.OnMouseClick.
                System.Windows.Forms.Timer collapseTimer = new System.Windows.Forms.Timer();
                collapseTimer.Tick += new EventHandler(AbortExpand);
                collapseTimer.Interval = 10;
                collapseTimer.Tag = parentNode;
                collapseTimer.Start();
                return;
            }

            if (e.Button == MouseButtons.Right &&
                info.Node is FileBrowserTreeNode)
            {
                if (info.Location == TreeViewHitTestLocations.Label ||
                    info.Location == TreeViewHitTestLocations.Image)
                {
                    // The node is selected first because both menu handlers act on SelectedNode.
                    this.SelectedNode = info.Node;
                    contextMenuStrip1.Show(this, new Point(e.X, e.Y));
                }
            }

            base.OnMouseClick(e);   
        }

        private void AbortExpand(object sender, System.EventArgs myEventArgs)
        {
            System.Windows.Forms.Timer timer = sender as System.Windows.Forms.Timer;
            // Stopping on the first tick makes the timer run once. Tag holds the parent node
            // stored when the timer was created.
            timer.Stop();
            FileBrowserTreeNode node = timer.Tag as FileBrowserTreeNode;
            node.Collapse();
            node.InitCollapsedFolderState();
        }

        protected override void OnMultiStateCheck(TreeNode node, TreeViewAction action)
        {
            // Does not call the base method, so BeforeCheck and AfterCheck are not raised and the
            // node does not cycle itself. The check image changes only when the controller raises
            // the item's StateChanged.
            FileBrowserTreeNode fileBrowserNode = node as FileBrowserTreeNode;
            if (fileBrowserNode != null)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    this.browserController.AdvanceState(fileBrowserNode.FSTreeNode);
                }
                finally
                {
                    // The default cursor is restored even if AdvanceState throws.
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing &&(components != null))
            {
                // components owns the context menu strip created in InitializeComponent.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openMenuItem
            // 
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.Size = new System.Drawing.Size(172, 22);
            this.openMenuItem.Text = "Open";
            // 
            // openFolderMenuItem
            // 
            this.openFolderMenuItem.Name = "openFolderMenuItem";
            this.openFolderMenuItem.Size = new System.Drawing.Size(172, 22);
            this.openFolderMenuItem.Text = "Open containing folder";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openMenuItem,
            this.openFolderMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(173, 48);
            this.LineColor = System.Drawing.Color.Black;
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
