/*
 * Runs one of two modes chosen at construction: log-in checks the pair against the service and
 * saves it, and sign-up checks the confirmation box before creating an account. The OK button has
 * no DialogResult, so the form stays open on any failure and shows the reason in the red status
 * label. Only a success sets OK. The link returns Retry and Cancel returns Cancel, so the caller
 * must tell three outcomes apart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Norvolix.Support;

namespace Desktop
{
    /// <summary>
    /// Logs in to Norvolix and stores the account in Credentials; or, in sign-up mode, creates a
    /// new account and hands it back through NewUser and NewPassword without storing it.
    /// </summary>
    public class LoginPanel : Form
    {
        private Label userLabel;
        private Label passwordLabel;
        private Label confirmLabel;
        private TextBox userTextBox;
        private TextBox passwordTextBox;
        private TextBox confirmTextBox;
        private Label statusLabel;
        private LinkLabel severalAccountsLink;
        private Button okButton;
        private Button cancelButton;
        private bool signUp;

        public LoginPanel()
            : this(false)
        {
        }

        public LoginPanel(bool signUp)
        {
            // The mode must be stored before InitializeComponent, which reads it for field
            // visibility and the title.
            this.signUp = signUp;
            this.InitializeComponent();
            if (!signUp)
            {
                // Only log-in mode pre-fills the stored current account.
                this.userTextBox.Text = Credentials.Instance.CurrentUser;
                this.passwordTextBox.Text = Credentials.Instance.CurrentPassword;
            }
        }

        public string NewUser { get; private set; }
        public string NewPassword { get; private set; }

        private void okButton_Click(object sender, EventArgs e)
        {
            string user = this.userTextBox.Text;
            string pwd = this.passwordTextBox.Text;
            if (this.signUp)
            {
                this.CreateAccount(user, pwd);
                return;
            }
            bool success;
            // The login call blocks the UI thread, so a wait cursor is shown for its duration.
            using (new ChangeCursor(Cursors.WaitCursor))
            {
                success = Norvolix.Net.User.Login(user, pwd);
            }
            if (!success)
            {
                string msg = "please verify username and password";
                // The last recorded error's exception message is preferred over the generic hint.
                if (Program.LastError != null && Program.LastError.Exception != null)
                {
                    msg = Program.LastError.Exception.Message;
                }
                this.statusLabel.Text = string.Format("Login failed: {0}", msg);
                return;
            }
            // The password is stored under this user name, which is then made current, and only
            // then persisted; a failed login never reaches this point.
            Credentials.Instance[user] = pwd;
            Credentials.Instance.CurrentUser = user;
            Credentials.Instance.Save();
            this.DialogResult = DialogResult.OK;
        }

        private void CreateAccount(string user, string pwd)
        {
            // A mismatch is caught locally, before any network request is made.
            if (pwd != this.confirmTextBox.Text)
            {
                this.statusLabel.Text = "The passwords do not match.";
                return;
            }
            Norvolix.Net.User created;
            using (new ChangeCursor(Cursors.WaitCursor))
            {
                created = Norvolix.Net.User.SignUp(user, pwd);
            }
            // A null result means failure, and the last error's message explains it when one
            // exists.
            if (created == null)
            {
                this.statusLabel.Text = (Program.LastError != null) ? Program.LastError.Message : "The account could not be created.";
                return;
            }
            // These values are set only on success, so a caller should read them only after OK.
            this.NewUser = user;
            this.NewPassword = pwd;
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.userLabel = new Label();
            this.passwordLabel = new Label();
            this.confirmLabel = new Label();
            this.userTextBox = new TextBox();
            this.passwordTextBox = new TextBox();
            this.confirmTextBox = new TextBox();
            this.statusLabel = new Label();
            this.severalAccountsLink = new LinkLabel();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.userLabel.Text = "User name:";
            this.userLabel.Location = new Point(12, 15);
            this.userLabel.Size = new Size(100, 20);
            this.userTextBox.Location = new Point(115, 12);
            this.userTextBox.Size = new Size(240, 20);
            this.passwordLabel.Text = "Password:";
            this.passwordLabel.Location = new Point(12, 45);
            this.passwordLabel.Size = new Size(100, 20);
            this.passwordTextBox.Location = new Point(115, 42);
            this.passwordTextBox.Size = new Size(240, 20);
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.confirmLabel.Text = "Confirm:";
            this.confirmLabel.Location = new Point(12, 75);
            this.confirmLabel.Size = new Size(100, 20);
            this.confirmLabel.Visible = this.signUp;
            this.confirmTextBox.Location = new Point(115, 72);
            this.confirmTextBox.Size = new Size(240, 20);
            this.confirmTextBox.UseSystemPasswordChar = true;
            this.confirmTextBox.Visible = this.signUp;
            this.statusLabel.Location = new Point(12, 100);
            this.statusLabel.Size = new Size(343, 32);
            this.statusLabel.ForeColor = Color.Red;
            this.severalAccountsLink.Text = "Manage several accounts...";
            this.severalAccountsLink.Location = new Point(12, 145);
            this.severalAccountsLink.AutoSize = true;
            this.severalAccountsLink.Visible = !this.signUp;
            this.severalAccountsLink.LinkClicked += delegate { this.DialogResult = DialogResult.Retry; };
            this.okButton.Text = "OK";
            this.okButton.Location = new Point(199, 140);
            this.okButton.Click += this.okButton_Click;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Location = new Point(280, 140);
            this.cancelButton.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(367, 175);
            this.Controls.AddRange(new Control[] {
                this.userLabel, this.userTextBox, this.passwordLabel, this.passwordTextBox, this.confirmLabel,
                this.confirmTextBox, this.statusLabel, this.severalAccountsLink, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Icon = Properties.Resources.ApplicationIcon;
            this.Text = this.signUp ? "Create a new Norvolix account" : "Log in to Norvolix";
            this.ResumeLayout(false);
        }
    }
}
