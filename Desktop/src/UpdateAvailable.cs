/*
 * Checks for and offers a newer version. The static IsUpdateAvailable asks the site for the latest
 * version and returns it only when it is higher than Program.Version; a caller passes that string
 * to the dialog. In the dialog, "Update now" opens the download page in the shell and then returns
 * OK even if opening failed. "Later" and Escape return Cancel.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using Norvolix.Net;

namespace Desktop
{
    /// <summary>
    /// Tells of a newer version. "Update now" opens the download page and closes with OK; the
    /// caller then closes the program.
    /// </summary>
    public class UpdateAvailable : Form
    {
        public UpdateAvailable(string version)
        {
            Label message = new Label();
            message.Text = string.Format("Version {0} of BrisaNo is available.", version);
            message.Location = new Point(12, 12);
            message.Size = new Size(300, 30);
            Button updateButton = new Button();
            updateButton.Text = "Update now";
            updateButton.Location = new Point(156, 50);
            // A Click handler is used instead of a DialogResult so the page is launched before the
            // form closes.
            updateButton.Click += this.updateButton_Click;
            Button laterButton = new Button();
            laterButton.Text = "Later";
            laterButton.Location = new Point(237, 50);
            laterButton.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { message, updateButton, laterButton });
            // Enter chooses the update.
            this.AcceptButton = updateButton;
            this.CancelButton = laterButton;
            this.ClientSize = new Size(324, 85);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Icon = Properties.Resources.ApplicationIcon;
            this.Text = Properties.Resources.DialogTitle;
        }

        private void updateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // UseShellExecute makes the URL open in the default browser. ServiceUrl ends in
                // "/", so "download" is appended as a path segment.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Service.ServiceUrl + "download") { UseShellExecute = true });
            }
            catch (Exception)
            {
                MessageBox.Show("The download page could not be opened. Please try again.", Properties.Resources.DialogTitle);
            }
            // The form closes with OK whether or not the page opened, after a message box in the
            // failure case.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Asks the site for the latest version. Returns it when it is newer than this program,
        /// otherwise null; any failure also gives null.
        /// </summary>
        public static string IsUpdateAvailable(bool userRequested)
        {
            try
            {
                // The current version is sent as a query parameter in a plain GET request, not
                // through Service.Call.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("{0}api/update?version={1}", Service.ServiceUrl, Program.Version));
                // The request is limited to 5 seconds so a slow site does not hold up the caller
                // for long.
                request.Timeout = 5000;
                request.UserAgent = Service.UserAgent;
                if (Service.WebProxy != null)
                {
                    request.Proxy = Service.WebProxy;
                }
                XmlDocument answer = new XmlDocument();
                using (WebResponse response = request.GetResponse())
                {
                    answer.Load(response.GetResponseStream());
                }
                // A reply with no /rsp/update element gives a null cast, and the GetAttribute call
                // then throws; the catch turns that into null.
                string latest = ((XmlElement)answer.SelectSingleNode("/rsp/update")).GetAttribute("latest");
                // System.Version compares component by component as numbers, so "1.10.0" is newer
                // than "1.9.0", which a string comparison would get wrong. A malformed version
                // throws and yields null.
                return new Version(latest) > new Version(Program.Version) ? latest : null;
            }
            catch (Exception)
            {
                // Network, XML and parse failures all count as "no update"; nothing is reported.
                return null;
            }
        }
    }
}
