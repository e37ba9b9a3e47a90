// Stand-in for the Norvolix web site: its data. The seed (API keys, users, collections, latest
// version) comes from SiteData.xml; users added by sign-up and the documents are kept in
// state.xml under the store folder, the uploaded bytes in files/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace NorvolixSite
{
    class SiteUser
    {
        public int Id;
        public string Name;
        public string Password;
        public bool Seeded;
    }

    class SiteCollection
    {
        public int Id;
        public int UserId;
        public string Name;
    }

    class SiteDocument
    {
        public int Id;
        public int UserId;
        public string File;
        public List<int> Collections = new List<int>();
        /// <summary>
        /// access, title, description, category, subcategory, tags, paid, download_type and
        /// the store fields, by their wire names.
        /// </summary>
        public SortedDictionary<string, string> Fields = new SortedDictionary<string, string>(StringComparer.Ordinal);
    }

    class SiteData
    {
        readonly string statePath;
        public string Latest;
        public Dictionary<string, string> Secrets = new Dictionary<string, string>();
        public List<SiteUser> Users = new List<SiteUser>();
        public List<SiteCollection> Collections = new List<SiteCollection>();
        public List<SiteDocument> Documents = new List<SiteDocument>();
        /// <summary>
        /// Session key to user; in memory only.
        /// </summary>
        public Dictionary<string, SiteUser> Sessions = new Dictionary<string, SiteUser>();

        public SiteData(string seedFile, string storePath)
        {
            statePath = Path.Combine(storePath, "state.xml");
            XElement seed = XElement.Load(seedFile);
            Latest = (string)seed.Attribute("latest");
            foreach (XElement key in seed.Elements("key"))
                Secrets[(string)key.Attribute("name")] = (string)key.Attribute("secret");
            foreach (XElement user in seed.Elements("user"))
            {
                Users.Add(ReadUser(user, true));
                foreach (XElement c in user.Elements("collection"))
                    Collections.Add(new SiteCollection { Id = (int)c.Attribute("id"), UserId = (int)user.Attribute("id"), Name = (string)c.Attribute("name") });
            }
            if (!File.Exists(statePath))
                return;
            XElement state = XElement.Load(statePath);
            foreach (XElement user in state.Elements("user"))
                Users.Add(ReadUser(user, false));
            foreach (XElement d in state.Elements("document"))
            {
                SiteDocument doc = new SiteDocument { Id = (int)d.Attribute("id"), UserId = (int)d.Attribute("user"), File = (string)d.Attribute("file") };
                doc.Collections.AddRange(((string)d.Attribute("collections")).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
                foreach (XAttribute a in d.Attributes().Where(a => a.Name != "id" && a.Name != "user" && a.Name != "file" && a.Name != "collections"))
                    doc.Fields[a.Name.LocalName] = a.Value;
                Documents.Add(doc);
            }
        }

        public string FilesPath
        {
            get { return Path.Combine(Path.GetDirectoryName(statePath), "files"); }
        }

        public SiteUser FindUser(string name)
        {
            return Users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Writes the signed-up users and the documents to state.xml.
        /// </summary>
        public void Save()
        {
            XElement state = new XElement("state",
                Users.Where(u => !u.Seeded).Select(u => new XElement("user",
                    new XAttribute("id", u.Id), new XAttribute("name", u.Name), new XAttribute("password", u.Password))),
                Documents.Select(d => new XElement("document",
                    new XAttribute("id", d.Id), new XAttribute("user", d.UserId), new XAttribute("file", d.File),
                    new XAttribute("collections", string.Join(",", d.Collections)),
                    d.Fields.Select(f => new XAttribute(f.Key, f.Value)))));
            state.Save(statePath);
        }

        static SiteUser ReadUser(XElement user, bool seeded)
        {
            return new SiteUser { Id = (int)user.Attribute("id"), Name = (string)user.Attribute("name"), Password = (string)user.Attribute("password"), Seeded = seeded };
        }
    }
}
