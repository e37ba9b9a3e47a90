namespace Desktop
{
    using System.Windows.Forms;
    using Norvolix.AXUploader;
    using Norvolix.Support;
    using Norvolix.Net;
    using System;

    partial class BrisaNo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AXUploaderCtrl axUploaderCtrl1;

        private ToolStrip toolStrip1;
        private ToolStripButton setupCredentialsButton;

        private ToolStripLabel loginStatus;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripDropDownButton multiAccountPicker;

        private ToolStripDropDownButton recentDocsMenu;
        private ToolStripSeparator toolStripSeparator2;
        private Panel menuContainer;


        private ToolStripButton manageTemplatesButton;
        private Panel outterSelectTemplatePanel;

        private ToolStrip templateMenuToolStrip;
        private ToolStripDropDownButton selectTemplateMenu;
        private Label accountChangedWarning;
        private ToolTip toolTipMgr;
        private ToolStripButton myDocsToolStripButton1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton aboutToolStripButton2;
        private ToolStripSeparator toolStripSeparator5;

        private Label docTitleLabel;
        private TextBox docTitleTextBox;
        private PictureBox docDescriptionLockButton;
        private CategoryMenu categoryControl;
        private Label docTagsHelperLabel;
        private PictureBox docTagsStarHelper;
        private Label collectionsLabel;
        private Label docCategoryLabel;
        private Label docTagsLabel;
        private Label docDescriptionLabel;
        private CollectionSelector collectionsList;
        private TextBox docDescriptionTextBox;
        private TextBox docTagsTextBox;
        private Label label1;
        private Label label2;
        private CheckBox docPrivateCheckBox;
        private Label docPrivateLabel;
        private Panel docDetailsPanel;
        private TextBox selectionDescriptionTextBox;
        private CheckBox docSellableCheckBox;
        private Label docSellableLabel;
        private Label downloadOptionsLabel;
        private TextBox listPriceTextBox;
        private TextBox priceTextBox;
        private Label listPriceLabel;
        private Label priceLabel;
        private PopupMenu downloadOptionsPopupMenu;
        private PreviewOptionsControl previewOptionsControl;
        private Panel sellableGroupBox;
        private ErrorProvider errorProvider;

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrisaNo));
            this.toolStrip1 = new ToolStrip();
            this.setupCredentialsButton = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.multiAccountPicker = new ToolStripDropDownButton();
            this.loginStatus = new ToolStripLabel();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.recentDocsMenu = new ToolStripDropDownButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.aboutToolStripButton2 = new ToolStripButton();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.manageTemplatesButton = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.myDocsToolStripButton1 = new ToolStripButton();
            this.label2 = new System.Windows.Forms.Label();
            this.outterSelectTemplatePanel = new Panel();
            this.templateMenuToolStrip = new System.Windows.Forms.ToolStrip();
            this.selectTemplateMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.accountChangedWarning = new Label();
            this.label1 = new Label();
            this.docPrivateLabel = new Label();
            this.docPrivateCheckBox = new CheckBox();
            this.docTitleLabel = new Label();
            this.docTitleTextBox = new TextBox();
            this.docDescriptionLockButton = new PictureBox();
            this.docTagsHelperLabel = new Label();
            this.docTagsStarHelper = new PictureBox();
            this.collectionsLabel = new Label();
            this.docCategoryLabel = new Label();
            this.docTagsLabel = new Label();
            this.docDescriptionLabel = new Label();
            this.docDescriptionTextBox = new TextBox();
            this.docTagsTextBox = new TextBox();
            this.menuContainer = new Panel();
            this.toolTipMgr = new ToolTip(this.components);
            this.docDetailsPanel = new Panel();
            this.sellableGroupBox = new System.Windows.Forms.Panel();
            this.priceTextBox = new System.Windows.Forms.TextBox();
            this.downloadOptionsLabel = new System.Windows.Forms.Label();
            this.listPriceTextBox = new System.Windows.Forms.TextBox();
            this.priceLabel = new System.Windows.Forms.Label();
            this.listPriceLabel = new System.Windows.Forms.Label();
            this.docSellableLabel = new Label();
            this.docSellableCheckBox = new CheckBox();
            this.selectionDescriptionTextBox = new TextBox();
            this.axUploaderCtrl1 = new AXUploaderCtrl();
            this.errorProvider = new ErrorProvider(this.components);
            this.previewOptionsControl = new PreviewOptionsControl();
            this.downloadOptionsPopupMenu = new PopupMenu();
            this.collectionsList = new CollectionSelector();
            this.categoryControl = new CategoryMenu();
            this.toolStrip1.SuspendLayout();
            this.outterSelectTemplatePanel.SuspendLayout();
            this.templateMenuToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.docDescriptionLockButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.docTagsStarHelper)).BeginInit();
            this.menuContainer.SuspendLayout();
            this.docDetailsPanel.SuspendLayout();
            this.sellableGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.setupCredentialsButton,
            this.toolStripSeparator1,
            this.multiAccountPicker,
            this.loginStatus,
            this.toolStripSeparator2,
            this.recentDocsMenu,
            this.toolStripSeparator4,
            this.aboutToolStripButton2,
            this.toolStripSeparator5,
            this.manageTemplatesButton,
            this.toolStripSeparator3,
            this.myDocsToolStripButton1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(5, 2, 1, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1037, 25);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.TabStop = true;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // setupCredentialsButton
            // 
            this.setupCredentialsButton.Image = ((System.Drawing.Image)(resources.GetObject("setupCredentialsButton.Image")));
            this.setupCredentialsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.setupCredentialsButton.Name = "setupCredentialsButton";
            this.setupCredentialsButton.Size = new System.Drawing.Size(77, 20);
            this.setupCredentialsButton.Text = "Accounts";
            this.setupCredentialsButton.ToolTipText = "Define your Norvolix account(s)";
            this.setupCredentialsButton.Click += new EventHandler(this.setupCredentialsButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // multiAccountPicker
            // 
            this.multiAccountPicker.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.multiAccountPicker.Image = ((System.Drawing.Image)(resources.GetObject("multiAccountPicker.Image")));
            this.multiAccountPicker.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.multiAccountPicker.Name = "multiAccountPicker";
            this.multiAccountPicker.Size = new System.Drawing.Size(56, 20);
            this.multiAccountPicker.Text = "[ user ]";
            this.multiAccountPicker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.multiAccountPicker.ToolTipText = "The account currently in use";
            this.multiAccountPicker.Visible = false;
            this.multiAccountPicker.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.multiAccountPicker_DropDownItemClicked);
            // 
            // loginStatus
            // 
            this.loginStatus.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.loginStatus.Image = ((System.Drawing.Image)(resources.GetObject("loginStatus.Image")));
            this.loginStatus.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.loginStatus.Name = "loginStatus";
            this.loginStatus.Size = new System.Drawing.Size(80, 20);
            this.loginStatus.Text = "Not logged in";
            this.loginStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.loginStatus.ToolTipText = "Status of the current account";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            //             
            // recentDocsMenu 
            // 
            this.recentDocsMenu.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.recentDocsMenu.Image = ((System.Drawing.Image)(resources.GetObject("recentDocsMenu.Image")));
            this.recentDocsMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.recentDocsMenu.Name = "recentDocsMenu";
            this.recentDocsMenu.Size = new System.Drawing.Size(120, 20);
            this.recentDocsMenu.Text = "Recent Documents";
            this.recentDocsMenu.ToolTipText = "Shortcut to upload recent documents";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
            // 
            // aboutToolStripButton2
            // 
            this.aboutToolStripButton2.Alignment = ToolStripItemAlignment.Right;
            this.aboutToolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.aboutToolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("aboutToolStripButton2.Image")));
            this.aboutToolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.aboutToolStripButton2.Name = "aboutToolStripButton2";
            this.aboutToolStripButton2.Size = new System.Drawing.Size(44, 20);
            this.aboutToolStripButton2.Text = "About";
            this.aboutToolStripButton2.Click += new System.EventHandler(this.aboutToolStripButton2_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Alignment = ToolStripItemAlignment.Right;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            //             
            // manageTemplatesButton
            // 
            this.manageTemplatesButton.Alignment = ToolStripItemAlignment.Right;
            this.manageTemplatesButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.manageTemplatesButton.Image = ((System.Drawing.Image)(resources.GetObject("manageTemplatesButton.Image")));
            this.manageTemplatesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.manageTemplatesButton.Name = "manageTemplatesButton";
            this.manageTemplatesButton.Size = new System.Drawing.Size(112, 20);
            this.manageTemplatesButton.Text = "Manage Templates";
            this.manageTemplatesButton.ToolTipText = "Click to create and edit your Templates";
            this.manageTemplatesButton.Click += new EventHandler(this.manageTemplatesButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Alignment = ToolStripItemAlignment.Right;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
            // 
            // myDocsToolStripButton1
            // 
            this.myDocsToolStripButton1.Alignment = ToolStripItemAlignment.Right;
            this.myDocsToolStripButton1.Image = global::Desktop.Properties.Resources.btn_s_brn_16x16;
            this.myDocsToolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.myDocsToolStripButton1.Name = "myDocsToolStripButton1";
            this.myDocsToolStripButton1.Size = new System.Drawing.Size(161, 20);
            this.myDocsToolStripButton1.Text = "My Documents on Norvolix";
            this.myDocsToolStripButton1.ToolTipText = "Takes you to your My Documents page on Norvolix.com";
            this.myDocsToolStripButton1.Click += new System.EventHandler(this.myDocsToolStripButton1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(16, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Template";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTipMgr.SetToolTip(this.label2, "Define Templates to make it easy to upload lots of files with similar settings");
            // 
            // outterSelectTemplatePanel
            // 
            this.outterSelectTemplatePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.outterSelectTemplatePanel.Controls.Add(this.templateMenuToolStrip);
            this.outterSelectTemplatePanel.Location = new System.Drawing.Point(72, 30);
            this.outterSelectTemplatePanel.Name = "outterSelectTemplatePanel";
            this.outterSelectTemplatePanel.Size = new System.Drawing.Size(190, 24);
            this.outterSelectTemplatePanel.TabIndex = 17;
            // 
            // templateMenuToolStrip
            // 
            this.templateMenuToolStrip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.templateMenuToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.templateMenuToolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.templateMenuToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.templateMenuToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectTemplateMenu});
            this.templateMenuToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.templateMenuToolStrip.Location = new System.Drawing.Point(-1, -2);
            this.templateMenuToolStrip.Name = "templateMenuToolStrip";
            this.templateMenuToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.templateMenuToolStrip.Size = new System.Drawing.Size(191, 27);
            this.templateMenuToolStrip.TabIndex = 100;
            this.templateMenuToolStrip.TabStop = true;
            this.templateMenuToolStrip.Text = "toolStrip3";
            // 
            // selectTemplateMenu
            // 
            this.selectTemplateMenu.AutoSize = false;
            this.selectTemplateMenu.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.selectTemplateMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.selectTemplateMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectTemplateMenu.Name = "selectTemplateMenu";
            this.selectTemplateMenu.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.selectTemplateMenu.Size = new System.Drawing.Size(190, 24);
            this.selectTemplateMenu.Text = "[ none ]";
            this.selectTemplateMenu.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.selectTemplateMenu.ToolTipText = "This Template will be applied to all uploaded files";
            // 
            // accountChangedWarning
            // 
            this.accountChangedWarning.AutoSize = true;
            this.accountChangedWarning.Location = new System.Drawing.Point(304, 37);
            this.accountChangedWarning.Name = "accountChangedWarning";
            this.accountChangedWarning.Size = new System.Drawing.Size(0, 13);
            this.accountChangedWarning.TabIndex = 18;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(4, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(157, 24);
            this.label1.TabIndex = 159;
            this.label1.Text = "Document Details";
            // 
            // docPrivateLabel
            // 
            this.docPrivateLabel.AutoSize = true;
            this.docPrivateLabel.Enabled = false;
            this.docPrivateLabel.Location = new System.Drawing.Point(87, 299);
            this.docPrivateLabel.Name = "docPrivateLabel";
            this.docPrivateLabel.Size = new System.Drawing.Size(138, 13);
            this.docPrivateLabel.TabIndex = 155;
            this.docPrivateLabel.Text = "Make this document private";
            // 
            // docPrivateCheckBox
            // 
            this.docPrivateCheckBox.AutoSize = true;
            this.docPrivateCheckBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.docPrivateCheckBox.Location = new System.Drawing.Point(71, 298);
            this.docPrivateCheckBox.Name = "docPrivateCheckBox";
            this.docPrivateCheckBox.Size = new System.Drawing.Size(157, 17);
            this.docPrivateCheckBox.TabIndex = 154;
            this.docPrivateCheckBox.Text = "Make this document private";
            this.docPrivateCheckBox.UseVisualStyleBackColor = true;
            // 
            // docTitleLabel
            // 
            this.docTitleLabel.AutoSize = true;
            this.docTitleLabel.Location = new System.Drawing.Point(40, 65);
            this.docTitleLabel.Name = "docTitleLabel";
            this.docTitleLabel.Size = new System.Drawing.Size(27, 13);
            this.docTitleLabel.TabIndex = 1;
            this.docTitleLabel.Text = "Title";
            // 
            // docTitleTextBox
            // 
            this.docTitleTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.docTitleTextBox.Enabled = false;
            this.docTitleTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.docTitleTextBox.Location = new System.Drawing.Point(71, 60);
            this.docTitleTextBox.Name = "docTitleTextBox";
            this.docTitleTextBox.Size = new System.Drawing.Size(549, 21);
            this.docTitleTextBox.TabIndex = 110;
            // 
            // docDescriptionLockButton
            // 
            this.docDescriptionLockButton.Image = global::Desktop.Properties.Resources.Lock_Locked;
            this.docDescriptionLockButton.Location = new System.Drawing.Point(46, 169);
            this.docDescriptionLockButton.Name = "docDescriptionLockButton";
            this.docDescriptionLockButton.Padding = new System.Windows.Forms.Padding(2);
            this.docDescriptionLockButton.Size = new System.Drawing.Size(20, 22);
            this.docDescriptionLockButton.TabIndex = 153;
            this.docDescriptionLockButton.TabStop = false;
            this.docDescriptionLockButton.Tag = "";
            this.toolTipMgr.SetToolTip(this.docDescriptionLockButton, "In order to set the description for multiple files you must\r\nexplicitly unlock thi" +
                    "s field.");
            this.docDescriptionLockButton.Visible = false;
            this.docDescriptionLockButton.Click += new System.EventHandler(this.docDescriptionLockButton_Click);
            // 
            // docTagsHelperLabel
            // 
            this.docTagsHelperLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.docTagsHelperLabel.AutoSize = true;
            this.docTagsHelperLabel.Location = new System.Drawing.Point(425, 123);
            this.docTagsHelperLabel.Name = "docTagsHelperLabel";
            this.docTagsHelperLabel.Size = new System.Drawing.Size(173, 13);
            this.docTagsHelperLabel.TabIndex = 14;
            this.docTagsHelperLabel.Text = "(comma separated list of tag words)";
            // 
            // docTagsStarHelper
            // 
            this.docTagsStarHelper.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.docTagsStarHelper.Image = global::Desktop.Properties.Resources.question2;
            this.docTagsStarHelper.Location = new System.Drawing.Point(635, 119);
            this.docTagsStarHelper.Name = "docTagsStarHelper";
            this.docTagsStarHelper.Padding = new System.Windows.Forms.Padding(4);
            this.docTagsStarHelper.Size = new System.Drawing.Size(20, 20);
            this.docTagsStarHelper.TabIndex = 152;
            this.docTagsStarHelper.TabStop = false;
            this.toolTipMgr.SetToolTip(this.docTagsStarHelper, "Tags with a (*) apply to a subset of the selected items.\r\n\r\nTo apply the tag to a" +
                    "ll files simply delete the \'*\'\r\nTo remove the tag from all the files delete th" +
                    "e tag completely.");
            this.docTagsStarHelper.Visible = false;
            // 
            // collectionsLabel
            // 
            this.collectionsLabel.AutoSize = true;
            this.collectionsLabel.Location = new System.Drawing.Point(9, 208);
            this.collectionsLabel.Name = "collectionsLabel";
            this.collectionsLabel.Size = new System.Drawing.Size(58, 13);
            this.collectionsLabel.TabIndex = 17;
            this.collectionsLabel.Text = "Collections";
            // 
            // docCategoryLabel
            // 
            this.docCategoryLabel.AutoSize = true;
            this.docCategoryLabel.Location = new System.Drawing.Point(18, 94);
            this.docCategoryLabel.Name = "docCategoryLabel";
            this.docCategoryLabel.Size = new System.Drawing.Size(49, 13);
            this.docCategoryLabel.TabIndex = 5;
            this.docCategoryLabel.Text = "Category";
            // 
            // docTagsLabel
            // 
            this.docTagsLabel.AutoSize = true;
            this.docTagsLabel.Location = new System.Drawing.Point(36, 124);
            this.docTagsLabel.Name = "docTagsLabel";
            this.docTagsLabel.Size = new System.Drawing.Size(31, 13);
            this.docTagsLabel.TabIndex = 6;
            this.docTagsLabel.Text = "Tags";
            // 
            // docDescriptionLabel
            // 
            this.docDescriptionLabel.AutoSize = true;
            this.docDescriptionLabel.Location = new System.Drawing.Point(7, 154);
            this.docDescriptionLabel.Name = "docDescriptionLabel";
            this.docDescriptionLabel.Size = new System.Drawing.Size(60, 13);
            this.docDescriptionLabel.TabIndex = 4;
            this.docDescriptionLabel.Text = "Description";
            // 
            // docDescriptionTextBox
            // 
            this.docDescriptionTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right))));
            this.docDescriptionTextBox.Enabled = false;
            this.docDescriptionTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.docDescriptionTextBox.Location = new System.Drawing.Point(71, 149);
            this.docDescriptionTextBox.Multiline = true;
            this.docDescriptionTextBox.Name = "docDescriptionTextBox";
            this.docDescriptionTextBox.Size = new System.Drawing.Size(549, 52);
            this.docDescriptionTextBox.TabIndex = 140;
            // 
            // docTagsTextBox
            // 
            this.docTagsTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right))));
            this.docTagsTextBox.Enabled = false;
            this.docTagsTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.docTagsTextBox.Location = new System.Drawing.Point(71, 120);
            this.docTagsTextBox.Name = "docTagsTextBox";
            this.docTagsTextBox.Size = new System.Drawing.Size(351, 21);
            this.docTagsTextBox.TabIndex = 130;
            // 
            // menuContainer
            // 
            this.menuContainer.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.menuContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.menuContainer.Controls.Add(this.toolStrip1);
            this.menuContainer.Location = new System.Drawing.Point(0, -1);
            this.menuContainer.Name = "menuContainer";
            this.menuContainer.Size = new System.Drawing.Size(1039, 26);
            this.menuContainer.TabIndex = 5;
            // 
            // docDetailsPanel
            // 
            this.docDetailsPanel.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.docDetailsPanel.Controls.Add(this.sellableGroupBox);
            this.docDetailsPanel.Controls.Add(this.docSellableLabel);
            this.docDetailsPanel.Controls.Add(this.docSellableCheckBox);
            this.docDetailsPanel.Controls.Add(this.selectionDescriptionTextBox);
            this.docDetailsPanel.Controls.Add(this.accountChangedWarning);
            this.docDetailsPanel.Controls.Add(this.docPrivateLabel);
            this.docDetailsPanel.Controls.Add(this.docPrivateCheckBox);
            this.docDetailsPanel.Controls.Add(this.label2);
            this.docDetailsPanel.Controls.Add(this.collectionsLabel);
            this.docDetailsPanel.Controls.Add(this.docDescriptionLockButton);
            this.docDetailsPanel.Controls.Add(this.collectionsList);
            this.docDetailsPanel.Controls.Add(this.docTitleLabel);
            this.docDetailsPanel.Controls.Add(this.docTagsHelperLabel);
            this.docDetailsPanel.Controls.Add(this.docDescriptionLabel);
            this.docDetailsPanel.Controls.Add(this.docDescriptionTextBox);
            this.docDetailsPanel.Controls.Add(this.categoryControl);
            this.docDetailsPanel.Controls.Add(this.docTagsStarHelper);
            this.docDetailsPanel.Controls.Add(this.label1);
            this.docDetailsPanel.Controls.Add(this.docTitleTextBox);
            this.docDetailsPanel.Controls.Add(this.docTagsLabel);
            this.docDetailsPanel.Controls.Add(this.outterSelectTemplatePanel);
            this.docDetailsPanel.Controls.Add(this.docCategoryLabel);
            this.docDetailsPanel.Controls.Add(this.docTagsTextBox);
            this.docDetailsPanel.Location = new System.Drawing.Point(363, 155);
            this.docDetailsPanel.Name = "docDetailsPanel";
            this.docDetailsPanel.Size = new System.Drawing.Size(664, 350);
            this.docDetailsPanel.TabIndex = 161;
            // 
            // sellableGroupBox
            // 
            this.sellableGroupBox.Controls.Add(this.previewOptionsControl);
            this.sellableGroupBox.Controls.Add(this.priceTextBox);
            this.sellableGroupBox.Controls.Add(this.downloadOptionsLabel);
            this.sellableGroupBox.Controls.Add(this.downloadOptionsPopupMenu);
            this.sellableGroupBox.Controls.Add(this.listPriceTextBox);
            this.sellableGroupBox.Controls.Add(this.priceLabel);
            this.sellableGroupBox.Controls.Add(this.listPriceLabel);
            this.sellableGroupBox.Enabled = false;
            this.sellableGroupBox.Location = new System.Drawing.Point(279, 208);
            this.sellableGroupBox.Name = "sellableGroupBox";
            this.sellableGroupBox.Size = new System.Drawing.Size(363, 117);
            this.sellableGroupBox.TabIndex = 177;
            this.sellableGroupBox.Visible = false;
            // 
            // priceTextBox
            // 
            this.priceTextBox.Location = new System.Drawing.Point(68, 3);
            this.priceTextBox.Name = "priceTextBox";
            this.priceTextBox.Size = new System.Drawing.Size(62, 20);
            this.priceTextBox.TabIndex = 170;
            // 
            // downloadOptionsLabel
            // 
            this.downloadOptionsLabel.AutoSize = true;
            this.downloadOptionsLabel.Location = new System.Drawing.Point(3, 36);
            this.downloadOptionsLabel.Name = "downloadOptionsLabel";
            this.downloadOptionsLabel.Size = new System.Drawing.Size(60, 13);
            this.downloadOptionsLabel.TabIndex = 171;
            this.downloadOptionsLabel.Text = "Downloads";
            // 
            // listPriceTextBox
            // 
            this.listPriceTextBox.Location = new System.Drawing.Point(210, 3);
            this.listPriceTextBox.Name = "listPriceTextBox";
            this.listPriceTextBox.Size = new System.Drawing.Size(62, 20);
            this.listPriceTextBox.TabIndex = 180;
            // 
            // priceLabel
            // 
            this.priceLabel.AutoSize = true;
            this.priceLabel.Location = new System.Drawing.Point(27, 6);
            this.priceLabel.Name = "priceLabel";
            this.priceLabel.Size = new System.Drawing.Size(43, 13);
            this.priceLabel.TabIndex = 167;
            this.priceLabel.Text = "Price  $";
            // 
            // listPriceLabel
            // 
            this.listPriceLabel.AutoSize = true;
            this.listPriceLabel.Location = new System.Drawing.Point(151, 6);
            this.listPriceLabel.Name = "listPriceLabel";
            this.listPriceLabel.Size = new System.Drawing.Size(61, 13);
            this.listPriceLabel.TabIndex = 168;
            this.listPriceLabel.Text = "List price  $";
            //             
            // docSellableLabel
            // 
            this.docSellableLabel.AutoSize = true;
            this.docSellableLabel.Enabled = false;
            this.docSellableLabel.Location = new System.Drawing.Point(87, 323);
            this.docSellableLabel.Name = "docSellableLabel";
            this.docSellableLabel.Size = new System.Drawing.Size(183, 13);
            this.docSellableLabel.TabIndex = 162;
            this.docSellableLabel.Text = "Sell this document in the Norvolix Store";
            //             
            // docSellableCheckBox
            // 
            this.docSellableCheckBox.AutoSize = true;
            this.docSellableCheckBox.Location = new System.Drawing.Point(71, 322);
            this.docSellableCheckBox.Name = "docSellableCheckBox";
            this.docSellableCheckBox.Size = new System.Drawing.Size(202, 17);
            this.docSellableCheckBox.TabIndex = 161;
            this.docSellableCheckBox.Text = "Sell this document in the Norvolix Store";
            this.docSellableCheckBox.UseVisualStyleBackColor = true;
            // 
            // selectionDescriptionTextBox
            // 
            this.selectionDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.selectionDescriptionTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectionDescriptionTextBox.Location = new System.Drawing.Point(166, 8);
            this.selectionDescriptionTextBox.Name = "selectionDescriptionTextBox";
            this.selectionDescriptionTextBox.ReadOnly = true;
            this.selectionDescriptionTextBox.Size = new System.Drawing.Size(258, 16);
            this.selectionDescriptionTextBox.TabIndex = 160;
            this.selectionDescriptionTextBox.TabStop = false;
            // 
            // axUploaderCtrl1
            // 
            this.axUploaderCtrl1.AllowDrop = true;
            this.axUploaderCtrl1.AllowedExtensions = "*.pdf;*.xls;*.doc;*.ppt;*.pps;*.ps;*.txt;*.rtf;*.odt;*.odp;*.ods;*.odf;*.odg;*." +
                "sxw;*.sxi;*.sxc;*.sxd;*.tif;*.tiff;*.docx;*.pptx;*.ppsx;*.xlsx";
            this.axUploaderCtrl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.axUploaderCtrl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.axUploaderCtrl1.ControlIsSelected = true;
            this.axUploaderCtrl1.CopyrightWarning = "Do you understand the Norvolix Terms of Service and Copyright Policy, and confirm " +
                "that your uploading of this material complies with those policies and does not v" +
                "iolate anyone\'s rights?";
            this.axUploaderCtrl1.DepthLimit = 0;
            this.axUploaderCtrl1.EnableUploadRequestedHook = true;
            this.axUploaderCtrl1.EndpointURI = "http://www.uploader-test.example/TestEndpoint.aspx?user=12348765";
            this.axUploaderCtrl1.ExpandAsync = true;
            this.axUploaderCtrl1.FileBrowserPortion = 60;
            this.axUploaderCtrl1.InitialFolder = 1;
            this.axUploaderCtrl1.Locations = 0;
            this.axUploaderCtrl1.MultiSelectUploadList = true;
            this.axUploaderCtrl1.Location = new System.Drawing.Point(9, 35);
            this.axUploaderCtrl1.Name = "axUploaderCtrl1";
            this.axUploaderCtrl1.PublicOrPrivateOption = 1;
            this.axUploaderCtrl1.Size = new System.Drawing.Size(1018, 522);
            this.axUploaderCtrl1.SelectedBackgroundColor = "255,255,255";
            this.axUploaderCtrl1.ShowTopLevelCheckboxes = false;
            this.axUploaderCtrl1.ShowUploadCompleteDialog = false;
            this.axUploaderCtrl1.ShowUploadInfoBox = false;
            this.axUploaderCtrl1.SuppressUploadFailedDialog = true;
            this.axUploaderCtrl1.TabIndex = 20;
            this.axUploaderCtrl1.UseDoubleBufferOnList = true;
            this.axUploaderCtrl1.VerticalLayout = false;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // previewOptionsControl
            // 
            this.previewOptionsControl.Location = new System.Drawing.Point(10, 58);
            this.previewOptionsControl.Name = "previewOptionsControl";
            this.previewOptionsControl.Size = new System.Drawing.Size(340, 55);
            this.previewOptionsControl.TabIndex = 200;
            this.previewOptionsControl.ValueId = Norvolix.Net.PageRestrictionTypes.None;
            // 
            // downloadOptionsPopupMenu
            // 
            this.downloadOptionsPopupMenu.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.downloadOptionsPopupMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.downloadOptionsPopupMenu.Location = new System.Drawing.Point(68, 30);
            this.downloadOptionsPopupMenu.Name = "downloadOptionsPopupMenu";
            this.downloadOptionsPopupMenu.Size = new System.Drawing.Size(276, 24);
            this.downloadOptionsPopupMenu.TabIndex = 190;
            this.downloadOptionsPopupMenu.ValueId = -1;
            // 
            // collectionsList
            // 
            this.collectionsList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right))));
            this.collectionsList.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.collectionsList.BackColor = System.Drawing.SystemColors.Control;
            this.collectionsList.Location = new System.Drawing.Point(71, 208);
            this.collectionsList.Name = "collectionsList";
            this.collectionsList.Size = new System.Drawing.Size(192, 94);
            this.collectionsList.TabIndex = 150;
            // 
            // categoryControl
            // 
            this.categoryControl.AutoSize = true;
            this.categoryControl.Category = "";
            this.categoryControl.Enabled = false;
            this.categoryControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.categoryControl.Location = new System.Drawing.Point(71, 88);
            this.categoryControl.Name = "categoryControl";
            this.categoryControl.Size = new System.Drawing.Size(192, 27);
            this.categoryControl.TabIndex = 120;
            // 
            // BrisaNo
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1034, 567);
            this.Controls.Add(this.docDetailsPanel);
            this.Controls.Add(this.menuContainer);
            this.Controls.Add(this.axUploaderCtrl1);
            this.MinimumSize = new System.Drawing.Size(1050, 605);
            this.Name = "BrisaNo";
            this.Text = "BrisaNo";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.outterSelectTemplatePanel.ResumeLayout(false);
            this.outterSelectTemplatePanel.PerformLayout();
            this.templateMenuToolStrip.ResumeLayout(false);
            this.templateMenuToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.docDescriptionLockButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.docTagsStarHelper)).EndInit();
            this.menuContainer.ResumeLayout(false);
            this.menuContainer.PerformLayout();
            this.docDetailsPanel.ResumeLayout(false);
            this.docDetailsPanel.PerformLayout();
            this.sellableGroupBox.ResumeLayout(false);
            this.sellableGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
