/*
 * Edits a library of document upload templates in a dialog: the list on the left shows
 * TemplateLibrary.Instance.Templates, and the detail controls on the right are loaded from, and
 * written back to, the template the library holds as selected for edit. Selection goes through the
 * library: a list click calls SetSelectedForEdit, and the library's TemplateSelectedForEditChanged
 * event calls InitEditTemplate for the newly selected template and CommitChanges for the one being
 * left. Closing forces a final deselect so the last edits are committed, unhooks from the library
 * and saves it. If the library already had a template selected for edit when the form opened, and
 * its name matched a listed template, the form shrinks to a single-template layout with an upload
 * link. The form also writes desktop shortcuts that start the program with a template's name and
 * id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Norvolix.Net;
using Norvolix.Support;

namespace Desktop
{
	public class TemplateEditor : Form
	{
	    /// <summary>
	    /// Counter for the "Template{n}" default names. It is static, so every editor opened in the
	    /// process continues the same sequence and never hands out a number twice.
	    /// </summary>
	    static int uid;
        /// <summary>
        /// Set on mouse enter and cleared on mouse leave of the help icon, so a delayed show can
        /// tell whether the pointer is still over it.
        /// </summary>
        bool hoveringOverHelp;
        /// <summary>
        /// Bumped on each mouse enter, so a delayed show can tell whether a newer hover has started
        /// since it was scheduled.
        /// </summary>
        int hoverCounter;

        #region ctor and Form events
		public TemplateEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Keeps the designer's placeholder text in Tag so InitEditTemplate can put it back
            // when a template has no account. Name, not Text, holds the chosen username, and null
            // means that no account is picked.
            accountPicker.Tag = accountPicker.Text;
		    accountPicker.Name = null;

			//
			// LOAD/INIT SAVED TEMPLATES
			//
			templateList.SelectedValueChanged += new EventHandler( templateList_SelectedValueChanged );
			TemplateLibrary.Instance.TemplateSelectedForEditChanged += new TemplateLibrary.DocumentTemplateEventHandler( DocumentTemplate_TemplateSelectedForEditChanged );
            // Both price boxes share one validating handler, which runs when focus leaves either
            // box.
            priceTextBox.Validating += new CancelEventHandler(priceTextBox_Validating);
            listPriceTextBox.Validating += new CancelEventHandler(priceTextBox_Validating);


            // Raises the help panel above the edit controls and stretches it from its own top to 4
            // pixels above the bottom of the sale options. With the designer layout that is 337 +
            // 117 - 53 - 4 = 397 pixels.
            helpTextPanel.BringToFront();
            helpTextPanel.Height = sellableOptionsPanel.Bottom - helpTextPanel.Top - 4;
            helpText.Text = introText.Text;
            
            DocumentTemplate selected = TemplateLibrary.Instance.SelectedForEditTemplate;
			// Tracks the list position of each template as it is added, so the preselected one can
			// be selected by index.
			int index = 0;
            foreach ( DocumentTemplate template in TemplateLibrary.Instance.Templates )
			{
				templateList.Items.Add( template );
				// With nothing preselected, the first template gets selected. SetSelected fires
				// the list's selection handler, which routes the choice through the library and so
				// into InitEditTemplate.
				if ( selected == null )
				{
					templateList.SetSelected( 0, true );
					selected = template;
				}
				else if ( string.Equals( selected.Name, template.Name, StringComparison.InvariantCultureIgnoreCase ) )
				{
					// The preselected template was found: it is selected, loaded and shown in the
					// compact single-template layout.
					templateList.SetSelected( index, true );
                    InitEditTemplate( selected );
                    DoMiniMode();
				}
				++index;
			}
			// Nothing got selected, either because the library is empty or because the preselected
			// name matched no listed template, so the editing controls stay hidden and disabled.
			if ( templateList.SelectedIndex < 0 )
			{
			    deleteButton.Enabled = false;
                saveShortcutButton.Enabled = false;
			    editPanel.Visible = false;
			    emptyStatePanel.Visible = true;
			}

            // One menu item per stored credential. The item's Name carries the username, and
            // accountPicker_DropDownItemClicked reads it from there.
            foreach ( KeyValuePair<string, string> item in Credentials.Instance )
            {
                var menuItem = new ToolStripMenuItem( item.Key );
                menuItem.Name = item.Key;
                accountPicker.DropDownItems.Add(menuItem);
            }
            // The placeholder item is given no Name, so the click handler's empty-name check
            // ignores it.
            if (accountPicker.DropDownItems.Count == 0)
                accountPicker.DropDownItems.Add("[ no accounts ]");

		    accountPicker.DropDownItemClicked += accountPicker_DropDownItemClicked;
            templateName.LostFocus += templateName_LostFocus;
            sellableDocumentsCheckBox.CheckStateChanged += sellableDocumentsCheckBox_CheckStateChanged;
            previewOptionsControl.ValueChanged_ExtraInfo += previewOptionsControl_ValueChanged_ExtraInfo;
            previewOptionsControl.ValueChanged_Option += previewOptionsControl_ValueChanged;
            // Each item's id is the int value of a DownloadAndDRMTypes member. CommitChanges casts
            // ValueId back to that enum.
            downloadOptionsPopupMenu.AddItem("Default", (int)DownloadAndDRMTypes.Default, true);
            downloadOptionsPopupMenu.AddItem("Not downloadable", (int)DownloadAndDRMTypes.NotDownloadable);
            downloadOptionsPopupMenu.AddItem("Allow PDF downloads", (int)DownloadAndDRMTypes.Pdf);
            downloadOptionsPopupMenu.AddItem("Allow PDF and original format downloads", (int)DownloadAndDRMTypes.PdfAndOriginal);
            downloadOptionsPopupMenu.AddItem("Readable in Adobe Digital Editions with DRM", (int)DownloadAndDRMTypes.AdeDrm);
        }
        #endregion

        /// <summary>
        /// Checks the preview option's extra text against the currently chosen option id. The
        /// returned message is set on the extra-text box whatever the outcome. On failure the
        /// change is cancelled. On success the preview specs are written straight into the edited
        /// template's store settings, using the restriction type that
        /// previewOptionsControl_ValueChanged already stored.
        /// </summary>
        void previewOptionsControl_ValueChanged_ExtraInfo(object sender, CancelEventArgs e)
        {
            string msg;
            e.Cancel = !UIFormat.ExtraInfoValidate(
                previewOptionsControl.ExtraInfo,
                previewOptionsControl.ValueId, out msg);

            errorProvider.SetError(previewOptionsControl.previewOptionsExtraTextBox, msg);
            if (e.Cancel)
                return;

            // Relies on the library having a template selected for edit while the sale controls
            // are usable.
            var template = TemplateLibrary.Instance.SelectedForEditTemplate;
            DocumentTemplate.UpdatePreviewSpecsInStoreSettings(
                template.UberDocument.Document.StoreSettings,
                template.UberDocument.Document.StoreSettings.RestrictionType,
                previewOptionsControl.ExtraInfo);
        }

        /// <summary>
        /// Cancelling keeps focus in the box, so an entry that UIFormat.NonNegativeFloat rejects
        /// cannot be left until it is corrected.
        /// </summary>
        void priceTextBox_Validating(object sender, CancelEventArgs e)
        {
            e.Cancel = !UIFormat.NonNegativeFloat(sender as TextBox, errorProvider);
        }

        /// <summary>
        /// Stores the new restriction type on the template at once, and clears any extra-text
        /// error, because that message was about the previously chosen option.
        /// </summary>
        void previewOptionsControl_ValueChanged(object sender, PopupMenuValueChangedEventArgs e)
        {
            var template = TemplateLibrary.Instance.SelectedForEditTemplate;
            var restrictionType = (PageRestrictionTypes)e.Id;
            template.UberDocument.Document.StoreSettings.RestrictionType = restrictionType;
            errorProvider.SetError(previewOptionsControl.previewOptionsExtraTextBox, string.Empty);
        }

        /// <summary>
        /// An indeterminate check state enables the sale options as well; only Unchecked disables
        /// them.
        /// </summary>
        void sellableDocumentsCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            sellableOptionsPanel.Enabled = (sellableDocumentsCheckBox.CheckState !=  CheckState.Unchecked);
        }

        #region event handling
        /// <summary>
        /// Pairs with RemoveEventHandlers. Each removal builds a delegate for the same method and
        /// target, and that equality is what lets the earlier subscription be removed.
        /// </summary>
        void AddEventHandlers()
        {
            templateList.SelectedValueChanged += new EventHandler( templateList_SelectedValueChanged );
			TemplateLibrary.Instance.TemplateSelectedForEditChanged += new TemplateLibrary.DocumentTemplateEventHandler( DocumentTemplate_TemplateSelectedForEditChanged );
            accountPicker.DropDownItemClicked += new ToolStripItemClickedEventHandler( accountPicker_DropDownItemClicked );
            templateName.LostFocus += new EventHandler( templateName_LostFocus );
        }
        void RemoveEventHandlers()
        {
            templateList.SelectedValueChanged -= new EventHandler( templateList_SelectedValueChanged );
			// The library is a shared instance that outlives this form, so its event must be
			// unhooked, or it would keep calling into the closed editor.
			TemplateLibrary.Instance.TemplateSelectedForEditChanged -= new TemplateLibrary.DocumentTemplateEventHandler( DocumentTemplate_TemplateSelectedForEditChanged );
            accountPicker.DropDownItemClicked -= new ToolStripItemClickedEventHandler( accountPicker_DropDownItemClicked );
            templateName.LostFocus -= new EventHandler( templateName_LostFocus );
        }
        #endregion event handling

        #region DoMiniMode
        /// <summary>
        /// Hides the template list and slides the details panel into its place, then narrows the
        /// form by the gap. With the designer layout that gap is 257 - 7 = 250 pixels. Renaming is
        /// disabled in this layout.
        /// </summary>
        void DoMiniMode()
	    {
	        templateListPanel.Visible = false;
	        uploadNowLink.Visible = true;
	        templateHelper.Visible = false;
	        int shrinkage = editPanel.Left - templateListPanel.Left;
	        editPanel.Location = templateListPanel.Location;
	        templateName.Enabled = false;
	        templateNameLabel.Enabled = false;
	        Width -= shrinkage;
	    }
        #endregion DoMiniMode

        #region Selected for edit changed event
		/// <summary>
		/// Raised for the template entering edit, which is loaded into the controls, and for the
		/// one leaving edit, whose control values are written back to it.
		/// </summary>
		void DocumentTemplate_TemplateSelectedForEditChanged( object sender, DocumentTemplateEventArgs e )
		{
			if ( e.Selected )
				InitEditTemplate( e.Template );
            if ( !e.Selected )
                CommitChanges( e.Template );
        }
        #endregion Selected for edit changed event    

        #region TemplateName - event handler
        /// <summary>
        /// Applies the typed name when focus leaves the name box. A rejected name puts the
        /// template's current name back in the box.
        /// </summary>
        void templateName_LostFocus(object sender, EventArgs e)
        {
            TextBox nameBox = sender as TextBox;
            string newName = nameBox.Text;

            int listIndex = templateList.SelectedIndex;
            DocumentTemplate template = templateList.SelectedItem as DocumentTemplate;

            if (template != null)
            {
                if (!SetTemplateName(template, newName))
                {
                    nameBox.Text = template.Name; // restore
                    return;
                }

                // Assigning the same object back to its slot makes the list re-read the item's
                // display text, so the new name shows.
                templateList.Items[listIndex] = template;
            }
        }

        /// <summary>
        /// The library decides whether the rename is accepted. On rejection the message is chosen
        /// in this order: invalid characters, then empty, then already in use. Returns false when
        /// the name was rejected. CommitChanges ignores that result, so a rejected name keeps the
        /// old name there too.
        /// </summary>
        bool SetTemplateName(DocumentTemplate template, string newName)
        {
            bool nameIsFine = TemplateLibrary.Instance.SetTemplateName(template, newName);
            if (!nameIsFine)
            {
                string errorMsg;
                if (TemplateLibrary.HasInvalidCharacters(newName))
                {
                    errorMsg = string.Format("Template Name can't contain the following characters: {0}",
                                             TemplateLibrary.InvalidCharacters());
                }
                else if (string.IsNullOrEmpty(newName))
                {
                    errorMsg = "Empty Template Name is not allowed.";
                }
                else
                {
                    errorMsg = string.Format("Template Name \"{0}\" already in use.", newName);
                }
                // The message box is deferred through OnDelay.InAMoment instead of being shown
                // inside the focus or selection event that triggered the rename.
                OnDelay.InAMoment(() => MessageBox.Show(errorMsg, Properties.Resources.DialogTitle));
                return false;
            }
            return true;
        }
        #endregion

        #region account picker - event handler
        /// <summary>
        /// Reacts only to a real account that differs from the current one, then reloads the
        /// collection selector for that account with nothing preselected.
        /// </summary>
        void accountPicker_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var username = e.ClickedItem.Name;

            if (!string.IsNullOrEmpty(username) && !string.Equals(username, accountPicker.Name))
            {
                accountPicker.Text = username;
                accountPicker.Name = username;  // username is in the item name field
                collectionSelector.SetupForAccount(username, null, null);
            }
        }
        #endregion

        private void doneButton_Click(object sender, EventArgs e)
		{
			// Close runs OnClosing, which commits the current template and saves the library.
			DialogResult = DialogResult.OK;
			Close();
		}

        /// <summary>
        /// Closing validates only the active control, as on .NET; Mono would validate every
        /// child, the empty price boxes too.
        /// </summary>
        public override bool ValidateChildren()
        {
            return this.Validate(true);
        }

        /// <summary>
        /// Order matters here. Clearing the selection for edit fires the deselect event, which
        /// commits the current template's controls, and that has to happen before the handlers are
        /// removed. A save failure only shows a deferred message; the close still goes ahead.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
		{
			// A close that validation cancelled keeps the window open and editing.
			if ( e.Cancel )
				return;
			// force update
			TemplateLibrary.Instance.SetSelectedForEdit( null, true );
			RemoveEventHandlers();
			try
			{
				TemplateLibrary.Instance.Save();
			}
			catch ( Exception )
			{
				OnDelay.InAMoment(() => MessageBox.Show("An error occurred trying to save your Template. Please try again.", Properties.Resources.DialogTitle));
			}
		}

		/// <summary>
		/// When nothing is selected, SelectedItem is null, so the library is told that no template
		/// is being edited, and the previous one gets committed.
		/// </summary>
		private void templateList_SelectedValueChanged(object sender, EventArgs e)
		{
			DocumentTemplate selected = this.templateList.SelectedItem as DocumentTemplate;
			TemplateLibrary.Instance.SetSelectedForEdit( selected, true );
		}

		/// <summary>
		/// Fills every control from the template, or clears them when it is null. Sale fields are
		/// filled only for templates marked for sale; in every other case they are reset to blank
		/// prices, the Default download option and no preview restriction.
		/// </summary>
		private void InitEditTemplate( DocumentTemplate template )
		{
			bool canEdit = ( template != null );
			string templateNameLabelName;
            bool clearSaleControls = true;
			if ( canEdit )
			{
                templateNameLabelName = string.Format("\"{0}\" ", template.Name);
                templateName.Text = template.Name;
                // With no account, the placeholder text kept in Tag is shown and Name is null,
                // which CommitChanges then stores as no account.
                accountPicker.Text = (!string.IsNullOrEmpty(template.Account)) ? template.Account : accountPicker.Tag as string;
                accountPicker.Name = (!string.IsNullOrEmpty(template.Account)) ? template.Account : null;
                categoryControl.Category = template.UberDocument.Document.Category;
                descriptionTextBox.Text = template.UberDocument.Document.Description;
                tagsTextBox.Text = DocumentLibrary.TagsString(template.UberDocument.Document);
                privateDocumentsCheckBox.Checked = template.Private;
                collectionSelector.SetupForAccount(template.Account, template.Collections, null);
			    sellableDocumentsCheckBox.Checked = template.UberDocument.ForSale;
			    sellableOptionsPanel.Enabled = template.UberDocument.ForSale;
                if (template.UberDocument.ForSale)
                {
                    clearSaleControls = false;
                    var storeSettings = template.UberDocument.Document.StoreSettings;
                    priceTextBox.Text = UIFormat.ToMoney(storeSettings.Price);
                    listPriceTextBox.Text = UIFormat.ToMoney(storeSettings.ListPrice);
                    downloadOptionsPopupMenu.ValueId = (int)template.UberDocument.AllowableDownloads;
                    previewOptionsControl.SeedExtraInfo(storeSettings); // before setting ValueId!!!
                    previewOptionsControl.ValueId = storeSettings.RestrictionType;
                }
			}
			else
			{
                templateNameLabelName = string.Empty;
                templateName.Text = string.Empty;
                accountPicker.Text = accountPicker.Tag as string;
                accountPicker.Name = null;
                categoryControl.Category = null;
                descriptionTextBox.Text = string.Empty;
                tagsTextBox.Text = string.Empty;
                privateDocumentsCheckBox.Checked = false;
                collectionSelector.SetupForAccount(null);
			    sellableDocumentsCheckBox.Checked = false;
                sellableOptionsPanel.Enabled = false;
            }
            if (clearSaleControls)
            {
                priceTextBox.Text = string.Empty;
                listPriceTextBox.Text = string.Empty;
                downloadOptionsPopupMenu.ValueId = (int)DownloadAndDRMTypes.Default;
                previewOptionsControl.Reset();
                previewOptionsControl.ValueId = PageRestrictionTypes.None;
            }
            // The group box's Tag holds a format string. A template named Books gives Save "Books"
            // to desktop, and no template gives Save to desktop.
            saveGroupBox.Text = string.Format((string) saveGroupBox.Tag, templateNameLabelName);

			deleteButton.Enabled = canEdit;
            saveShortcutButton.Enabled = canEdit;
			// The empty-state panel depends on whether the list has items, not on whether a
			// template was passed, so a null template with other templates listed still shows the
			// disabled edit panel.
			emptyStatePanel.Visible = (templateList.Items.Count == 0);
			editPanel.Visible = !emptyStatePanel.Visible;

			templateName.Enabled = canEdit;
			accountPicker.Enabled = canEdit;
			categoryControl.Enabled = canEdit;
			descriptionTextBox.Enabled = canEdit;
			tagsTextBox.Enabled = canEdit;
            collectionSelector.Enabled = canEdit;
			// The private checkbox is hidden, not disabled, when there is nothing to edit.
			privateDocumentsCheckBox.Visible = canEdit;
		}

        /// <summary>
        /// Copies the control values back into the template. Each price is overwritten only when
        /// its text parses as a float, so unparsable text leaves the old price in place. The sale
        /// settings are written only while the template is marked for sale; unchecking it leaves
        /// the earlier store settings on the template.
        /// </summary>
        private void CommitChanges(DocumentTemplate template)
        {
            SetTemplateName(template, this.templateName.Text);
            template.Account = this.accountPicker.Name;
            DocumentLibrary.Instance.Set( template.UberDocument.Document, null, this.descriptionTextBox.Text, this.categoryControl.Category, null, this.tagsTextBox.Text );
            template.Private = privateDocumentsCheckBox.Checked;
            template.UberDocument.ForSale = sellableDocumentsCheckBox.Checked;
            if (template.UberDocument.ForSale)
            {
                float fVal;
                if (float.TryParse(priceTextBox.Text, out fVal))
                    template.UberDocument.Document.StoreSettings.Price = fVal;
                if (float.TryParse(listPriceTextBox.Text, out fVal))
                    template.UberDocument.Document.StoreSettings.ListPrice = fVal;

                template.UberDocument.AllowableDownloads = (DownloadAndDRMTypes) downloadOptionsPopupMenu.ValueId;
                template.UberDocument.Document.StoreSettings.RestrictionType = previewOptionsControl.ValueId;
                DocumentTemplate.UpdatePreviewSpecsInStoreSettings(
                    template.UberDocument.Document.StoreSettings,
                    template.UberDocument.Document.StoreSettings.RestrictionType,
                    previewOptionsControl.ExtraInfo);
            }
            template.Collections = this.collectionSelector.Checked;
        }

        /// <summary>
        /// Tries Template0, Template1 and so on until the library reports the name unused. For
        /// example, with uid at 0 and Template0 taken, the new template is named Template1 and uid
        /// becomes 2.
        /// </summary>
        private void newButton_Click(object sender, EventArgs e)
        {
            string unusedName = "";
            do
            {
                unusedName = string.Format("Template{0}", uid++);
            }
            while (TemplateLibrary.Instance.IsNameUsed(unusedName));
            DocumentTemplate newTemplate = new DocumentTemplate(unusedName);
            newTemplate.Account = Credentials.Instance.CurrentUser;
            TemplateLibrary.Instance.Add(newTemplate);
            int index = this.templateList.Items.Add( newTemplate );
            // Selecting the new item fires the list's selection handler, which loads the template
            // into the controls. Focusing the name box then lets the first rename go through
            // templateName_LostFocus.
            this.templateList.SelectedIndex = index;
            templateName.Focus();
        }

        /// <summary>
        /// Removes the template from both the list and the library. It then selects the item now at
        /// the same position, or the last one; for example, deleting index 2 of 3 leaves two items
        /// and selects Math.Min(2, 1) = 1. An emptied list shows the empty state.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            if ( this.templateList.SelectedIndex < 0 )
				return;
			DocumentTemplate selected = this.templateList.SelectedItem as DocumentTemplate;
			DialogResult result = MessageBox.Show(string.Format("Do you want to delete {0}?", selected.Name ), Properties.Resources.DialogTitle, MessageBoxButtons.YesNo);
			if ( result == DialogResult.Yes )
			{
                int index = this.templateList.SelectedIndex;
				this.templateList.Items.Remove( selected );
				TemplateLibrary.Instance.Remove( selected );
                if (templateList.Items.Count > 0)
				{
					index = Math.Min( index, this.templateList.Items.Count - 1 );
					this.templateList.SetSelected( index, true );
				}
				else
					InitEditTemplate( null );
			}
        }

        private void saveShortcutButton_Click(object sender, EventArgs e)
        {
            DocumentTemplate template = TemplateLibrary.Instance.SelectedForEditTemplate;
            if (template == null)
                return;
            CommitChanges( template );

            if (string.IsNullOrEmpty(template.Account))
            {
                MessageBox.Show("An account must be selected before you can save a shortcut.", Properties.Resources.DialogTitle);
                return;
            }
            DialogResult result;
            string copyrightWarning = Configuration.CopyrightWarning;
            if (!string.IsNullOrEmpty(copyrightWarning))
            {
                result = MessageBox.Show( copyrightWarning, Properties.Resources.DialogTitle, MessageBoxButtons.YesNo);
                if ( result == DialogResult.No )
                    return;
            }
            string suggestedShortcutName = string.Format( "Upload - {0}", TemplateLibrary.Instance.SelectedForEditTemplate.Name );
            // The template name becomes part of a file name, so characters the library treats as
            // invalid are stripped from it.
            if ( TemplateLibrary.HasInvalidCharacters( suggestedShortcutName ))
            	suggestedShortcutName = TemplateLibrary.StripInvalidCharacter( suggestedShortcutName );
            this.saveShortcutFileDialog.FileName = suggestedShortcutName;
            this.saveShortcutFileDialog.AddExtension = true; // default .lnk
            this.saveShortcutFileDialog.Filter = "Shortcut | .lnk";
            this.saveShortcutFileDialog.OverwritePrompt = true;
            this.saveShortcutFileDialog.DereferenceLinks = false;
		    result = this.saveShortcutFileDialog.ShowDialog();
        	if ( result != DialogResult.OK )
                return;
			string linkPath = this.saveShortcutFileDialog.FileName;
            if ( !string.IsNullOrEmpty( linkPath ) )
			{
				// The shortcut starts the program with the template's name and id plus /Auto; for
				// a template named Books with id 7 the arguments are /TN "Books" /TI 7 /Auto.
				ShellShortcut shortcut = new ShellShortcut( linkPath );
				shortcut.Path = Program.AppPath;
                shortcut.Arguments = string.Format( "/TN \"{0}\" /TI {1} /Auto", TemplateLibrary.Instance.SelectedForEditTemplate.Name, TemplateLibrary.Instance.SelectedForEditTemplate.Id );
				string descriptionFormat = "Drag & Drop files/folders to this icon to upload files to www.norvolix.com using the \"{0}\" Template.";
			    shortcut.Description = string.Format(descriptionFormat, TemplateLibrary.Instance.SelectedForEditTemplate.Name);
				shortcut.Save();
            }
        }

        /// <summary>
        /// Makes the edited template the library's selected template, opens the uploader window
        /// registered with the multi-window context, and closes this editor, which commits and
        /// saves. The finally block restores the cursor even if one of these steps throws.
        /// </summary>
        private void uploadNowLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
		    try
		    {
                Cursor.Current = Cursors.WaitCursor;
			    TemplateLibrary.Instance.SetSelected( TemplateLibrary.Instance.SelectedForEditTemplate, true );
                var uploader = new BrisaNo();
                AppContextMultiWindow.Instance.AddForm(uploader);
                uploader.Show();
                Close();
		    }
		    finally
		    {
                Cursor.Current = Cursors.Default;
		    }
        }

        #region "template" help icon events
        /// <summary>
        /// Shows the help text only after the pointer has rested on the icon for 200 ms. For
        /// example, enter (counter 1), leave, then enter again (counter 2) within that time: the
        /// first callback sees 1 != 2 and does nothing, and only the second one shows the panel.
        /// </summary>
        private void templateHelper_MouseEnter(object sender, EventArgs e)
        {
            hoveringOverHelp = true;
            ++hoverCounter;
            int count = hoverCounter;
            OnDelay.Do( () =>
            {
                if ( count != hoverCounter )
                    return;
                if (!hoveringOverHelp)
                    return;
                helpTextPanel.Visible = true;
            }, 200);
        }

        /// <summary>
        /// Hides the help at once and clears the flag, so a show that is still pending does
        /// nothing.
        /// </summary>
        private void templateHelper_MouseLeave(object sender, EventArgs e)
        {
            hoveringOverHelp = false;
            helpTextPanel.Visible = false;
        }
        #endregion "template" help icon events

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The components container holds the items created with it, namely the error provider
            // and the context menu, so disposing it releases them.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( TemplateEditor ) );
			this.templateList = new System.Windows.Forms.ListBox();
			this.templateListPanel = new System.Windows.Forms.GroupBox();
			this.saveGroupBox = new System.Windows.Forms.GroupBox();
			this.saveMessage = new System.Windows.Forms.TextBox();
			this.saveShortcutButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.newButton = new System.Windows.Forms.Button();
			this.emptyStatePanel = new System.Windows.Forms.Panel();
			this.introText = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.editPanel = new System.Windows.Forms.GroupBox();
			this.sellableOptionsPanel = new System.Windows.Forms.Panel();
			this.listPriceTextBox = new System.Windows.Forms.TextBox();
			this.priceTextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.previewOptionsControl = new PreviewOptionsControl();
			this.templateHelper = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.accountPanel = new System.Windows.Forms.Panel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.accountPicker = new System.Windows.Forms.ToolStripDropDownButton();
			this.tagsTextBox = new System.Windows.Forms.TextBox();
			this.descriptionTextBox = new System.Windows.Forms.TextBox();
			this.templateName = new System.Windows.Forms.TextBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.privateDocumentsCheckBox = new System.Windows.Forms.CheckBox();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip( this.components );
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
			this.sellableDocumentsCheckBox = new System.Windows.Forms.CheckBox();
			this.accountLabel = new System.Windows.Forms.Label();
			this.collectionsLabel = new System.Windows.Forms.Label();
			this.tagsLabel = new System.Windows.Forms.Label();
			this.categoryLabel = new System.Windows.Forms.Label();
			this.templateNameLabel = new System.Windows.Forms.Label();
			this.helpTextPanel = new System.Windows.Forms.Panel();
			this.helpText = new System.Windows.Forms.TextBox();
			this.doneButton = new System.Windows.Forms.Button();
			this.saveShortcutFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.uploadNowLink = new System.Windows.Forms.LinkLabel();
			this.errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
			this.downloadOptionsPopupMenu = new PopupMenu();
			this.collectionSelector = new CollectionSelector();
			this.categoryControl = new CategoryMenu();
			this.templateListPanel.SuspendLayout();
			this.saveGroupBox.SuspendLayout();
			this.emptyStatePanel.SuspendLayout();
			this.editPanel.SuspendLayout();
			this.sellableOptionsPanel.SuspendLayout();
			(( System.ComponentModel.ISupportInitialize )( this.templateHelper ) ).BeginInit();
			this.accountPanel.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.helpTextPanel.SuspendLayout();
			(( System.ComponentModel.ISupportInitialize )( this.errorProvider ) ).BeginInit();
			this.SuspendLayout();
			// 
			// templateList
			// 
			this.templateList.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.templateList.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.templateList.FormattingEnabled = true;
			this.templateList.Location = new System.Drawing.Point( 7, 16 );
			this.templateList.Name = "templateList";
			this.templateList.Size = new System.Drawing.Size( 221, 251 );
			this.templateList.TabIndex = 0;
			// 
			// templateListPanel
			// 
			this.templateListPanel.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left ) ) );
			this.templateListPanel.Controls.Add( this.saveGroupBox );
			this.templateListPanel.Controls.Add( this.deleteButton );
			this.templateListPanel.Controls.Add( this.newButton );
			this.templateListPanel.Controls.Add( this.templateList );
			this.templateListPanel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.templateListPanel.Location = new System.Drawing.Point( 7, 6 );
			this.templateListPanel.Name = "templateListPanel";
			this.templateListPanel.Size = new System.Drawing.Size( 237, 498 );
			this.templateListPanel.TabIndex = 1;
			this.templateListPanel.TabStop = false;
			this.templateListPanel.Text = "Templates";
			// 
			// saveGroupBox
			// 
			this.saveGroupBox.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.saveGroupBox.Controls.Add( this.saveMessage );
			this.saveGroupBox.Controls.Add( this.saveShortcutButton );
			this.saveGroupBox.Location = new System.Drawing.Point( 7, 329 );
			this.saveGroupBox.Name = "saveGroupBox";
			this.saveGroupBox.Size = new System.Drawing.Size( 221, 160 );
			this.saveGroupBox.TabIndex = 5;
			this.saveGroupBox.TabStop = false;
			this.saveGroupBox.Tag = "Save {0}to desktop";
			this.saveGroupBox.Text = "Save to desktop";
			// 
			// saveMessage
			// 
			this.saveMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.saveMessage.CausesValidation = false;
			this.saveMessage.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.saveMessage.Location = new System.Drawing.Point( 7, 24 );
			this.saveMessage.Multiline = true;
			this.saveMessage.Name = "saveMessage";
			this.saveMessage.ReadOnly = true;
			this.saveMessage.Size = new System.Drawing.Size( 208, 99 );
			this.saveMessage.TabIndex = 5;
			this.saveMessage.TabStop = false;
			this.saveMessage.Text = "Save the selected template to your desktop.\r\n\r\nOnce on the desktop any dropped files/folders will upload to Norvolix.com using this template.";
			// 
			// saveShortcutButton
			// 
			this.saveShortcutButton.AutoSize = true;
			this.saveShortcutButton.Location = new System.Drawing.Point( 113, 128 );
			this.saveShortcutButton.Name = "saveShortcutButton";
			this.saveShortcutButton.Size = new System.Drawing.Size( 101, 25 );
			this.saveShortcutButton.TabIndex = 4;
			this.saveShortcutButton.Text = "Save Shortcut...";
			this.saveShortcutButton.UseVisualStyleBackColor = true;
			this.saveShortcutButton.Click += new System.EventHandler( this.saveShortcutButton_Click );
			// 
			// deleteButton
			// 
			this.deleteButton.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.deleteButton.Location = new System.Drawing.Point( 132, 285 );
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size( 73, 23 );
			this.deleteButton.TabIndex = 2;
			this.deleteButton.Text = "Delete";
			this.deleteButton.UseVisualStyleBackColor = true;
			this.deleteButton.Click += new System.EventHandler( this.deleteButton_Click );
			// 
			// newButton
			// 
			this.newButton.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.newButton.Location = new System.Drawing.Point( 30, 285 );
			this.newButton.Name = "newButton";
			this.newButton.Size = new System.Drawing.Size( 73, 23 );
			this.newButton.TabIndex = 1;
			this.newButton.Text = "New";
			this.newButton.UseVisualStyleBackColor = true;
			this.newButton.Click += new System.EventHandler( this.newButton_Click );
			// 
			// emptyStatePanel
			// 
			this.emptyStatePanel.Controls.Add( this.introText );
			this.emptyStatePanel.Controls.Add( this.label1 );
			this.emptyStatePanel.Location = new System.Drawing.Point( 257, 13 );
			this.emptyStatePanel.Name = "emptyStatePanel";
			this.emptyStatePanel.Size = new System.Drawing.Size( 343, 321 );
			this.emptyStatePanel.TabIndex = 2;
			// 
			// introText
			// 
			this.introText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.introText.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.introText.Location = new System.Drawing.Point( 14, 40 );
			this.introText.Multiline = true;
			this.introText.Name = "introText";
			this.introText.ReadOnly = true;
			this.introText.Size = new System.Drawing.Size( 317, 268 );
			this.introText.TabIndex = 1;
			this.introText.TabStop = false;
			this.introText.Text = resources.GetString( "introText.Text" );
			// 
			// label1
			// 
			this.label1.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.label1.Location = new System.Drawing.Point( 78, 11 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 182, 15 );
			this.label1.TabIndex = 0;
			this.label1.Text = "Welcome to the Template Manager";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// editPanel
			// 
			this.editPanel.Controls.Add( this.sellableOptionsPanel );
			this.editPanel.Controls.Add( this.templateHelper );
			this.editPanel.Controls.Add( this.collectionSelector );
			this.editPanel.Controls.Add( this.label2 );
			this.editPanel.Controls.Add( this.accountPanel );
			this.editPanel.Controls.Add( this.tagsTextBox );
			this.editPanel.Controls.Add( this.descriptionTextBox );
			this.editPanel.Controls.Add( this.templateName );
			this.editPanel.Controls.Add( this.descriptionLabel );
			this.editPanel.Controls.Add( this.privateDocumentsCheckBox );
			this.editPanel.Controls.Add( this.sellableDocumentsCheckBox );
			this.editPanel.Controls.Add( this.accountLabel );
			this.editPanel.Controls.Add( this.collectionsLabel );
			this.editPanel.Controls.Add( this.tagsLabel );
			this.editPanel.Controls.Add( this.categoryLabel );
			this.editPanel.Controls.Add( this.templateNameLabel );
			this.editPanel.Controls.Add( this.categoryControl );
			this.editPanel.Controls.Add( this.helpTextPanel );
			this.editPanel.Location = new System.Drawing.Point( 257, 6 );
			this.editPanel.Name = "editPanel";
			this.editPanel.Size = new System.Drawing.Size( 405, 455 );
			this.editPanel.TabIndex = 3;
			this.editPanel.TabStop = false;
			this.editPanel.Text = "Details";
			// 
			// sellableOptionsPanel
			// 
			this.sellableOptionsPanel.Controls.Add( this.listPriceTextBox );
			this.sellableOptionsPanel.Controls.Add( this.priceTextBox );
			this.sellableOptionsPanel.Controls.Add( this.label3 );
			this.sellableOptionsPanel.Controls.Add( this.previewOptionsControl );
			this.sellableOptionsPanel.Controls.Add( this.label5 );
			this.sellableOptionsPanel.Controls.Add( this.label4 );
			this.sellableOptionsPanel.Controls.Add( this.downloadOptionsPopupMenu );
			this.sellableOptionsPanel.Enabled = false;
			this.sellableOptionsPanel.Location = new System.Drawing.Point( 4, 337 );
			this.sellableOptionsPanel.Name = "sellableOptionsPanel";
			this.sellableOptionsPanel.Size = new System.Drawing.Size( 352, 117 );
			this.sellableOptionsPanel.TabIndex = 184;
			// 
			// listPriceTextBox
			// 
			this.listPriceTextBox.Location = new System.Drawing.Point( 203, 2 );
			this.listPriceTextBox.Name = "listPriceTextBox";
			this.listPriceTextBox.Size = new System.Drawing.Size( 57, 20 );
			this.listPriceTextBox.TabIndex = 90;
			// 
			// priceTextBox
			// 
			this.priceTextBox.Location = new System.Drawing.Point( 70, 2 );
			this.priceTextBox.Name = "priceTextBox";
			this.priceTextBox.Size = new System.Drawing.Size( 57, 20 );
			this.priceTextBox.TabIndex = 80;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point( 29, 5 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 43, 13 );
			this.label3.TabIndex = 178;
			this.label3.Text = "Price  $";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point( 5, 35 );
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size( 60, 13 );
			this.label5.TabIndex = 182;
			this.label5.Text = "Downloads";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point( 144, 5 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 61, 13 );
			this.label4.TabIndex = 179;
			this.label4.Text = "List price  $";
			// 
			// templateHelper
			// 
			this.templateHelper.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.templateHelper.Image = global::Desktop.Properties.Resources.question2;
			this.templateHelper.Location = new System.Drawing.Point( 374, 10 );
			this.templateHelper.Name = "templateHelper";
			this.templateHelper.Padding = new System.Windows.Forms.Padding( 5 );
			this.templateHelper.Size = new System.Drawing.Size( 23, 25 );
			this.templateHelper.TabIndex = 153;
			this.templateHelper.TabStop = false;
			this.templateHelper.MouseLeave += new System.EventHandler( this.templateHelper_MouseLeave );
			this.templateHelper.MouseEnter += new System.EventHandler( this.templateHelper_MouseEnter );
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point( 9, 484 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 52, 13 );
			this.label2.TabIndex = 17;
			this.label2.Text = "* required";
			// 
			// accountPanel
			// 
			this.accountPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.accountPanel.Controls.Add( this.toolStrip1 );
			this.accountPanel.Location = new System.Drawing.Point( 75, 60 );
			this.accountPanel.Name = "accountPanel";
			this.accountPanel.Size = new System.Drawing.Size( 190, 24 );
			this.accountPanel.TabIndex = 14;
			// 
			// toolStrip1
			// 
			this.toolStrip1.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.toolStrip1.AutoSize = false;
			this.toolStrip1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.GripMargin = new System.Windows.Forms.Padding( 0 );
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.accountPicker} );
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.toolStrip1.Location = new System.Drawing.Point( -1, -2 );
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.toolStrip1.Size = new System.Drawing.Size( 191, 27 );
			this.toolStrip1.TabIndex = 11;
			this.toolStrip1.TabStop = true;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// accountPicker
			// 
			this.accountPicker.AutoSize = false;
			this.accountPicker.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.accountPicker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.accountPicker.Enabled = false;
			this.accountPicker.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
			this.accountPicker.Name = "accountPicker";
			this.accountPicker.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.accountPicker.Size = new System.Drawing.Size( 190, 24 );
			this.accountPicker.Tag = "";
			this.accountPicker.Text = "[ pick an account ]";
			this.accountPicker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tagsTextBox
			// 
			this.tagsTextBox.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.tagsTextBox.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.tagsTextBox.Location = new System.Drawing.Point( 75, 187 );
			this.tagsTextBox.Name = "tagsTextBox";
			this.tagsTextBox.Size = new System.Drawing.Size( 318, 21 );
			this.tagsTextBox.TabIndex = 40;
			// 
			// descriptionTextBox
			// 
			this.descriptionTextBox.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.descriptionTextBox.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.descriptionTextBox.Location = new System.Drawing.Point( 75, 125 );
			this.descriptionTextBox.Multiline = true;
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.Size = new System.Drawing.Size( 318, 53 );
			this.descriptionTextBox.TabIndex = 30;
			// 
			// templateName
			// 
			this.templateName.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.templateName.Location = new System.Drawing.Point( 75, 21 );
			this.templateName.Name = "templateName";
			this.templateName.Size = new System.Drawing.Size( 191, 21 );
			this.templateName.TabIndex = 8;
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.AutoSize = true;
			this.descriptionLabel.Location = new System.Drawing.Point( 8, 128 );
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size( 60, 13 );
			this.descriptionLabel.TabIndex = 7;
			this.descriptionLabel.Text = "Description";
			// 
			// privateDocumentsCheckBox
			// 
			this.privateDocumentsCheckBox.AutoSize = true;
			this.privateDocumentsCheckBox.ContextMenuStrip = this.contextMenuStrip1;
			this.privateDocumentsCheckBox.Location = new System.Drawing.Point( 75, 295 );
			this.privateDocumentsCheckBox.Name = "privateDocumentsCheckBox";
			this.privateDocumentsCheckBox.Size = new System.Drawing.Size( 154, 17 );
			this.privateDocumentsCheckBox.TabIndex = 60;
			this.privateDocumentsCheckBox.Text = "Mark documents as private";
			this.privateDocumentsCheckBox.UseVisualStyleBackColor = true;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem3,
            this.toolStripMenuItem4} );
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size( 118, 48 );
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size( 117, 22 );
			this.toolStripMenuItem3.Text = "one!";
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size( 117, 22 );
			this.toolStripMenuItem4.Text = "two two";
			// 
			// sellableDocumentsCheckBox
			// 
			this.sellableDocumentsCheckBox.AutoSize = true;
			this.sellableDocumentsCheckBox.Location = new System.Drawing.Point( 75, 317 );
			this.sellableDocumentsCheckBox.Name = "sellableDocumentsCheckBox";
			this.sellableDocumentsCheckBox.Size = new System.Drawing.Size( 188, 17 );
			this.sellableDocumentsCheckBox.TabIndex = 70;
			this.sellableDocumentsCheckBox.Text = "Sell documents in the Norvolix Store";
			this.sellableDocumentsCheckBox.UseVisualStyleBackColor = true;
			// 
			// accountLabel
			// 
			this.accountLabel.AutoSize = true;
			this.accountLabel.Location = new System.Drawing.Point( 19, 65 );
			this.accountLabel.Name = "accountLabel";
			this.accountLabel.Size = new System.Drawing.Size( 51, 13 );
			this.accountLabel.TabIndex = 4;
			this.accountLabel.Text = "Account*";
			// 
			// collectionsLabel
			// 
			this.collectionsLabel.AutoSize = true;
			this.collectionsLabel.Location = new System.Drawing.Point( 10, 217 );
			this.collectionsLabel.Name = "collectionsLabel";
			this.collectionsLabel.Size = new System.Drawing.Size( 58, 13 );
			this.collectionsLabel.TabIndex = 3;
			this.collectionsLabel.Text = "Collections";
			// 
			// tagsLabel
			// 
			this.tagsLabel.AutoSize = true;
			this.tagsLabel.Location = new System.Drawing.Point( 37, 191 );
			this.tagsLabel.Name = "tagsLabel";
			this.tagsLabel.Size = new System.Drawing.Size( 31, 13 );
			this.tagsLabel.TabIndex = 1;
			this.tagsLabel.Text = "Tags";
			// 
			// categoryLabel
			// 
			this.categoryLabel.AutoSize = true;
			this.categoryLabel.Location = new System.Drawing.Point( 17, 97 );
			this.categoryLabel.Name = "categoryLabel";
			this.categoryLabel.Size = new System.Drawing.Size( 49, 13 );
			this.categoryLabel.TabIndex = 2;
			this.categoryLabel.Text = "Category";
			// 
			// templateNameLabel
			// 
			this.templateNameLabel.AutoSize = true;
			this.templateNameLabel.Location = new System.Drawing.Point( 27, 26 );
			this.templateNameLabel.Name = "templateNameLabel";
			this.templateNameLabel.Size = new System.Drawing.Size( 39, 13 );
			this.templateNameLabel.TabIndex = 0;
			this.templateNameLabel.Text = "Name*";
			// 
			// helpTextPanel
			// 
			this.helpTextPanel.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.helpTextPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpTextPanel.Controls.Add( this.helpText );
			this.helpTextPanel.Location = new System.Drawing.Point( 7, 53 );
			this.helpTextPanel.Name = "helpTextPanel";
			this.helpTextPanel.Size = new System.Drawing.Size( 393, 55 );
			this.helpTextPanel.TabIndex = 155;
			this.helpTextPanel.Visible = false;
			// 
			// helpText
			// 
			this.helpText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.helpText.Location = new System.Drawing.Point( 38, 17 );
			this.helpText.Multiline = true;
			this.helpText.Name = "helpText";
			this.helpText.ReadOnly = true;
			this.helpText.Size = new System.Drawing.Size( 310, 226 );
			this.helpText.TabIndex = 154;
			this.helpText.TabStop = false;
			// 
			// doneButton
			// 
			this.doneButton.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.doneButton.Location = new System.Drawing.Point( 575, 473 );
			this.doneButton.Name = "doneButton";
			this.doneButton.Size = new System.Drawing.Size( 75, 23 );
			this.doneButton.TabIndex = 1000;
			this.doneButton.Text = "Done";
			this.doneButton.UseVisualStyleBackColor = true;
			this.doneButton.Click += new System.EventHandler( this.doneButton_Click );
			// 
			// uploadNowLink
			// 
			this.uploadNowLink.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.uploadNowLink.AutoSize = true;
			this.uploadNowLink.Location = new System.Drawing.Point( 329, 478 );
			this.uploadNowLink.Name = "uploadNowLink";
			this.uploadNowLink.Size = new System.Drawing.Size( 165, 13 );
			this.uploadNowLink.TabIndex = 900;
			this.uploadNowLink.TabStop = true;
			this.uploadNowLink.Text = "Upload files using this Template...";
			this.uploadNowLink.Visible = false;
			this.uploadNowLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.uploadNowLink_LinkClicked );
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// previewOptionsControl
			// 
			this.previewOptionsControl.Location = new System.Drawing.Point( 13, 59 );
			this.previewOptionsControl.Name = "previewOptionsControl";
			this.previewOptionsControl.Size = new System.Drawing.Size( 314, 55 );
			this.previewOptionsControl.TabIndex = 183;
			this.previewOptionsControl.ValueId = 0;
			// 
			// downloadOptionsPopupMenu
			// 
			this.downloadOptionsPopupMenu.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.downloadOptionsPopupMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.downloadOptionsPopupMenu.Location = new System.Drawing.Point( 70, 29 );
			this.downloadOptionsPopupMenu.Name = "downloadOptionsPopupMenu";
			this.downloadOptionsPopupMenu.Size = new System.Drawing.Size( 250, 24 );
			this.downloadOptionsPopupMenu.TabIndex = 100;
			this.downloadOptionsPopupMenu.Tag = -1;
			this.downloadOptionsPopupMenu.ValueId = -1;
			// 
			// collectionSelector
			// 
			this.collectionSelector.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.collectionSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.collectionSelector.Location = new System.Drawing.Point( 75, 217 );
			this.collectionSelector.Name = "collectionSelector";
			this.collectionSelector.Size = new System.Drawing.Size( 279, 74 );
			this.collectionSelector.TabIndex = 50;
			// 
			// categoryControl
			// 
			this.categoryControl.AutoSize = true;
			this.categoryControl.Category = "";
			this.categoryControl.Enabled = false;
			this.categoryControl.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( System.Byte )( 0 ) ) );
			this.categoryControl.Location = new System.Drawing.Point( 75, 90 );
			this.categoryControl.Name = "categoryControl";
			this.categoryControl.Size = new System.Drawing.Size( 193, 29 );
			this.categoryControl.TabIndex = 20;
			// 
			// TemplateEditor
			// 
			this.AcceptButton = this.doneButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 670, 508 );
			this.Controls.Add( this.doneButton );
			this.Controls.Add( this.uploadNowLink );
			this.Controls.Add( this.editPanel );
			this.Controls.Add( this.emptyStatePanel );
			this.Controls.Add( this.templateListPanel );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( "$this.Icon" ) ) );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TemplateEditor";
			this.Text = "BrisaNo - Template Manager";
			this.templateListPanel.ResumeLayout( false );
			this.saveGroupBox.ResumeLayout( false );
			this.saveGroupBox.PerformLayout();
			this.emptyStatePanel.ResumeLayout( false );
			this.emptyStatePanel.PerformLayout();
			this.editPanel.ResumeLayout( false );
			this.editPanel.PerformLayout();
			this.sellableOptionsPanel.ResumeLayout( false );
			this.sellableOptionsPanel.PerformLayout();
			(( System.ComponentModel.ISupportInitialize )( this.templateHelper ) ).EndInit();
			this.accountPanel.ResumeLayout( false );
			this.toolStrip1.ResumeLayout( false );
			this.toolStrip1.PerformLayout();
			this.contextMenuStrip1.ResumeLayout( false );
			this.helpTextPanel.ResumeLayout( false );
			this.helpTextPanel.PerformLayout();
			(( System.ComponentModel.ISupportInitialize )( this.errorProvider ) ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		/// <summary>
		/// Owns the components that InitializeComponent creates with this container, and is
		/// disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox templateList;
		private System.Windows.Forms.GroupBox templateListPanel;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button newButton;
		private System.Windows.Forms.Panel emptyStatePanel;
		private System.Windows.Forms.TextBox introText;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox editPanel;
		private System.Windows.Forms.Label categoryLabel;
		private System.Windows.Forms.Label tagsLabel;
		private System.Windows.Forms.Label templateNameLabel;
		private System.Windows.Forms.Label collectionsLabel;
		private System.Windows.Forms.Label accountLabel;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.CheckBox privateDocumentsCheckBox;
		private System.Windows.Forms.TextBox tagsTextBox;
		private System.Windows.Forms.TextBox descriptionTextBox;
		private System.Windows.Forms.TextBox templateName;
		private System.Windows.Forms.Panel accountPanel;
		private System.Windows.Forms.ToolStrip toolStrip1;
		/// <summary>
		/// Text shows the account, Name holds the chosen username or null, and Tag keeps the
		/// placeholder text.
		/// </summary>
		private System.Windows.Forms.ToolStripDropDownButton accountPicker;
		private System.Windows.Forms.Button doneButton;
		private System.Windows.Forms.Button saveShortcutButton;
		private System.Windows.Forms.SaveFileDialog saveShortcutFileDialog;
		private System.Windows.Forms.TextBox saveMessage;
		private System.Windows.Forms.GroupBox saveGroupBox;
		private System.Windows.Forms.Label label2;
		private CollectionSelector collectionSelector;
		private CategoryMenu categoryControl;
		private System.Windows.Forms.LinkLabel uploadNowLink;
		private System.Windows.Forms.PictureBox templateHelper;
		private System.Windows.Forms.TextBox helpText;
		private System.Windows.Forms.Panel helpTextPanel;
		private System.Windows.Forms.CheckBox sellableDocumentsCheckBox;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
		private System.Windows.Forms.TextBox priceTextBox;
		/// <summary>
		/// ValueId holds the int value of a DownloadAndDRMTypes member, set from the items added in
		/// the constructor.
		/// </summary>
		private PopupMenu downloadOptionsPopupMenu;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox listPriceTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// Holds the chosen restriction type in ValueId and its extra text in ExtraInfo; both are
		/// written into the template's store settings.
		/// </summary>
		private PreviewOptionsControl previewOptionsControl;
		private System.Windows.Forms.Panel sellableOptionsPanel;
		/// <summary>
		/// Shows price and preview-option errors beside their boxes; an empty message clears the
		/// error.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProvider;
	}
}
