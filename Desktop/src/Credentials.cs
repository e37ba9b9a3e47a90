using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace Desktop
{
	/// <summary>
	/// Backing store for user credentials. 
	/// </summary>
	public class Credentials : IEnumerable, IXmlSerializable
	{
		/// <summary>
		/// Set once by the first Initialize call; every static save and registry helper reads and
		/// writes through this instance.
		/// </summary>
		public static Credentials Instance { get; private set; }

		/// <summary>
		/// Restores the Credentials object from the backing store once, and installs a callback to
		/// fetch user info on login so we don't have to do it later.
		/// </summary>
		/// <returns>Whether restore was successful.</returns>
		public static bool Initialize(string storePath, string registryPath)
		{
			bool success = true;
			// Only the first call does any work. Later calls return true without rereading the
			// store or attaching the login handler again, so the handler is never subscribed
			// twice.
			if (Instance == null)
			{
				RegistryKeyPath = registryPath;
				BackingStorePath = string.Format("{0}\\{1}", storePath, StoreName);

                bool needsToUpdateRegistry = false;

				// Restore returns a blank instance when the file is absent, so null here means the
				// file existed but could not be read. That path has already backed up and deleted
				// the file.
				Instance = Restore();
				if (Instance == null)
				{
					success = false;
                    needsToUpdateRegistry = true;
                    
                    // Restore failed above. That can mean, that there was no previous Credential file from this
                    // very user account, or this user account did not exist before.
					Instance = new Credentials();
				}

                // the check is here to avoid overiding manual changes to user credentials
                object result = null;
                // The user list is rewritten only when restore failed or the UserList value is
                // absent, so a list edited by hand in the registry survives a normal start.
                // Restore's failure path deletes the value, which also forces the rewrite.
                using (RegistryKey rkey = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, false))
                {
                    result = rkey.GetValue(UserListValueName);
                }

                if (result == null )
                {
                    needsToUpdateRegistry = true;
                }

                if (needsToUpdateRegistry)
                {
                    SaveUserListToRegistry();
                }
				
				// Install our login/accountinfo fetcher
				Norvolix.Net.User.LoggedIn += User_LoggedIn;
			}

			return success;
		}

		/// <summary>
		/// Caches the logged-in account under the name as typed. AddAccountInfo uses
		/// Dictionary.Add, which throws on a duplicate key, hence the lookup first.
		/// </summary>
		private static void User_LoggedIn(object sender, Norvolix.Net.UserEventArgs e)
		{
			var name = e.User.UserName;
			var accountInfo = Instance.Account(name);
			if (accountInfo == null)
			{
				Instance.AddAccountInfo(name, e.User);
			}
		}
		
		/// <summary>
		/// Type safe event for CurrentUserChanged. Sent when CurrentUser or CurrentPassword is changed.
		/// </summary>
		public event CredentialsEventHandler CurrentUserChanged;
		/// <summary>
		/// Event handler for CurrentUserChanged.
		/// </summary>
		public delegate void CredentialsEventHandler(object sender, CredentialsEventArgs e);

		/// <summary>
		/// Type safe event for UsersChanged. Sent when the user list is changed.
		/// </summary>
		public event EventHandler UsersChanged;

		/// <summary>
		/// Gets or sets the current user.
		/// </summary>
		/// <value>The current user.</value>
		public string CurrentUser
		{
			get { return currentUser; }
			set
			{
				// Null and empty are both stored as empty, and the event carries the stored value,
				// so handlers never see null from this setter.
				if (!string.Equals(currentUser, value))
				{
					if (string.IsNullOrEmpty(value))
					{
						value = string.Empty;
					}

					currentUser = value;
					OnCurrentUserChanged(value, false);
				}
			}
		}

		/// <summary>
		/// Gets the current password if there is one.
		/// </summary>
		/// <value>The current password.</value>
		public string CurrentPassword
		{
			get
			{
				if (string.IsNullOrEmpty(CurrentUser))
				{
					return null;
				}
				string pw = null;
				Passwords.TryGetValue(CurrentUser, out pw);
				return pw;
			}
		}

		/// <summary>
		/// The number of saved username/password pairs.
		/// </summary>
		/// <value>The count of items.</value>
		public int Count
		{
			get { return Passwords.Count; }
		}

		public AccountInfo Account(string user)
		{
			return Account(user, false);
		}
		/// <summary>
		/// Returns account information for a given user and password, if it's available in memory or if we can
		/// fetch it from the internet.
		/// </summary>
		/// <param name="user"></param>
		public AccountInfo Account(string user, bool fetchIfNeeded)
		{
			AccountInfo account = null;
			if (string.IsNullOrEmpty(user))
			{
				return null;
			}
			bool hasAccount = Accounts.TryGetValue(user, out account);
			if (!hasAccount)
			{
				// A network check runs only when asked and only for a user with a saved password.
				// A successful check is cached; a failed one is not, so the next call tries again.
				if (fetchIfNeeded && Passwords.ContainsKey(user))
				{
					Norvolix.Net.User u = Norvolix.Net.User.ValidateCredentials(user, Passwords[user]);
					if (u != null)
					{
						account = AddAccountInfo(user, u);
					}
				}
			}
			return account;
		}
		/// <summary>
		/// Gets or sets a password for a given username.
		/// </summary>
		/// <value>The password.</value>
		public string this[string user]
		{
			get
			{
				string s;
				Passwords.TryGetValue(user, out s);
				return s;
			}
			set
			{
				// Empty user names are ignored. The old value is read before the write so the
				// event fires only when the current user's password really changes.
				if (!string.IsNullOrEmpty(user))
				{
					// Was changed?
					bool changed = !string.Equals(this[user], value);
					Passwords[user] = value;
					if (changed && string.Equals(CurrentUser, user))
					{
						OnCurrentUserChanged(user, true);
					}
				}
			}
		}
		/// <summary>
		/// Removes the specified user.
		/// </summary>
		/// <param name="user">User to remove.</param>
		public void Remove(string user)
		{
			Passwords.Remove(user);
			Accounts.Remove(user);
			
			// Going through the CurrentUser setter raises CurrentUserChanged with an empty user.
			if (string.Equals(user, CurrentUser))
			{
				// Clear
				CurrentUser = null;
			}
		}

		public bool SingleCredentialOnly { get { return Passwords.Count <= 1; } }
		/// <summary>
		/// Save out this object to its backing store, then generate a UsersChanged event. This object'll store its
		/// own backing store path in memory after the first save/restore.
		/// </summary>
		public void Save()
		{
			// The file and registry list are written before UsersChanged is raised; if the write
			// throws, listeners are not told.
			SaveToStore();
			if (UsersChanged != null)
			{
				UsersChanged(this, new EventArgs());
			}
		}
		
		//
		// Private stuff
		//
		
		private const string StoreName = "Credentials.xml";
		private Dictionary<string, string> Passwords { get; set; }
		private Dictionary<string, AccountInfo> Accounts { get; set; }
		string currentUser = string.Empty;

		private static string RegistryKeyPath{get;set;}
		private static string BackingStorePath { get; set; }
		
		private const string UserListValueName = "UserList"; // name of the registry value holding the list of users
		
		public class AccountInfo
		{
			public Norvolix.Net.User User { get; set; }
			/// <summary>
			/// Fetched on first read and kept. A null result is not kept, so it is fetched again on
			/// the next read.
			/// </summary>
			public ICollection<Norvolix.Net.Collection> Collections
			{
				get
				{
					if (collections == null)
					{
						collections = Norvolix.Net.Collection.GetCollections(User, Norvolix.Net.Collection.Scope.User);
					}
					return collections;
				}
			}
			ICollection<Norvolix.Net.Collection> collections;
		}
		
		private Credentials()
		{
			Accounts = new Dictionary<string, AccountInfo>();
			Passwords = new Dictionary<string, string>();
		}

		private void OnCurrentUserChanged(string user, bool newPassword)
		{
			if (CurrentUserChanged != null)
			{
				CurrentUserChanged(this, new CredentialsEventArgs(user, newPassword));
			}
		}

		private AccountInfo AddAccountInfo(string userAsEntered, Norvolix.Net.User user)
		{
			AccountInfo ai = new AccountInfo();
			ai.User = user;
			Accounts.Add(userAsEntered, ai);
			return ai;
		}
		
		#region IEnumerable Members
		
		/// <summary>
		/// IEnums over username/password pairs.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return Passwords.GetEnumerator();
		}
		
		#endregion // IEnumerable Members
		
		#region Restore/Save

		/// <summary>
		/// Restores from the backing store.
		/// </summary>
		/// <returns>New Credentials object, or null if restoring failed.</returns>
		private static Credentials Restore()
		{
			return Restore(BackingStorePath);
		}

		/// <summary>
		/// Restores from the specified file. Allows tests to restore from a different backing
		/// store.
		/// </summary>
		/// <param name="fromPath">Path to restore from.</param>
		/// <returns>New Credentials object, a blank instance if there is no file, or null if restoring failed.</returns>
		private static Credentials Restore(string fromPath)
		{
			Credentials restored = null;
			// A missing file is not a failure: a blank instance is returned and Initialize reports
			// success.
			if (!File.Exists(fromPath))
			{
				return new Credentials();
			}
			try
			{
				// Get the data
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(fromPath);
				
				// Decrypt
				Decrypt(xmlDoc);
				
				// Deserialize
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(Credentials));
				using (StringReader sr = new StringReader(xmlDoc.OuterXml))
				{
					restored = (Credentials)xmlSerializer.Deserialize(sr);
					sr.Close();
				}
			}
			catch (Exception)
			{
                // Any load, decrypt or parse failure moves the file aside and drops the registry
                // list, then returns null so Initialize starts blank and rewrites the list.
                FSUtils.SafeBackupAndDelete(fromPath);
                using (RegistryKey rkey = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true))
                {   // will upgrade the registry with the usr list during next save
                    rkey.DeleteValue(UserListValueName, false);
                }
			}

            return restored;
		}

		// saves the list of users into the registry for the Windows Explorer plug-in
		private static void SaveUserListToRegistry()
		{
			List<string> userList = new List<string>();
			foreach (string userName in Instance.Passwords.Keys)
			{
                userList.Add(userName);
			}

            // keep this marked up as MultiString so the shell extension can read it
            using (RegistryKey rkey = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true))
            {
                // One string per user name, in Passwords key order.
                rkey.SetValue(UserListValueName, userList.ToArray(), RegistryValueKind.MultiString);
            }
		}

		/// <summary>
		/// Saves this object to its backing store. If this object is new, PrefsInit (or some other
		/// bootstrap code) should've restored from the backing store first.
		/// </summary>
		private static void SaveToStore()
		{
			SaveToStore(BackingStorePath);
		}

		private static void SaveToStore(string toPath)
		{
			// First save out a users list to the registry for the Windows Explorer plug-in
			SaveUserListToRegistry();

			if (!File.Exists(toPath))
			{
				// Ensure directory exists.
				string dir = Path.GetDirectoryName(toPath);
				if (!File.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
			}
			
			// Write this object
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(Credentials));
			using (MemoryStream ms = new MemoryStream())
			{
				// The serializer emits the root element itself. WriteXml names the password list
				// Entries, and that is the element handed to Encrypt, so the sibling Current
				// element is left out of it.
				xmlSerializer.Serialize(ms, Instance);
				ms.Position = 0;
				
				// Encrypt; nothing is written when that fails, so passwords never reach the disk in
				// plain text.
				XmlDocument xmlDoc = Credentials.Encrypt(ms, "Entries");
				if (xmlDoc != null)
					xmlDoc.Save(toPath);
				
				ms.Close();
			}
		}
		
		/// <summary>Decrypts an XmlDoc with an RSA key</summary>
		/// <param name="xmlDoc">XML to decrypt</param>
		private static void Decrypt(XmlDocument xmlDoc)
		{
			System.Security.Cryptography.RSACryptoServiceProvider key = rsaProvider();
			Security.Decrypt(xmlDoc, key, "rsaKey");
		}

		/// <summary>
		/// Encrypts an XmlDoc with an RSA key.
		/// </summary>
		/// <param name="data">Good luck figuring this one out - when you call this
		/// you have to wrap the xml in a stream, hence this parameter type.</param>
		/// <param name="elementName">Name of the element in the stream XML to encode.</param>
		/// <returns>XMLDoc encrypted from the stream XML, or null when it could not be encrypted.</returns>
		private static XmlDocument Encrypt(System.IO.Stream data, string elementName)
		{
			// Load the passed XML file using it's name.
			
			XmlDocument xmlDoc = new XmlDocument();
			
			try
			{
				// Format the document to ignore white spaces
				xmlDoc.PreserveWhitespace = true;

				// Open the XML file
				xmlDoc.Load(data);

				System.Security.Cryptography.RSACryptoServiceProvider key = rsaProvider();
				// Encrypt the password and store the result in the new node
				Security.Encrypt(xmlDoc, elementName, "EncryptedElement1", key, "rsaKey");
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				xmlDoc = null;
			}
			
			return xmlDoc;
        }
		static System.Security.Cryptography.RSACryptoServiceProvider rsaProvider()
		{
			System.Security.Cryptography.CspParameters cspParams = new System.Security.Cryptography.CspParameters();
			// A named container makes the CSP persist the key pair and reuse it on later runs.
			// Encrypt and Decrypt both use this name, so the file can be read only while the
			// container still holds the key.
			cspParams.KeyContainerName = "BRISANO_RSA_KEY";

			return new System.Security.Cryptography.RSACryptoServiceProvider(cspParams);
		}

		#endregion // Restore/Save

        #region Xml Serialization

        /// <summary>
        /// Returns a null schema for this object.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Read this Credentials from Xml. We don't support old versions of the
        /// Xml file. We just kill them before we get here with Restore().
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // Element order must match WriteXml: Current, then Entries holding Entry elements of
            // Account followed by Pwd. Any other order throws, which lands in Restore's catch.
            reader.ReadStartElement();
            
            // Get "Current"
            currentUser = reader.ReadElementContentAsString("Current", "");
            
            // Start Entries
            reader.ReadStartElement();
            
            // Check if it's an "Entry" tag
            if (!reader.EOF && string.Equals("Entry", reader.Name))
            {
                // A repeated Account name keeps the last Pwd read. An empty Entries element is
                // consumed by the ReadStartElement above, so only the outer end element remains.
                while (!reader.EOF && string.Equals("Entry", reader.Name))
                {
                    reader.ReadStartElement();

                    string user = reader.ReadElementContentAsString("Account", "");
                    string pass = reader.ReadElementContentAsString("Pwd", "");
                    Passwords[user] = pass;
                    
                    reader.ReadEndElement();
                }
                reader.ReadEndElement(); // Entries
            }
            
            reader.ReadEndElement();
        }
        /// <summary>
        /// Writes the Credentials object to Xml.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            // Write out the CurrentUser
            writer.WriteElementString("Current", CurrentUser);

            // Write out the Entries
            writer.WriteStartElement("Entries");
            foreach (KeyValuePair<string, string> pair in Passwords)
            {
                writer.WriteStartElement("Entry");
                writer.WriteElementString("Account", pair.Key);
                writer.WriteElementString("Pwd", pair.Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
		#endregion // Xml Serialization
	}		
}
