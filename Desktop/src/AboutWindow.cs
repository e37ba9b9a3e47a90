/*
 * Builds a fixed-size about dialog that shows the version string from Program.VersionForUI above a
 * second text line, with two buttons and no click handlers. Each button only carries a
 * DialogResult, so clicking it closes the modal form, and the caller reads OK or Cancel from
 * ShowDialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Desktop
{
    /// <summary>
    /// Product, version and company. "Check for Updates" closes with OK, and the caller checks.
    /// </summary>
    public class AboutWindow : Form
    {
        public AboutWindow()
        {
            Label about = new Label();
            // The "\r\n" splits the label into two lines, and the label's 40-pixel height fits
            // both.
            about.Text = string.Format("BrisaNo {0}\r\nnorvolix Inc", Program.VersionForUI);
            about.Location = new Point(12, 12);
            about.Size = new Size(260, 40);
            Button checkButton = new Button();
            checkButton.Text = "Check for Updates";
            checkButton.Location = new Point(12, 62);
            checkButton.Size = new Size(130, 23);
            // Setting DialogResult on the button closes the modal dialog with OK without a Click
            // handler.
            checkButton.DialogResult = DialogResult.OK;
            Button closeButton = new Button();
            closeButton.Text = "Close";
            closeButton.Location = new Point(197, 62);
            closeButton.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { about, checkButton, closeButton });
            // Escape then behaves like Close and returns Cancel.
            this.CancelButton = closeButton;
            this.ClientSize = new Size(284, 97);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // CenterParent takes effect only when the dialog is shown modally with an owner.
            this.StartPosition = FormStartPosition.CenterParent;
            this.Icon = Properties.Resources.ApplicationIcon;
            this.Text = "About BrisaNo";
        }
    }
}
