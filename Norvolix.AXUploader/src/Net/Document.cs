using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Norvolix.Net
{
    /// <summary>
    /// A document on the site, or a local one (DocumentId 0) holding settings to push.
    /// </summary>
    public class Document
    {
        List<string> tagList = new List<string>();

        public Document()
        {
            StoreSettings = new DocumentStore();
        }

        /// <summary>
        /// The site's id; 0 means no document.
        /// </summary>
        public int DocumentId { get; private set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string Subcategory { get; set; }
        /// <summary>
        /// Never null; sent comma-joined.
        /// </summary>
        public List<string> TagList
        {
            get { return tagList; }
            set { tagList = value ?? new List<string>(); }
        }
        public AccessTypes AccessType { get; set; }
        /// <summary>
        /// The sale settings; null on uploaded documents that are not for sale.
        /// </summary>
        public DocumentStore StoreSettings { get; set; }

        /// <summary>
        /// A copy with its own tag list and sale settings.
        /// </summary>
        public Document Clone()
        {
            Document copy = (Document)MemberwiseClone();
            copy.tagList = new List<string>(tagList);
            if (StoreSettings != null)
                copy.StoreSettings = StoreSettings.Clone();
            return copy;
        }

        /// <summary>
        /// Uploads the file for Service.User. Returns the site's document, or null after
        /// raising Error. The flag is ignored.
        /// </summary>
        public static Document Upload(string path, AccessTypes access, bool flag)
        {
            return Upload(path, access, new Dictionary<string, string> { { "paid", "0" } });
        }

        /// <summary>
        /// Uploads the file for sale; the returned document carries store (or new settings
        /// with the price) as StoreSettings. The flag is ignored.
        /// </summary>
        public static Document UploadPaidContent(string path, AccessTypes access, float price, DocumentStore store, DownloadAndDRMTypes downloads, bool flag)
        {
            Document doc = Upload(path, access, new Dictionary<string, string>
            {
                { "paid", "1" },
                { "price", Service.Format(price) },
                { "download_type", ((int)downloads).ToString() }
            });
            if (doc != null)
                doc.StoreSettings = store ?? new DocumentStore { Price = price };
            return doc;
        }

        /// <summary>
        /// Sends the text fields, the tags, the access and, when StoreSettings is set, the
        /// store fields. Failure raises Error only.
        /// </summary>
        public void Save()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>
            {
                { "doc_id", DocumentId.ToString() },
                { "title", Title },
                { "description", Description },
                { "category", Category },
                { "subcategory", Subcategory },
                { "tags", string.Join(",", TagList) },
                { "access", WireName(AccessType) }
            };
            if (StoreSettings != null)
            {
                fields["price"] = Service.Format(StoreSettings.Price);
                fields["list_price"] = Service.Format(StoreSettings.ListPrice);
                fields["restriction_type"] = ((int)StoreSettings.RestrictionType).ToString();
                fields["max_pages"] = StoreSettings.MaxPages.ToString();
                fields["max_percentage"] = StoreSettings.MaxPercentage.ToString();
                fields["page_range"] = StoreSettings.PageRange;
            }
            Service.Call(Service.User, "api/save", fields, null);
        }

        /// <summary>
        /// Adds the document to the collections; an empty list sends nothing. Failure raises
        /// Error only.
        /// </summary>
        public void AddToCollections(IList<int> ids)
        {
            if (ids == null || ids.Count == 0)
                return;
            Service.Call(Service.User, "api/collections/add", new Dictionary<string, string>
            {
                { "doc_id", DocumentId.ToString() },
                { "collection_ids", string.Join(",", ids) }
            }, null);
        }

        static Document Upload(string path, AccessTypes access, Dictionary<string, string> fields)
        {
            fields["access"] = WireName(access);
            XmlElement rsp = Service.Call(Service.User, "api/upload", fields, path);
            if (rsp == null)
                return null;
            XmlElement answer = rsp["document"];
            int id;
            if (answer == null || !int.TryParse(answer.GetAttribute("id"), out id))
            {
                Service.Fail("The service gave no document id", null);
                return null;
            }
            Document doc = new Document();
            doc.DocumentId = id;
            doc.Title = answer.GetAttribute("title");
            doc.Description = answer.GetAttribute("description");
            doc.Category = answer.GetAttribute("category");
            doc.Subcategory = answer.GetAttribute("subcategory");
            doc.TagList = answer.GetAttribute("tags").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            doc.AccessType = answer.GetAttribute("access") == "public" ? AccessTypes.Public
                : answer.GetAttribute("access") == "collection" ? AccessTypes.COLLECTION : AccessTypes.Private;
            doc.StoreSettings = null;
            return doc;
        }

        static string WireName(AccessTypes access)
        {
            return access == AccessTypes.Public ? "public" : access == AccessTypes.COLLECTION ? "collection" : "private";
        }
    }

    /// <summary>
    /// Sale settings. In a merged view of several documents -1 (or a null PageRange) means
    /// "various".
    /// </summary>
    public class DocumentStore
    {
        public DocumentStore()
        {
            PageRange = "";
        }

        public float Price { get; set; }
        public float ListPrice { get; set; }
        public PageRestrictionTypes RestrictionType { get; set; }
        public int MaxPages { get; set; }
        public int MaxPercentage { get; set; }
        public string PageRange { get; set; }

        public DocumentStore Clone()
        {
            return (DocumentStore)MemberwiseClone();
        }
    }

    /// <summary>
    /// A collection of documents on the site.
    /// </summary>
    public class Collection
    {
        public enum Scope
        {
            User
        }

        Collection(XmlElement collection)
        {
            int id;
            int.TryParse(collection.GetAttribute("id"), out id);
            ID = id;
            Name = collection.GetAttribute("name");
        }

        public int ID { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// The collections of the given user (logged in or not), or null after raising Error.
        /// </summary>
        public static ICollection<Collection> GetCollections(User user, Scope scope)
        {
            XmlElement rsp = Service.Call(user, "api/collections/list", new Dictionary<string, string>
            {
                { "scope", "user" }
            }, null);
            if (rsp == null)
                return null;
            return rsp.GetElementsByTagName("collection").Cast<XmlElement>().Select(c => new Collection(c)).ToList();
        }
    }
}
