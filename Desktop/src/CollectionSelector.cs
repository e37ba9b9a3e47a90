/*
 * Shows an account's collections in a checked list box, sorted by name, where each item can be
 * checked, indeterminate (mixed) or unchecked. SetupForAccount rebuilds the items only when the
 * account is empty or has changed, or when the current or previous call filtered the list.
 * Otherwise it keeps the existing items and only reapplies check states through SetChecked.
 * Checked and Mixed read the collection IDs back by state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Desktop
{
    public partial class CollectionSelector : UserControl
    {
        /// <summary>
        /// Raised with this control as sender, not the inner list box, each time the list box's
        /// selected index changes.
        /// </summary>
        public event EventHandler SelectedChanged;

        public CollectionSelector()
        {
            InitializeComponent();
            // Wired after InitializeComponent because the designer code is what creates the list
            // box.
            checkedListBox.SelectedIndexChanged += new EventHandler(checkedListBox_SelectedIndexChanged);
            checkedListBox.EnabledChanged += new EventHandler(checkedListBox_EnabledChanged);
        }

        private void checkedListBox_EnabledChanged(object sender, EventArgs e)
        {
            // Reads this control's Enabled, not the list box's. A disabled list takes the
            // control's background color, and an enabled one turns white.
            this.checkedListBox.BackColor = this.Enabled ? Color.White : this.BackColor;
        }

        private void checkedListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event is null when nobody has subscribed, so it is only raised when there is a
            // handler.
            if (SelectedChanged != null)
                SelectedChanged(this, new EventArgs());
        }

        /// <summary>
        /// Lets the list box display a collection by its Name through ToString, while keeping the
        /// collection so its ID can be used for check-state lookups.
        /// </summary>
        class Wrapper
        {
            public Norvolix.Net.Collection collection;
            public Wrapper(Norvolix.Net.Collection c)
            {
                collection = c;
            }
            public override string ToString()
            {
                return collection.Name;
            }
            public static int Compare(Wrapper w1, Wrapper w2)
            {
                // Uses string.Compare's default culture-sensitive comparison of the display names,
                // so the list is ordered by collection name.
                return string.Compare(w1.ToString(), w2.ToString());
            }
        }
        /// <summary>
        /// Resetting currentAccount and filteredList makes the next SetupForAccount treat the list
        /// as changed and repopulate it.
        /// </summary>
        private void Clear()
        {
            this.checkedListBox.Items.Clear();
            this.currentAccount = null;
            this.filteredList = false;
        }

        /// <summary>
        /// Records which account the current items came from. SetupForAccount compares it with the
        /// requested account to decide whether to rebuild.
        /// </summary>
        private string currentAccount;
        /// <summary>
        /// True when the current items are only the collections passed as checked or mixed, so any
        /// later call must rebuild the full set.
        /// </summary>
        private bool filteredList;
        /// <summary>
        /// Lists every collection of the account and leaves all of them unchecked.
        /// </summary>
        public void SetupForAccount(string account)
        {
            SetupForAccount(account, null, null);
        }
        public void SetupForAccount(string account, ICollection<int> initialChecked, ICollection<int> initialMixed)
        {
            SetupForAccount(account, initialChecked, initialMixed, false);
        }
        /// <summary>
        /// onlyMarked limits the list to collections whose IDs appear in either initialChecked or
        /// initialMixed.
        /// </summary>
        public void SetupForAccount(string account, ICollection<int> initialChecked, ICollection<int> initialMixed, bool onlyMarked)
        {
            // Example: a second call for the same account, with neither this call nor the last one
            // filtered, keeps the items and only resets check states. A filtered call, now or
            // before, always rebuilds because the item set depends on the IDs passed.
            bool freshlyPopulated = string.IsNullOrEmpty(account) || account != currentAccount || onlyMarked || filteredList;
            if (freshlyPopulated)
            {
                Clear(); // populate from scratch
            }
            
            // Set after Clear so the fields describe the contents about to be added.
            currentAccount = account;
            filteredList = onlyMarked;

            // When no account info is returned, a rebuild leaves the list empty, and a kept list
            // keeps its old check states because SetChecked is skipped.
            Credentials.AccountInfo ai = Credentials.Instance.Account(account, true);
            if (ai != null)
            {
                if (freshlyPopulated)
                {
                    List<Wrapper> sorted = new List<Wrapper>();
                    foreach (var c in ai.Collections)
                    {
                        // Example: with onlyMarked, checked {3} and mixed {7}, only collections 3
                        // and 7 are listed.
                        if ((onlyMarked == false) ||
                            (initialChecked != null && initialChecked.Contains(c.ID)) ||
                            (initialMixed != null && initialMixed.Contains(c.ID)))
                        {
                            sorted.Add(new Wrapper(c));
                        }
                    }
                    // Sorting happens before anything is added, so the items appear in name order.
                    sorted.Sort(new Comparison<Wrapper>(Wrapper.Compare));
                    foreach (var w in sorted)
                    {
                        this.checkedListBox.Items.Add(w);
                    }
                }
                // Runs on every call, including ones that keep the items, so the check states
                // always match the arguments.
                SetChecked(initialChecked, initialMixed);
            }
        }
        /// <summary>
        /// Every item gets a state. An ID found in both sets ends up Checked, IDs not in the list
        /// are ignored, and a null set counts as empty, so two nulls uncheck everything.
        /// </summary>
        public void SetChecked(ICollection<int> checkedItems, ICollection<int> mixedItems)
        {
            for (int i = 0; i < this.checkedListBox.Items.Count; i++)
            {
                Wrapper w = this.checkedListBox.Items[i] as Wrapper;
                if (checkedItems != null && checkedItems.Contains(w.collection.ID))
                {
                    this.checkedListBox.SetItemCheckState(i, System.Windows.Forms.CheckState.Checked);
                }
                else if (mixedItems != null && mixedItems.Contains(w.collection.ID))
                {
                    this.checkedListBox.SetItemCheckState(i, System.Windows.Forms.CheckState.Indeterminate);
                }
                else
                {
                    this.checkedListBox.SetItemCheckState(i, System.Windows.Forms.CheckState.Unchecked);
                }
            }
        }
        /// <summary>
        /// Each read builds a new list in display order.
        /// </summary>
        public IList<int> Checked { get { return GetItemsInState(System.Windows.Forms.CheckState.Checked); } }
        public IList<int> Mixed { get { return GetItemsInState(System.Windows.Forms.CheckState.Indeterminate); } }
        
        /// <summary>
        /// Scans the items by index and collects the IDs of those whose check state equals inState.
        /// </summary>
        private IList<int>GetItemsInState(CheckState inState)
        {
            List<int> inList = new List<int>();
            for (int i = 0; i < this.checkedListBox.Items.Count; i++)
            {
                Wrapper w = this.checkedListBox.Items[i] as Wrapper;
                if (this.checkedListBox.GetItemCheckState(i) == inState)
                {
                    inList.Add(w.collection.ID);
                }
            }
            return inList;
        }
    }
}
