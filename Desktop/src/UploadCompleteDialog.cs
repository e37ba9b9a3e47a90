/*
 * Shows a fixed dialog once an upload has finished. It fills the main message from
 * Program.UploadCompleteMessage and picks the success or failed icon from the current upload's
 * counts. A link opens the current session's log file, and the OK button closes the dialog.
 */
using System;
using System.Windows.Forms;

using Norvolix.Support;

namespace Desktop
{
    public class UploadCompleteDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private Button okButton;
        private LinkLabel ShowLogLink;
        private PictureBox progressImage;
        private TextBox mainTextBox;
        private TextBox topMessageTextBox;
        /// <summary>
        /// Holds the failed and success images under the keys "failed" and "success". The
        /// constructor assigns the icon directly from the resources instead.
        /// </summary>
        private ImageList imageList2;

        #region Constructor
        public UploadCompleteDialog(Boolean aborted)
        {
            this.InitializeComponent();
            // Warnings count against success. With 0 failed, 0 preflight-failed and 1 warning the
            // sum is 1, so the failed icon is shown and the link and top message keep their
            // resource text.
            Boolean success = (Program.CurrentUpload.FailedCount +
                    Program.CurrentUpload.PreflightFailedCount +
                    Program.CurrentUpload.WarningCount) <= 0;

            this.mainTextBox.Text = Program.UploadCompleteMessage(aborted);

            if (success)
            {
                this.progressImage.Image =Properties.Resources.success16Img;

                this.ShowLogLink.Text = "Show upload log...";
                this.topMessageTextBox.Text = "The upload succeeded.";
            }
            else
            {
                this.progressImage.Image = Properties.Resources.failed16Img;
            }
        }
        #endregion
        #region Event Handlers
        private void ShowErrorLogLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string logPath = FileBrowserController.Instance.Logger.CurrentSessionLogFilePath;
            // The dialog closes only when the log file was opened; if opening fails, it stays
            // open.
            if (FSUtils.OpenTextFile(logPath))
            {
                this.Close();
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.Close();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadCompleteDialog));
            this.okButton = new Button();
            this.ShowLogLink = new LinkLabel();
            this.progressImage = new PictureBox();
            this.mainTextBox = new TextBox();
            this.topMessageTextBox = new TextBox();
            this.imageList2 = new ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.progressImage)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // ShowLogLink
            // 
            resources.ApplyResources(this.ShowLogLink, "ShowLogLink");
            this.ShowLogLink.Name = "ShowLogLink";
            this.ShowLogLink.TabStop = true;
            this.ShowLogLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.ShowErrorLogLink_LinkClicked);
            // 
            // progressImage
            // 
            this.progressImage.BackColor = System.Drawing.SystemColors.Control;
            this.progressImage.InitialImage = null;
            resources.ApplyResources(this.progressImage, "progressImage");
            this.progressImage.Name = "progressImage";
            this.progressImage.TabStop = false;
            // 
            // mainTextBox
            // 
            this.mainTextBox.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.mainTextBox, "mainTextBox");
            this.mainTextBox.Name = "mainTextBox";
            this.mainTextBox.ReadOnly = true;
            this.mainTextBox.TabStop = false;
            // 
            // topMessageTextBox
            // 
            this.topMessageTextBox.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.topMessageTextBox, "topMessageTextBox");
            this.topMessageTextBox.Name = "topMessageTextBox";
            this.topMessageTextBox.ReadOnly = true;
            this.topMessageTextBox.TabStop = false;
            // 
            // imageList2
            // 
            this.imageList2.Images.Add(Properties.Resources.failed16Img);
            this.imageList2.Images.Add(Properties.Resources.success16Img);
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "failed");
            this.imageList2.Images.SetKeyName(1, "success");
            // 
            // UploadCompleteDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.ShowLogLink);
            this.Controls.Add(this.progressImage);
            this.Controls.Add(this.mainTextBox);
            this.Controls.Add(this.topMessageTextBox);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadCompleteDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.progressImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
