/*
 * Follows one upload by listening to the controller's UploadProgress event from construction until
 * the form closes. On Started it sets the headline and starts a timer that cycles through the
 * image list frames. UploadingFile updates the title and the current-file line. Completed or
 * UploadAborted stops the animation, shows a success or failure icon and the summary text, and
 * relabels Cancel as Done. While an upload is running, closing only hides the form, so it keeps
 * receiving progress events.
 */
using System;
using System.Windows.Forms;
using Norvolix.Support;
using Norvolix.AXUploader;
using Desktop.Properties;

namespace Desktop
{
    public partial class MiniUploader : Form
    {
        public MiniUploader()
        {
            InitializeComponent();
            // The handler stays attached while the form is hidden and is removed only in
            // OnFormClosed.
            FileBrowserController.Instance.UploadProgress += new EventHandler<UploadProgressEventArgs>(TheController_UploadProgress);

            this.progressTextBox.Text = "Initializing upload...";
            // Shows the first frame before any Started event starts the animation.
            this.progressImage.Image = this.imageList1.Images[0];
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Detaches from the controller singleton so it no longer calls into this form after it
            // closes.
            FileBrowserController.Instance.UploadProgress -= TheController_UploadProgress;
            base.OnFormClosed(e);
        }
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// The Started case uses the designer text of topMessageTextBox as a format string. It only
        /// works on the first Started event, because the result no longer holds placeholders. For
        /// example, 3 files and template "Report" give "Uploading 3 files to norvolix using the
        /// "Report" Template".
        /// </summary>
        void TheController_UploadProgress(object sender, UploadProgressEventArgs e)
        {
            // Counts and file names come from Program.CurrentUpload. The event args only supply
            // which state was reached.
            Program.UploadState state = Program.CurrentUpload;
            switch (e.State)
            {
                case UploadProgressEventArgs.UploadState.Started:
                    StartProgramAnimation();
                    if (TemplateLibrary.Instance.SelectedTemplate != null)
                    {
                        string templateName = TemplateLibrary.Instance.SelectedTemplate.Name;
                        // A FileCount of 1 gives "file", and any other count, including 0, gives
                        // "files".
                        string noun = state.FileCount > 1 ? "files" : "file";
                        this.topMessageTextBox.Text = string.Format(this.topMessageTextBox.Text, state.FileCount, noun, templateName);
                    }
                    else
                    {
                        string noun = state.FileCount > 1 ? "files" : "file";
                        // Without a selected template, the headline names the current user
                        // instead.
                        this.topMessageTextBox.Text = string.Format("Uploading {0} {1} to {2}'s Norvolix account", state.FileCount, noun, Credentials.Instance.CurrentUser);
                    }
                    break;
                case UploadProgressEventArgs.UploadState.UploadingFile:
                    {
                        // Example: file 2 of 5 gives the title "BrisaNo: (2 of 5)...".
                        this.Text = string.Format("BrisaNo: ({0} of {1})...", state.CurrentFileNumber, state.FileCount);
                        string progressNote = string.Format("Uploading \"{0}\"...", state.CurrentFileName);
                        this.progressTextBox.Text = progressNote;
                    }
                    break;
                case UploadProgressEventArgs.UploadState.UploadAborted:
                case UploadProgressEventArgs.UploadState.Completed:
                    // Both end states share one path, and the aborted flag is passed on only to
                    // choose the completion message.
                    UploadCompleted(e.State == UploadProgressEventArgs.UploadState.UploadAborted);
                    break;
                default:
                    break;
            }
        }
        private void StartProgramAnimation()
        {
            // A new timer is created on each call, and the previous one is let go. Its Tag holds
            // the frame counter, starting at 0.
            if (this.animator != null)
                this.animator.Dispose();
            this.animator = new Timer();
            // The frame counter lives in Tag as a boxed int, which the tick handler unboxes.
            this.animator.Tag = 0;
            this.animator.Tick += new EventHandler(UploadingFileTicker_Tick);
            // Each frame shows for 100 ms, so the four designer frames repeat every 400 ms.
            this.animator.Interval = 100;
            this.animator.Start();
        }
        private void StopProgramAnimation(bool success)
        {
            this.animator.Stop();
            // The caller passes success only when there were no failures, preflight failures or
            // warnings.
            this.progressImage.Image = success ? global::Desktop.Properties.Resources.success16Img : global::Desktop.Properties.Resources.failed16Img;
        }

        private void UploadingFileTicker_Tick(object sender, EventArgs e)
        {
            // Any exception while advancing a frame is swallowed, and the current image stays in
            // place.
            try
            {
                Timer timer = sender as Timer;
                int counter = (int)timer.Tag;
                // A negative counter stops the frames from advancing.
                if (counter < 0)
                    return;
                int count = this.imageList1.Images.Count;
                // Example: counter 5 with 4 frames gives phase 1, the second image in the list.
                int phase = counter % count;
                this.progressImage.Image = this.imageList1.Images[phase];
                timer.Tag = counter + 1;
            }
            catch (Exception)
            {
            }
        }
        private void UploadCompleted(bool aborted)
        {
            Program.UploadState state = Program.CurrentUpload;
            this.cancelButton.Text = "Done";
            this.hideButton.Visible = false;
            // Warnings count here as well, so an upload with only warnings still gets the failed
            // icon and keeps the designer text "Show error log...".
            bool hasAnyFailures = (state.FailedCount + state.PreflightFailedCount + state.WarningCount) > 0;
            this.StopProgramAnimation(hasAnyFailures == false);
            
            string newProgressMessage = Program.UploadCompleteMessage(aborted);
            if (hasAnyFailures == false)
            {
                this.ShowErrorLogLink.Text = "Show upload log...";
            }
            // The log link appears after every completion, whether or not anything failed.
            this.ShowErrorLogLink.Visible = true;
            // Drops the "(n of m)" progress from the title.
            this.Text = "BrisaNo:";
            this.progressTextBox.Text = newProgressMessage;
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // During an upload, closing is cancelled and the form is hidden. Otherwise the method
            // returns without cancelling, and the form closes.
            if (FileBrowserController.Instance.IsUploadInProgress)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        private void hideButton_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (FileBrowserController.Instance.IsUploadInProgress)
            {
                DialogResult dlgresult = MessageBox.Show(UploaderResources.CancelUploadMsg, UploaderResources.PopupDialogTitle, MessageBoxButtons.YesNo);
                if (dlgresult == DialogResult.Yes)
                {
                    // Checked again because the upload may have finished while the confirmation
                    // box was open.
                    if (FileBrowserController.Instance.IsUploadInProgress)
                    {
                        FileBrowserController.Instance.UploadAbort();
                    }
                }
            }
            else
            {
                // With no upload running, the button acts as Done and closes the form, which
                // triggers the unsubscription in OnFormClosed.
                this.Close();
            }
        }

        private void ShowErrorLogLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the current session log file, which is the same file whether the link reads
            // error log or upload log.
            FSUtils.OpenTextFile(FileBrowserController.Instance.Logger.CurrentSessionLogFilePath);
        }

        private void progressImage_Click(object sender, EventArgs e)
        {
        }
    }
}
