using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Norvolix.Support;

namespace Norvolix.Net
{
    /// <summary>
    /// The Norvolix service: credentials, the base URL and the signed requests. Every request
    /// raises BeforePost first; every failure raises Error on the calling thread, inside the
    /// failing call.
    /// </summary>
    public static class Service
    {
        static User user = new User();

        static Service()
        {
            UserAgent = "Norvolix.Net/" + typeof(Service).Assembly.GetName().Version;
        }

        public static string APIKey { get; set; }
        /// <summary>
        /// The HMAC key of api_sig; never sent.
        /// </summary>
        public static byte[] SecretKeyBytes { get; set; }
        /// <summary>
        /// Sent as publisher_id when not empty.
        /// </summary>
        public static string PublisherID { get; set; }
        /// <summary>
        /// False leaves api_sig out of the requests.
        /// </summary>
        public static bool EnforceSigning { get; set; }
        /// <summary>
        /// The absolute base URL, ending in "/". While it is null every call fails.
        /// </summary>
        public static string ServiceUrl { get; set; }
        public static string UserAgent { get; private set; }
        /// <summary>
        /// Null means the system default.
        /// </summary>
        public static IWebProxy WebProxy { get; set; }

        /// <summary>
        /// The logged-in user, or an anonymous one; never null.
        /// </summary>
        public static User User
        {
            get { return user; }
            internal set { user = value ?? new User(); }
        }

        public static event EventHandler<NorvolixEventArgs> Error;
        public static event EventHandler<ServicePostEventArgs> BeforePost;

        /// <summary>
        /// POSTs the fields (and the file, as multipart, when filePath is not null) to
        /// ServiceUrl + method with api_key, publisher_id and api_sig added. Returns the
        /// &lt;rsp stat="ok"&gt; element, or null after raising Error.
        /// </summary>
        internal static XmlElement Call(string method, IDictionary<string, string> fields, string filePath)
        {
            if (ServiceUrl == null)
                return Fail("The service URL is not set", null);
            string url = ServiceUrl + method;
            XmlElement rsp;
            try
            {
                string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.Timeout = 15000;
                request.ReadWriteTimeout = 15000;
                request.UserAgent = UserAgent;
                if (WebProxy != null)
                    request.Proxy = WebProxy;
                request.ContentType = filePath == null ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + boundary;
                IDictionary<string, string> signed = Sign(fields);
                using (FileStream file = filePath == null ? null : File.OpenRead(filePath))
                {
                    if (BeforePost != null)
                        BeforePost(null, new ServicePostEventArgs(url));
                    using (Stream body = request.GetRequestStream())
                    {
                        if (file == null)
                            DotNetDocumentServer.WriteString(body, Encode(signed));
                        else
                            DotNetDocumentServer.WriteMultipart(body, boundary, signed, file, Path.GetFileName(filePath));
                    }
                }
                XmlDocument answer = new XmlDocument();
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                    answer.Load(stream);
                rsp = answer.DocumentElement;
            }
            catch (Exception ex)
            {
                WebException web = ex as WebException;
                if (web != null && web.Response != null)
                    web.Response.Close();
                return Fail(ex.Message, ex);
            }
            if (rsp.Name != "rsp")
                return Fail("The service gave no answer", null);
            if (rsp.GetAttribute("stat") != "ok")
            {
                XmlElement err = rsp["err"];
                return Fail(err != null ? err.GetAttribute("msg") : "The service refused the request", null);
            }
            return rsp;
        }

        /// <summary>
        /// Calls the method with the user's session key; a user without a session raises Error.
        /// </summary>
        internal static XmlElement Call(User user, string method, IDictionary<string, string> fields, string filePath)
        {
            if (user == null || user.SessionKey == null)
                return Fail("Not logged in to the Norvolix service", null);
            fields["session_key"] = user.SessionKey;
            return Call(method, fields, filePath);
        }

        /// <summary>
        /// The fields as name=value pairs joined with &amp;, each part escaped.
        /// </summary>
        internal static string Encode(IDictionary<string, string> fields)
        {
            return string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
        }

        /// <summary>
        /// The fields with api_key, publisher_id (when set) and, with EnforceSigning, api_sig.
        /// </summary>
        internal static IDictionary<string, string> Sign(IDictionary<string, string> fields)
        {
            SortedDictionary<string, string> all = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, string> f in fields)
                all[f.Key] = f.Value ?? "";
            all["api_key"] = APIKey ?? "";
            if (!string.IsNullOrEmpty(PublisherID))
                all["publisher_id"] = PublisherID;
            if (EnforceSigning)
            {
                string canonical = string.Join("&", all.Select(f => f.Key + "=" + f.Value));
                using (HMACSHA256 hmac = new HMACSHA256(SecretKeyBytes ?? new byte[0]))
                {
                    byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(canonical));
                    all["api_sig"] = string.Concat(hash.Select(b => b.ToString("x2")));
                }
            }
            return all;
        }

        /// <summary>
        /// Raises Error with the message and the exception (a new one when null); returns null.
        /// </summary>
        internal static XmlElement Fail(string message, Exception exception)
        {
            if (Error != null)
                Error(null, new NorvolixEventArgs(message, exception ?? new WebException(message)));
            return null;
        }

        internal static string Format(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class NorvolixEventArgs : EventArgs
    {
        public NorvolixEventArgs(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }

        public string Message { get; private set; }
        public Exception Exception { get; private set; }
    }

    /// <summary>
    /// Raised before each request, with its URL.
    /// </summary>
    public class ServicePostEventArgs : EventArgs
    {
        public ServicePostEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
