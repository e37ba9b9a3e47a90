/*
 * Shows a dropdown of page-restriction choices next to a text box whose label, suffix and
 * visibility follow the chosen option. The constructor fills the popup, creates a per-option text
 * cache, seeds it through Reset and then subscribes to the text box and popup events. Whenever the
 * option changes, either through the ValueId setter or the popup, ShowHideExtraFields reshapes the
 * fields and loads that option's cached text into the box. Text that passes validation is written
 * back to the cache under the current option. Owners learn of changes through three events.
 */
using Norvolix.Net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Desktop
{
    public partial class PreviewOptionsControl : UserControl
    {
        public delegate void PopupMenuValueChangedEventHandler(object sender, PopupMenuValueChangedEventArgs e);

        /// <summary>
        /// Matches the popup's initial ValueId of -1 from the designer, so the cache has an entry
        /// for the unselected state and the lookup in ShowHideExtraFields finds a key.
        /// </summary>
        static readonly PageRestrictionTypes NoSelection = (PageRestrictionTypes)(-1);

        #region Constructor

        public PreviewOptionsControl()
        {
            InitializeComponent();

            // Item ids are the enum values cast to int, which is why ValueId can cast the popup's
            // id straight back.
            previewOptionsPopup.AddItem("Automatic (Norvolix decides)", (int)Norvolix.Net.PageRestrictionTypes.DontRestrictPages, true);
            previewOptionsPopup.AddItem("Show at most this number of pages", (int)Norvolix.Net.PageRestrictionTypes.RestrictToMaxPages);
            previewOptionsPopup.AddItem("Show at most this percentage of pages", (int)Norvolix.Net.PageRestrictionTypes.RestrictToMaxPercentage);
            previewOptionsPopup.AddItem("Show exactly these pages", (int)Norvolix.Net.PageRestrictionTypes.RestrictToPageRange);

            // The cache must exist before Reset writes into it.
            this.cachedExtraInfo = new Dictionary<PageRestrictionTypes, string>();

            Reset();

            this.previewOptionsExtraTextBox.Validated += new EventHandler(previewOptionsExtraTextBox_Validated);
            this.previewOptionsExtraTextBox.Validating += new CancelEventHandler(previewOptionsExtraTextBox_Validating);
            this.previewOptionsPopup.ValueChanged += new PopupMenu.PopupMenuValueChangedEventHandler(previewOptionsPopup_ValueChanged);
            this.previewOptionsPopup.DropDownOpening += new EventHandler(previewOptionsPopup_DropDownOpening);
        }

        /// <summary>
        /// Passes the CancelEventArgs through, so a subscriber can set Cancel to reject the text;
        /// the Validated handler then does not run and the text is not cached.
        /// </summary>
        void previewOptionsExtraTextBox_Validating(object sender, CancelEventArgs e)
        {
            if (ValueChanged_ExtraInfo != null)
                ValueChanged_ExtraInfo(this, e);
        }

        /// <summary>
        /// Taking focus away from the text box before the menu opens makes the box validate, so
        /// typed text is cached under the old option before the option changes.
        /// </summary>
        void previewOptionsPopup_DropDownOpening(object sender, EventArgs e)
        {
            if (this.previewOptionsExtraTextBox.Focused)
                this.previewOptionsPopup.Focus();
        }

        void previewOptionsExtraTextBox_Validated(object sender, EventArgs e)
        {
            // Keyed by the option selected now, so each option keeps its own last validated text.
            cachedExtraInfo[this.ValueId] = this.previewOptionsExtraTextBox.Text;

            if (ValueChanged_ExtraInfoValidated != null)
                ValueChanged_ExtraInfoValidated(this, new EventArgs());
        }

        #endregion

        #region Public Members

        public PageRestrictionTypes ValueId
        {
            get { return (PageRestrictionTypes)this.previewOptionsPopup.ValueId; }
            set
            {
                // This replaces the box text with the cached text for the new value, so any text
                // typed but not yet validated is discarded.
                ShowHideExtraFields(value);

                this.previewOptionsPopup.ValueId = (int)value;
            }
        }
        /// <summary>
        /// Numeric options start at "0" and the others start empty; the NoSelection entry keeps
        /// lookups for -1 working.
        /// </summary>
        public void Reset()
        {
            this.cachedExtraInfo[NoSelection] = "";
            this.cachedExtraInfo[Norvolix.Net.PageRestrictionTypes.DontRestrictPages   ] = "";
            this.cachedExtraInfo[Norvolix.Net.PageRestrictionTypes.RestrictToMaxPages  ] = "0";
            this.cachedExtraInfo[Norvolix.Net.PageRestrictionTypes.RestrictToMaxPercentage] = "0";
            this.cachedExtraInfo[Norvolix.Net.PageRestrictionTypes.RestrictToPageRange ] = "";
        }

        /// <summary>
        /// A negative number or a null range is shown as "[ various ]". For example, MaxPages 12
        /// gives "12" and MaxPages -1 gives "[ various ]". The visible box only picks up the new
        /// text on the next ShowHideExtraFields call.
        /// </summary>
        public void SeedExtraInfo(DocumentStore store)
        {
            this.cachedExtraInfo[NoSelection] = "";
            this.cachedExtraInfo[Norvolix.Net.PageRestrictionTypes.DontRestrictPages   ] = "";
            this.cachedExtraInfo[Norvolix.Net.PageRestrictionTypes.RestrictToMaxPages  ] = (store.MaxPages       >= 0 ? store.MaxPages.ToString()       : "[ various ]");
            this.cachedExtraInfo[Norvolix.Net.PageRestrictionTypes.RestrictToMaxPercentage] = (store.MaxPercentage >=0 ? store.MaxPercentage.ToString() : "[ various ]");
            this.cachedExtraInfo[Norvolix.Net.PageRestrictionTypes.RestrictToPageRange ] = (store.PageRange      !=null ? store.PageRange               : "[ various ]");
        }

        public string ValueName { get { return this.previewOptionsPopup.ValueName; } }
        /// <summary>
        /// Reads the live box, which may hold text that has not been validated or cached yet.
        /// </summary>
        public string ExtraInfo { get { return this.previewOptionsExtraTextBox.Text; } }
        #endregion

        #region Private Members

        void ShowHideExtraFields(PageRestrictionTypes opt)
        {
            switch (opt)
            {
                // The label text is left as it was; it is simply hidden.
                case PageRestrictionTypes.DontRestrictPages:
                    this.previewOptionsExtraLabel.Visible = false;
                    this.previewOptionsExtraTextBox.Visible = false;
                    this.previewOptionsExtraSuffix.Visible = false;
                break;
                case PageRestrictionTypes.RestrictToPageRange:
                    this.previewOptionsExtraLabel .Visible          = true;
                    this.previewOptionsExtraTextBox.Visible         = true;
                    this.previewOptionsExtraSuffix .Text    = "  (e.g. 1,3-5,21)";
                    this.previewOptionsExtraSuffix .Visible         = true;
                    this.previewOptionsExtraLabel.Text = "Exact pages";
                break;
                case PageRestrictionTypes.RestrictToMaxPages:
                    this.previewOptionsExtraLabel .Visible          = true;
                    this.previewOptionsExtraTextBox.Visible         = true;
                    this.previewOptionsExtraSuffix.Visible          = false;
                    this.previewOptionsExtraLabel.Text = "Max Pages";
                break;
                case PageRestrictionTypes.RestrictToMaxPercentage:
                    this.previewOptionsExtraLabel .Visible          = true;
                    this.previewOptionsExtraTextBox.Visible         = true;
                    this.previewOptionsExtraSuffix .Text            = "%";
                    this.previewOptionsExtraSuffix .Visible         = true;
                    this.previewOptionsExtraLabel.Text = "Max percentage";
                break;
                // Covers NoSelection (-1) and any other unlisted value.
                default:
                    this.previewOptionsExtraLabel .Visible          = false;
                    this.previewOptionsExtraTextBox.Visible         = false;
                    this.previewOptionsExtraSuffix .Visible         = false;
                break;
            }
            // The Dictionary indexer throws if the option has no cache entry; only the five keys
            // set by Reset and SeedExtraInfo are present.
            previewOptionsExtraTextBox.Text = cachedExtraInfo[opt];
        }

        void previewOptionsPopup_ValueChanged(object sender, PopupMenuValueChangedEventArgs e)
        {
            // e.Id is the int stored by AddItem, so it casts back to the enum.
            ShowHideExtraFields((PageRestrictionTypes)e.Id);
            if (ValueChanged_Option != null)
                ValueChanged_Option(this, e);
        }
        public event PopupMenuValueChangedEventHandler ValueChanged_Option;
        public event EventHandler ValueChanged_ExtraInfoValidated;
        public event CancelEventHandler ValueChanged_ExtraInfo;
        Dictionary<PageRestrictionTypes, string> cachedExtraInfo;

        #endregion
    }
}
