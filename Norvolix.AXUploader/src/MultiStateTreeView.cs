using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms.VisualStyles;
using Norvolix.Support;

namespace Norvolix.AXUploader
{
    [ComVisible(false)]
    class MultiStateTreeView : TreeView
    {
        bool stateImageListInitialized = false;
        bool heightInfoInitialized = false;
        int maxVisibleItems = -1;
        int headerHeight = -1;
        int rowHeight = -1;

        public MultiStateTreeView()
        {
            // Root lines and connector lines are hidden only when the operating system supports
            // visual styles.
            if (VisualStyleInformation.IsSupportedByOS)
            {
                this.ShowRootLines = false;
                this.ShowLines = false;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                if (this.SelectedNode != null && this.StateImageList != null)
                {
                    this.OnMultiStateCheck(this.SelectedNode, TreeViewAction.ByKeyboard);
                }
                // Space is always consumed, even with no selection, so the base tree view never
                // toggles its own check box.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeViewHitTestInfo info = this.HitTest(e.X, e.Y);
            if (info.Location == TreeViewHitTestLocations.StateImage)
            {
                OnMultiStateCheck(info.Node, TreeViewAction.ByMouse);
                base.OnMouseDown(e);
            }
            else
            {                
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// Raises BeforeCheck and AfterCheck around the state cycle, so handlers can veto a change
        /// as with plain check boxes; the plain Checked flag is never used.
        /// </summary>
        protected virtual void OnMultiStateCheck(TreeNode node, TreeViewAction action)
        {
            TreeViewCancelEventArgs beforeCheckArgs = new TreeViewCancelEventArgs(node, false, action);
            this.OnBeforeCheck(beforeCheckArgs);
            if (!beforeCheckArgs.Cancel)
            {
                MultiStateTreeNode origNode = node as MultiStateTreeNode;
                if (origNode != null)
                {
                    origNode.CycleState();
                }
                this.OnAfterCheck(new TreeViewEventArgs(node, action));
            }
        }

        /// <summary>
        /// Creates a normal/checked/... check box state image list.
        /// </summary>
        public void InitCheckStateImageList()
        {
            // The images are built only once; later calls keep the list that is already in place.
            if (stateImageListInitialized)
                return;

            this.StateImageList = new ImageList();

            // Render the checkbox styles into our state image list.
            VisualStyleRenderer renderer = null;
            if (VisualStyleRenderer.IsSupported)
                renderer = new VisualStyleRenderer(VisualStyleElement.Button.CheckBox.UncheckedNormal);

            Rectangle bounds = new Rectangle(0, 0, StateImageList.ImageSize.Width, StateImageList.ImageSize.Height);
            // One bitmap is redrawn for each state, and each Add is given a copy of it, because
            // Mono's image list keeps the bitmap it is given rather than copying it.
            Bitmap bitmap = new Bitmap(StateImageList.ImageSize.Width, StateImageList.ImageSize.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                if (renderer == null)
                    ControlPaint.DrawCheckBox(graphics, bounds, ButtonState.Normal);
                else
                {
                    renderer.SetParameters(VisualStyleElement.Button.CheckBox.UncheckedNormal);
                    renderer.DrawBackground(graphics, bounds);
                }

                // Unchecked.
                StateImageList.Images.Add(new Bitmap(bitmap), Color.Transparent);

                // Checked.
                if (renderer == null)
                    ControlPaint.DrawCheckBox(graphics, bounds, ButtonState.Checked);
                else
                {
                    renderer.SetParameters(VisualStyleElement.Button.CheckBox.CheckedNormal);
                    renderer.DrawBackground(graphics, bounds);
                }

                StateImageList.Images.Add(new Bitmap(bitmap), Color.Transparent);

                // Indeterminate.
                if (renderer == null)
                    ControlPaint.DrawMixedCheckBox(graphics, bounds, ButtonState.Checked);
                else
                {
                    renderer.SetParameters(VisualStyleElement.Button.CheckBox.MixedNormal);
                    renderer.DrawBackground(graphics, bounds);
                }

                StateImageList.Images.Add(new Bitmap(bitmap), Color.Transparent);
            }

            Bitmap clearbitmap = new Bitmap(StateImageList.ImageSize.Width, StateImageList.ImageSize.Height);
            using (Graphics cleargraphics = Graphics.FromImage(clearbitmap))
            {
                // The fourth image is blank, so a node whose state maps to this index shows no
                // check box.
                StateImageList.Images.Add(clearbitmap, Color.Transparent);
                // Uploaded, the last state, shows no check box either.
                StateImageList.Images.Add(new Bitmap(clearbitmap), Color.Transparent);
            }
            stateImageListInitialized = true;
        }
        /// <summary>
        /// Determines the height of a tree node's item.
        /// </summary>
        private void InitHeightInfo()
        {
            if (!heightInfoInitialized)
            {
                TreeNode node = null;
                if (Nodes.Count == 0)
                {
                    // An empty tree has no row to measure, so a throwaway node is added and then
                    // removed by the Clear below, leaving the tree empty again.
                    node = new TreeNode("fake");
                    Nodes.Add(node);
                }
                rowHeight = Nodes[0].Bounds.Height;
                headerHeight = Nodes[0].Bounds.Top;
                if (node != null)
                {
                    Nodes.Clear();
                }
            }

            // Integer division drops a partly visible last row: a client height of 200 with a
            // header of 2 and rows of 18 gives 198 / 18 = 11 items.
            maxVisibleItems = (this.ClientRectangle.Height - headerHeight) / rowHeight;
            heightInfoInitialized = true;
        }

        /// <summary>
        /// Number of items that can be visibly accommodated in the tree view.
        /// </summary>
        public int MaxVisibleItems
        {
            get
            {
                if (!heightInfoInitialized)
                    InitHeightInfo();
                return maxVisibleItems;
            }
        }

        /// <summary>
        /// Height of a tree view item (single node).
        /// </summary>
        public int RowHeight
        {
            get
            {
                if (!heightInfoInitialized)
                    InitHeightInfo();
                return rowHeight;
            }
        }

        /// <summary>
        /// Height of the header of the tree view (permanent).
        /// </summary>
        public int HeaderHeight
        {
            get
            {
                if (!heightInfoInitialized)
                    InitHeightInfo();
                return headerHeight;
            }
        }

        /// <summary>
        /// Adjusts the height of the control so as to contain a last whole number of rows.
        /// Precondition: Visible is true, the TV has been drawn
        /// </summary>
        public void AdjustToExactHeight()
        {
            int spaceForRows = this.ClientRectangle.Height - this.HeaderHeight;
            int rowHeight = this.RowHeight;
            // Example: a client height of 200, header 2 and rows of 18 leave 198 % 18 = 0, so
            // nothing changes; with a client height of 210 the remainder is 10, more than half a
            // row, so 8 pixels are added.
            int overflowRemainder = spaceForRows % rowHeight;
            if (overflowRemainder > 0)
            {
                int add = 0;
                if (overflowRemainder > rowHeight / 2)
                    add = rowHeight - overflowRemainder; // Enough to round up to the next whole number.
                else
                    add = -overflowRemainder; // Needed to round down to the previous whole number.

                this.Height += add;
                // The row and header heights are kept, but the visible item count depends on the
                // new client height and must be recomputed.
                InitHeightInfo(); // since Height has changed
            }
        }
    }
}
