using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Norvolix.Support;

namespace Norvolix.AXUploader
{
	/// <summary>
	/// Script hosts bind event handlers by these DispId values, so renumbering or reusing one
	/// silently detaches existing page handlers.
	/// </summary>
	[Guid("CD72846E-9373-4cca-91C0-F42A2645E797"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IAXUploaderCtrlEvents
	{
		/// <summary>
		/// Raised when one or more files have uploaded successfully.
		/// </summary>
		[DispId(1)]
		void FilesUploaded(ArrayList files, bool arePrivate);
		[DispId(2)]
		void Click();
		[DispId(3)]
		void UploadRequested(int numberOfFiles);
		[DispId(4)]
		void UploadInterrupted();
		[DispId(5)]
		void FileUploaded(string fullPath, bool isPrivate, int httpStatus, string httpResponse);
	}

	/// <summary>
	/// The base type is uint so that HRESULT values with the high bit set fit without overflowing a
	/// signed int.
	/// </summary>
	public enum IObjectSafetyRetVals : uint
	{
		S_OK = 0x0,
		E_NOINTERFACE = 0x80000004
	}

	/// <summary>
	/// The GUID and the member order must match the COM IObjectSafety definition, because ComImport
	/// maps calls by vtable slot, not by name.
	/// </summary>
	[Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
	internal interface IObjectSafety
	{
		/// <summary>
		/// With PreserveSig the returned value is passed back as the HRESULT as is, instead of
		/// being turned into an exception.
		/// </summary>
		[PreserveSig]
		IObjectSafetyRetVals GetInterfaceSafetyOptions(ref Guid riid, out IObjectSafetyOpts supportedOpts, out IObjectSafetyOpts enabledOpts);
		[PreserveSig]
		IObjectSafetyRetVals SetInterfaceSafetyOptions(ref Guid riid, IObjectSafetyOpts optsMask, IObjectSafetyOpts enabledOpts);
	}

	/// <summary>
	/// These are single bits; callers combine them with bitwise OR, so new values must be distinct
	/// powers of two.
	/// </summary>
	[Flags]
	public enum IObjectSafetyOpts  { INTERFACESAFE_FOR_UNTRUSTED_CALLER=1, INTERFACESAFE_FOR_UNTRUSTED_DATA=2, INTERFACE_USES_DISPEX=4, INTERFACE_USES_SECURITY_MANAGER=8 }

    enum ListViewMessages
    {
        /// <summary>
        /// Window message numbers, for example SetExtendedStyle = 0x1000 + 54 = 0x1036.
        /// </summary>
        First = 0x1000,
        SetExtendedStyle = (First + 54),
        GetExtendedStyle = (First + 55)
    }

    enum MultiCheckState
	{
	    /// <summary>
	    /// Zero is the default value of the enum, so uninitialized states read as Unchecked.
	    /// </summary>
	    Unchecked = 0,
        Checked,
        Indeterminate,
        NoValue,
        Uploaded,
        /// <summary>
        /// An alias of the highest state; a state added after Uploaded leaves this stale unless it
        /// is moved too.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        _MaxValue = Uploaded
	}


	/// <summary>
	/// Without an InterfaceType attribute this is exposed as a dual interface, so reordering
	/// members changes its vtable layout for early-bound clients.
	/// </summary>
	[Guid("669D8949-59E8-4db3-987D-3240EC9BD4AA")]
	public interface IAXUploaderCtrl
	{
		/// <summary>
		/// Comma-separated list that defines which types of files should be
		/// displayed as selectable (not necessarily *which* files have been selected).
		/// For example, to allow only PDFs and PowerPoint presentations, use "pdf, pps".
		/// </summary>
		string AllowedExtensions { get; set; }

		/// <summary>
		/// The HTTP endpoint where the control should upload the files.
		/// </summary>
		string EndpointURI { get; set; }

		/// <summary>
		/// The full URI--with required parameters appended--at which the control uploads files.
		/// </summary>
		string EndpointURIWithParams { get; }
		
		/// <summary>
		/// If true, shows checkboxes next to objects at the root of the tree
		/// view.
		/// </summary>
		bool ShowTopLevelCheckboxes { get; set; }

        /// <summary>
        /// If true, tells the TreeListView control to use double buffer optimization,
        /// resulting in faster painting. However, this may update the control asynchronously.
        /// This results in errors if the control is used in a context in which another
        /// UserControl directly affects it. In this case, set this to false.
        /// </summary>
        bool UseDoubleBufferOnList { get; set; }

		/// <summary>
		/// If true, expands folders as they are added instead of 
		/// waiting until all scanning is complete.
		/// </summary>
		bool ExpandAsync { get; set; }

		/// <summary>
		/// If true, a small informational box is displaying, listing
		/// the number of selected files and the total size of those files.
		/// </summary>
		bool ShowUploadInfoBox { get; set; }

		/// <summary>
		/// If true, a dialog to show upload results is shown after the upload
		/// has completed with success.
		/// </summary>
		bool ShowUploadCompleteDialog { get; set; }

		/// <summary>
		/// If true, no dialog is shown when the upload fails.
		/// </summary>
		bool SuppressUploadFailedDialog { get; set; }

		/// <summary>
		/// The initial folder the file browser should be browsing, 
		/// specified as a Windows special folder code.
		/// </summary>
		int InitialFolder { get; set; }
		
		/// <summary>
		/// The proportion (represented by an integer out of 100) of the UI height to be occupied
		/// by the file browser.
		/// </summary>
		int FileBrowserPortion { get; set; }

		/// <summary>
		/// If true, a vertical layout (just one column) is used.
		/// </summary>
		bool VerticalLayout { get; set; }

		/// <summary>
		/// True if an upload is currently in progress.
		/// </summary>
		bool UploadInProgress { get; }
        
        /// <summary>
        /// Specifies how the control should behave when it encounters
        /// user selections marked as either public or private (in the
        /// user's document library). 0 = Action left to user;
        /// 1 = Public; 2 = Private.
        /// </summary>
        int PublicOrPrivateOption { get; set; }

		/// <summary>
		/// To avoid accidentally traversing deep into filesystems, it's possible
		/// to specify a maximum depth.
		/// </summary>
		int DepthLimit { get; set; }

		/// <summary>
		/// A bitwise integer of locations to show.
		/// </summary>
		int Locations { get; set; }

        /// <summary>
        /// If set to true, the embedding application can intercept (and cancel) an upload in progress.
        /// To do so, add an event handler to the UploadRequested event.
        /// </summary>
        bool EnableUploadRequestedHook { get; set; }

		/// <summary>
		/// The version of the control, represented as a string in the form
		/// major.minor.build.revision.
		/// </summary>
		string Version { get; }

		/// <summary>
		/// Sets the background of all selected items. Should be set as an explicit HEX RGB
		/// color. For example, to make all selected items yellow, set this to "#FFF2A8".
		/// </summary>
		string SelectedBackgroundColor { get; set; }

        /// <summary>
        /// Determines whether, if there is at least one DOC/PDF etc. file selected on the control, 
        /// it is counted as selected on the page.
        /// </summary>
        bool ControlIsSelected { get; set; }

        /// <summary>
        /// Determines the message that is shown in the copyright dialog when the 
        /// user has uploaded one or more copyrighted files.
        /// </summary>
        string CopyrightWarning { get; set; }

        /// <summary>
        /// If set to true, allows the user to check multiple items at once in the file browser.
        /// </summary>
        bool MultiSelectUploadList { get; set; }

		/// <summary>
		/// These methods sit after the properties in the vtable; add new members at the end to keep
		/// existing slots.
		/// </summary>
		void BeginUpload();
		void AbortUpload();
        void SetPostParam(string name, string value);
    }

	/// <summary>
	/// The uploader control: a file browser tree, the list of files to upload, an info box and
	/// the Upload button. Its settings write through to Configuration.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), ComSourceInterfaces(typeof(IAXUploaderCtrlEvents))]
	public class AXUploaderCtrl : UserControl, IAXUploaderCtrl, IObjectSafety
	{
		public delegate void UploadRequestedDelegate(int numberOfFiles);
		public delegate void FilesUploadedDelegate(ArrayList files, bool arePrivate);
		public delegate void FileUploadedDelegate(string fullPath, bool isPrivate, int httpStatus, string httpResponse);
		public delegate void UploadInterruptedDelegate();

		public event UploadRequestedDelegate UploadRequested;
		public event FilesUploadedDelegate FilesUploaded;
		public event FileUploadedDelegate FileUploaded;
		public event UploadInterruptedDelegate UploadInterrupted;

		const int BandHeight = 50;
		const int TreeWidth = 350;
		const int ListHeight = 115;
		const IObjectSafetyOpts SafeOptions = IObjectSafetyOpts.INTERFACESAFE_FOR_UNTRUSTED_CALLER | IObjectSafetyOpts.INTERFACESAFE_FOR_UNTRUSTED_DATA;

		readonly FileBrowserTreeView tree = new FileBrowserTreeView();
		readonly UploadListView list = new UploadListView();
		readonly Panel band = new Panel();
		readonly Button uploadButton = new Button();
		readonly Label infoBox = new Label();
		readonly ToolTip toolTip = new ToolTip();

		FileBrowserController controller;
		UploadProgressState progress;
		int runFileCount;
		bool runIsPrivate;
		string allowedExtensions;
		string selectedBackgroundColor;
		bool verticalLayout;
		int fileBrowserPortion = 60;

		public AXUploaderCtrl()
		{
			Size = new Size(1018, 522);

			tree.ImageList = BlankImages(3);
			tree.InitCheckStateImageList();

			list.View = View.Details;
			list.OwnerDraw = true;
			list.FullRowSelect = true;
			list.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			list.Columns.Add("", 24);
			list.Columns.Add("File", 200);
			list.Columns.Add("Folder", 340);
			list.Columns.Add("Size", 80, HorizontalAlignment.Right);
			list.SmallImageList = BlankImages(0);
			list.SmallImageList.Images.Add("RemoveItem", new Bitmap(16, 16));
			list.SmallImageList.Images.Add("uploadPending", new Bitmap(16, 16));
			toolTip.SetToolTip(list, UploaderResources.FilesToUploadToolTip);

			uploadButton.Text = "Upload";
			uploadButton.Size = new Size(100, 28);
			uploadButton.Anchor = AnchorStyles.Right;
			uploadButton.Click += UploadButton_Click;
			infoBox.AutoSize = true;
			infoBox.Anchor = AnchorStyles.Left;
			infoBox.Visible = false;
			band.Controls.Add(uploadButton);
			band.Controls.Add(infoBox);

			foreach (Control child in new Control[] { tree, list, band })
			{
				child.DragEnter += Files_DragEnter;
				child.DragDrop += Files_DragDrop;
				Controls.Add(child);
			}
			Arrange();
		}

		static ImageList BlankImages(int count)
		{
			ImageList images = new ImageList();
			for (int i = 0; i < count; i++)
				images.Images.Add(new Bitmap(16, 16));
			return images;
		}

		/// <summary>
		/// Tree left and list top right, or the tree above the list with VerticalLayout; the
		/// button band at the bottom.
		/// </summary>
		void Arrange()
		{
			int width = ClientSize.Width, height = ClientSize.Height - BandHeight;
			if (verticalLayout)
			{
				int treeHeight = height * fileBrowserPortion / 100;
				tree.Bounds = new Rectangle(0, 0, width, treeHeight);
				tree.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				list.Bounds = new Rectangle(0, treeHeight + 4, width, height - treeHeight - 4);
			}
			else
			{
				tree.Bounds = new Rectangle(0, 0, TreeWidth, height);
				tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
				list.Bounds = new Rectangle(TreeWidth + 4, 0, width - TreeWidth - 4, ListHeight);
			}
			LockFilesToUploadPosition(false);
			band.Bounds = new Rectangle(0, height, width, BandHeight);
			band.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			uploadButton.Location = new Point(width - uploadButton.Width - 8, (BandHeight - uploadButton.Height) / 2);
			infoBox.Location = new Point(8, (BandHeight - infoBox.Height) / 2);
		}

		/// <summary>
		/// Called by the control on its first handle creation to get the browser's root. Without
		/// it the root is InitialFolder.
		/// </summary>
		public Func<IShellItem> InitializeFileSystemHook { get; set; }

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (controller != null)
				return;
			FileBrowserController.Init(InitializeFileSystemHook != null ? InitializeFileSystemHook() : InitialFolderItem(), null);
			controller = FileBrowserController.Instance;
			controller.UploadProgress += Controller_UploadProgress;
			controller.FilesToUploadSet.FSObjectSetChanged += FilesToUpload_FSObjectSetChanged;
			tree.BrowserController = controller;
			list.BrowserController = controller;
			if (Configuration.UseDoubleBufferOnList)
				ListViewHelper.EnableDoubleBuffer(list);

			FileBrowserTreeNode root = new FileBrowserTreeNode(controller.RootNode);
			tree.Nodes.Add(root);
			root.Expand();
			UpdateInfoBox();
		}

		/// <summary>
		/// Stops following the controller, which outlives the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && controller != null)
			{
				controller.UploadProgress -= Controller_UploadProgress;
				controller.FilesToUploadSet.FSObjectSetChanged -= FilesToUpload_FSObjectSetChanged;
				list.BrowserController = null;
			}
			base.Dispose(disposing);
		}

		IShellItem InitialFolderItem()
		{
			string path = "";
			try
			{
				path = Environment.GetFolderPath((Environment.SpecialFolder)InitialFolder);
			}
			catch (ArgumentException)
			{
			}
			return Directory.Exists(path) ? new ShellItem(path, Path.GetFileName(path), 0) : ShellItem.DesktopItem();
		}

		#region Properties
		public string AllowedExtensions
		{
			get { return allowedExtensions; }
			set
			{
				allowedExtensions = value;
				Configuration.SetAllowedTypes(value);
			}
		}

		public string EndpointURI
		{
			get { return Configuration.EndpointURI; }
			set { Configuration.EndpointURI = value; }
		}

		public string EndpointURIWithParams
		{
			get { return Configuration.EndpointURIWithParams; }
		}

		public bool ShowTopLevelCheckboxes
		{
			get { return Configuration.ShowTopLevelCheckboxes; }
			set { Configuration.ShowTopLevelCheckboxes = value; }
		}

		public bool UseDoubleBufferOnList
		{
			get { return Configuration.UseDoubleBufferOnList; }
			set { Configuration.UseDoubleBufferOnList = value; }
		}

		public bool ExpandAsync
		{
			get { return Configuration.ExpandAsync; }
			set { Configuration.ExpandAsync = value; }
		}

		// The label's Visible reads false until the host form is shown, so the set value is kept.
		bool showUploadInfoBox;
		public bool ShowUploadInfoBox
		{
			get { return showUploadInfoBox; }
			set { showUploadInfoBox = value; infoBox.Visible = value; UpdateInfoBox(); }
		}

		public bool ShowUploadCompleteDialog { get; set; }
		public bool SuppressUploadFailedDialog { get; set; }
		public int InitialFolder { get; set; }

		public int FileBrowserPortion
		{
			get { return fileBrowserPortion; }
			set
			{
				fileBrowserPortion = value;
				Arrange();
			}
		}

		public bool VerticalLayout
		{
			get { return verticalLayout; }
			set
			{
				verticalLayout = value;
				Arrange();
			}
		}

		public bool UploadInProgress
		{
			get { return FileBrowserController.Instance != null && FileBrowserController.Instance.IsUploadInProgress; }
		}

		/// <summary>
		/// 2 uploads the files as private; 0 and 1 as public.
		/// </summary>
		public int PublicOrPrivateOption { get; set; }

		public int DepthLimit
		{
			get { return Configuration.DepthLimit; }
			set { Configuration.DepthLimit = value; }
		}

		public int Locations { get; set; }
		public bool EnableUploadRequestedHook { get; set; }

		public string Version
		{
			get { return typeof(AXUploaderCtrl).Assembly.GetName().Version.ToString(); }
		}

		/// <summary>
		/// Takes "#FFF2A8", "255,255,255", a colour name or Color.ToString(); a value that is
		/// none of these leaves the previous one.
		/// </summary>
		public string SelectedBackgroundColor
		{
			get { return selectedBackgroundColor; }
			set
			{
				try
				{
					string text = value.Trim();
					if (text.StartsWith("Color [") && !text.Contains("="))
						text = text.Substring(7).TrimEnd(']');
					if (text.StartsWith("#"))
						ColorTranslator.FromHtml(text);
					else if (text.Contains(",") || text.Contains("="))
						Array.ConvertAll(text.Split(','), part => byte.Parse(part.Substring(part.IndexOf('=') + 1).TrimEnd(']')));
					else if (!Color.FromName(text).IsKnownColor)
						return;
					selectedBackgroundColor = value;
				}
				catch (Exception)
				{
				}
			}
		}

		public bool ControlIsSelected { get; set; }

		public string CopyrightWarning
		{
			get { return Configuration.CopyrightWarning; }
			set { Configuration.CopyrightWarning = value; }
		}

		public bool MultiSelectUploadList
		{
			get { return list.MultiSelect; }
			set { list.MultiSelect = value; }
		}

		public override bool AllowDrop
		{
			get { return base.AllowDrop; }
			set
			{
				base.AllowDrop = value;
				tree.AllowDrop = list.AllowDrop = band.AllowDrop = value;
			}
		}
		#endregion

		#region Upload
		public void BeginUpload()
		{
			FileBrowserController.Instance.UploadStart(this, PublicOrPrivateOption == 2, null, null);
			SetRowImages("uploadPending");
			uploadButton.Text = "Cancel";
		}

		/// <summary>
		/// Stops a running upload after its current file; otherwise only resets the buttons and
		/// rows.
		/// </summary>
		public void AbortUpload()
		{
			if (UploadInProgress)
				FileBrowserController.Instance.UploadAbort();
			else
				ResetUploadUI();
		}

		public void SetPostParam(string name, string value)
		{
			Configuration.SetPostParam(name, value);
		}

		/// <summary>
		/// With the hook enabled the rows stay where they are when the host grows the control.
		/// </summary>
		public void LockFilesToUploadPosition(bool locked)
		{
			list.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | (locked ? AnchorStyles.None : AnchorStyles.Bottom);
		}

		void ResetUploadUI()
		{
			SetRowImages("RemoveItem");
			uploadButton.Text = "Upload";
		}

		void SetRowImages(string imageKey)
		{
			foreach (ListViewItem row in list.Items)
				row.ImageKey = imageKey;
		}

		void UploadButton_Click(object sender, EventArgs e)
		{
			if (UploadInProgress)
			{
				if (MessageBox.Show(UploaderResources.CancelUploadMsg, UploaderResources.PopupDialogTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
					AbortUpload();
				return;
			}
			int fileCount = controller.FilesToUploadSet.FileCount;
			if (fileCount == 0)
			{
				MessageBox.Show(UploaderResources.NoFilesToUpload, UploaderResources.PopupDialogTitle);
				return;
			}
			if (!string.IsNullOrEmpty(CopyrightWarning) &&
				MessageBox.Show(CopyrightWarning, UploaderResources.PopupDialogTitle, MessageBoxButtons.YesNo) == DialogResult.No)
				return;
			if (EnableUploadRequestedHook)
			{
				if (UploadRequested != null)
					UploadRequested(fileCount);
			}
			else if (string.IsNullOrEmpty(EndpointURI))
				MessageBox.Show(UploaderResources.MissingEndpointUploadFailed, UploaderResources.PopupDialogTitle);
			else
				BeginUpload();
		}

		void Controller_UploadProgress(object sender, UploadProgressEventArgs e)
		{
			switch (e.State)
			{
				case UploadProgressEventArgs.UploadState.Initializing:
					progress = new UploadProgressState();
					runFileCount = controller.FilesToUploadSet.FileCount;
					runIsPrivate = PublicOrPrivateOption == 2;
					break;
				case UploadProgressEventArgs.UploadState.UploadFile:
					FileProgress(e);
					break;
				case UploadProgressEventArgs.UploadState.Complete:
				case UploadProgressEventArgs.UploadState.Aborted:
					RunEnded(e.State == UploadProgressEventArgs.UploadState.Aborted);
					break;
			}
		}

		void FileProgress(UploadProgressEventArgs e)
		{
			string fullName = e.CurrentFile.FullName;
			if (e.FileState == UploadProgressEventArgs.UploadFileState.Uploading)
			{
				ListViewItem row = list.Items[fullName];
				if (row != null)
					row.EnsureVisible();
				return;
			}
			if (e.FileState == UploadProgressEventArgs.UploadFileState.Success)
				progress.uploaded.Add(e.CurrentFile);
			else
				progress.failedCount++;
			if (FileUploaded != null)
				FileUploaded(fullName, runIsPrivate, (int)e.HttpStatus, e.ResponseText);
		}

		void RunEnded(bool aborted)
		{
			ResetUploadUI();
			if (progress.uploaded.Count > 0 && FilesUploaded != null)
				FilesUploaded(new ArrayList(progress.uploaded.ConvertAll(f => f.FullName)), runIsPrivate);
			if (aborted && UploadInterrupted != null)
				UploadInterrupted();

			bool failures = progress.failedCount > 0;
			if (ShowUploadCompleteDialog || (failures && !SuppressUploadFailedDialog))
			{
				string format = aborted ?
					(failures ? UploaderResources.UploadAbortedWithFailuresFormatString : UploaderResources.UploadAbortedFormatString) :
					(failures ? UploaderResources.UploadCompletedWithFailuresFormatString : UploaderResources.UploadCompletedFormatString);
				MessageBox.Show(string.Format(format, progress.uploaded.Count, runFileCount, progress.failedCount), UploaderResources.PopupDialogTitle);
			}
		}
		#endregion

		#region Info box and drag and drop
		void FilesToUpload_FSObjectSetChanged(object sender, FSObjectSetChangedEventArgs e)
		{
			UpdateInfoBox();
		}

		/// <summary>
		/// The number of files to upload and their total size; only worked out while the box is
		/// shown, since it reads every queued file's size.
		/// </summary>
		void UpdateInfoBox()
		{
			if (!showUploadInfoBox || controller == null)
				return;
			long bytes = 0;
			foreach (IFSObject file in controller.FilesToUploadSet.Files)
				bytes += file.Size;
			bool inMB = bytes >= 1024 * 1024;
			string size = string.Format(UploaderResources.SizeInKBorMBFormat,
				inMB ? bytes / (1024 * 1024) : bytes / 1024, inMB ? UploaderResources.MBString : UploaderResources.KBString);
			infoBox.Text = string.Format("{0} files, {1}", controller.FilesToUploadSet.FileCount, size);
		}

		void Files_DragEnter(object sender, DragEventArgs e)
		{
			bool accept = e.Data.GetDataPresent(DataFormats.FileDrop) && !UploadInProgress;
			e.Effect = accept ? DragDropEffects.Copy : DragDropEffects.None;
		}

		void Files_DragDrop(object sender, DragEventArgs e)
		{
			string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (paths == null || UploadInProgress)
				return;
			foreach (string path in paths)
				controller.AddToUpload(path);
		}
		#endregion

		#region IObjectSafety
		IObjectSafetyRetVals IObjectSafety.GetInterfaceSafetyOptions(ref Guid riid, out IObjectSafetyOpts supportedOpts, out IObjectSafetyOpts enabledOpts)
		{
			supportedOpts = SafeOptions;
			enabledOpts = SafeOptions;
			return IObjectSafetyRetVals.S_OK;
		}

		IObjectSafetyRetVals IObjectSafety.SetInterfaceSafetyOptions(ref Guid riid, IObjectSafetyOpts optsMask, IObjectSafetyOpts enabledOpts)
		{
			return IObjectSafetyRetVals.S_OK;
		}
		#endregion
	}
}
