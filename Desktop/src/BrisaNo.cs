/*
 * Main uploader window. It joins the file-upload control, the template library, the stored
 * credentials and the file selection to a details panel that edits a DetailsModel. When the
 * selection or the selected template changes, DetailsAreaNewData builds a new model and repaints
 * the fields inside a SuspendStateChanged scope. User edits then flow back into that model through
 * the Validated, Validating and ValueChanged handlers that OnLoad attaches. When an upload is
 * requested, the form may first log in to the template's account, then disables controls and keeps
 * their earlier states in preUploadState before starting. The controller's COMPLETED or ABORTED
 * progress event restores those states and the original login. Window placement is saved to
 * settings on closing and read back in the constructor.
 */
namespace Desktop
{
    using Norvolix.AXUploader;
    using Norvolix.Net;
    using Norvolix.Support;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public partial class BrisaNo : Form
    {
        /// <summary>
        /// Account that was current before the form switched to a template's account for an upload.
        /// It is set only after that login succeeds. UploadCompleted logs back in to it and then
        /// clears it. Null or empty means no switch-back is needed, which includes the case where
        /// no account was current before.
        /// </summary>
        private string originalAccount;
        /// <summary>
        /// Snapshot returned by EnableControls just before BeginUpload. RestoreControlState replays
        /// it when the controller reports COMPLETED or ABORTED.
        /// </summary>
        private IList<ControlState> preUploadState;

        /// <summary>
        /// True while DetailsAreaNewData assigns check-box states. The private and sellable
        /// CheckStateChanged handlers test it so that repainting does not write back into the
        /// model. No other handler consults it.
        /// </summary>
        private bool suspendCheckStateChanged;

        /// <summary>
        /// Replaced with a new instance on every DetailsAreaNewData call. The edit handlers always
        /// write into whichever instance is current at that moment.
        /// </summary>
        private DetailsModel detailsAreaModel;

        /// <summary>
        /// Scope guard used with "using": constructing it raises owner.suspendCheckStateChanged and
        /// Dispose lowers it. The flag is a plain bool, not a counter, so Dispose clears it whether
        /// or not some other scope is still open.
        /// </summary>
        private class SuspendStateChanged : IDisposable
        {
            private BrisaNo owner;

            public SuspendStateChanged(BrisaNo owner)
            {
                this.owner = owner;
                this.owner.suspendCheckStateChanged = true;
            }

            #region IDisposable Members
            public void Dispose()
            {
                this.owner.suspendCheckStateChanged = false;
            }
            #endregion
        }


        /*******************************************************************************
         * 
         * Initialization And Tear Down code
         * 
         *******************************************************************************/
        #region InitializationTeardownCode
        public BrisaNo()
        {
            // Required designer function call
            InitializeComponent();

            // Restore window size and location from the last time we ran
            RestoreWindowPosition();

            // Initialize our custom filesystem initialization for the control
            //   - This call sets up our hook to let us do this
            //   - If this is not set the Control will use a default behavior which is to show
            //      the standard tree view. 
            axUploaderCtrl1.InitializeFileSystemHook = Program.DefaultInitFileSystem;
            // Replaces the designer's "255,255,255" string with the text that Color.ToString
            // produces for Color.Transparent.
            axUploaderCtrl1.SelectedBackgroundColor = Color.Transparent.ToString();
            axUploaderCtrl1.ControlIsSelected = true;

            // Set up to listen for the UploadRequested event which is how we
            //   will get notice when the user has pressed the "Upload" button
            axUploaderCtrl1.UploadRequested += this.axUploaderCtrl1_UploadRequested;

            // save the helper text so that we won't spit out label resizing code if not needed
            docTagsHelperLabel.Tag = docTagsHelperLabel.Text;

            // set all the Event handlers
            FileBrowserController.Instance.UploadProgress += this.TheController_UploadProgress;
            // DropDownItemClicked for this picker is wired in the designer. The opening hook is
            // added here so that check marks follow the current user each time the menu opens.
            this.multiAccountPicker.DropDownOpening += this.multiAccountPicker_DropDownOpening;

            // InitTemplates returns true only when a template is selected, and in that case it has
            // already called DetailsAreaNewData. Otherwise the toolstrip and template controls are
            // enabled while the title and the other per-document fields stay disabled. The
            // three-argument overload keeps no restore list.
            if (!InitTemplates())
            {
                this.EnableControls(true, false, false);
            }

            // Replaces whatever icon the designer resources supplied with the application icon.
            this.Icon = Properties.Resources.ApplicationIcon;

            // boost collections list a bit
            collectionsList.Width = 300;

            // The ids are cast to DownloadAndDRMTypes in ValueChanged_downloadOptionsPopupMenu, so
            // they must match that enum. The display order does not depend on id order. Default is
            // what PopulateSellableFields sets for documents not for sale.
            downloadOptionsPopupMenu.AddItem("Default", (int)DownloadAndDRMTypes.Default, true);
            downloadOptionsPopupMenu.AddItem("Not downloadable", (int)DownloadAndDRMTypes.NotDownloadable);
            downloadOptionsPopupMenu.AddItem("Allow PDF downloads", (int)DownloadAndDRMTypes.Pdf);
            downloadOptionsPopupMenu.AddItem("Allow PDF and original format downloads", (int)DownloadAndDRMTypes.PdfAndOriginal);
            downloadOptionsPopupMenu.AddItem("Readable in Adobe Digital Editions with DRM", (int)DownloadAndDRMTypes.AdeDrm);

        }

        /// <summary>
        /// Closing validates only the active control, as on .NET; Mono would validate every
        /// child, with no document selected.
        /// </summary>
        public override bool ValidateChildren()
        {
            // A false result, for example when a price handler sets e.Cancel, is returned to the
            // caller unchanged.
            return this.Validate(true);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The base call raises FormClosing first, so subscribers see the incoming Cancel
            // value. The assignment below then overrides whatever they set.
            base.OnFormClosing(e);
            // Closes whatever validation found, but not while an upload runs (see OnClosing).
            e.Cancel = axUploaderCtrl1.UploadInProgress;
        }

        /// <summary>
        /// Checks the item whose Name equals the current user. RefreshCredentialsUI sets each Name
        /// to the account key, so at most one item matches, and none match when there is no current
        /// user.
        /// </summary>
        void multiAccountPicker_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem tsmi in this.multiAccountPicker.DropDownItems)
            {
                tsmi.Checked = string.Equals(tsmi.Name, Credentials.Instance.CurrentUser);
            }
        }

        #region TemplateInit
        /// <summary>
        /// Hooks the template menu and library events, builds the menu, and fills the details area
        /// when a template is already selected. The return value tells the constructor whether the
        /// details area has already been set up.
        /// </summary>
        private bool InitTemplates()
        {

            selectTemplateMenu.DropDownItemClicked += this.selectTemplateMenu_DropDownItemClicked;
            selectTemplateMenu.DropDownOpening += this.selectTemplateMenu_DropDownOpening;

            selectTemplateMenu.EnabledChanged += this.selectTemplateMenu_EnabledChanged;

            // This subscription stays in place for the life of the form. Library selection changes
            // made anywhere, including inside the editor, reach
            // DocumentTemplate_TemplateSelectedChanged.
            TemplateLibrary.Instance.TemplateSelectedChanged += this.DocumentTemplate_TemplateSelectedChanged;

            RefreshTemplatesMenu();

            // if we have a selected Template - we'll want to populate the Template-able fields
            if (TemplateLibrary.Instance.SelectedTemplate != null)
            {
                DetailsAreaNewData();
            }

            return TemplateLibrary.Instance.SelectedTemplate != null;
        }

        void selectTemplateMenu_EnabledChanged(object sender, EventArgs e)
        {
            // The menu item and the strip holding it change colour together, so the bordered box
            // looks white when enabled and flat with the form colour when disabled.
            this.selectTemplateMenu.BackColor = (this.selectTemplateMenu.Enabled) ? System.Drawing.Color.White : this.BackColor;
            this.templateMenuToolStrip.BackColor = (this.selectTemplateMenu.Enabled) ? System.Drawing.Color.White : this.BackColor;
        }

        private void editTemplates_Click(object sender, EventArgs e)
        {
            goToTemplateEditor();
        }


        /// <summary>
        /// The details area is rebuilt when a template becomes selected or when the selection goes
        /// from a template to none. Other transitions leave the panel as it is.
        /// </summary>
        private void DocumentTemplate_TemplateSelectedChanged(object sender, DocumentTemplateEventArgs e)
        {
            // we really only care if a template has become selected
            if (e.Selected || e.Flavor == (DocumentTemplateEventArgs.TransitionFlavor.FromSelectedToNull))
            {
                DetailsAreaNewData();
            }
        }

        private void selectTemplateMenu_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripItem tsi in selectTemplateMenu.DropDownItems)
            {
                if (tsi is ToolStripMenuItem)
                {
                    ToolStripMenuItem tsmi = tsi as ToolStripMenuItem;

                    // Matching is by reference against the Tag set in RefreshTemplatesMenu. The "[
                    // none ]" and "Manage Templates" items carry no Tag, so they stay unchecked,
                    // and with no template selected no item is checked at all.
                    bool shouldBeChecked = TemplateLibrary.Instance.SelectedTemplate != null &&
                            object.ReferenceEquals(TemplateLibrary.Instance.SelectedTemplate, tsmi.Tag as DocumentTemplate);

                    tsmi.Checked = shouldBeChecked;
                }
            }
        }


        private void selectTemplateMenu_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem tsmi = e.ClickedItem as ToolStripMenuItem;
            // no change; "Manage Templates" opens the editor through its own Click handler
            if (tsmi == null || tsmi.Checked || tsmi.Text == "Manage Templates")
            {
                return;
            }
            // The Checked value tested above was set by selectTemplateMenu_DropDownOpening.
            // Clicking "[ none ]" passes its null Tag, so null goes to SetSelected.
            TemplateLibrary.Instance.SetSelected(e.ClickedItem.Tag as DocumentTemplate, true);
        }

        /// <summary>
        /// Rebuilds the drop-down from scratch. With two templates A and B the order is "[ none ]"
        /// at index 0, A at 1, B at 2, a separator, then "Manage Templates". With no templates only
        /// "Manage Templates" remains. Insert starts at index 1 so that templates follow "[ none
        /// ]".
        /// </summary>
        private void RefreshTemplatesMenu()
        {
            this.selectTemplateMenu.DropDownItems.Clear();

            if (TemplateLibrary.Instance.Count > 0)
            {
                ToolStripMenuItem noneSelect = new ToolStripMenuItem("[ none ]");
                noneSelect.Name = null;
                this.selectTemplateMenu.DropDownItems.Add(noneSelect);
            }

            int idx = 1;
            foreach (DocumentTemplate template in TemplateLibrary.Instance.Templates)
            {
                ToolStripMenuItem templateMenuItem = new ToolStripMenuItem(template.Name);

                templateMenuItem.Tag = template;
                if (template == TemplateLibrary.Instance.SelectedTemplate)
                {
                    templateMenuItem.Checked = true;
                }
                this.selectTemplateMenu.DropDownItems.Insert(idx++, templateMenuItem);
            }

            if (TemplateLibrary.Instance.Count > 0)
            {
                ToolStripSeparator sep = new ToolStripSeparator();

                this.selectTemplateMenu.DropDownItems.Add(sep);
            }

            ToolStripMenuItem editTemplates = new ToolStripMenuItem("Manage Templates");
            editTemplates.Name = null;

            // This Click handler is the route that opens the editor. The DropDownItemClicked
            // handler deliberately returns early for this item's text.
            editTemplates.Click += this.editTemplates_Click;
            this.selectTemplateMenu.DropDownItems.Add(editTemplates);

            // Refreshes the button caption, because clearing and refilling the items does not
            // change the caption.
            UpdateTemplateMenu();
        }

        private void UpdateTemplateMenu()
        {
            // The caption shows the selected template's name, or "[ none ]" when no template is
            // selected.
            DocumentTemplate t = TemplateLibrary.Instance.SelectedTemplate;

            if (t == null)
            {
                this.selectTemplateMenu.Text = "[ none ]";
                return;
            }
            else
            {
                this.selectTemplateMenu.Text = t.Name;
            }

        }
        #endregion
        #endregion InitializationTeardownCode





        /// <summary>
        /// Runs when the user presses Upload and decides whether to call BeginUpload or
        /// AbortUpload. For example, if a template targets account "b" while "a" is current, the
        /// code logs in to "b" and stores "a" in originalAccount. After the upload, UploadCompleted
        /// logs back in to "a". If the login to "b" fails, the code logs back in to "a" at once,
        /// picks a message, and the upload is aborted.
        /// </summary>
        private void axUploaderCtrl1_UploadRequested(int numberOfFiles)
        {
            bool goodLogin = true;
            // Default message. It is still shown if every earlier step succeeded but
            // Service.User.IsLoggedIn turns out false.
            string badNews = "You must be logged in before uploading documents.";

            DocumentTemplate selected = TemplateLibrary.Instance.SelectedTemplate;

            if (selected != null)
            {
                // The Template's account does not match the current account. We'll need to try change and if
                //  necessary toggle it back to the original
                if (string.IsNullOrEmpty(Credentials.Instance.CurrentUser) ||
                    !string.Equals(selected.Account, Credentials.Instance.CurrentUser))
                {
                    string original = Credentials.Instance.CurrentUser;

                    // The password is looked up in the credential store by the template's account
                    // name.
                    if (Norvolix.Net.User.Login(selected.Account, Credentials.Instance[selected.Account]))
                    {
                        this.originalAccount = original;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(selected.Account))
                        {
                            badNews = "Login failed. No account specified by the Template.";
                        }
                        else
                        {
                            badNews = "Login failed. Please verify the Account specified by the Template or check internet connectivity.";
                        }
                        // Logs back in to the account that was current before, so a failed
                        // template login does not leave the form on a half-switched account.
                        Norvolix.Net.User.Login(original, Credentials.Instance[original]);
                        this.originalAccount = null;
                        goodLogin = false;
                    }
                }

            }

            // we diplay the Login dialog if we don't have a current account and no Template is selected...
            //  so isnt't necessarily a failure to not have a current account (but we still need to check
            //  login status even if we have a current account - handled below)
            if (selected == null && string.IsNullOrEmpty(Credentials.Instance.CurrentUser))
            {
                Form loginPanel = new LoginPanel();
                DialogResult result = loginPanel.ShowDialog(this);

                // A cancelled dialog aborts the upload silently, because badNews becomes null.
                if (result != DialogResult.OK)
                {
                    goodLogin = false;
                    badNews = null;
                }
                else if (!Service.User.IsLoggedIn)
                {
                    goodLogin = false;
                    // After an OK result with no session, a message is shown only when no account
                    // name was entered. Otherwise badNews is null and nothing is shown here.
                    badNews = (string.IsNullOrEmpty(Credentials.Instance.CurrentUser)) ?
                                "Login failed. No account was specified." : null;
                }
            }

            // we need to check login - either we believe we were good above or we failed above.
            if ((goodLogin && !Service.User.IsLoggedIn) || !goodLogin)
            {
                if (!string.IsNullOrEmpty(badNews))
                {
                    MessageBox.Show(badNews, Properties.Resources.DialogTitle);
                }
                goodLogin = false;
            }


            if (goodLogin)
            {
                // All five flags are false: the account controls, the template controls and every
                // detail field are disabled for the duration of the upload. The returned list
                // records only the controls actually changed, so that UploadCompleted can revert
                // exactly those.
                this.preUploadState = this.EnableControls(false, false, false, false, false);
                axUploaderCtrl1.BeginUpload();
            }
            else
            {
                // preUploadState is not touched on this path.
                axUploaderCtrl1.AbortUpload();
            }
        }

        #region UploadProgress

        /*******************************************************************************
        * 
        * Upload Event
        * 
        *******************************************************************************/

        /// <summary>
        ///     Event to catch the UploadProgress events that come from the Controller.
        ///     <para>This event fires when the Controller updates its sense of how far it 
        ///     has proceeded through the list of files that it has to upload. </para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TheController_UploadProgress(object sender, UploadProgressEventArgs e)
        {
            // Only the two terminal states matter here. Intermediate progress states fall through
            // to the default branch and do nothing.
            switch (e.State)
            {
                case UploadProgressEventArgs.UploadState.COMPLETED:
                case UploadProgressEventArgs.UploadState.ABORTED:

                    UploadCompleted(e.State == UploadProgressEventArgs.UploadState.ABORTED);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Order matters here: control states are restored first, then the original account is
        /// logged back in. The completion dialog is handed to OnDelay.InAMoment rather than shown
        /// directly inside this progress callback.
        /// </summary>
        private void UploadCompleted(bool aborted)
        {
            RestoreControlState(this.preUploadState);

            if (!string.IsNullOrEmpty(this.originalAccount))
            {
                Norvolix.Net.User.Login(this.originalAccount, Credentials.Instance[this.originalAccount]);
                // Cleared so that a later completion does not log in to the same account a second
                // time.
                this.originalAccount = null;
            }

            Norvolix.Support.OnDelay.InAMoment(delegate()
            {
                ShowUploadCompleteMessage(aborted);
            });
        }

        private void ShowUploadCompleteMessage(bool aborted)
        {
            // The dialog is disposed when the block ends; its DialogResult is ignored.
            using (UploadCompleteDialog ucm = new UploadCompleteDialog(aborted))
            {
                // don't care about the return value since this is a plain Ok
                ucm.ShowDialog();
            }
        }
        #endregion






        /// <summary>
        /// The handlers below are attached here and not in the constructor. Because of that, the
        /// field values that the constructor's InitTemplates and DetailsAreaNewData write do not
        /// echo back into the model through these handlers.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitCredentialsUI();

            this.docPrivateCheckBox.EnabledChanged += this.docPrivateCheckBox_EnabledChanged;

            // DocumentDetails UI events
            this.docTitleTextBox.Validated += this.Validated_docTitleTextBox;
            this.docDescriptionTextBox.Validated += this.Validated_docDescriptionTextBox;
            this.docTagsTextBox.Validated += this.Validated_docTagsTextBox;

            this.docPrivateCheckBox.CheckStateChanged += this.ValueChanged_docPrivateCheckBox;

            // sellable area UI events
            this.docSellableCheckBox.CheckStateChanged += this.ValueChanged_docSellableCheckBox;
            this.docSellableCheckBox.EnabledChanged += this.docSellableCheckBox_EnabledChanged;

            this.categoryControl.ValueChanged += this.ValueChanged_categoryControl;
            this.collectionsList.SelectedChanged += this.ValueChanged_collectionsList;

            // Price boxes use Validating so that a rejected value can cancel validation and keep
            // focus in the box.
            this.priceTextBox.Validating += this.Validating_priceTextBox;
            this.listPriceTextBox.Validating += this.Validating_listPriceTextBox;

            this.downloadOptionsPopupMenu.ValueChanged += this.ValueChanged_downloadOptionsPopupMenu;
            this.previewOptionsControl.ValueChanged_Option += this.ValueChanged_previewOptionsPopup;
            this.previewOptionsControl.ValueChanged_ExtraInfo += this.ValueChanged_previewOptionsExtraInfo;

            // file browser events
            FileBrowserController.Instance.FilesToUploadSet.FSObjectSelectionChanged += this.FilesToUploadSet_SelectionChanged;

            InitRecentDocuments();

            // A non-null result is the version string that is passed on to UpdateAvailable. The
            // dialog is deferred, and its OK result closes the main form.
            string version = UpdateAvailable.IsUpdateAvailable(false);
            if (version != null)
            {
                OnDelay.InAMoment(delegate()
                {
                    UpdateAvailable updateForm = new UpdateAvailable(version);
                    DialogResult dr = updateForm.ShowDialog();

                    if (dr == DialogResult.OK)
                    {
                        Close(); // exit
                    }
                });
            }
        }

        void ValueChanged_docSellableCheckBox(object sender, EventArgs e)
        {
            if (!suspendCheckStateChanged)
            {
                // Indeterminate counts as "show" here, but the model receives Checked, which is
                // false for Indeterminate. The designer does not set ThreeState, so a user click
                // only produces Checked or Unchecked. Indeterminate comes only from
                // DetailsAreaNewData, which the flag suppresses.
                this.ShowSellableFields((this.docSellableCheckBox.CheckState != CheckState.Unchecked), true);

                this.detailsAreaModel.SetForSale(this.docSellableCheckBox.Checked);
            }
        }

        void ValueChanged_collectionsList(object sender, EventArgs e)
        {
            // Unlike the two check-box handlers, this one is not gated by
            // suspendCheckStateChanged.
            this.detailsAreaModel.SetCollections(this.collectionsList.Checked, this.collectionsList.Mixed);
        }

        void ValueChanged_docPrivateCheckBox(object sender, EventArgs e)
        {
            if (!suspendCheckStateChanged)
            {
                // Skipped while DetailsAreaNewData is assigning CheckState from the model's
                // nullable isPrivate.
                this.detailsAreaModel.SetPrivate((sender as CheckBox).Checked);
            }
        }

        void Validated_docTagsTextBox(object sender, EventArgs e)
        {
            this.detailsAreaModel.SetTag((sender as TextBox).Text);
        }

        void Validated_docDescriptionTextBox(object sender, EventArgs e)
        {
            this.detailsAreaModel.SetDescription((sender as TextBox).Text);
        }

        void Validated_docTitleTextBox(object sender, EventArgs e)
        {
            this.detailsAreaModel.SetTitle((sender as TextBox).Text);
        }

        void Validating_priceTextBox(object sender, CancelEventArgs e)
        {
            string errorMessage;
            // SetPrice reports whether the text was accepted. A false result cancels validation,
            // which keeps focus in the box.
            e.Cancel = !this.detailsAreaModel.SetPrice((sender as TextBox).Text, out errorMessage);
            // An empty or null message clears the error icon, so a valid entry removes an earlier
            // error.
            this.errorProvider.SetError(sender as TextBox, errorMessage);
        }

        void Validating_listPriceTextBox(object sender, CancelEventArgs e)
        {
            string errorMessage;
            e.Cancel = !this.detailsAreaModel.SetListPrice((sender as TextBox).Text, out errorMessage);
            this.errorProvider.SetError(sender as TextBox, errorMessage);
        }

        void ValueChanged_categoryControl(object sender, CategoryMenuValueChangedEventArgs e)
        {
            string catChoice = null;
            string subCatChoice = null;

            catChoice = this.categoryControl.Category;
            // FindCategoryLineage overwrites catChoice through its first out parameter and fills
            // subCatChoice. The null initial values above are always replaced before the model
            // call.
            this.categoryControl.FindCategoryLineage(catChoice, out catChoice, out subCatChoice);

            this.detailsAreaModel.SetCategory(catChoice, subCatChoice);
        }

        void ValueChanged_downloadOptionsPopupMenu(object sender, PopupMenuValueChangedEventArgs e)
        {
            // The popup id is cast straight back to the enum; the constructor registered each item
            // with that enum's value as its id.
            this.detailsAreaModel.SetAllowableDownloads((DownloadAndDRMTypes)e.Id);
        }

        void ValueChanged_previewOptionsExtraInfo(object sender, CancelEventArgs e)
        {
            string errorMessage;
            // The model checks the extra text and can cancel, the same way the price boxes do.
            e.Cancel = !this.detailsAreaModel.SetPreviewExtraInfo(this.previewOptionsControl.ExtraInfo, out errorMessage);

            // The error icon is attached to the control's inner text box, so it appears next to
            // the field the user typed in.
            this.errorProvider.SetError(this.previewOptionsControl.previewOptionsExtraTextBox, errorMessage);
        }

        void ValueChanged_previewOptionsPopup(object sender, PopupMenuValueChangedEventArgs e)
        {
            // Reads ValueId from the control itself rather than e.Id.
            this.detailsAreaModel.SetPreviewOption(this.previewOptionsControl.ValueId);
        }

        void AddValidationHooks(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c.Controls.Count > 0)
                {
                    AddValidationHooks(c);
                }
            }
        }

        void docPrivateCheckBox_EnabledChanged(object sender, EventArgs e)
        {
            // The label, which carries the same text and is itself disabled, is shown only while
            // the check box is disabled.
            this.docPrivateLabel.Visible = !(this.docPrivateCheckBox.Enabled);
        }

        void docSellableCheckBox_EnabledChanged(object sender, EventArgs e)
        {
            this.docSellableLabel.Visible = !(this.docSellableCheckBox.Enabled);
        }

        /// <summary>
        /// Hiding only disables the group; the group is never made invisible again here and the
        /// form never shrinks. The first show grows the form, its MinimumSize and the details panel
        /// by the group's height. With the designer's 117, MinimumSize height goes from 605 to 722
        /// and the panel from 350 to 467. The group's Top becomes 322 + 17 + 5 = 344, under the
        /// sellable check box.
        /// </summary>
        private void ShowSellableFields(bool show, bool enableIfShown)
        {
            if (!show)
            {
                this.sellableGroupBox.Enabled = false;
                return;
            }

            if (sellableGroupBox.Visible == false)
            {
                try
                {
                    int delta = this.sellableGroupBox.Height;

                    // tricky bit, toggle anchor on the bit that we're expanding to speed up resize
                    this.axUploaderCtrl1.LockFilesToUploadPosition(true);
                    this.docDetailsPanel.Anchor = AnchorStyles.Top;
                    this.Height += delta;
                    this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height + delta);
                    this.docDetailsPanel.Height += delta;
                    this.sellableGroupBox.Left = 3;
                    this.sellableGroupBox.Top = this.docSellableCheckBox.Bottom + 5;
                }
                finally
                {
                    // Puts back the Bottom, Left and Right anchor the designer gave the panel. The
                    // finally block ensures this happens even if resizing throws.
                    this.docDetailsPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
                    this.axUploaderCtrl1.LockFilesToUploadPosition(false);
                }
                // Visible stays true afterwards, so the growth above happens only once per form
                // instance. SaveWindowPosition subtracts the same height.
                this.sellableGroupBox.Visible = true;
            }

            // A false enableIfShown leaves Enabled as it was. DetailsAreaNewData passes false for
            // templates and empty selections.
            if (enableIfShown)
            {
                this.sellableGroupBox.Enabled = true;
            }
        }

        #region Credentials
        /// <summary>
        /// Builds the picker before subscribing. It then logs in and refreshes with
        /// currentUserChanged true, which clears collections and sets up the list for the account.
        /// </summary>
        private void InitCredentialsUI()
        {
            RefreshCredentialsUI();

            Credentials.Instance.CurrentUserChanged += this.Instance_CurrentUserChanged;
            Credentials.Instance.UsersChanged += this.Instance_UsersChanged;
            Program.Login(false);
            RefreshUIForNewUsers(true);
        }

        void Instance_UsersChanged(object sender, EventArgs e)
        {
            RefreshCredentialsUI();
            // The account list changed but not necessarily the current user, so collections are
            // kept.
            RefreshUIForNewUsers(false);
        }

        void Instance_CurrentUserChanged(object sender, CredentialsEventArgs e)
        {
            // The current account changed: the form logs in again and discards collections loaded
            // for the previous account.
            Program.Login(true);
            RefreshUIForNewUsers(true);
        }

        private void RefreshUIForNewUsers(bool currentUserChanged)
        {
            // In single-credential mode the picker is hidden, so the status label carries the
            // name, for example "user1: Logged in". With several accounts the picker shows the
            // name and the label shows only "Logged in".
            string format = (Credentials.Instance.SingleCredentialOnly) ? "{0}: {1}" : "{1}";

            if (string.IsNullOrEmpty(Credentials.Instance.CurrentUser))
            {
                this.loginStatus.ForeColor = System.Drawing.Color.Black;
                this.loginStatus.Text = "Not logged in";
                this.multiAccountPicker.Text = "Select account...";
            }
            else
            {
                this.multiAccountPicker.Text = Credentials.Instance.CurrentUser;
                if (Service.User.IsLoggedIn)
                {
                    this.loginStatus.ForeColor = System.Drawing.Color.Black;
                    this.loginStatus.Text = string.Format(format, Credentials.Instance.CurrentUser, "Logged in");
                }
                else
                {
                    this.loginStatus.Text = string.Format(format, Credentials.Instance.CurrentUser, "Login failed");
                    this.loginStatus.ForeColor = System.Drawing.Color.Red;
                }
            }

            if (currentUserChanged)
            {
                // Collections belong to an account, so they are dropped when the account changes.
                DocumentLibrary.Instance.ClearCollections();
            }


            // no templates => no selected template
            if (currentUserChanged && TemplateLibrary.Instance.SelectedTemplate == null)
            {
                collectionsList.SetupForAccount(Credentials.Instance.CurrentUser, null, null);
            }
        }

        private void RefreshCredentialsUI()
        {
            // The picker appears only when more than one credential can be kept.
            bool showPicker = (!Credentials.Instance.SingleCredentialOnly);
            this.multiAccountPicker.Visible = showPicker;

            this.multiAccountPicker.DropDownItems.Clear();

            foreach (KeyValuePair<string, string> kvp in Credentials.Instance)
            {
                ToolStripMenuItem tsi = new ToolStripMenuItem(kvp.Key);
                // Name mirrors the account key so that multiAccountPicker_DropDownOpening can
                // match it against CurrentUser.
                tsi.Name = tsi.Text;
                this.multiAccountPicker.DropDownItems.Add(tsi);
            }
        }
        #endregion Credentials

        /// <summary>
        /// Fills the "Recent Documents" menu once, at load. It reads the shell Recent folder's .lnk
        /// files, orders them by LastWriteTimeUtc, resolves each target, and keeps targets that
        /// exist and have an allowed extension, newest first. Later openings only update check
        /// marks; they do not rescan the folder.
        /// </summary>
        private void InitRecentDocuments()
        {
            this.recentDocsMenu.DropDownItemClicked += this.recentDocsMenu_DropDownItemClicked;
            this.recentDocsMenu.DropDownOpening += this.recentDocsMenu_DropDownOpening;

            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
            // a host that has no Recent folder, such as Mono, lists nothing, so the menu is
            // hidden below
            string[] files = folder.Length == 0 ? new string[0] : Directory.GetFiles(folder);

            // like the Explorer Recent behavior - we want access time but that is likely
            //  disabled, so using LastWriteTime to be as close as possible to the original.
            SortedList<DateTime, string> set = new SortedList<DateTime, string>();
            foreach (string file in files)
            {
                // The comparison is done on the lower-cased extension, so ".LNK" is accepted too.
                if (Path.GetExtension(file).ToLowerInvariant() != ".lnk")
                {
                    continue;
                }
                FileInfo fi = new FileInfo(file);
                // A file can disappear between the directory listing and this check.
                if (!fi.Exists)
                {
                    continue;
                }
                DateTime fileTime = fi.LastWriteTimeUtc;
                string other;
                // SortedList keys must be unique. Equal times are pushed forward 1 ms at a time,
                // so three links written at 10:00:00.000 are keyed .000, .001 and .002.
                while (set.TryGetValue(fileTime, out other))
                {
                    fileTime = fileTime.AddMilliseconds(1);
                }
                set.Add(fileTime, file);
            }

            // Walking the sorted values backwards puts the newest link at the top of the menu.
            for (int i = (set.Values.Count - 1); i >= 0; --i)
            {
                string lnkName = set.Values[i];
                ShellShortcut shortcut = new ShellShortcut(lnkName);
                string name = shortcut.Path;
                string extension = Path.GetExtension(name);
                // The extension includes its leading dot, as Path.GetExtension returns it. Both
                // the type and the existence of the target file must pass.
                if (Configuration.AllowedTypes.Contains(extension) &&
                    File.Exists(name))
                {
                    ToolStripMenuItem tsmi = new ToolStripMenuItem();
                    tsmi.Text = Path.GetFileName(name);
                    // The full target path travels in Tag; both the click handler and the
                    // check-mark refresh read it from there.
                    tsmi.Tag = name;
                    this.recentDocsMenu.DropDownItems.Add(tsmi);
                }
            }// for each file in the RECENT folder

            // An empty result hides the whole menu rather than showing a drop-down with nothing in
            // it.
            if (this.recentDocsMenu.DropDownItems.Count == 0)
            {
                this.recentDocsMenu.Visible = false;
            }

        }

        /// <summary>
        /// An item is checked only when the upload set reports TreeMatch.Complete for its path. Any
        /// other match result clears the check.
        /// </summary>
        private void rectifyRecentDocumentsMenu()
        {
            foreach(ToolStripMenuItem tsmi in recentDocsMenu.DropDownItems)
            {
                string file = tsmi.Tag as string;

                if (FileBrowserController.Instance.FilesToUploadSet.Contains(file) == TreeMatch.Complete)
                {
                    tsmi.Checked = true;
                    continue;
                }
                if (tsmi.Checked)
                {
                    tsmi.Checked = false;
                }
            }
        }

        void recentDocsMenu_DropDownOpening(object sender, EventArgs e)
        {
            rectifyRecentDocumentsMenu();
        }

        private void recentDocsMenu_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string fullName = e.ClickedItem.Tag as string;

            ToolStripMenuItem tsmi = e.ClickedItem as ToolStripMenuItem;

            // Checked reflects the state computed when the menu opened, so the click toggles the
            // file: it is removed if it was already in the upload set and added otherwise.
            if (tsmi.Checked)
            {
                FileBrowserController.Instance.RemoveFromUpload(fullName);
            }
            else
            {
                FileBrowserController.Instance.AddToUpload(fullName);
            }
        }

        #region ControlState
        /// <summary>
        /// Records one control or toolstrip item's earlier Enabled value, but only when the
        /// requested value differs from it. Otherwise Control and ToolStripItem both stay null and
        /// Restore does nothing. Restore therefore reverts only the changes this snapshot made: a
        /// box that was already disabled stays disabled afterwards.
        /// </summary>
        private class ControlState
        {
            public Control Control { get; private set; }
            public ToolStripItem ToolStripItem { get; private set; }

            public bool Enabled { get; private set; }
            public string ToolTip { get; private set; }

            public ControlState(Control c, bool newEnabled)
            {

                if (c.Enabled != newEnabled)
                {
                    this.Control = c;
                    this.Enabled = c.Enabled;

                    this.Control.Enabled = newEnabled;
                }
            }

            public ControlState(ToolStripItem i, bool newEnabled) :
                this(i, newEnabled, null)
            {
            }

            /// <summary>
            /// Toolstrip items can also carry a temporary tooltip. The earlier tooltip is saved
            /// together with Enabled, and a null newToolTip leaves the text as it is.
            /// </summary>
            public ControlState(ToolStripItem i, bool newEnabled, string newToolTip)
            {
                if (i.Enabled != newEnabled)
                {
                    this.ToolStripItem = i;
                    this.Enabled = i.Enabled;
                    this.ToolTip = i.ToolTipText;

                    this.ToolStripItem.Enabled = newEnabled;

                    if (newToolTip != null)
                    {
                        this.ToolStripItem.ToolTipText = newToolTip;
                    }
                }
            }

            /// <summary>
            /// Restore writes back only when the current value still differs from the saved one.
            /// For toolstrip items the saved tooltip is restored only in that same branch.
            /// </summary>
            public void Restore()
            {
                if (Control != null && Control.Enabled != this.Enabled)
                {
                    this.Control.Enabled = this.Enabled;
                }
                else if (ToolStripItem != null && ToolStripItem.Enabled != this.Enabled)
                {
                    this.ToolStripItem.Enabled = this.Enabled;
                    this.ToolStripItem.ToolTipText = this.ToolTip;
                }
            }
        }

        private void RestoreControlState(IList<ControlState> list)
        {
            // Restores in the order the snapshot was taken.
            foreach (ControlState cs in list)
            {
                cs.Restore();
            }
        }

        /// <summary>
        /// Applies one enabled flag to each group of controls and returns a snapshot of the
        /// controls that actually changed. The toolstrip items get the "disabled during Uploads"
        /// tooltip while disabled. The description box and label also depend on the lock state.
        /// </summary>
        private IList<ControlState> EnableControls(
                                    bool toolStripEnabled,
                                    bool templateControlsEnabled,
                                    bool globalSwitchesEnabled,
                                    bool perDocTitleEnabled,
                                    bool perDocOtherDetailsEnabled)
        {
            IList<ControlState> list = null;

            list = new List<ControlState>();

            list.Add(new ControlState(this.multiAccountPicker, toolStripEnabled, "disabled during Uploads"));
            list.Add(new ControlState(this.setupCredentialsButton, toolStripEnabled, "disabled during Uploads"));

            list.Add(new ControlState(this.manageTemplatesButton, templateControlsEnabled, "disabled during Uploads"));
            list.Add(new ControlState(this.selectTemplateMenu, templateControlsEnabled, "disabled during Uploads"));

            list.Add(new ControlState(this.docTitleTextBox, perDocTitleEnabled));
            list.Add(new ControlState(this.docTitleLabel, perDocTitleEnabled));

            // Calling IsDescriptionFieldLockedOut may initialize the lock button's Tag on first
            // use.
            list.Add(new ControlState(this.docDescriptionTextBox, perDocOtherDetailsEnabled && !IsDescriptionFieldLockedOut));
            list.Add(new ControlState(this.docDescriptionLabel, perDocOtherDetailsEnabled && !IsDescriptionFieldLockedOut));

            list.Add(new ControlState(this.categoryControl, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.docCategoryLabel, perDocOtherDetailsEnabled));

            list.Add(new ControlState(this.docTagsTextBox, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.docTagsHelperLabel, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.docTagsLabel, perDocOtherDetailsEnabled));

            list.Add(new ControlState(this.collectionsLabel, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.collectionsList, perDocOtherDetailsEnabled));

            list.Add(new ControlState(this.docPrivateCheckBox, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.docPrivateLabel, perDocOtherDetailsEnabled));

            list.Add(new ControlState(this.docSellableCheckBox, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.docSellableLabel, perDocOtherDetailsEnabled));

            list.Add(new ControlState(this.priceTextBox, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.priceLabel, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.listPriceTextBox, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.listPriceLabel, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.downloadOptionsPopupMenu, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.downloadOptionsLabel, perDocOtherDetailsEnabled));
            list.Add(new ControlState(this.previewOptionsControl, perDocOtherDetailsEnabled));

            return list;
        }

        /// <summary>
        /// The toolstrip and template controls are always enabled here, and the snapshot is
        /// discarded, so these changes cannot be reverted later.
        /// </summary>
        private void EnableControls(bool globalSwitchesEnabled, bool perDocTitleEnabled, bool perDocOtherDetailsEnabled)
        {
            EnableControls(true, true, globalSwitchesEnabled, perDocTitleEnabled, perDocOtherDetailsEnabled);
        }
        #endregion ControlState





        /// <summary>
        /// Rebuilds the model from the selected template and the selected documents, then repaints
        /// every detail field from it. Enablement follows the model. One document without a
        /// template enables title and details. Several documents disable only the title. No
        /// documents, or any template, disable both.
        /// </summary>
        private void DetailsAreaNewData()
        {
            this.detailsAreaModel = new DetailsModel(
                                                TemplateLibrary.Instance.SelectedTemplate,
                                                DocumentLibrary.Instance.SelectedDocs());

            using (new SuspendStateChanged(this))
            {
                // This must run before EnableControls. On a single or empty selection it locks the
                // description while the lock button is hidden. EnableControls then re-enables the
                // box, because a hidden lock never counts as locked out.
                DescriptionFieldConfig(this.detailsAreaModel.isTemplate, this.detailsAreaModel.isMultiple);

                EnableControls(
                            !this.detailsAreaModel.isTemplate,
                            !this.detailsAreaModel.isTemplate && !this.detailsAreaModel.isEmpty  &&  !this.detailsAreaModel.isMultiple,
                            !this.detailsAreaModel.isTemplate && !this.detailsAreaModel.isEmpty );

                RefreshCollectionsListUI(this.detailsAreaModel);

                UpdateTemplateMenu();

                // Shows the model's selection description in parentheses, or nothing when it is
                // empty.
                this.selectionDescriptionTextBox.Text = (string.IsNullOrEmpty(this.detailsAreaModel.selectionDescription)) ?
                            "" : string.Format("({0})", this.detailsAreaModel.selectionDescription);

                if (this.detailsAreaModel.isTemplate)
                {
                    this.docTitleTextBox.Text = "[ original titles ]";
                }
                else
                {
                    this.docTitleTextBox.Text = (this.detailsAreaModel.isMultiple) ?
                        "[ multiple documents selected ]" : this.detailsAreaModel.Uber.Document.Title;
                }

                this.docDescriptionTextBox.Text = (this.detailsAreaModel.isMultiple) ?
                        "[ multiple documents selected ]" : this.detailsAreaModel.Uber.Document.Description;

                if (this.detailsAreaModel.mixedCategory)
                {
                    // With mixed categories, the second entry of CategoryMenu.SpecialCategories is
                    // written into the combined document before the menu reads it. This changes
                    // the model's Uber document itself.
                    this.detailsAreaModel.Uber.Document.Category = CategoryMenu.SpecialCategories[1];
                }
                this.categoryControl.SetInitialCategory(this.detailsAreaModel.Uber.Document);
                this.docTagsTextBox.Text = DocumentLibrary.TagsString(this.detailsAreaModel.Uber.Document);
                collectionsList.SetChecked(this.detailsAreaModel.Uber.Collections, this.detailsAreaModel.collectionsMixed);
                // The nullable isPrivate maps to three states: null becomes Indeterminate, true
                // Checked, and false Unchecked. The sellable box below follows the same rule.
                this.docPrivateCheckBox.CheckState = (this.detailsAreaModel.isPrivate == null) ? CheckState.Indeterminate :
                                                        (this.detailsAreaModel.isPrivate.Value) ? CheckState.Checked : CheckState.Unchecked;

                this.docSellableCheckBox.CheckState = (this.detailsAreaModel.isForSale == null) ? CheckState.Indeterminate :
                                                        (this.detailsAreaModel.isForSale.Value) ? CheckState.Checked : CheckState.Unchecked;

                // The fields are shown when the combined document is for sale, but they are
                // enabled only for a real, non-template selection.
                ShowSellableFields(this.detailsAreaModel.Uber.ForSale, (!this.detailsAreaModel.isEmpty && !this.detailsAreaModel.isTemplate));

                PopulateSellableFields(this.detailsAreaModel.Uber);
                
                this.docTagsStarHelper.Visible = this.detailsAreaModel.tagsHelperNeeded;
                if (this.detailsAreaModel.tagsHelperNeeded)
                {
                    this.docTagsHelperLabel.Text = "(tags with a \' * \' apply to a subset of files)";
                }
                else
                {
                    // Tag holds the original helper text, which the constructor saved before any
                    // swap.
                    this.docTagsHelperLabel.Text = this.docTagsHelperLabel.Tag as string;
                }
            }
        }


        /// <summary>
        /// A price of -1 means the selected documents disagree, and the box shows "[ various ]"
        /// instead of a number. The download id is the enum value cast to int, which matches the
        /// ids registered in the constructor.
        /// </summary>
        private void PopulateSellableFields(UberDocument uber)
        {
            if (uber.ForSale)
            {
                DocumentStore store = uber.Document.StoreSettings;

                if (store.Price == -1)
                {
                    this.priceTextBox.Text = "[ various ]";
                }
                else
                {
                    this.priceTextBox.Text = UIFormat.ToMoney(store.Price);
                }

                if (store.ListPrice == -1)
                {
                    this.listPriceTextBox.Text = "[ various ]";
                }
                else
                {
                    this.listPriceTextBox.Text = UIFormat.ToMoney(store.ListPrice);
                }
                previewOptionsControl.SeedExtraInfo(store);
                previewOptionsControl.ValueId = store.RestrictionType;

                downloadOptionsPopupMenu.ValueId = (int)uber.AllowableDownloads;
            }
            else
            {
                // Not for sale: fields return to 0, no page restriction, and the "Default" download
                // entry.
                this.priceTextBox.Text = "0";
                this.listPriceTextBox.Text = "0";
                previewOptionsControl.Reset();
                previewOptionsControl.ValueId = PageRestrictionTypes.None;
                downloadOptionsPopupMenu.ValueId = (int)DownloadAndDRMTypes.Default;
                
            }
        }
        /// <summary>
        /// Without a template, the list shows the current user's collections and no warning. With a
        /// template, it shows the template's target account and collections. For example, with
        /// "user1" current and a target of "user2", the warning reads "(Uploads to account
        /// 'user2')". An empty target gives the no-account warning.
        /// </summary>
        private void RefreshCollectionsListUI(DetailsModel settings)
        {
            if (!settings.isTemplate)
            {
                this.collectionsList.SetupForAccount(Credentials.Instance.CurrentUser);
                this.accountChangedWarning.Visible = false;
            }
            else
            {
                this.collectionsList.SetupForAccount(settings.targetAccount, settings.Uber.Collections, null, true);

                if (string.IsNullOrEmpty(settings.targetAccount))
                {
                    this.accountChangedWarning.Text = "(Warning, no account specified)";
                    this.accountChangedWarning.Visible = true;
                }
                else if (!string.Equals(Credentials.Instance.CurrentUser, settings.targetAccount))
                {
                    this.accountChangedWarning.Text = string.Format("(Uploads to account \'{0}\')", settings.targetAccount);
                    this.accountChangedWarning.Visible = true;
                }
                else
                {
                    this.accountChangedWarning.Visible = false;
                }
            }
        }

        #region DescriptionField
        /// <summary>
        /// Called lazily from IsDescriptionFieldLockedOut when Tag is not yet an int; the designer
        /// leaves it as an empty string. Tag is set to 0 before the call below, so that call's own
        /// check of IsDescriptionFieldLockedOut finds an int and does not recurse again.
        /// </summary>
        private void InitDescriptionLockButton()
        {
            /*
             * Default is: when the picture is visible then, by default, the box is grayed - because
             * multiple files are selected.
             */
            this.docDescriptionLockButton.Tag = 0;
            SetDescriptionLockState(true, false);
        }

        private void DescriptionFieldConfig(bool hasTemplate, bool isLockVisible)
        {
            this.docDescriptionLockButton.Visible = isLockVisible;
            // With the lock hidden, the box is forced into the locked state. Because
            // IsDescriptionFieldLockedOut is false while the button is hidden, this always goes
            // ahead. A visible lock keeps whatever lock state the previous selection left.
            if (!isLockVisible)
            {
                SetDescriptionLockState(true, hasTemplate);
            }
        }

        private void SetDescriptionLockState(bool locked, bool hasTemplate)  
        {
            // Nothing is done if the state is already as requested. A hidden lock button always
            // reads as unlocked, so a request to lock is never skipped while the button is hidden.
            if (this.IsDescriptionFieldLockedOut == locked)
            {
                return;
            }

            // Locking a visible button without a template moves focus to the button and shows the
            // placeholder. Unlocking focuses the box and empties it, so placeholder text is not
            // taken as a real description.
            if (locked && !hasTemplate && docDescriptionLockButton.Visible)
            {
                this.docDescriptionLockButton.Focus();
                this.docDescriptionTextBox.Text =  "[ multiple files selected ]";
            }
            else if (!locked && docDescriptionLockButton.Visible)
            {
                // set focus first on the theory that
                // this avoids having the field get cleared  after
                // you've already selected it. Doesn't seem to work.
                this.docDescriptionTextBox.Focus();
                this.docDescriptionTextBox.Text = "";
            }
            // Tag 1 means locked and 0 means unlocked; IsDescriptionFieldLockedOut reads this.
            this.docDescriptionLockButton.Tag = locked ? 1 : 0;

            this.docDescriptionLockButton.Image  = !locked ? Desktop.Properties.Resources.Lock_Unlocked : Desktop.Properties.Resources.Lock_Locked;
            this.docDescriptionTextBox.Enabled = !locked;
            this.docDescriptionLabel.Enabled = !locked;           
        }

        private bool IsDescriptionFieldLockedOut
        {
            get
            {
                if (!(this.docDescriptionLockButton.Tag is int))
                {
                    InitDescriptionLockButton();
                }

                // Locked out only when the Tag is 1 and the button is visible; a hidden lock never
                // blocks the field.
                return ((int)this.docDescriptionLockButton.Tag) == 1 && this.docDescriptionLockButton.Visible;
            }
        }
        #endregion DescriptionField

        void FilesToUploadSet_SelectionChanged(object sender, EventArgs e)
        {
            // The wait cursor covers the whole rebuild and is reverted when the using block ends.
            using (new ChangeCursor(Cursors.WaitCursor))
            {
                DetailsAreaNewData();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The position is saved before the upload check, so it is written even when the close
            // is refused.
            SaveWindowPosition();

            if (axUploaderCtrl1.UploadInProgress)
            {
                MessageBox.Show("Can't close the window while upload is in progress", "Norvolix", MessageBoxButtons.OK);
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        private void setupCredentialsButton_Click(object sender, EventArgs e)
        {
            DialogResult result = DialogResult.None;
            
            // In single-credential mode the simple login dialog comes first. A Retry result from
            // it, or being in multi-credential mode (result still None), opens the multi-account
            // editor.
            if (Credentials.Instance.SingleCredentialOnly)
            {
                // if we're still single-mode and not logged on then we need
                // to do something
                Form loginPanel = new LoginPanel();
                result = loginPanel.ShowDialog(this);
            }

            // if the single credential was abandoned or we're not in single-mode display the multi credential editor.
            if (result == DialogResult.Retry || result == DialogResult.None)
            {
                Form credForm = new LoginMultiple();
                result = credForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Writes "x,y,width,height,state". The sellable group's height is subtracted because the
        /// form starts without that area and ShowSellableFields adds it back. For example, a height
        /// of 722 with the 117 group visible is stored as 605.
        /// </summary>
        private void SaveWindowPosition()
        {
            int sellableAreaHeight = 0;
            if (sellableGroupBox.Visible)
            {
                sellableAreaHeight = sellableGroupBox.Height;
            }

            string windowPosition = string.Format("{0},{1},{2},{3},{4}",
                Location.X,
                Location.Y,
                Width,
                Height - sellableAreaHeight,
                WindowState.ToString());

            Properties.Settings.Default.WindowPosition = windowPosition;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Pulls a restored window back onto a screen. If the window ends left of or above 20 px,
        /// for example X = -1000 with width 900, the edge is moved to 20. Then the size and
        /// position are clamped to the working area.
        /// </summary>
        private void SanitizeWindowPosition()
        {
            Point p = Location;
            Size s = Size;

            // If the window is entirely offscreen
            // move it back inside working rectangle
            //
            // If the window is mostly offscreen then move it back
            // onscreen just enough so that it's mostly inside. Leave
            // at least 20px showing at the right and bottom.
            if (p.X + s.Width < 20)
            {
                p.X = 20;
            }
            if (p.Y + s.Height < 20)
            {
                p.Y = 20;
            }

            // Clamped against the working area of the screen the window is on. For example, a
            // 1200-wide window on a 1024-wide area from X = 0 is cut to 1024 and moved to X = 0.
            Rectangle r = System.Windows.Forms.Screen.FromPoint(p).WorkingArea;

            if (s.Width > r.Width)
                s.Width = r.Width;

            if (s.Height > r.Height)
                s.Height = r.Height;

            if (p.X + s.Width > r.Right)
                p.X = r.Right - s.Width;

            if (p.Y + s.Height > r.Bottom)
                p.Y = r.Bottom - s.Height;

            Location = p;
            Size = s;
        }

        private Size SanitizeWindowSize(int w, int h)
        {
            Rectangle r = Screen.GetWorkingArea(this);
            w = Math.Min(w, r.Width);
            h = Math.Min(h, r.Height);
            return new Size(w, h);
        }


        /// <summary>
        /// Expects the five comma-separated fields written by SaveWindowPosition. Any state other
        /// than "Normal" or "Maximized", such as "Minimized", leaves the designer's placement in
        /// place.
        /// </summary>
        private void RestoreWindowPosition()
        {
            string windowPos = Properties.Settings.Default.WindowPosition;

            if (string.IsNullOrEmpty(windowPos))
            {
                return;
            }

            string[] windowPosition = windowPos.Split(',');
            string state = windowPosition[4];
            int x, y, w, h;

            if (string.Equals(state, "Normal"))
            {
                bool ok = int.TryParse(windowPosition[0], out x);
                if (ok)
                {
                    // ok ends true only when both x and y parsed.
                    ok = int.TryParse(windowPosition[1], out y);
                    if (ok)
                    {
                        Location = new Point(x, y);
                    }
                }

                // we don't want to tell the Form to start Manually unless we have a full valid start 
                //  location and size
                w = h = 0;
                bool autoManual = int.TryParse(windowPosition[2], out w) &&
                                   int.TryParse(windowPosition[3], out h);

                if (autoManual)
                {
                    Size = new Size(w, h);
                }

                // This runs even when parsing failed, in which case it checks the designer's
                // default location and size.
                this.SanitizeWindowPosition();

                // Form paints itself to the saved position, visibly appearing to 
                //  move around a little until it gets to the desired spot during startup
                //  so we tell the Form to move to that position manually before Form 
                //  displays.
                if (ok && autoManual)
                {
                    // Manual placement is used only when location and size were both read.
                    StartPosition = FormStartPosition.Manual;
                    WindowState = FormWindowState.Normal;
                }
            }

            if (string.Equals(state, "Maximized"))
            {
                // For a maximized window the saved location and size are ignored; only the state
                // is applied.
                StartPosition = FormStartPosition.Manual;
                WindowState = FormWindowState.Maximized;
            }
        }

        private void multiAccountPicker_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem tsmi = e.ClickedItem as ToolStripMenuItem;

            // Selecting the account that is already current does nothing.
            if (tsmi.Checked)
            {
                return;
            }

            // Closes the menu before the new account is stored and saved.
            this.multiAccountPicker.HideDropDown();
            Credentials.Instance.CurrentUser = tsmi.Text;
            Credentials.Instance.Save();
        }

        private void manageTemplatesButton_Click(object sender, EventArgs e)
        {
            goToTemplateEditor();
        }

        /// <summary>
        /// Opens the editor modally, then rebuilds the template menu. The details area is refreshed
        /// only when a template is still selected afterwards.
        /// </summary>
        private void goToTemplateEditor()
        {
            Form templateEditor = new TemplateEditor();
            templateEditor.ShowDialog();

            RefreshTemplatesMenu();

            if (TemplateLibrary.Instance.SelectedTemplate != null)
            {
                DetailsAreaNewData();
            }
        }


        private void docDescriptionLockButton_Click(object sender, EventArgs e)
        {
            // Passes hasTemplate false, so locking a visible button shows the placeholder text.
            SetDescriptionLockState(!IsDescriptionFieldLockedOut, false);
        }

        private void myDocsToolStripButton1_Click(object sender, EventArgs e)
        {
            // Requires both a current account and a live session before building the sign-in link.
            if (string.IsNullOrEmpty(Credentials.Instance.CurrentUser) ||
                !Service.User.IsLoggedIn)
            {
                MessageBox.Show("You must be logged in to use this feature.", Properties.Resources.DialogTitle);
                return;
            }
            try
            {
                string url = Norvolix.Net.User.GetAutoSigninUrl("/documents");
                // UseShellExecute true lets the operating system open the URL in the default
                // browser. Any failure here lands in the catch block below.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception)
            {
                MessageBox.Show("An unexpected error occurred trying to launch your Browser. If the Browser didn't open please try again.", Properties.Resources.DialogTitle);
            }
        }

        private void aboutToolStripButton2_Click(object sender, EventArgs e)
        {
            AboutWindow ab = new AboutWindow();
            DialogResult result = ab.ShowDialog();
            // ShowDialog has already returned, so the form is closed after its result has been
            // read.
            ab.Close();

            if (result == DialogResult.OK)
            {
                OnDelay.InAMoment(delegate()
                {
                    string version;
                    // Passing true here, unlike the false used in OnLoad, goes with the "no
                    // updates" message when nothing is found. Accepting an update closes the main
                    // form.
                    if ((version = UpdateAvailable.IsUpdateAvailable(true)) != null)
                    {
                        UpdateAvailable updateForm = new UpdateAvailable(version);
                        DialogResult dr = updateForm.ShowDialog();

                        if (dr == DialogResult.OK)
                        {
                            Close(); // exit
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("There are no updates available. The Uploader will check periodically for updates.", Properties.Resources.DialogTitle);
                    }
                });
            }
        }
    }
}
