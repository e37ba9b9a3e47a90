using System;
using System.Windows.Forms;
using Norvolix.AXUploader;

namespace AXUploaderHost
{
    /// <summary>
    /// A form hosting the uploader control. Check files in the tree, press Upload, and each
    /// uploaded file is printed. The argument is the upload endpoint.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Form form = new Form { Text = "AXUploader host", ClientSize = new System.Drawing.Size(1018, 522) };
            AXUploaderCtrl uploader = new AXUploaderCtrl { Dock = DockStyle.Fill };
            uploader.AllowedExtensions = "pdf, doc, txt";
            uploader.EndpointURI = args.Length > 0 ? args[0] : "http://127.0.0.1:8787/TestEndpoint.aspx";
            uploader.SetPostParam("user", "example");
            uploader.ShowUploadInfoBox = true;
            uploader.ShowUploadCompleteDialog = true;
            uploader.FileUploaded += (path, isPrivate, status, response) =>
                Console.WriteLine("{0}: {1} {2}", path, status, response);
            form.Controls.Add(uploader);
            Application.Run(form);
        }
    }
}
