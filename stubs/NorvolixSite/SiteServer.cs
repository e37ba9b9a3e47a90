// Stand-in for the Norvolix web site: serves the upload endpoint and the site's pages and API
// (SiteApi) on 127.0.0.1 and keeps what is posted under its store folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace NorvolixSite
{
    public partial class SiteServer
    {
        readonly HttpListener listener = new HttpListener();
        SiteData data;

        public SiteServer(int port, string storePath)
        {
            BaseUrl = string.Format("http://127.0.0.1:{0}/", port);
            StorePath = storePath;
            string folder = Path.GetDirectoryName(new Uri(typeof(SiteServer).Assembly.CodeBase).LocalPath);
            DataFile = Path.Combine(folder, "SiteData.xml");
            listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; private set; }
        public string StorePath { get; private set; }
        /// <summary>
        /// The seed data; by default SiteData.xml beside this assembly (its original place,
        /// should the test runner shadow-copy it).
        /// </summary>
        public string DataFile { get; set; }

        /// <summary>
        /// Loads the seed and the state kept in the store folder, then listens.
        /// </summary>
        public void Start()
        {
            Directory.CreateDirectory(StorePath);
            data = new SiteData(DataFile, StorePath);
            listener.Start();
            Thread loop = new Thread(Listen);
            loop.IsBackground = true;
            loop.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath.TrimStart('/');
                if (path == "TestEndpoint.aspx" && context.Request.HttpMethod == "POST")
                    Endpoint(context);
                else if (!Site(context, path))
                    Answer(context, 404, "text/plain", "Not found");
            }
            catch (Exception ex)
            {
                Answer(context, 500, "text/plain", ex.Message);
            }
        }

        /// <summary>
        /// The upload endpoint: stores the posted file under files/endpoint/, with its form
        /// fields beside it.
        /// </summary>
        void Endpoint(HttpListenerContext context)
        {
            MultipartForm form = MultipartForm.Read(context.Request);
            if (form.FileName == null)
            {
                Answer(context, 400, "text/plain", "No file posted");
                return;
            }
            string folder = Path.Combine(data.FilesPath, "endpoint");
            Directory.CreateDirectory(folder);
            string target = Path.Combine(folder, Path.GetFileName(form.FileName));
            File.WriteAllBytes(target, form.FileData);
            StringBuilder fields = new StringBuilder();
            foreach (string key in form.Fields.AllKeys)
                fields.AppendFormat("{0}={1}\n", key, form.Fields[key]);
            foreach (string key in context.Request.QueryString.AllKeys)
                fields.AppendFormat("{0}={1}\n", key, context.Request.QueryString[key]);
            File.WriteAllText(target + ".fields", fields.ToString());
            Answer(context, 200, "text/plain", string.Format("Received {0} ({1} bytes)", form.FileName, form.FileData.Length));
        }

        static void Answer(HttpListenerContext context, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    /// <summary>
    /// A multipart/form-data or url-encoded body: its fields and one file part named "file".
    /// </summary>
    class MultipartForm
    {
        public NameValueCollection Fields = new NameValueCollection();
        public string FileName;
        public byte[] FileData;

        public static MultipartForm Read(HttpListenerRequest request)
        {
            MultipartForm form = new MultipartForm();
            byte[] body;
            using (MemoryStream buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            string contentType = request.ContentType ?? "";
            int b = contentType.IndexOf("boundary=", StringComparison.Ordinal);
            if (b < 0)
            {
                form.Fields = System.Web.HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                return form;
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + contentType.Substring(b + 9).Trim('"'));
            byte[] headerEndMarker = Encoding.ASCII.GetBytes("\r\n\r\n");
            int start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                int partStart = start + delimiter.Length + 2;
                int next = IndexOf(body, delimiter, partStart);
                if (next < 0)
                    break;
                int headerEnd = IndexOf(body, headerEndMarker, partStart);
                string headers = Encoding.UTF8.GetString(body, partStart, headerEnd - partStart);
                int dataStart = headerEnd + 4;
                byte[] data = new byte[next - 2 - dataStart];
                Array.Copy(body, dataStart, data, 0, data.Length);
                string name = HeaderValue(headers, "name");
                string fileName = HeaderValue(headers, "filename");
                if (fileName != null && name == "file")
                {
                    form.FileName = fileName;
                    form.FileData = data;
                }
                else if (name != null)
                    form.Fields[name] = Encoding.UTF8.GetString(data);
                start = next;
            }
            return form;
        }

        static string HeaderValue(string headers, string key)
        {
            string marker = " " + key + "=\"";
            int i = headers.IndexOf(marker, StringComparison.Ordinal);
            if (i < 0)
            {
                marker = ";" + key + "=\"";
                i = headers.IndexOf(marker, StringComparison.Ordinal);
            }
            if (i < 0)
                return null;
            int end = headers.IndexOf('"', i + marker.Length);
            return headers.Substring(i + marker.Length, end - i - marker.Length);
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
