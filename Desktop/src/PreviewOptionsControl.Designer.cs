namespace Desktop
{
    partial class PreviewOptionsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Component designer generated code
        // =================================
        #region Component designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.previewOptionsExtraSuffix = new System.Windows.Forms.Label();
            this.previewOptionsExtraTextBox = new System.Windows.Forms.TextBox();
            this.previewOptionsExtraLabel = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.previewOptionsPopup = new Desktop.PopupMenu();
            this.SuspendLayout();
            // 
            // previewOptionsExtraSuffix
            // 
            this.previewOptionsExtraSuffix.AutoSize = true;
            this.previewOptionsExtraSuffix.Location = new System.Drawing.Point(213, 36);
            this.previewOptionsExtraSuffix.Margin = new System.Windows.Forms.Padding(0);
            this.previewOptionsExtraSuffix.Name = "previewOptionsExtraSuffix";
            this.previewOptionsExtraSuffix.Size = new System.Drawing.Size(79, 13);
            this.previewOptionsExtraSuffix.TabIndex = 181;
            this.previewOptionsExtraSuffix.Text = "  (e.g. 1,3-5,21)";
            this.previewOptionsExtraSuffix.Visible = false;
            // 
            // previewOptionsExtraTextBox
            // 
            this.previewOptionsExtraTextBox.Location = new System.Drawing.Point(143, 33);
            this.previewOptionsExtraTextBox.Name = "previewOptionsExtraTextBox";
            this.previewOptionsExtraTextBox.Size = new System.Drawing.Size(71, 20);
            this.previewOptionsExtraTextBox.TabIndex = 310;
            this.previewOptionsExtraTextBox.Visible = false;
            // 
            // previewOptionsExtraLabel
            // 
            this.previewOptionsExtraLabel.Location = new System.Drawing.Point(47, 36);
            this.previewOptionsExtraLabel.Name = "previewOptionsExtraLabel";
            this.previewOptionsExtraLabel.Size = new System.Drawing.Size(92, 13);
            this.previewOptionsExtraLabel.TabIndex = 179;
            this.previewOptionsExtraLabel.Text = "Max percentage";
            this.previewOptionsExtraLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.previewOptionsExtraLabel.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 6);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(50, 13);
            this.label6.TabIndex = 177;
            this.label6.Text = "Previews";
            // 
            // previewOptionsPopup
            // 
            this.previewOptionsPopup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.previewOptionsPopup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.previewOptionsPopup.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.previewOptionsPopup.Location = new System.Drawing.Point(58, 1);
            this.previewOptionsPopup.Name = "previewOptionsPopup";
            this.previewOptionsPopup.Size = new System.Drawing.Size(236, 24);
            this.previewOptionsPopup.TabIndex = 300;
            this.previewOptionsPopup.Tag = -1;
            this.previewOptionsPopup.ValueId = -1;
            // 
            // PreviewOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.previewOptionsExtraTextBox);
            this.Controls.Add(this.previewOptionsExtraLabel);
            this.Controls.Add(this.previewOptionsPopup);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.previewOptionsExtraSuffix);
            this.Name = "PreviewOptionsControl";
            this.Size = new System.Drawing.Size(300, 55);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Controls

        /// <summary>
        /// This label is for the additional information associated 
        /// with the selected expansion option. In particular it is
        /// used to get the number of pages for the options that
        /// require pages to be specified.
        /// </summary>
        private System.Windows.Forms.Label previewOptionsExtraLabel;
        public System.Windows.Forms.Label previewOptionsExtraSuffix;
        public System.Windows.Forms.TextBox previewOptionsExtraTextBox;
        private System.Windows.Forms.Label label6;
        private PopupMenu previewOptionsPopup;
        #endregion
    }
}
