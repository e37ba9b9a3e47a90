/*
 * Runs a background upload with no visible main window. The context starts an upload through the
 * shared controller, keeps a hidden progress form, and shows a tray icon whose tooltip tracks
 * progress. Controller progress events drive the tray text, and the Completed or Aborted state
 * decides whether the thread exits at once or after a ten-second notification. The tray menu, a
 * balloon click and a double-click all reveal the hidden form, and closing that form ends the
 * message loop. The static Instance is set in the constructor, so it points at the most recently
 * created context.
 */
using System;
using System.Windows.Forms;
using Norvolix.Support;

namespace Desktop
{
    class AppContextBackgroundUpload : ApplicationContext
    {
        public static AppContextBackgroundUpload Instance { get; private set; }
        
        public NotifyIcon Tray { get; private set; }
        
        private MiniUploader TheWindow { get; set; }

        /// <summary>
        /// The order matters here. The progress handler is attached before UploadStart, so events
        /// raised once the upload starts reach it. The form and the tray icon also exist before any
        /// event can touch them.
        /// </summary>
        public AppContextBackgroundUpload()
        {
            Instance = this;
            
            FileBrowserController.Instance.UploadProgress += TheController_UploadProgress;
            
            // create the mini-uploader form
            TheWindow = new MiniUploader();
            
            TheWindow.FormClosed += TheWindow_FormClosed;
            
            // set up tray icon
            InitNotify();
            
            // Reading Handle makes WinForms create the form's native window now, before the form
            // is handed to UploadStart, even though the form is never shown here.
            var h = TheWindow.Handle;
            FileBrowserController.Instance.UploadStart(TheWindow, false, null, null);
        }
        
        private void InitNotify() {
            ContextMenu contextMenu = new ContextMenu();
            MenuItem menuItem = new MenuItem();
            
            menuItem.Text = "D&etails";
            menuItem.Click += ShowProgramWindow;
            contextMenu.MenuItems.Add(0, menuItem);
            
            menuItem = new MenuItem();
            menuItem.Text = "C&ancel Upload";
            menuItem.Click += CancelUpload;
            contextMenu.MenuItems.Add(1, menuItem);
            
            // NotifyIcon tooltip text is limited to 63 characters in the .NET Framework, which is
            // the bound the progress and completion code trims to.
            Tray = new NotifyIcon();
            Tray.Icon = Desktop.Properties.Resources.ApplicationIcon;
            Tray.Text = "Uploading files to Norvolix.com...";

            Tray.BalloonTipText = "Uploading files to Norvolix.com. Click here for more info.";
            Tray.BalloonTipTitle = "BrisaNo";
            Tray.BalloonTipIcon = ToolTipIcon.Info;
            Tray.BalloonTipClicked += ShowProgramWindow;
            Tray.ContextMenu = contextMenu;
            Tray.Visible = true;
            Tray.DoubleClick += ShowProgramWindow;

            Tray.ShowBalloonTip(10000);
        }
        
        /// <summary>
        /// Releases the tray icon before the base context disposes.
        /// </summary>
        protected override void Dispose(bool disposing) {
            Tray.Icon = null;
            Tray.Dispose();
            base.Dispose(disposing);
        }
        
        private void TheWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            ExitThread();
        }
	    
	    /// <summary>
	    /// Maps controller states onto the tray. Completed and Aborted both go to UploadCompleted
	    /// with a flag saying which one, preflight progress is ignored, and upload progress
	    /// rewrites the tooltip from Program.CurrentUpload.
	    /// </summary>
	    private void TheController_UploadProgress(object sender, UploadProgressEventArgs e)
        {
	        switch(e.State)
	        {
	            case UploadProgressEventArgs.UploadState.Completed:
	            case UploadProgressEventArgs.UploadState.Aborted:
	                UploadCompleted(UploadProgressEventArgs.UploadState.Aborted == e.State);
	                break;
	            case UploadProgressEventArgs.UploadState.PreflightProgress:
	                break;
	            case UploadProgressEventArgs.UploadState.UploadProgress:
	                Program.UploadState uState = Program.CurrentUpload;
	                int trayTextMax = 64-1;
	                String statusString = string.Format("Uploading \"{0}\" ({1} of {2})...", uState.CurrentFileName, uState.CurrentFileNumber, uState.FileCount);
	                if(statusString.Length>trayTextMax) {
	                    String ellipsis = "...";
	                    // Only the file name is shortened. Example: an 80-character status gives
	                    // decreaseBy = 80 - 63 + 3 = 20, so the name loses 20 characters and the
	                    // rebuilt status is 60 characters, within the limit.
	                    int decreaseBy = statusString.Length - trayTextMax + ellipsis.Length;
	                    String reducedFileName = uState.CurrentFileName.Substring(0, uState.CurrentFileName.Length - decreaseBy);
	                    statusString = string.Format("Uploading \"{0}\" ({1} of {2})...", reducedFileName, uState.CurrentFileNumber, uState.FileCount);
	                }
	                Tray.Text = statusString;
	                
	                break;
	        }
        }

        /// <summary>
        /// Acts only while the form is hidden; if the user has opened it, the context stays alive
        /// until the form is closed. A clean upload exits immediately. An abort, or any failed,
        /// preflight-failed or warning count, keeps the icon up with a summary first.
        /// </summary>
        private void UploadCompleted(bool aborted) {
            Program.UploadState uState = Program.CurrentUpload;
            if(!TheWindow.Visible) {
                if(aborted || uState.FailedCount + uState.PreflightFailedCount + uState.WarningCount > 0) {
                    
                    // show notification for 10 seconds
                    String trayText = Program.UploadCompleteMessage(aborted);
                    // The message is cut to 60 characters and the three-character ellipsis is
                    // added. Example: a 70-character message gives decreaseBy = 70 - 63 + 3 = 10,
                    // keeping 60 characters, and adding '...' makes 63.
                    if(trayText.Length>63) {
                        String ellipsis = "...";
                        int decreaseBy = trayText.Length - 63 + ellipsis.Length;
                        trayText = trayText.Substring(0, trayText.Length - decreaseBy);
                        trayText += ellipsis;
                    }
                    Tray.Text = trayText;
                    Tray.BalloonTipText = "Some errors occurred during the upload. Click here for more info.";
                    Tray.ShowBalloonTip(10000);
                    
                    // after ten seconds, exit unless the main window has been shown
                    OnDelay.VoidFunc onComplete = () => { if(!TheWindow.Visible) ExitThread(); };
                    OnDelay.Do(onComplete, 10000);
                    
                } else
                    ExitThread();
            }
        }

        #region Windows events
        /// <summary>
        /// Executed when the application thread exits.
        /// </summary>
        protected override void ExitThreadCore()
        {
            
            base.ExitThreadCore();
        }
        
        /// <summary>
        /// Executed when the main form is closed.
        /// </summary>
        protected override void OnMainFormClosed(object sender, EventArgs e)
        {
            base.OnMainFormClosed(sender, e);
        }

        #endregion

        /// <summary>
        /// Tray menu action that only requests the abort; this method does not exit the thread
        /// itself.
        /// </summary>
        private void CancelUpload(object sender, EventArgs e) {
            FileBrowserController.Instance.UploadAbort();
        }

        private delegate void ShowWindow();
        private void ShowProgramWindow(object sender, EventArgs e) {
            TheWindow.Show();
        }
    }
}
