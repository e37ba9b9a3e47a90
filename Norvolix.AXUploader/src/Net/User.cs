using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Norvolix.Net
{
    /// <summary>
    /// A Norvolix account with its session key; the anonymous user has none.
    /// </summary>
    public class User
    {
        internal User()
        {
        }

        User(string userName, XmlElement user)
        {
            UserName = userName;
            SessionKey = user.GetAttribute("session_key");
        }

        /// <summary>
        /// Raised by a successful Login, after Service.User is set.
        /// </summary>
        public static event EventHandler<UserEventArgs> LoggedIn;

        /// <summary>
        /// The name exactly as passed to Login.
        /// </summary>
        public string UserName { get; private set; }
        /// <summary>
        /// True only for Service.User after a successful Login.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return SessionKey != null && Service.User == this; }
        }
        internal string SessionKey { get; private set; }

        /// <summary>
        /// Sets Service.User and raises LoggedIn. On failure raises Error and returns false;
        /// an empty name or a null password returns false with no request.
        /// </summary>
        public static bool Login(string userName, string password)
        {
            User user = ValidateCredentials(userName, password);
            if (user == null)
                return false;
            Service.User = user;
            if (LoggedIn != null)
                LoggedIn(null, new UserEventArgs(user));
            return true;
        }

        /// <summary>
        /// Local only: Service.User becomes anonymous.
        /// </summary>
        public static void Logout()
        {
            Service.User = null;
        }

        /// <summary>
        /// The user with its own session, or null. Leaves Service.User alone.
        /// </summary>
        public static User ValidateCredentials(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || password == null)
                return null;
            return Account("api/login", userName, password);
        }

        /// <summary>
        /// Creates the account; returns its user, or null after raising Error. Leaves
        /// Service.User alone.
        /// </summary>
        public static User SignUp(string userName, string password)
        {
            return Account("api/signup", userName, password);
        }

        /// <summary>
        /// A signed URL that signs the logged-in user in on the site and leads to path.
        /// Throws InvalidOperationException when nobody is logged in.
        /// </summary>
        public static string GetAutoSigninUrl(string path)
        {
            if (!Service.User.IsLoggedIn || Service.ServiceUrl == null)
                throw new InvalidOperationException("Nobody is logged in to the Norvolix service");
            IDictionary<string, string> fields = Service.Sign(new Dictionary<string, string>
            {
                { "session_key", Service.User.SessionKey },
                { "next", path }
            });
            return Service.ServiceUrl + "autosignin?" + Service.Encode(fields);
        }

        static User Account(string method, string userName, string password)
        {
            XmlElement rsp = Service.Call(method, new Dictionary<string, string>
            {
                { "username", userName },
                { "password", password }
            }, null);
            if (rsp == null)
                return null;
            if (rsp["user"] == null)
            {
                Service.Fail("The service gave no user", null);
                return null;
            }
            return new User(userName, rsp["user"]);
        }
    }

    public class UserEventArgs : EventArgs
    {
        public UserEventArgs(User user)
        {
            User = user;
        }

        public User User { get; private set; }
    }
}
