/*
 * Presents a modal dialog for editing a list of stored account username/password pairs, choosing
 * which one is current, and saving them back to Credentials.Instance. The constructor copies
 * Credentials.Instance into two parallel lists, adds enough table rows, and FillIn writes the
 * lists into those rows. Each account row is a block of four consecutive controls in
 * tableLayoutPanel1.Controls. Every lookup finds them by arithmetic from the first row's index,
 * not by grid position. Validation results are stored as a Boolean in each username box's Tag, and
 * AnyInvalidCredentials reads them to show or hide the red message. OK copies the text boxes back
 * into the lists, drops accounts no longer listed, writes the rest and saves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Norvolix.Net;
using Desktop.Properties;

namespace Desktop
{
    public class LoginMultiple : Form
    {
        /// <summary>
        /// Upper bound on account rows, checked by AreAccountsMaxedOut before the Add button or the
        /// signup link can add one.
        /// </summary>
        const int maxAccounts = 10;
        /// <summary>
        /// Index in tableLayoutPanel1.Controls of selectedRow0. The two header labels are added
        /// first in InitializeComponent, so this is 2.
        /// </summary>
        Int32 indexOfRow0;
        /// <summary>
        /// Computed from the first row's radio and remove button: with indexes 2 and 5, 5 - 2 + 1 =
        /// 4.
        /// </summary>
        Int32 controlsPerRow;
        /// <summary>
        /// Pixel height of one table row, learned from the first row added; 0 until then.
        /// </summary>
        Int32 rowHeight;
        /// <summary>
        /// Parallel to passwords: entry i belongs to table row i + 1, since row 0 holds the header
        /// labels.
        /// </summary>
        List<String> usernames;
        List<String> passwords;

        System.ComponentModel.IContainer components;
        Label label1;
        TableLayoutPanel tableLayoutPanel1;
        Label label2;
        Label label3;
        TextBox usernameRow0;
        TextBox passwordRow0;
        Button addAccount;
        RadioButton selectedRow0;
        Button removeRow0;
        Button okButton;
        LinkLabel signupLink;
        LinkLabel facebookUserLink;
        GroupBox panel1;
        Button cancelButton;
        Label badCredentialsMessage;

        /// <summary>
        /// Offset of each control inside a row's block of four, matching both its grid column and
        /// the order AddRow adds them.
        /// </summary>
        enum ColumnPosition
        {
            Select = 0,
            Username = 1,
            Password = 2,
            Remove = 3
        }

        public LoginMultiple()
        {
            InitializeComponent();

            // The first row's boxes come from the designer, so their LostFocus handlers are
            // attached here; AddRow attaches them for later rows.
            usernameRow0.LostFocus += new EventHandler(Credentials_LostFocus);
            passwordRow0.LostFocus += new EventHandler(Credentials_LostFocus);

            usernames = new List<String>(Credentials.Instance.Count);
            passwords = new List<String>(Credentials.Instance.Count);

            // The enumeration order of Credentials.Instance decides the order of the rows.
            foreach (KeyValuePair<String, String> kv in Credentials.Instance)
            {
                String user = kv.Key, password = kv.Value;
                usernames.Add(user);
                passwords.Add(password);
            }

            indexOfRow0 = tableLayoutPanel1.Controls.IndexOf(selectedRow0);
            controlsPerRow = tableLayoutPanel1.Controls.IndexOf(removeRow0) - indexOfRow0 + 1;

            // add other rows, if necessary
            for (Int32 extra = usernames.Count == 1 ? 1 : usernames.Count - 1; extra-- > 0; )
            {
                // The loop runs once for a single account, leaving an empty row under it, and
                // Count - 1 times otherwise because row 1 already exists. Example: 3 accounts add
                // 2 rows. With no accounts the start value is -1 and nothing is added.
                Int32 oldHeight = Height;
                // AddRow already sets rowHeight from the panel's growth; this measures the form
                // instead, as a fallback.
                AddRow();

                // if we don't know the height of a row, use the new one
                if (rowHeight == 0 && Height > oldHeight)
                    rowHeight = Height - oldHeight;
            }

            FillIn(Credentials.Instance.CurrentUser);

            badCredentialsMessage.Visible = AnyInvalidCredentials();

            // Leaves one row's worth of extra height, or the Add button's height when no row was
            // ever measured.
            Height += rowHeight != 0 ? rowHeight : addAccount.Height;
        }

        // user == null means that we don't care which matches first
        void FillIn(String user)
        {
            // Rows are filled from 1 upward. Each account is checked through ValidateCredentials,
            // its result is kept in Tag, and its text turns red if invalid.
            Int32 row = 1;

            // With no accounts, row 1 is still checked so that SelectedRow finds a row.
            if (usernames.Count == 0)
            {
                RadioButton radio = SelectRadioButton(1);
                radio.Checked = true;
            }

            for (Int32 i = 0; i < usernames.Count; i++)
            {
                Boolean valid = ValidateCredentials(usernames[i], passwords[i]);

                TextBox username = UsernameTextBox(row);
                username.Text = usernames[i];
                username.Tag = valid;
                username.ForeColor = valid ? System.Drawing.Color.Black : System.Drawing.Color.Red;

                TextBox password = PasswordTextBox(row);
                password.Text = passwords[i];
                password.ForeColor = valid ? System.Drawing.Color.Black : System.Drawing.Color.Red;

                // With no preferred user, the account in row 1 becomes the one selected.
                if (user == null && row == 1)
                    user = usernames[i];

                // If user matches no account, this loop checks no radio button.
                if (String.Equals(usernames[i], user))
                {
                    RadioButton radioButton = SelectRadioButton(row);
                    radioButton.Checked = true;
                }

                row++;
            }

            // clear other rows

            for (; row < tableLayoutPanel1.RowCount; row++)
            {
                // Rows past the list get Tag = true so they never count as invalid, and their
                // radio is disabled since they hold no user.
                TextBox username = UsernameTextBox(row);
                username.Text = String.Empty;
                username.Tag = true;

                PasswordTextBox(row).Text = String.Empty;

                SelectRadioButton(row).Enabled = false;
            }
        }

        /// <summary>
        /// Inverse of IndexOfFirstControl; integer division drops the column offset. Example: row
        /// 2's password box is at 2 + 4 + 2 = 8, and (8 - 2) / 4 + 1 = 2.
        /// </summary>
        Int32 WhichRow(Control c)
        {
            Int32 index = tableLayoutPanel1.Controls.IndexOf(c);
            Int32 row = (index - indexOfRow0) / controlsPerRow + 1;

            return row;
        }

        /// <summary>
        /// Example: row 3 starts at 2 + 4 * 2 = 10.
        /// </summary>
        Int32 IndexOfFirstControl(Int32 row)
        {
            return indexOfRow0 + controlsPerRow * (row - 1);
        }

        /// <summary>
        /// Relies on each row's controls staying contiguous in Controls, which is why RemoveLastRow
        /// only ever removes the last block.
        /// </summary>
        TextBox UsernameTextBox(Int32 row)
        {
            Int32 index = IndexOfFirstControl(row);
            index += (Int32)ColumnPosition.Username;
            TextBox textBox = tableLayoutPanel1.Controls[index] as TextBox;

            return textBox;
        }

        TextBox PasswordTextBox(Int32 row)
        {
            Int32 index = IndexOfFirstControl(row);
            index += (Int32)ColumnPosition.Password;
            TextBox textBox = tableLayoutPanel1.Controls[index] as TextBox;

            return textBox;
        }

        Button RemoveButton(Int32 row)
        {
            Int32 index = IndexOfFirstControl(row);
            index += (Int32)ColumnPosition.Remove;
            Button button = tableLayoutPanel1.Controls[index] as Button;

            return button;
        }

        RadioButton SelectRadioButton(Int32 row)
        {
            Int32 index = IndexOfFirstControl(row);
            index += (Int32)ColumnPosition.Select;
            RadioButton button = tableLayoutPanel1.Controls[index] as RadioButton;

            return button;
        }

        /// <summary>
        /// Returns 0 when no row's radio button is checked.
        /// </summary>
        Int32 SelectedRow()
        {
            for (Int32 i = 1; i < tableLayoutPanel1.RowCount; i++)
            {
                RadioButton radioButton = SelectRadioButton(i);
                if (radioButton.Checked)
                    return i;
            }

            return 0;
        }

        /// <summary>
        /// Rebuilds both lists from every row, empty rows included, so that afterwards list index i
        /// again matches row i + 1.
        /// </summary>
        void RefreshUsersAndPasswordsList()
        {
            usernames.Clear(); passwords.Clear();

            for (Int32 i = 1; i < tableLayoutPanel1.RowCount; i++)
            {
                TextBox userTextBox = UsernameTextBox(i);
                usernames.Add(userTextBox.Text);

                TextBox passwordTextBox = PasswordTextBox(i);
                passwords.Add(passwordTextBox.Text);
            }
        }

        void AddRow()
        {
            AddRow(null, null);
        }

        void AddRow(String userStr, String pwdStr)
        {
            // -----
            // ADD NEW ROW
            // -----

            Int32 oldHeight = tableLayoutPanel1.Height;
            // The post-increment yields the old count, which is the new row's index. Example:
            // RowCount 2 gives newRow 2 and prevRow 1.
            Int32 newRow = tableLayoutPanel1.RowCount++;
            Int32 prevRow = newRow - 1;
            Button removeButton = RemoveButton(prevRow);
            // Tab order continues after the previous row's Remove button, so the four new controls
            // take the next four tab indices.
            Int32 tabIndex = removeButton.TabIndex + 1;

            tableLayoutPanel1.RowStyles.Add(new RowStyle());

            RadioButton select = new RadioButton();
            select.TabIndex = tabIndex++;
            // The radio button stays disabled until there is a username; user_TextChanged enables
            // it once text is typed.
            select.Enabled = !String.IsNullOrEmpty(userStr);

            TextBox username = new TextBox();
            username.Text = userStr;
            username.Font = new System.Drawing.Font(usernameRow0.Font, System.Drawing.FontStyle.Regular);
            username.TabIndex = tabIndex++;
            username.Width = UsernameTextBox(prevRow).Width; // r0's username width should be the same than others
            username.TextChanged += new EventHandler(user_TextChanged);
            username.LostFocus += new EventHandler(Credentials_LostFocus);
            username.Tag = true; // credentials are always valid when there's no user introduced

            TextBox password = new TextBox();
            password.Text = pwdStr;
            password.Font = new System.Drawing.Font(passwordRow0.Font, System.Drawing.FontStyle.Regular);
            password.TabIndex = tabIndex++;
            password.PasswordChar = '*';
            password.Width = PasswordTextBox(prevRow).Width; // r0's password width should be the same than others
            password.LostFocus += new EventHandler(Credentials_LostFocus);

            Button remove = new Button();
            remove.Text = "Remove";
            remove.TabIndex = tabIndex++;
            remove.Width = removeButton.Width; // r0's remove width should be the same than others
            remove.Click += new EventHandler(removeRow_Click);

            // Added in column order so the four controls land at consecutive Controls indexes
            // matching ColumnPosition.
            tableLayoutPanel1.Controls.Add(select, (Int32)ColumnPosition.Select, newRow);
            tableLayoutPanel1.Controls.Add(username, (Int32)ColumnPosition.Username, newRow);
            tableLayoutPanel1.Controls.Add(password, (Int32)ColumnPosition.Password, newRow);
            tableLayoutPanel1.Controls.Add(remove, (Int32)ColumnPosition.Remove, newRow);

            // -----

            Int32 rowDiff = tableLayoutPanel1.Height - oldHeight;
            // The panel auto-sizes, so its first measured growth becomes the stored row height.
            if (rowHeight == 0)
                rowHeight = rowDiff;

            Height += rowDiff;

            username.Focus();

        }

        void Credentials_LostFocus(Object sender, EventArgs e)
        {
            // Fires for either box of a row, so the row is revalidated whenever the user leaves
            // one of its fields.
            TextBox tb = sender as TextBox;
            Int32 row = WhichRow(tb);

            ValidateCredentials(row);
        }

        Boolean ValidateCredentials(String user, String pwd)
        {
            // A row with an empty username or password counts as valid so half-typed rows aren't
            // flagged. Otherwise it is valid when User.ValidateCredentials returns non-null.
            Boolean valid = true;

            if (!String.IsNullOrEmpty(user) && !String.IsNullOrEmpty(pwd))
                valid = User.ValidateCredentials(user, pwd) != null;

            return valid;
        }

        Boolean AnyInvalidCredentials()
        {
            // The Boolean cast needs every row's Tag to hold a Boolean, which FillIn and AddRow
            // set.
            for (Int32 i = 1; i < tableLayoutPanel1.RowCount; i++)
            {
                TextBox userTextBox = UsernameTextBox(i);
                Boolean valid = (Boolean)userTextBox.Tag;
                if (!valid)
                    return true;
            }

            return false;
        }

        Boolean ValidateCredentials(Int32 row)
        {
            TextBox username = UsernameTextBox(row);
            TextBox password = PasswordTextBox(row);

            Boolean valid = ValidateCredentials(username.Text, password.Text);

            // Tag must be stored before AnyInvalidCredentials runs so the message reflects this
            // row's new state.
            username.Tag = valid;

            badCredentialsMessage.Visible = AnyInvalidCredentials();

            username.ForeColor = valid ? System.Drawing.Color.Black : System.Drawing.Color.Red;
            password.ForeColor = valid ? System.Drawing.Color.Black : System.Drawing.Color.Red;

            return valid;
        }

        void user_TextChanged(Object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            Int32 row = WhichRow(tb);
            RadioButton button = SelectRadioButton(row);
            button.Enabled = !String.IsNullOrEmpty(tb.Text);
        }

        void addAccount_Click(Object sender, EventArgs e)
        {
            // RowCount - 1 is the number of account rows, since row 0 is the header. Example:
            // RowCount 11 gives 10, which is maxed out.
            if (AreAccountsMaxedOut(tableLayoutPanel1.RowCount - 1))
                return;

            AddRow();
        }

        Boolean AreAccountsMaxedOut(Int32 count)
        {
            // Shows the limit message itself, so callers just return when this is true.
            Boolean maxedOut = count >= maxAccounts;
            if (maxedOut)
                MessageBox.Show("The maximum number of accounts has been reached", Resources.DialogTitle);

            return maxedOut;
        }

        void signupLink_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            // If the last row is completely empty, the new account reuses it, so it isn't counted.
            // Example: 10 rows with an empty last one count as 9 and are allowed.
            Int32 row = tableLayoutPanel1.RowCount - 1;

            Boolean emptyRow = String.IsNullOrEmpty(UsernameTextBox(row).Text) && String.IsNullOrEmpty(PasswordTextBox(row).Text);

            Int32 newCount = tableLayoutPanel1.RowCount - 1;
            if (emptyRow)
                --newCount;

            if (AreAccountsMaxedOut(newCount))
                return;

            // On OK the new account's name and password are written into the empty last row, or
            // into a row added for it.
            LoginPanel lp = new LoginPanel(true);
            if (lp.ShowDialog(this) == DialogResult.OK)
            {
                if (!emptyRow)
                {
                    // AddRow appends after the last row, so the target becomes row + 1.
                    AddRow();
                    ++row;
                }

                TextBox tb = UsernameTextBox(row);
                tb.Text = lp.NewUser;

                tb = PasswordTextBox(row);
                tb.Text = lp.NewPassword;
            }
            lp.Dispose();
        }

        void okButton_Click(Object sender, EventArgs e)
        {
            // Copies the text boxes back into the lists first, since rows may have been edited.
            RefreshUsersAndPasswordsList();

            List<String> toRemove = new List<String>();
            // Names to drop are collected first and removed in a second loop, so
            // Credentials.Instance isn't changed during its own enumeration.
            foreach (KeyValuePair<String, String> kv in Credentials.Instance)
                if(!usernames.Contains(kv.Key))
                    toRemove.Add(kv.Key);

            foreach (String user in toRemove)
                Credentials.Instance.Remove(user);

            // The checked row's username becomes the candidate current user.
            String newCurrentUser = UsernameTextBox(SelectedRow()).Text;
            Boolean currentUserChanged = !String.Equals(newCurrentUser, Credentials.Instance.CurrentUser);

            for (Int32 i = 0; i < usernames.Count; i++)
            {
                // Empty rows are neither stored nor chosen as current user.
                if (String.IsNullOrEmpty(usernames[i]))
                    continue;

                // no current user?
                if (String.IsNullOrEmpty(newCurrentUser))
                {
                    newCurrentUser = usernames[i];
                    currentUserChanged = true;
                }

                // The indexer both adds new accounts and overwrites passwords of existing ones.
                Credentials.Instance[usernames[i]] = passwords[i];
            }

            if (currentUserChanged)
                Credentials.Instance.CurrentUser = newCurrentUser;

            Credentials.Instance.Save();

            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Always removes the last row's controls, never the clicked one; removeRow_Click then
        /// refills every row from the lists, so the remaining accounts shift up.
        /// </summary>
        void RemoveLastRow(Boolean resizeHack)
        {
            Int32 lastRow = tableLayoutPanel1.RowCount - 1;
            Int32 firstIndex = IndexOfFirstControl(lastRow);

            for (Int32 i = 0; i < controlsPerRow; i++)
            {
                Control removed = tableLayoutPanel1.Controls[firstIndex];
                // Removing at the same index each time works because the following controls slide
                // down into it.
                tableLayoutPanel1.Controls.RemoveAt(firstIndex);
                removed.Dispose();
            }

            tableLayoutPanel1.RowStyles.RemoveAt(lastRow);
            tableLayoutPanel1.RowCount -= 1;

            Height -= rowHeight;
        }

        void removeRow_Click(Object sender, EventArgs e)
        {
            // Lists are synced from the boxes before the clicked row's entry is dropped at
            // removedRow - 1.
            Int32 removedRow = WhichRow(sender as Control);

            RefreshUsersAndPasswordsList();  // before removing row TextBox data, refresh users and password lists

            usernames.RemoveAt(removedRow - 1);
            passwords.RemoveAt(removedRow - 1);

            // The selected user's name is kept so FillIn can re-check it after the rows shift. If
            // the removed row was selected, null makes FillIn select the first account.
            Int32 selectedRow = SelectedRow();
            // try to save the current username to re-select it
            String selectedUser = UsernameTextBox(selectedRow).Text;
            if (selectedRow == removedRow)
                selectedUser = null;

            // Two row styles mean the header plus one account row; that last row is only cleared,
            // never removed.
            if (tableLayoutPanel1.RowStyles.Count == 2)
            {
                TextBox tb = UsernameTextBox(1);
                tb.Text = String.Empty;
                tb.Tag = true;

                tb = PasswordTextBox(1);
                tb.Text = String.Empty;
            }
            else
            {
                RemoveLastRow(removedRow == 1);
                FillIn(selectedUser); // re-select the previous user (if any)
            }

            badCredentialsMessage.Visible = AnyInvalidCredentials();
        }

        /// <summary>
        /// Puts the cursor in the first username box once the dialog is shown.
        /// </summary>
        void LoginMultiple_Shown(Object sender, EventArgs e)
        {
            usernameRow0.Focus();
        }

        void facebookUserLink_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The help dialog is shown modally and disposed after it closes.
            FacebookHelp fbh = new FacebookHelp();
            fbh.ShowDialog(this);
            fbh.Dispose();
        }

        /// <summary>
        /// Disposes designer components, then lets the base Form dispose its controls.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It adds label2, label3 and then the first row's four controls to
        /// tableLayoutPanel1 in that order, which the index arithmetic depends on.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginMultiple));
            label1 = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            label2 = new Label();
            label3 = new Label();
            selectedRow0 = new RadioButton();
            usernameRow0 = new TextBox();
            passwordRow0 = new TextBox();
            removeRow0 = new Button();
            addAccount = new Button();
            okButton = new Button();
            signupLink = new LinkLabel();
            facebookUserLink = new LinkLabel();
            panel1 = new GroupBox();
            badCredentialsMessage = new Label();
            cancelButton = new Button();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(24, 13);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(210, 13);
            label1.TabIndex = 0;
            label1.Text = "Define all the Norvolix accounts that you use";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 56.36364F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 43.63636F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 78F));
            tableLayoutPanel1.Controls.Add(label2, 1, 0);
            tableLayoutPanel1.Controls.Add(label3, 2, 0);
            tableLayoutPanel1.Controls.Add(selectedRow0, 0, 1);
            tableLayoutPanel1.Controls.Add(usernameRow0, 1, 1);
            tableLayoutPanel1.Controls.Add(passwordRow0, 2, 1);
            tableLayoutPanel1.Controls.Add(removeRow0, 3, 1);
            tableLayoutPanel1.Location = new System.Drawing.Point(5, 12);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(417, 42);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(23, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(53, 13);
            label2.TabIndex = 0;
            label2.Text = "username";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(202, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(52, 13);
            label3.TabIndex = 1;
            label3.Text = "password";
            // 
            // selectedRow0
            // 
            selectedRow0.AutoSize = true;
            selectedRow0.Location = new System.Drawing.Point(3, 16);
            selectedRow0.Name = "selectedRow0";
            selectedRow0.Size = new System.Drawing.Size(14, 13);
            selectedRow0.TabIndex = 2;
            selectedRow0.TabStop = true;
            selectedRow0.Tag = "";
            selectedRow0.UseVisualStyleBackColor = true;
            // 
            // usernameRow0
            // 
            usernameRow0.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            usernameRow0.Location = new System.Drawing.Point(23, 16);
            usernameRow0.Name = "usernameRow0";
            usernameRow0.Size = new System.Drawing.Size(173, 21);
            usernameRow0.TabIndex = 3;
            usernameRow0.Tag = "true";
            usernameRow0.TextChanged += new EventHandler(user_TextChanged);
            // 
            // passwordRow0
            // 
            passwordRow0.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            passwordRow0.Location = new System.Drawing.Point(202, 16);
            passwordRow0.Name = "passwordRow0";
            passwordRow0.PasswordChar = '*';
            passwordRow0.Size = new System.Drawing.Size(133, 21);
            passwordRow0.TabIndex = 4;
            passwordRow0.Tag = "";
            // 
            // removeRow0
            // 
            removeRow0.Location = new System.Drawing.Point(341, 16);
            removeRow0.Name = "removeRow0";
            removeRow0.Size = new System.Drawing.Size(58, 23);
            removeRow0.TabIndex = 5;
            removeRow0.Tag = "";
            removeRow0.Text = "Remove";
            removeRow0.UseVisualStyleBackColor = true;
            removeRow0.Click += new EventHandler(removeRow_Click);
            // 
            // addAccount
            // 
            addAccount.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            addAccount.AutoSize = true;
            addAccount.Location = new System.Drawing.Point(346, 60);
            addAccount.Name = "addAccount";
            addAccount.Size = new System.Drawing.Size(58, 23);
            addAccount.TabIndex = 106;
            addAccount.Text = "Add";
            addAccount.UseVisualStyleBackColor = true;
            addAccount.Click += new EventHandler(addAccount_Click);
            // 
            // okButton
            // 
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Location = new System.Drawing.Point(268, 140);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 107;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(okButton_Click);
            // 
            // signupLink
            // 
            signupLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            signupLink.AutoSize = true;
            signupLink.Location = new System.Drawing.Point(37, 145);
            signupLink.Name = "signupLink";
            signupLink.Size = new System.Drawing.Size(151, 13);
            signupLink.TabIndex = 201;
            signupLink.TabStop = true;
            signupLink.Text = "Create a new Norvolix account?";
            signupLink.LinkClicked += new LinkLabelLinkClickedEventHandler(signupLink_LinkClicked);
            // 
            // facebookUserLink
            // 
            facebookUserLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            facebookUserLink.AutoSize = true;
            facebookUserLink.Location = new System.Drawing.Point(37, 121);
            facebookUserLink.Name = "facebookUserLink";
            facebookUserLink.Size = new System.Drawing.Size(165, 13);
            facebookUserLink.TabIndex = 200;
            facebookUserLink.TabStop = true;
            facebookUserLink.Text = "Use facebook to log in to Norvolix?";
            facebookUserLink.LinkClicked += new LinkLabelLinkClickedEventHandler(facebookUserLink_LinkClicked);
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel1.Controls.Add(addAccount);
            panel1.Controls.Add(badCredentialsMessage);
            panel1.Controls.Add(tableLayoutPanel1);
            panel1.Location = new System.Drawing.Point(27, 26);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(5);
            panel1.Size = new System.Drawing.Size(424, 89);
            panel1.TabIndex = 10;
            panel1.TabStop = false;
            // 
            // badCredentialsMessage
            // 
            badCredentialsMessage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            badCredentialsMessage.AutoSize = true;
            badCredentialsMessage.CausesValidation = false;
            badCredentialsMessage.ForeColor = System.Drawing.Color.Red;
            badCredentialsMessage.Location = new System.Drawing.Point(28, 65);
            badCredentialsMessage.Name = "badCredentialsMessage";
            badCredentialsMessage.Size = new System.Drawing.Size(180, 13);
            badCredentialsMessage.TabIndex = 7;
            badCredentialsMessage.Text = "*Invalid credentials are shown in red.";
            badCredentialsMessage.Visible = false;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(358, 140);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 108;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // LoginMultiple
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(459, 175);
            ControlBox = false;
            Controls.Add(cancelButton);
            Controls.Add(panel1);
            Controls.Add(facebookUserLink);
            Controls.Add(signupLink);
            Controls.Add(okButton);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LoginMultiple";
            Text = "BrisaNo - Accounts";
            Shown += new EventHandler(LoginMultiple_Shown);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
