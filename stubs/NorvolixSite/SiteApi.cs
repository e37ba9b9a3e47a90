// Stand-in for the Norvolix web site: the service API (api/*, signed with HMAC-SHA256), the
// title cleaner, the auto sign-in with its documents page, and the update check.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace NorvolixSite
{
    public partial class SiteServer
    {
        static readonly string[] Methods = { "api/login", "api/signup", "api/upload", "api/save", "api/collections/add", "api/collections/list" };
        static readonly string[] AccessNames = { "private", "collection", "public" };

        /// <summary>
        /// A refused API call: its error code and message.
        /// </summary>
        class ApiError : Exception
        {
            public readonly string Code;

            public ApiError(string code, string message) : base(message)
            {
                Code = code;
            }
        }

        /// <summary>
        /// Serves the path if it is one of the site's pages or API calls; false otherwise.
        /// </summary>
        bool Site(HttpListenerContext context, string path)
        {
            string method = context.Request.HttpMethod;
            NameValueCollection query = context.Request.QueryString;
            if (method == "POST" && Methods.Contains(path))
            {
                MultipartForm form = MultipartForm.Read(context.Request);
                XElement answer;
                try
                {
                    lock (data)
                        answer = new XElement("rsp", new XAttribute("stat", "ok"), Call(path, form));
                }
                catch (ApiError ex)
                {
                    answer = new XElement("rsp", new XAttribute("stat", "fail"),
                        new XElement("err", new XAttribute("code", ex.Code), new XAttribute("msg", ex.Message)));
                }
                Answer(context, 200, "text/xml", answer.ToString());
            }
            else if (method != "GET")
                return false;
            else if (path == "titlecleaner")
                Answer(context, 200, "text/plain", CleanTitle(query["title"] ?? ""));
            else if (path == "api/update")
                Answer(context, 200, "text/xml", new XElement("rsp", new XAttribute("stat", "ok"), new XElement("update", new XAttribute("latest", data.Latest))).ToString());
            else if (path == "download")
                Answer(context, 200, "text/html", Page("Download BrisaNo", "<p>The latest version of BrisaNo is " + WebUtility.HtmlEncode(data.Latest) + ".</p>"));
            else if (path == "autosignin")
                AutoSignin(context, query);
            else if (path == "documents")
                Documents(context);
            else
                return false;
            return true;
        }

        object Call(string path, MultipartForm form)
        {
            NameValueCollection f = form.Fields;
            CheckSignature(f);
            if (path == "api/login")
            {
                SiteUser user = data.FindUser(f["username"]);
                if (user == null || user.Password != f["password"])
                    throw new ApiError("bad_login", "Wrong user name or password");
                return UserAnswer(user);
            }
            if (path == "api/signup")
            {
                if (string.IsNullOrEmpty(f["username"]) || string.IsNullOrEmpty(f["password"]))
                    throw new ApiError("bad_input", "A user name and a password are needed");
                if (data.FindUser(f["username"]) != null)
                    throw new ApiError("user_exists", "That user name is taken");
                SiteUser user = new SiteUser { Id = data.Users.Max(u => u.Id) + 1, Name = f["username"], Password = f["password"] };
                data.Users.Add(user);
                data.Save();
                return UserAnswer(user);
            }
            SiteUser owner = SessionUser(f["session_key"]);
            if (path == "api/upload")
                return Upload(owner, form);
            if (path == "api/collections/list")
                return data.Collections.Where(c => c.UserId == owner.Id).Select(c => new XElement("collection", new XAttribute("id", c.Id), new XAttribute("name", c.Name)));
            SiteDocument doc = data.Documents.FirstOrDefault(d => d.Id.ToString() == f["doc_id"]);
            if (doc == null)
                throw new ApiError("not_found", "No such document");
            if (doc.UserId != owner.Id)
                throw new ApiError("not_owner", "The document belongs to someone else");
            if (path == "api/save")
            {
                if (f["access"] != null && !AccessNames.Contains(f["access"]))
                    throw new ApiError("bad_input", "Unknown access " + f["access"]);
                foreach (string key in new[] { "title", "description", "category", "subcategory", "tags", "access", "price", "list_price", "restriction_type", "max_pages", "max_percentage", "page_range" })
                {
                    if (f[key] != null)
                        doc.Fields[key] = f[key];
                }
            }
            else
            {
                List<SiteCollection> add = new List<SiteCollection>();
                foreach (string id in (f["collection_ids"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    SiteCollection c = data.Collections.FirstOrDefault(x => x.Id.ToString() == id.Trim());
                    if (c == null)
                        throw new ApiError("not_found", "No such collection " + id);
                    if (c.UserId != owner.Id)
                        throw new ApiError("not_owner", "The collection belongs to someone else");
                    add.Add(c);
                }
                doc.Collections.AddRange(add.Select(c => c.Id).Where(id => !doc.Collections.Contains(id)).Distinct().ToList());
            }
            data.Save();
            return null;
        }

        /// <summary>
        /// Stores the file under the next id; the default title is the cleaned file name.
        /// </summary>
        XElement Upload(SiteUser owner, MultipartForm form)
        {
            NameValueCollection f = form.Fields;
            if (form.FileName == null)
                throw new ApiError("bad_input", "No file posted");
            if (!AccessNames.Contains(f["access"]))
                throw new ApiError("bad_input", "Unknown access " + f["access"]);
            bool paid = f["paid"] == "1";
            int downloadType = 0;
            float price = 0;
            if (paid && (!int.TryParse(f["download_type"], out downloadType) || downloadType < 0 || downloadType > 4
                || !float.TryParse(f["price"], NumberStyles.Float, CultureInfo.InvariantCulture, out price)))
                throw new ApiError("bad_input", "A paid upload needs download_type 0-4 and a price");
            string name = Path.GetFileName(form.FileName);
            SiteDocument doc = new SiteDocument { Id = data.Documents.Count == 0 ? 1 : data.Documents.Max(d => d.Id) + 1, UserId = owner.Id };
            doc.File = doc.Id + "_" + name;
            Directory.CreateDirectory(data.FilesPath);
            File.WriteAllBytes(Path.Combine(data.FilesPath, doc.File), form.FileData);
            doc.Fields["access"] = f["access"];
            doc.Fields["title"] = CleanTitle(Path.GetFileNameWithoutExtension(name));
            foreach (string key in new[] { "description", "category", "subcategory", "tags" })
                doc.Fields[key] = "";
            doc.Fields["paid"] = paid ? "1" : "0";
            if (paid)
            {
                doc.Fields["download_type"] = downloadType.ToString();
                doc.Fields["price"] = price.ToString(CultureInfo.InvariantCulture);
            }
            data.Documents.Add(doc);
            data.Save();
            return new XElement("document", new XAttribute("id", doc.Id),
                new[] { "access", "title", "description", "category", "subcategory", "tags", "paid" }.Select(k => new XAttribute(k, doc.Fields[k])));
        }

        /// <summary>
        /// Refuses an unknown api_key and a missing or wrong api_sig: the lowercase hex
        /// HMAC-SHA256, keyed with the key's secret, of every field but api_sig sorted by name
        /// and joined as k=v&amp;k=v.
        /// </summary>
        void CheckSignature(NameValueCollection fields)
        {
            string secret;
            if (fields["api_key"] == null || !data.Secrets.TryGetValue(fields["api_key"], out secret))
                throw new ApiError("bad_api_key", "Unknown API key");
            string canonical = string.Join("&", fields.AllKeys.Where(k => k != "api_sig").OrderBy(k => k, StringComparer.Ordinal).Select(k => k + "=" + fields[k]));
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                string expected = string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(canonical)).Select(b => b.ToString("x2")));
                if (fields["api_sig"] != expected)
                    throw new ApiError("bad_signature", "Missing or wrong api_sig");
            }
        }

        SiteUser SessionUser(string sessionKey)
        {
            SiteUser user;
            if (sessionKey == null || !data.Sessions.TryGetValue(sessionKey, out user))
                throw new ApiError("bad_session", "Not signed in (unknown session)");
            return user;
        }

        /// <summary>
        /// A new session for the user.
        /// </summary>
        XElement UserAnswer(SiteUser user)
        {
            string key = Guid.NewGuid().ToString("N");
            data.Sessions[key] = user;
            return new XElement("user", new XAttribute("id", user.Id), new XAttribute("username", user.Name), new XAttribute("session_key", key));
        }

        /// <summary>
        /// Checks the signed query and the session, sets the session cookie and redirects to next.
        /// </summary>
        void AutoSignin(HttpListenerContext context, NameValueCollection query)
        {
            string next = query["next"] ?? "";
            try
            {
                lock (data)
                {
                    CheckSignature(query);
                    SessionUser(query["session_key"]);
                }
                if (!next.StartsWith("/"))
                    throw new ApiError("bad_input", "next must be a path on this site");
            }
            catch (ApiError ex)
            {
                Answer(context, 403, "text/plain", ex.Message);
                return;
            }
            context.Response.AppendHeader("Set-Cookie", "norvolix_session=" + query["session_key"] + "; Path=/");
            context.Response.Redirect(BaseUrl + next.TrimStart('/'));
            context.Response.Close();
        }

        /// <summary>
        /// The signed-in user's documents: id, title, access, file name, collections.
        /// </summary>
        void Documents(HttpListenerContext context)
        {
            Cookie cookie = context.Request.Cookies["norvolix_session"];
            StringBuilder rows = new StringBuilder("<table>\n<tr><th>Id</th><th>Title</th><th>Access</th><th>File</th><th>Collections</th></tr>\n");
            SiteUser user;
            lock (data)
            {
                if (cookie == null || !data.Sessions.TryGetValue(cookie.Value, out user))
                {
                    Answer(context, 403, "text/plain", "Not signed in");
                    return;
                }
                foreach (SiteDocument d in data.Documents.Where(d => d.UserId == user.Id))
                {
                    string collections = string.Join(", ", data.Collections.Where(c => d.Collections.Contains(c.Id)).Select(c => c.Name));
                    rows.Append("<tr>");
                    foreach (string cell in new[] { d.Id.ToString(), d.Fields["title"], d.Fields["access"], d.File.Substring(d.File.IndexOf('_') + 1), collections })
                        rows.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(cell));
                    rows.Append("</tr>\n");
                }
            }
            Answer(context, 200, "text/html", Page("Documents of " + user.Name, rows.Append("</table>").ToString()));
        }

        /// <summary>
        /// Underscores, dots and runs of hyphens become spaces, whitespace collapses, the result
        /// is trimmed and each word starts with a capital.
        /// </summary>
        static string CleanTitle(string title)
        {
            string spaced = Regex.Replace(Regex.Replace(title, "[_.]|-+", " "), @"\s+", " ").Trim();
            return Regex.Replace(spaced, @"(^| )(\S)", m => m.Groups[1].Value + m.Groups[2].Value.ToUpperInvariant());
        }

        static string Page(string title, string body)
        {
            string t = WebUtility.HtmlEncode(title);
            return string.Format("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{0}</title></head>\n<body><h1>{0}</h1>\n{1}\n</body></html>", t, body);
        }
    }
}
