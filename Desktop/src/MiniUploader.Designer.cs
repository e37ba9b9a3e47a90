namespace Desktop
{
    partial class MiniUploader
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Desktop.MiniUploader));
            this.hideButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.topMessageTextBox = new System.Windows.Forms.TextBox();
            this.progressTextBox = new System.Windows.Forms.TextBox();
            this.progressImage = new System.Windows.Forms.PictureBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ShowErrorLogLink = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.progressImage)).BeginInit();
            this.SuspendLayout();
            // 
            // hideButton
            // 
            this.hideButton.Location = new System.Drawing.Point(210, 107);
            this.hideButton.Name = "hideButton";
            this.hideButton.Size = new System.Drawing.Size(75, 23);
            this.hideButton.TabIndex = 0;
            this.hideButton.Text = "Hide";
            this.hideButton.UseVisualStyleBackColor = true;
            this.hideButton.Click += new System.EventHandler(this.hideButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.AutoSize = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(291, 107);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(87, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel Upload";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // topMessageTextBox
            // 
            this.topMessageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.topMessageTextBox.Location = new System.Drawing.Point(13, 13);
            this.topMessageTextBox.Name = "topMessageTextBox";
            this.topMessageTextBox.ReadOnly = true;
            this.topMessageTextBox.Size = new System.Drawing.Size(365, 13);
            this.topMessageTextBox.TabIndex = 2;
            this.topMessageTextBox.TabStop = false;
            this.topMessageTextBox.Text = "Uploading {0} {1} to norvolix using the \"{2}\" Template";
            // 
            // progressTextBox
            // 
            this.progressTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.progressTextBox.Location = new System.Drawing.Point(39, 36);
            this.progressTextBox.Multiline = true;
            this.progressTextBox.Name = "progressTextBox";
            this.progressTextBox.ReadOnly = true;
            this.progressTextBox.Size = new System.Drawing.Size(327, 45);
            this.progressTextBox.TabIndex = 3;
            this.progressTextBox.TabStop = false;
            // 
            // progressImage
            // 
            this.progressImage.Location = new System.Drawing.Point(18, 35);
            this.progressImage.Name = "progressImage";
            this.progressImage.Size = new System.Drawing.Size(21, 23);
            this.progressImage.TabIndex = 4;
            this.progressImage.TabStop = false;
            this.progressImage.Click += new System.EventHandler(this.progressImage_Click);
            // 
            // imageList1
            // 
            this.imageList1.Images.Add(global::Desktop.Properties.Resources.uploading1);
            this.imageList1.Images.Add(global::Desktop.Properties.Resources.uploading4);
            this.imageList1.Images.Add(global::Desktop.Properties.Resources.uploading3);
            this.imageList1.Images.Add(global::Desktop.Properties.Resources.uploading2);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "uploading1");
            this.imageList1.Images.SetKeyName(1, "uploading4");
            this.imageList1.Images.SetKeyName(2, "uploading3");
            this.imageList1.Images.SetKeyName(3, "uploading2");
            // 
            // ShowErrorLogLink
            // 
            this.ShowErrorLogLink.AutoSize = true;
            this.ShowErrorLogLink.Location = new System.Drawing.Point(36, 112);
            this.ShowErrorLogLink.Name = "ShowErrorLogLink";
            this.ShowErrorLogLink.Size = new System.Drawing.Size(84, 13);
            this.ShowErrorLogLink.TabIndex = 5;
            this.ShowErrorLogLink.TabStop = true;
            this.ShowErrorLogLink.Text = "Show error log...";
            this.ShowErrorLogLink.Visible = false;
            this.ShowErrorLogLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ShowErrorLogLink_LinkClicked);
            // 
            // MiniUploader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(394, 142);
            this.Controls.Add(this.ShowErrorLogLink);
            this.Controls.Add(this.progressImage);
            this.Controls.Add(this.progressTextBox);
            this.Controls.Add(this.topMessageTextBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.hideButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MiniUploader";
            this.ShowInTaskbar = false;
            this.Text = "BrisaNo"; 
            ((System.ComponentModel.ISupportInitialize)(this.progressImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button hideButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TextBox topMessageTextBox;
        private System.Windows.Forms.TextBox progressTextBox;
        private System.Windows.Forms.PictureBox progressImage;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.LinkLabel ShowErrorLogLink;
        private System.Windows.Forms.Timer animator;
    }
}
