/*
 * Builds a fixed-size modal notice with one wrapped help label and an OK button. It takes no
 * input, and its only result other than closing the window is DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Desktop
{
    /// <summary>
    /// Explains what an account that signs in to Norvolix with Facebook needs here.
    /// </summary>
    public class FacebookHelp : Form
    {
        public FacebookHelp()
        {
            Label help = new Label();
            help.Text = "If you sign in to Norvolix with Facebook, your account has no Norvolix password yet. " +
                "Set a password for your account on the Norvolix site, then use your Norvolix user name and " +
                "that password here.";
            help.Location = new Point(12, 12);
            // The 320 by 60 box wraps the three sentences; longer text needs a larger height or it
            // is cut off.
            help.Size = new Size(320, 60);
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(257, 80);
            okButton.DialogResult = DialogResult.OK;

            this.Controls.AddRange(new Control[] { help, okButton });
            // Enter closes with OK. No CancelButton is set, so Escape does nothing.
            this.AcceptButton = okButton;
            this.ClientSize = new Size(344, 115);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Icon = Properties.Resources.ApplicationIcon;
            this.Text = Properties.Resources.DialogTitle;
        }
    }
}
