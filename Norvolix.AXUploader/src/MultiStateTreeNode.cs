/*
 * A tree node with a MultiCheckState in place of the Boolean check. Setting the state also sets
 * StateImageIndex to the state's numeric value, so the state image list must be in enum order.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Norvolix.AXUploader
{
    [ComVisible(false)]
    class MultiStateTreeNode : TreeNode
    {
        MultiCheckState checkState;

        public MultiStateTreeNode() : base()
        {

        }

        public new bool Checked
        {
            // Any use of Checked throws, so callers must use CheckState instead.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The state of the node.
        /// </summary>
        public virtual MultiCheckState CheckState
        {
            get
            {
                return this.checkState;
            }
            set
            {
                this.checkState = value;
                this.StateImageIndex = (int)value;
            }
        }

        public virtual void CycleState()
        {
            // Moves to the next numeric enum value and wraps from Uploaded back to Unchecked.
            if (this.CheckState == MultiCheckState.Uploaded)
                CheckState = MultiCheckState.Unchecked;
            else
                CheckState = (MultiCheckState)((int)CheckState + 1);
        }
    }
}
