/*
 * Shows the files queued for upload as a ListView with four columns: remove icon, name, folder and
 * size. The rows follow the browser controller's set of files through that set's change event. It
 * supplies its own header and cell drawing, and it fills in file sizes only for rows near the
 * visible area, after set changes, resizes and scroll-type messages. Selection changes are batched
 * by a short timer and passed to the controller in one call. Row and header heights are measured
 * once and give the number of rows that fit, which decides when the last column is narrowed to
 * make room for the vertical scrollbar.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Norvolix.AXUploader
{
	/// <summary>
	/// Mutable holder of upload progress fields with no behavior of its own.
	/// </summary>
	internal class UploadProgressState : object
	{
		public List<Norvolix.Support.IFSObject> uploaded =
				new List<Norvolix.Support.IFSObject>();
		public Support.IFSObject currentFile;

		public ListViewItem currentLVI;
		public int failedCount;
		public int spinCount = -1;
    }

	internal class UploadListView: System.Windows.Forms.ListView
	{
		#region Private members
		#region Constants
		const UInt32 SB_HORZ 		= 0x0;
		const UInt32 SB_VERT 		= 0x1;
		const UInt32 ESB_DISABLE_BOTH = 0x3;
		const UInt32 ESB_ENABLE_BOTH = 0x0;

		const int WM_HSCROLL		= 0x0114;
		const int WM_VSCROLL		= 0x0115;
		const int WM_KEYDOWN		= 0x100;
		const int WM_MOUSEWHEEL		= 0x020A;
		#endregion

		[DllImport("user32.dll")]
		public static extern bool ShowScrollBar(IntPtr hWnd, int wBar, bool bShow);

		[DllImport("user32.dll")]
		public static extern bool EnableScrollBar(IntPtr hWnd, int wBar, int which);

		/// <summary>
		/// Supplies the rows and receives removals and selections; InitListViewItem and the
		/// selection timer dereference it, so most paths need it set.
		/// </summary>
		private Norvolix.Support.IFileBrowserController browserController;

		/// <summary>
		/// Records whether the last column is currently narrowed, so each width change happens once
		/// per transition rather than on every call.
		/// </summary>
		private bool isScrollBarVisible = false;
		private bool skipResizeEvent = false;

		/// <summary>
		/// These hold -1 until InitHeightInfo measures them; the properties below measure on
		/// demand, but OnResize reads the fields directly.
		/// </summary>
		int maxVisibleItems=-1;
		int headerHeight	= -1;
		int rowHeight		= -1;
		bool heightInfoInitialized = false;

		/// <summary>
		/// Interval of the selection timer, in milliseconds, that a run of selection changes must
		/// stay quiet before it is sent.
		/// </summary>
		int selectionCompleteDelay = 10;

		/// <summary>
		/// Both are null between batches: the first selection change creates them and the timer
		/// tick clears them.
		/// </summary>
		System.Windows.Forms.Timer selectionCompleteTimer = null;
		Dictionary<string, bool> selectionChanges = null;
		#endregion

		#region Design Constructor/Destructor stuff
		public UploadListView()
		{
			this.InitializeComponent();

			// Items are looked up by the Name values set in InitializeComponent, so that call must
			// come first.
			this.fileContextMenu.Items["openMenuItem"].Click += new EventHandler(OpenMenuItem_Click);
			this.fileContextMenu.Items["openFolderMenuItem"].Click += new EventHandler( OpenFolderMenuItem_Click);

			this.DrawSubItem += new DrawListViewSubItemEventHandler(UploadListView_DrawSubItem);
			this.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(UploadListView_DrawColumnHeader);

			this.KeyDown += new KeyEventHandler(UploadListView_KeyDown);
		}

		private void UploadListView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.A && e.Control)
			{
				// Each Selected assignment raises OnItemSelectionChanged, where the timer merges
				// the whole Ctrl+A run into a single controller call.
				foreach (ListViewItem lvi in this.Items)
				{
					lvi.Selected = true;
				}
			}
		}

		void UploadListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			ListView lv = sender as ListView;
			
			Color headerColor = Color.FromArgb(203, 201, 201);

			//	render a gray rectangle for the header
			Brush headerBrush = new SolidBrush(headerColor);
			Rectangle headerBounds = e.Bounds;
			// The fill is 1 px narrower and 2 px shorter than the cell, which leaves a gap between
			// neighboring headers.
			headerBounds.Width -= 1;
			headerBounds.Height -= 2;

			//test for last header - if the last header needs to be drawn, 
			//shift the width by 25 so it doesn't cover up into the scrollbar space
			if (e.Header.Index == 3)
			{
				headerBounds.Width += 25;
				// This clip is not reset, so it also bounds the title text drawn below.
				e.Graphics.SetClip(headerBounds);				
			}

			//fill the header rect
			e.Graphics.FillRectangle(headerBrush, headerBounds);
			headerBrush.Dispose();
			
			//draw the title string
			using (StringFormat sf = new StringFormat())
			{
				// Text is placed against the full cell rather than the shrunk fill: right-aligned
				// text is pulled in 4 px and left-aligned text is pushed 5 px to the right.
				headerBounds = e.Bounds;

				switch (e.Header.TextAlign)
				{
					case HorizontalAlignment.Center:
						sf.Alignment = StringAlignment.Center;
						break;
					case HorizontalAlignment.Right:
						sf.Alignment = StringAlignment.Far;
						headerBounds.Width -= 4;
						break;
					case HorizontalAlignment.Left:
						sf.Alignment = StringAlignment.Near;
						headerBounds.X += 5;
						break;
				}

				sf.LineAlignment = StringAlignment.Center;
				e.Graphics.DrawString(e.Header.Text, lv.Font, Brushes.Black, headerBounds, sf);
			}
		}


		/// <summary>
		/// Moves a channel toward 255 by fraction p of the remaining distance, truncating: c=0,
		/// p=0.3 gives d=76 and returns 76; c=200 gives d=(byte)16.5=16 and returns 216.
		/// </summary>
		int LightenColor(byte c, float p)
		{
			byte d = (byte)(255 - c);
			d = (byte)(d * p);

			return c + d;
		}

		void UploadListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			// The first column shows only the item's image, centered: in a 24 px wide cell a 16 px
			// image is offset by 4 px.
			if (e.ColumnIndex == 0)
			{
				//render the icon
				Point p = e.Bounds.Location;
				Image img = e.Item.ImageList.Images[e.Item.ImageKey];
				p.X = p.X + (e.Bounds.Width - img.Width) / 2;
				p.Y = p.Y + (e.Bounds.Height - img.Height) / 2;

				e.Graphics.DrawImage(img, p);
				return;
			}

			Color itemBackColor = e.Item.BackColor; 
			Brush itemForeBrush = Brushes.Black;
			if(e.Item.Selected)
			{
				//Focused items need to be drawn with a different background color than non-focused items
				itemForeBrush = Brushes.White;
				Color backgroundColor = SystemColors.MenuHighlight;
				if(!e.Item.ListView.Focused)
				{
					backgroundColor = Color.FromArgb(
						LightenColor(backgroundColor.R, 0.3f),
						LightenColor(backgroundColor.G, 0.3f), 
						LightenColor(backgroundColor.B, 0.3f));
				}
				using (Brush backgroundBrush = new SolidBrush(backgroundColor))
					e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
			}
			else
			{
				// Unselected rows keep the default background.
				e.DrawBackground();
			}

			string itemText = e.SubItem.Text;
			// Only the folder column is shortened with an ellipsis; other text is drawn in full.
			if (e.ColumnIndex == 2)
			{
				itemText = TruncateText(itemText, e.Bounds.Width);
			}
			
			StringFormat fmt = new StringFormat(
			StringFormatFlags.NoWrap | StringFormatFlags.NoClip); 
			fmt.LineAlignment = StringAlignment.Center;

			//File Size is right-aligned, everyone else is left-aligned
			switch(e.ColumnIndex)
			{
				case 3:
					fmt.Alignment = StringAlignment.Far;
					break;
				default:
					fmt.Alignment = StringAlignment.Near;
					break;
			}
			
			e.Graphics.DrawString(itemText, e.SubItem.Font, itemForeBrush,
				e.Bounds, fmt);

			// The focus rectangle is drawn around the name cell only.
			if (e.ColumnIndex == 1)
			{
				e.DrawFocusRectangle(e.Bounds);
			}

			if (e.Item.Selected)
			{
				e.SubItem.BackColor = itemBackColor;
				e.Item.BackColor = itemBackColor;
			}
		}

		private void UploadListView_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			e.DrawDefault = true;
		}
		#endregion

		/// <summary>
		/// Snaps the control's height to a whole number of rows. With header 20, row 17 and client
		/// height 100, there is 80 px for rows and remainder 12; 12 is more than 17/4=4, so the
		/// control grows by 5 and 85 px fits exactly 5 rows. A remainder of 3 would shrink it by 3.
		/// InitHeightInfo then recomputes only maxVisibleItems, because the heights are already
		/// measured.
		/// </summary>
		public void AdjustToExactHeight()
		{
			int spaceForRows = ( this.ClientRectangle.Height - this.HeaderHeight );

			int rh = RowHeight;

			int remainder = spaceForRows % rh;

			if (remainder > 0)
			{
        		int heightImbalance = 0;

				if (remainder > rh/4)
				{
					//closer to the bottom, grow
					heightImbalance = rh - remainder;
				}
				else
				{
					//closer to the top, shrink
					heightImbalance = -remainder;
				}

				this.Height += heightImbalance;

				//	adjust the calculated height info to take into account the new control height
				InitHeightInfo();
			}
		}

		#region Properties
		public Norvolix.Support.IFileBrowserController BrowserController
		{
			set
			{
				// Detaches from the previous controller's set first so only one controller's
				// changes reach this list; rows already shown are not cleared.
				if (this.browserController != null)
				{
					this.browserController.FilesToUploadSet.FSObjectSetChanged -=
						this.FilesToUpload_FSObjectSetChanged;
				}

				this.browserController = value;

				if (this.browserController != null)
				{
					this.browserController.FilesToUploadSet.FSObjectSetChanged +=
						this.FilesToUpload_FSObjectSetChanged;
				}
			}
			get { return this.browserController; }
		}
		#endregion


		private void OpenFolderMenuItem_Click(object sender, EventArgs e)
		{
			ListViewItem selectedRow = this.SelectedItems[0];

			Support.IFSObject fso = selectedRow.Tag as Support.IFSObject;

			// Explorer's /select switch opens the parent folder with the file highlighted; the
			// quotes keep paths with spaces intact.
			string explorerParams = String.Format("/select, \"{0}\"", fso.FullName);

			System.Diagnostics.Process.Start("explorer.exe", explorerParams);
		}

		private void OpenMenuItem_Click(object sender, EventArgs e)
		{
			ListViewItem selectedRow = this.SelectedItems[0];

			Support.IFSObject fso = selectedRow.Tag as Support.IFSObject;

			try
			{
				// Any exception from launching the document becomes a message box instead of
				// propagating.
				Support.FileBrowserController.Launch(fso.FullName, fso.Type);
			}
			catch 
			{
				MessageBox.Show( UploaderResources.OpenDocumentFailed, UploaderResources.PopupDialogTitle, MessageBoxButtons.OK );
			}
		}

		#region events
		void FilesToUpload_FSObjectSetChanged(object sender, Norvolix.Support.FSObjectSetChangedEventArgs e)
		{
			this.skipResizeEvent = true;

			this.SuspendLayout();

			try
			{
				if (e.Added != null)
				{
					List<ListViewItem> lvis = new List<ListViewItem>();
					
					foreach ( Norvolix.Support.IFSObject fso in e.Added )
					{
						// Only entries whose IsFile is true get rows; the rest are skipped.
						if (!fso.IsFile)
						{
							continue;
						}

						ListViewItem newLVI = InitListViewItem(fso);
						lvis.Add(newLVI);
					}
				
					ListViewItem[] lviArray = lvis.ToArray();
					// All new rows go in with one AddRange, and the list then scrolls to the last
					// row.
					this.Items.AddRange( lviArray );

					if (this.Items.Count > 0)
						this.EnsureVisible(this.Items.Count-1);
				}

				if (e.Removed != null)
				{
					if (e.Removed.Count > 500 && Items.Count > 500)
					{
						//	managing a deletion of more than 500 items requires us to do something different
						//	instead of removing each item individually from the collection, we should
						//	iterate through the collection and copy those that not in the removed list and then
						//	clear and re-injest the collection.
						List<ListViewItem> remainingLVIs = new List<ListViewItem>();

						foreach (ListViewItem lvi in this.Items)
						{
							if (!e.Removed.Contains(lvi.Tag as Support.IFSObject))
							{
								remainingLVIs.Add(lvi);
							}
						}

						this.Items.Clear();
						this.Items.AddRange(remainingLVIs.ToArray());
					}
					else
					{
						foreach ( Norvolix.Support.IFSObject fso in e.Removed )
						{
							if (!fso.IsFile)
							{
								continue;
							}

							// The key is FullName, which InitListViewItem stores as the item's
							// Name.
							Items.RemoveByKey(fso.FullName);
						}
					}
				}

				// With the row count changed, the column width for the scrollbar and the sizes of
				// rows now in view are brought up to date.
				AdjustForVerticalScrollbar(false);

				UpdateFileSizes();
			}
			finally
			{
				// The flag and the layout are restored even when adding or removing rows throws.
				this.skipResizeEvent = false;
				this.ResumeLayout();
			}
		}
		#endregion /* events */

		/// <summary>
		/// Acts only when the row count crosses MaxVisibleItems. With 5 rows fitting, going from 5
		/// to 6 rows narrows column 3 by the scrollbar width once, a 7th row changes nothing, and
		/// dropping back to 5 widens the column again. The width change itself is deferred through
		/// Support.OnDelay.InAMoment.
		/// </summary>
		private void AdjustForVerticalScrollbar(bool fromResize)
		{
			int numItems = this.Items.Count;

			if (numItems > this.MaxVisibleItems && !this.isScrollBarVisible)
			{
				this.isScrollBarVisible = true;

				Support.OnDelay.InAMoment
				(
					delegate
					{
						this.Columns[3].Width -= SystemInformation.VerticalScrollBarWidth;
					}
				);

			}
			else if (numItems <= this.MaxVisibleItems && this.isScrollBarVisible)
			{
				this.isScrollBarVisible = false;

				Support.OnDelay.InAMoment
				(
					delegate
					{
						this.Columns[3].Width += SystemInformation.VerticalScrollBarWidth;
					}
				);
			}
		}



		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			if (this.browserController != null)
			{
				// Recomputed from the cached heights without calling InitHeightInfo.
				this.maxVisibleItems = ( this.ClientRectangle.Height - this.headerHeight) / this.rowHeight;
				AdjustForVerticalScrollbar(true);
				UpdateFileSizes();
			}
		}

		/// <summary>
		/// Measures the first row's height and its top edge, which is taken as the header height.
		/// When the list is empty, a placeholder row is built through InitListViewItem, so the
		/// controller must be set before that first measurement. The placeholder is then removed
		/// with Clear, which takes out only that row because the list was empty. maxVisibleItems is
		/// recomputed on every call: client height 120, header 20 and row 17 give 100/17 = 5 rows.
		/// </summary>
		private void InitHeightInfo()
		{
			if (!this.heightInfoInitialized)
			{
				//	if we have no rows, we need to add one so that we can measure it.
				ListViewItem bogusRow = null;
				int originalNumItems = this.Items.Count;

				if (originalNumItems == 0)
				{
					Norvolix.Support.FSDocument fi = new Norvolix.Support.FSDocument( @"C:\parent\file.doc" );
					Norvolix.Support.FSObject fso = new Norvolix.Support.FSObject(fi);
					
					bogusRow = InitListViewItem( fso );

					this.Items.Add(bogusRow);
				}

				this.rowHeight = this.Items[0].Bounds.Height;
				this.headerHeight = this.Items[0].Bounds.Top;


				if (bogusRow != null)
				{
					this.Items.Clear();
				}
			}

			this.maxVisibleItems = ( this.ClientRectangle.Height - this.headerHeight) /this.rowHeight;

			this.heightInfoInitialized = true;
		}

		public int MaxVisibleItems
		{
			get
			{
				if (!this.heightInfoInitialized)
				{
					InitHeightInfo();
				}

				return this.maxVisibleItems;
			}
		}

		public int RowHeight
		{
			get
			{
				if (!this.heightInfoInitialized)
				{
					InitHeightInfo();
				}

				return this.rowHeight;
			}
		}

		public int HeaderHeight
		{
			get
			{
				if (!this.heightInfoInitialized)
				{
					InitHeightInfo();
				}

				return this.headerHeight;
			}
		}


		private ListViewItem InitListViewItem(Norvolix.Support.IFSObject item)
		{
			// The array is sized by Columns.Count but four sub-items are stored, so the view needs
			// at least four columns.
			ListViewItem.ListViewSubItem[] subItems = new ListViewItem.ListViewSubItem[this.Columns.Count];

    		int itemCount = 0;
			ListViewItem.ListViewSubItem lvsi;

			lvsi = new ListViewItem.ListViewSubItem();
			lvsi.Name = @"DeleteItem";
			lvsi.Text = @"";
			subItems[itemCount++] = lvsi;

			lvsi = new ListViewItem.ListViewSubItem();
			lvsi.Name = @"File";
			lvsi.Text = item.LeafName;
			subItems[itemCount++] = lvsi;

			lvsi = new ListViewItem.ListViewSubItem();
			lvsi.Name = @"Folder";
			lvsi.Text = System.IO.Path.GetDirectoryName(item.FullName);
			subItems[itemCount++] = lvsi;

			lvsi = new ListViewItem.ListViewSubItem();
			lvsi.Name = @"FileSize";
			// The size starts empty; UpdateFileSizes treats empty text as not yet computed and
			// fills it in when the row is near view.
			lvsi.Text = @"";
			subItems[itemCount++] = lvsi;

			// Only rows with the RemoveItem image respond to an icon click in OnMouseClick, so
			// rows added during an upload cannot be removed that way.
			string imageKey = this.browserController.IsUploadInProgress ?
				"uploadPending" : "RemoveItem";

			ListViewItem newLVI = new ListViewItem(subItems, imageKey);
			// FullName is the key used by RemoveByKey, by the selection batch and by removal from
			// the controller.
			newLVI.Name = item.FullName;
			newLVI.Tag = item;

			return newLVI;
		}


		/// <summary>
		/// Each change stops the timer and starts it again, so the batch is sent only after changes
		/// stop for the delay. A later change to the same item overwrites its entry. Selecting 300
		/// rows at once therefore gives one Select call with 300 entries.
		/// </summary>
		protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
		{
			if (this.selectionCompleteTimer != null)
			{
				this.selectionCompleteTimer.Stop();
			}
			else
			{
				this.selectionCompleteTimer = new System.Windows.Forms.Timer();
				this.selectionCompleteTimer.Interval = this.selectionCompleteDelay;
				this.selectionCompleteTimer.Tick += 
					new EventHandler(selectionCompleteTimer_Tick);

				this.selectionChanges = new Dictionary<string, bool>();
			}

			base.OnItemSelectionChanged (e);

			this.selectionChanges[e.Item.Name] = e.IsSelected;
			this.selectionCompleteTimer.Start();
		}

		private void selectionCompleteTimer_Tick(object sender, EventArgs e)
		{
			this.selectionCompleteTimer.Stop();
			// Dropping the timer makes the next selection change start a fresh batch with a new
			// dictionary.
			this.selectionCompleteTimer = null;
			this.browserController.FilesToUploadSet.Select(
				this.selectionChanges);
			this.selectionChanges = null;
		}

		protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
		{
			ListViewHitTestInfo ht = this.HitTest(e.Location);
			// A click on a removable row's icon removes the file and skips base.OnMouseClick, so
			// no MouseClick event is raised for it.
			if (ht.Location == ListViewHitTestLocations.Image)
			{
				if (ht.Item.ImageKey == "RemoveItem")
				{
					string fullName = ht.Item.Name;
					BrowserController.RemoveFromUpload(fullName);
				}
			}
			else
			{
				if (e.Button == MouseButtons.Right &&
					ht.Location == ListViewHitTestLocations.Label)
				{
					// The menu appears only for a right-click on a row's label, at the click
					// position.
					this.fileContextMenu.Show(this, new Point(e.X, e.Y));
				}

				base.OnMouseClick (e);
			}
		}

		public event EventHandler Scroll;

		/// <summary>
		/// Fills sizes for rows from five above TopItem through the visible count plus five below,
		/// stopping at the last row. With TopItem 12 and 8 visible rows, rows 7 to 24 are covered;
		/// with TopItem 2, the range starts at row 0. Cells that already have text are skipped, so
		/// each size is formatted once.
		/// </summary>
		public void UpdateFileSizes()
		{
			if (this.browserController == null)
				return;

			ListViewItem lvi = this.TopItem;

			if (lvi == null)
				return;

			int lastIndex = this.Items.Count - 1;
			const int ABOVE_AND_BELOW = 5;

			int firstIndex = lvi.Index - ABOVE_AND_BELOW;
			if (firstIndex < 0)
				firstIndex = 0;

			for (int i = firstIndex; 
				i < firstIndex + this.MaxVisibleItems + 2*ABOVE_AND_BELOW && i <= lastIndex; 
				i++)
			{
				lvi = this.Items[i];

				if (lvi != null)
				{
					Norvolix.Support.IFSObject fso = lvi.Tag as Norvolix.Support.IFSObject;

					if ( fso != null && 
						 String.IsNullOrEmpty(lvi.SubItems["FileSize"].Text))
					{
						// Integer division truncates, so a file under 1024 bytes is shown as 0 KB.
						long fileSizeInKB = fso.Size / 1024;
						string formattedFileSizeInKB =
							String.Format(UploaderResources.SizeInKBFormat, fileSizeInKB);

						lvi.SubItems["FileSize"].Text = formattedFileSizeInKB;
					}
				}
			}
		}

		/// <summary>
		/// Raises Scroll first, then fills in sizes for the rows that are now in view.
		/// </summary>
		protected void OnScroll()
		{
			if (this.Scroll != null)
			{
				this.Scroll(this, EventArgs.Empty);
			}

			UpdateFileSizes();
		}


		/// <summary>
		/// Measures with the control's Font and keeps a 10 px margin inside the given width, ending
		/// shortened text with "...".
		/// </summary>
		private string TruncateText(string text, int width)
		{
			Norvolix.Support.StringTruncator.MeasureWidth mw =
				delegate(string t)
				{
					return TextRenderer.MeasureText(t, Font).Width;
				};
			string truncatedText = Norvolix.Support.StringTruncator.ForceToFit(text, mw, width-10, "...");

			return truncatedText;
		}

		private void TruncateFolderString(ListViewItem lvi, int colWidth)
		{
			// The full path comes from the item's Name rather than the current cell text, so
			// truncating again starts from the complete folder.
			string fullString = System.IO.Path.GetDirectoryName(lvi.Name);
			string truncatedString = TruncateText(fullString, colWidth);

			//set the truncated string to the Folder column
			lvi.SubItems["Folder"].Text = truncatedString;
		}


		protected override void WndProc(ref Message m)
		{
			// Base handling runs first, so TopItem already reflects the new scroll position when
			// OnScroll fills in sizes; any key press counts, since keys can move the view.
			base.WndProc (ref m);

			if (m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL ||
				m.Msg == WM_KEYDOWN || m.Msg == WM_MOUSEWHEEL)
			{
				OnScroll();
			}
		}
		
		#region Design private members

		private ContextMenuStrip fileContextMenu;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStripMenuItem openMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openFolderMenuItem;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.fileContextMenu = new ContextMenuStrip( this.components );
			this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();

			this.fileContextMenu.SuspendLayout();
			this.SuspendLayout();

			this.fileContextMenu.Items.AddRange(
				new System.Windows.Forms.ToolStripItem[] {
					openMenuItem,
					openFolderMenuItem});
			
			this.fileContextMenu.Name = "fileContextMenu";
			this.fileContextMenu.ShowImageMargin = false;
			this.fileContextMenu.Size = new System.Drawing.Size(173, 48);
			// 
			// openMenuItem
			// 
			this.openMenuItem.Name = "openMenuItem";
			this.openMenuItem.Size = new System.Drawing.Size(172, 22);
			this.openMenuItem.Text = "Open";
			// 
			// openFolderMenuItem
			// 
			this.openFolderMenuItem.Name = "openFolderMenuItem";
			this.openFolderMenuItem.Size = new System.Drawing.Size(172, 22);
			this.openFolderMenuItem.Text = "Open containing folder";

			this.fileContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Exposes the menu so callers can reach its items.
		/// </summary>
		public System.Windows.Forms.ContextMenuStrip FileContextMenu
		{
			get
			{
				return this.fileContextMenu;
			}
		}

	}
}
