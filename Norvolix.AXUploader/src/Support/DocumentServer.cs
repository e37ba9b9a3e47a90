/*
 * Sends one queued document to an upload endpoint over HTTP. The factory supplies the server that
 * an upload run uses. A delegate set through SetFactory replaces the default, which posts with
 * HttpWebRequest. The default writes the form fields, then the file, as a multipart body. It then
 * reads the reply and returns its status and body, so an HTTP error status comes back as an
 * ordinary result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace Norvolix.Support
{
    public interface IDocumentServer
    {
        HttpStatusCode Upload(FSDocument doc, NameValueCollection nvc, string uriString, out string responseText);
    }

    /// <summary>
    /// Makes the document server of an upload run.
    /// </summary>
    public static class DocumentServerFactory
    {
        /// <summary>
        /// Null until SetFactory runs, and Create then falls back to DotNetDocumentServer; passing
        /// null restores that fallback.
        /// </summary>
        static Func<IDocumentServer> factory;

        public static void SetFactory(Func<IDocumentServer> newFactory)
        {
            factory = newFactory;
        }

        public static IDocumentServer Create()
        {
            return factory != null ? factory() : new DotNetDocumentServer();
        }
    }

    /// <summary>
    /// Posts the file and the fields as multipart/form-data to the endpoint. Returns the HTTP
    /// status and the body, for error statuses too; a transport failure throws.
    /// </summary>
    public class DotNetDocumentServer : IDocumentServer
    {
        public virtual HttpStatusCode Upload(FSDocument doc, NameValueCollection nvc, string uriString, out string responseText)
        {
            // The boundary is the current tick count in hex: ticks 255 give "----------ff". The
            // parts of the body are split on this string.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uriString);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;

            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            if (nvc != null)
            {
                foreach (string key in nvc.AllKeys)
                    fields.Add(new KeyValuePair<string, string>(key, nvc[key]));
            }
            // The file is opened before the request stream, so a missing or locked file throws
            // before any body is sent; the body is closed before GetResponse.
            using (FileStream file = File.OpenRead(doc.FullPath))
            using (Stream body = request.GetRequestStream())
                WriteMultipart(body, boundary, fields, file, Path.GetFileName(doc.FullPath));

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // GetResponse throws on 4xx and 5xx statuses. The response carried by the
                // exception is used, so the caller still gets that status and body. With no
                // response, as on a refused connection or timeout, the exception goes on to the
                // caller.
                response = ex.Response as HttpWebResponse;
                if (response == null)
                    throw;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                responseText = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        /// <summary>
        /// Writes the fields, then the file as the part named "file", as multipart/form-data.
        /// </summary>
        internal static void WriteMultipart(Stream body, string boundary, IEnumerable<KeyValuePair<string, string>> fields, Stream file, string fileName)
        {
            foreach (KeyValuePair<string, string> field in fields)
                WriteString(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, field.Key, field.Value));
            WriteString(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n",
                boundary, fileName));
            // Copies the file from its current position to its end straight into the request
            // stream.
            file.CopyTo(body);
            // The CRLF ends the file's bytes, and the boundary with two trailing dashes closes the
            // whole body.
            WriteString(body, string.Format("\r\n--{0}--\r\n", boundary));
        }

        internal static void WriteString(Stream stream, string text)
        {
            // Field values and the file name go out as UTF-8, so non-ASCII characters take several
            // bytes each.
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
