/*
 * Provides a drop-down picker control built from a borderless ToolStrip that holds a single
 * ToolStripDropDownButton, whose caption, Name and Tag hold the current selection. Each menu
 * item's Name stores its raw label and its Tag stores an integer id, and check marks are matched
 * to the selection by Name. A user click flows through UpdateChecked, SetValue and _SetValue, then
 * raises ValueChanged. Setting ValueId or adding an item as the current value goes through
 * _SetValue only, so those paths raise no event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Desktop
{
    /// <summary>
    /// Event data that carries a single category string, which is fixed at construction and exposed
    /// read-only.
    /// </summary>
    public class CategoryMenuValueChangedEventArgs : EventArgs
    {
        private String cat = null;
        public CategoryMenuValueChangedEventArgs(String category)
        {
            this.cat = category;
        }

        public String Category
        {
            get { return cat; }
        }
    }

    public class PopupMenu : UserControl
    {
        #region Events

        public event PopupMenuValueChangedEventHandler ValueChanged;
        public event EventHandler DropDownOpening;

        #endregion

        private IContainer components;
        private Panel parentContainer;
        private ToolStrip toolStrip;
        private ToolStripDropDownButton thePicker;

        public PopupMenu()
        {
            this.InitializeComponent();
            this.InitializePicker();
        }

        #region Event Handlers
        /// <summary>
        /// Must run after InitializeComponent, because the designer sets the button's Tag to an
        /// empty string. Resetting it to -1 lets the (Int32) cast in ValueId succeed before any
        /// value is chosen.
        /// </summary>
        private void InitializePicker()
        {
            this.thePicker.EnabledChanged += new EventHandler(this.thePicker_EnabledChanged);
            this.thePicker.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.thePicker_DropDownItemClicked);
            this.thePicker.Tag = -1;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Stretches the button to the control's current width on every layout pass, so the
            // clickable area follows resizing.
            this.thePicker.Width = this.Width;
        }

        void thePicker_EnabledChanged(object sender, EventArgs e)
        {
            // Reads the control's own Enabled state, showing white when enabled and the control's
            // back colour when disabled.
            this.thePicker.BackColor = (this.Enabled) ? Color.White : this.BackColor;
            this.toolStrip.BackColor = (this.Enabled) ? Color.White : this.BackColor;
        }

        public void AddItem(String name)
        {
            this.AddItem(name, -1, false);
        }

        public void AddItem(String name, Int32 id)
        {
            this.AddItem(name, id, false);
        }

        public void AddItem(String name, Int32 id, Boolean setAsCurrentValue)
        {
            // Name keeps the raw label for matching, while Text doubles each '&' so the menu shows
            // it literally. For example, "R&D" displays as "R&D" rather than as "RD" with an
            // underlined D.
            ToolStripMenuItem tmi = new ToolStripMenuItem(name);
            tmi.Name = name;
            tmi.Text = tmi.Text.Replace("&", "&&");
            tmi.Tag = id;
            this.thePicker.DropDownItems.Add(tmi);
            if (setAsCurrentValue)
            {
                this._SetValue(name, id);
            }
        }

        /// <summary>
        /// Returns the first menu item whose Tag equals id, or null. Every item must carry an Int32
        /// Tag, which AddItem guarantees.
        /// </summary>
        private ToolStripMenuItem FindItem(Int32 id)
        {
            foreach (ToolStripItem tsi in this.thePicker.DropDownItems)
            {
                if (tsi is ToolStripMenuItem)
                {
                    ToolStripMenuItem tmi = tsi as ToolStripMenuItem;
                    if (id == ((Int32)tmi.Tag))
                    {
                        return tmi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks every item whose Name equals name and unchecks the rest, so several items with
        /// the same name are all checked. It returns true only if some check state actually
        /// flipped. Null is treated as an empty name, which unchecks everything.
        /// </summary>
        private Boolean UpdateChecked(String name)
        {
            if (name == null) { name = string.Empty;}
            Boolean changed = false;
            foreach (ToolStripItem tsi in this.thePicker.DropDownItems)
            {
                if (tsi is ToolStripMenuItem)
                {
                    ToolStripMenuItem tmi = tsi as ToolStripMenuItem;
                    Boolean isChecked = (String.Equals(tmi.Name, name));
                    if (tmi.Checked != isChecked)
                    {
                        changed = true;
                        tmi.Checked = isChecked;
                    }
                }
            }
            return changed;
        }

        void thePicker_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Clicking the item that is already checked flips nothing, so no ValueChanged is
            // raised for a repeat selection.
            Boolean statusChanged = this.UpdateChecked(e.ClickedItem.Name);
            if (statusChanged)
            {
                this.SetValue(e.ClickedItem);
            }
        }

        private void SetValue(ToolStripItem mi)
        {
            // _SetValue calls UpdateChecked again, but the checks already match, so that second
            // call changes nothing.
            this._SetValue(mi.Name, (Int32)mi.Tag);
            this.OnValueChanged(mi.Name, (Int32)mi.Tag);
        }

        public virtual void OnValueChanged(String name, Int32 id)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, new PopupMenuValueChangedEventArgs(name, id));
            }
        }

        public Int32 ValueId
        {
            get
            {
                return (Int32)this.thePicker.Tag;
            }
            set
            {
                // An id with no matching item shows "[ various ]" and stores -1, so ValueId then
                // reads back -1 rather than the requested id.
                ToolStripMenuItem tsmi = this.FindItem(value);
                if (tsmi != null)
                {
                    this._SetValue(tsmi.Name, (Int32)tsmi.Tag);
                }
                else
                {
                    this._SetValue("[ various ]", -1);
                }
            }
        }

        public String ValueName
        {
            // Returns null while the placeholder caption is showing, because _SetValue clears the
            // button's Name in that case.
            get { return this.thePicker.Name; }
        }

        private void _SetValue(String name, Int32 id)
        {
            this.UpdateChecked(name);
            // A null or empty name resets the button to the placeholder caption with id -1,
            // whatever id was passed.
            if (String.IsNullOrEmpty(name))
            {
                this.thePicker.Text = "--Select a Category--";
                this.thePicker.Name = null;
                this.thePicker.Tag = -1;
            }
            else
            {
                this.thePicker.Name = name;
                this.thePicker.Text = name.Replace("&", "&&");
                this.thePicker.Tag = id;
            }
        }

        private void thePicker_DropDownOpening(object sender, EventArgs e)
        {
            this.OnDropDownOpening(e);
        }

        public virtual void OnDropDownOpening(EventArgs e)
        {
            if (this.DropDownOpening != null)
            {
                this.DropDownOpening(this, e);
            }
        }

        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.parentContainer = new Panel();
            this.toolStrip = new ToolStrip();
            this.thePicker = new ToolStripDropDownButton();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // parentContainer
            // 
            this.parentContainer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.parentContainer.BorderStyle = BorderStyle.FixedSingle;
            this.parentContainer.Location = new Point(0, 0);
            this.parentContainer.Name = "parentContainer";
            this.parentContainer.Size = new Size(138, 24);
            this.parentContainer.TabIndex = 14;
            this.parentContainer.TabStop = true;
            this.parentContainer.Visible = false;
            // 
            // toolStrip
            // 
            this.toolStrip.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackgroundImageLayout = ImageLayout.None;
            this.toolStrip.Dock = DockStyle.None;
            this.toolStrip.GripMargin = new Padding(0);
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.thePicker });
            this.toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.toolStrip.Location = new Point(-1, -2);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = ToolStripRenderMode.Professional;
            this.toolStrip.Size = new Size(141, 29);
            this.toolStrip.Stretch = true;
            this.toolStrip.TabIndex = 11;
            this.toolStrip.TabStop = true;
            // 
            // thePicker
            // 
            this.thePicker.AutoSize = false;
            this.thePicker.BackgroundImageLayout = ImageLayout.None;
            this.thePicker.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.thePicker.Font = new Font("Microsoft Sans Serif", 9F);
            this.thePicker.Margin = new Padding(0, 1, 0, 0);
            this.thePicker.Name = "thePicker";
            this.thePicker.Overflow = ToolStripItemOverflow.Never;
            this.thePicker.Size = new Size(140, 24);
            this.thePicker.Tag = "";
            this.thePicker.Text = "[ none ]";
            this.thePicker.TextAlign = ContentAlignment.MiddleLeft;
            this.thePicker.DropDownOpening += new EventHandler(this.thePicker_DropDownOpening);
            // 
            // PopupMenu
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.parentContainer);
            this.Name = "PopupMenu";
            this.Size = new Size(141, 24);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        public delegate void PopupMenuValueChangedEventHandler(Object sender, PopupMenuValueChangedEventArgs e);
    }

    public class PopupMenuValueChangedEventArgs : EventArgs
    {
        String name;
        Int32 id;

        public PopupMenuValueChangedEventArgs(String name, Int32 id)
        {
            this.name = name;
            this.id = id;
        }

        public String Name 
        { 
            get { return this.name; } 
        }

        public Int32 Id 
        { 
            get { return this.id; } 
        }
    }
}
