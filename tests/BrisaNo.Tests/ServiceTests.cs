/*
 * Runs the static client API against a local SiteServer started on a free port with a temporary
 * store, then checks the state the site saves. The constructor points Service at that site with
 * signing enforced and logs out any earlier user. It also attaches handlers that record raised
 * errors, the relative URL of each post and each login. Dispose detaches the handlers, logs out
 * and stops the site. Because these settings are static, each test relies on the constructor to
 * reset them, including the ones an earlier test changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Norvolix.Net;
using NorvolixSite;
using Xunit;

namespace BrisaNo.Tests
{
    public class ServiceTests : IDisposable
    {
        readonly SiteServer site = TestSupport.StartSite();
        readonly List<NorvolixEventArgs> errors = new List<NorvolixEventArgs>();
        readonly List<string> posts = new List<string>();
        readonly List<User> loggedIn = new List<User>();
        /// <summary>
        /// The thread that builds the test; OnError compares against it to show that Error is
        /// raised on the thread that made the call.
        /// </summary>
        readonly int thread = Thread.CurrentThread.ManagedThreadId;

        public ServiceTests()
        {
            Service.ServiceUrl = site.BaseUrl;
            Service.APIKey = "YOUR_API_KEY";
            Service.SecretKeyBytes = Encoding.UTF8.GetBytes("YOUR_SECRET_KEY");
            Service.PublisherID = string.Empty;
            Service.EnforceSigning = true;
            // Logging out first clears any session an earlier test left in the static user.
            User.Logout();
            Service.Error += OnError;
            Service.BeforePost += OnPost;
            User.LoggedIn += OnLoggedIn;
        }

        public void Dispose()
        {
            Service.Error -= OnError;
            Service.BeforePost -= OnPost;
            User.LoggedIn -= OnLoggedIn;
            User.Logout();
            site.Stop();
        }

        void OnError(object sender, NorvolixEventArgs e)
        {
            Assert.Equal(thread, Thread.CurrentThread.ManagedThreadId);
            errors.Add(e);
        }

        void OnPost(object sender, ServicePostEventArgs e)
        {
            // Stripping the base URL leaves relative paths such as api/login to compare.
            posts.Add(e.Url.Substring(site.BaseUrl.Length));
        }

        void OnLoggedIn(object sender, UserEventArgs e)
        {
            loggedIn.Add(e.User);
        }

        string WriteFile(string name)
        {
            // Each call makes a new temporary tree, so the same file name can be written again
            // without clashing.
            string path = Path.Combine(TestSupport.TempTree(), name);
            File.WriteAllText(path, "bytes of " + name);
            return path;
        }

        XElement StoredDocument(int id)
        {
            // Single fails the test unless exactly one stored document has that id.
            return TestSupport.StoredDocuments(site).Single(d => (int)d.Attribute("id") == id);
        }

        [Fact]
        public void LoginValidateAndSignUp()
        {
            // A wrong password fails with one error and no login; the empty user name also fails,
            // and the posts list shows it sent nothing.
            Assert.False(User.Login("alice", "wrong"));
            Assert.Equal("Wrong user name or password", errors.Single().Message);
            Assert.False(Service.User.IsLoggedIn);
            Assert.False(User.Login("", "x"));
            Assert.Equal(new[] { "api/login" }, posts);

            // ValidateCredentials returns the account or null but leaves the logged-in user
            // unchanged.
            User bob = User.ValidateCredentials("bob", "bob-pw");
            Assert.Equal("bob", bob.UserName);
            Assert.Null(User.ValidateCredentials("bob", "alice-pw"));
            Assert.False(Service.User.IsLoggedIn);

            // SignUp ignores case in user names, so the same name in another case is refused as
            // taken; neither call logs in or raises LoggedIn.
            Assert.NotNull(User.SignUp("carol", "carol-pw"));
            Assert.Null(User.SignUp("Carol", "other"));
            Assert.Equal("That user name is taken", errors.Last().Message);
            Assert.False(Service.User.IsLoggedIn);
            Assert.Empty(loggedIn);

            // Login matches the name in any case but keeps the case it was given; the count of 3
            // covers every error raised so far in this test.
            Assert.True(User.Login("Carol", "carol-pw"));
            Assert.Equal("Carol", Service.User.UserName);
            Assert.True(Service.User.IsLoggedIn);
            Assert.Same(Service.User, loggedIn.Single());
            Assert.Equal(3, errors.Count);

            int before = posts.Count;
            // Logout sends no post.
            User.Logout();
            Assert.False(Service.User.IsLoggedIn);
            Assert.Equal(before, posts.Count);
        }

        [Fact]
        public void UploadSaveAndAddToCollectionsAreKeptBySite()
        {
            Assert.True(User.Login("alice", "alice-pw"));
            string path = WriteFile("quarterly_report--2024.pdf");
            // The title is built from the file name: quarterly_report--2024.pdf loses its
            // extension, the underscore and the double dash each become one space, and each word
            // is capitalised, giving Quarterly Report 2024. A non-paid upload has no store
            // settings.
            Document doc = Document.Upload(path, AccessTypes.PRIVATE, false);
            // Ids count up from 1 in the fresh store, so this upload gets 1 and the paid one gets
            // 2.
            Assert.Equal(1, doc.DocumentId);
            Assert.Equal("Quarterly Report 2024", doc.Title);
            Assert.Equal(AccessTypes.Private, doc.AccessType);
            Assert.Empty(doc.TagList);
            Assert.Null(doc.StoreSettings);

            doc.Title = "Q4 report";
            doc.Description = "Numbers, née figures";
            doc.Category = "Business";
            doc.TagList.AddRange(new[] { "money", "2024" });
            doc.AccessType = AccessTypes.Public;
            doc.Save();
            doc.AddToCollections(new List<int> { 3, 7 });
            // Adding 7 a second time leaves the stored list as 3,7 with no repeat, and an empty
            // list sends no post.
            doc.AddToCollections(new List<int> { 7 });
            int before = posts.Count;
            doc.AddToCollections(new List<int>());
            Assert.Equal(before, posts.Count);

            // The price comes back in StoreSettings; the site stores the upload as paid, with
            // access collection for UrlOnly and download type 3 for AdeDrm.
            Document paid = Document.UploadPaidContent(WriteFile("book.pdf"), AccessTypes.UrlOnly, 2.5f, null, DownloadAndDRMTypes.AdeDrm, false);
            Assert.Equal(2, paid.DocumentId);
            Assert.Equal(2.5f, paid.StoreSettings.Price);
            Assert.Empty(errors);

            XElement stored = StoredDocument(1);
            // The uploaded bytes are kept under files/ with the name given in the document's file
            // attribute.
            Assert.Equal("bytes of quarterly_report--2024.pdf", File.ReadAllText(Path.Combine(site.StorePath, "files", (string)stored.Attribute("file"))));
            Assert.Equal(new[] { "Q4 report", "Numbers, née figures", "Business", "money,2024", "public", "3,7" },
                new[] { "title", "description", "category", "tags", "access", "collections" }.Select(a => (string)stored.Attribute(a)));
            stored = StoredDocument(2);
            Assert.Equal(new[] { "1", "3", "2.5", "collection" }, new[] { "paid", "download_type", "price", "access" }.Select(a => (string)stored.Attribute(a)));
        }

        [Fact]
        public void GetCollectionsListsTheGivenUsersCollections()
        {
            Assert.True(User.Login("alice", "alice-pw"));
            User bob = User.ValidateCredentials("bob", "bob-pw");
            // Scope.User lists the collections of the user passed in, so another account's
            // collections come back while a different user is logged in.
            Assert.Equal(new[] { "11 Recipes" }, Collection.GetCollections(bob, Collection.Scope.User).Select(c => c.ID + " " + c.Name));
            Assert.Equal(new[] { 3, 7 }, Collection.GetCollections(Service.User, Collection.Scope.User).Select(c => c.ID));
            Assert.Empty(errors);
        }

        [Fact]
        public void AutoSigninUrlLeadsToTheUsersDocuments()
        {
            // Asking for an auto sign-in URL with no one logged in throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => User.GetAutoSigninUrl("/documents"));
            Assert.True(User.Login("bob", "bob-pw"));
            Document.Upload(WriteFile("soup_recipes.txt"), AccessTypes.Public, false).AddToCollections(new[] { 11 });

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(User.GetAutoSigninUrl("/documents"));
            // The cookie container keeps cookies across the request's redirects; the final address
            // shows that the URL lands on the documents page.
            request.CookieContainer = new CookieContainer();
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                Assert.Equal(site.BaseUrl + "documents", response.ResponseUri.ToString());
                string page = reader.ReadToEnd();
                // The row shows the document added above: id 1, a title made from
                // soup_recipes.txt, its access, its file name and its collection's name.
                Assert.Contains("<td>1</td><td>Soup Recipes</td><td>public</td><td>soup_recipes.txt</td><td>Recipes</td>", page);
            }
        }

        [Fact]
        public void FailuresRaiseErrorInsideTheCall()
        {
            Assert.True(User.Login("alice", "alice-pw"));
            // With the wrong secret the site rejects the signature, so the call returns null and
            // raises one error.
            Service.SecretKeyBytes = Encoding.UTF8.GetBytes("not the secret");
            Assert.Null(Collection.GetCollections(Service.User, Collection.Scope.User));
            Assert.Equal("Missing or wrong api_sig", errors.Single().Message);
            Service.SecretKeyBytes = Encoding.UTF8.GetBytes("YOUR_SECRET_KEY");
            // With client signing turned off, the login also fails and adds a second error.
            Service.EnforceSigning = false;
            Assert.False(User.Login("alice", "alice-pw"));
            Assert.Equal(2, errors.Count);
            Service.EnforceSigning = true;

            string path = WriteFile("a.pdf");
            // A port taken from FreePort has nothing listening on it, so the upload fails and the
            // error carries a WebException.
            Service.ServiceUrl = "http://127.0.0.1:" + TestSupport.FreePort() + "/";
            Assert.Null(Document.Upload(path, AccessTypes.Public, false));
            Assert.IsType<WebException>(errors.Last().Exception);

            User.Logout();
            int before = posts.Count;
            // When logged out, Upload returns null without posting but still raises an error, the
            // fourth in this test.
            Assert.Null(Document.Upload(path, AccessTypes.Public, false));
            Assert.Equal(before, posts.Count);
            Assert.Equal(4, errors.Count);
        }
    }
}
