using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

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
}
