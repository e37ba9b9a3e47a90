/*
 * Keeps a per-path registry of UberDocument upload settings in a singleton that exists only after
 * Initialize has run; until then Instance is null. Lookup creates entries on demand and titles
 * each new one from the file name, or from the text a remote title-cleaning endpoint returns. UI
 * edits reach the entries through SmartSet, which walks the file browser's selected items, and tag
 * text is parsed by StringToTags, where a trailing asterisk marks a tag as allowed rather than
 * required. After an upload, MergeAndPush takes settings from SettingsFor and copies the non-empty
 * ones onto the returned Document, saving it when something changed. It then adds the document to
 * its collections and replaces the library entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Norvolix.Net;
using Norvolix.Support;

namespace Desktop
{
	class DocumentLibrary
	{
		/// <summary>
		/// Keyed by the full path exactly as passed; the default Dictionary comparer makes keys
		/// case-sensitive.
		/// </summary>
		IDictionary<string, UberDocument> library;
		static DocumentLibrary instance;

		DocumentLibrary()
		{
			library = new Dictionary<string, UberDocument>();
		}

		public static DocumentLibrary Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Repeated calls keep the first instance.
		/// </summary>
		public static void Initialize()
		{
			if (instance != null)
				return;
			instance = new DocumentLibrary();
		}

		/// <summary>
		/// Duplicates are dropped case-insensitively and the first spelling is kept, so "Art, art*,
		/// Music" returns [Art, Music] with mustAdd [Art, Music] and allowed empty.
		/// </summary>
		public static IList<string> StringToTags(string tagString, out IList<string> mustAdd, out IList<string> allowed)
		{
			mustAdd = new List<string>();
			allowed = new List<string>();
			string[] parts = tagString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			List<string> tags = new List<string>();
			List<string> seen = new List<string>();
			for (int i = 0; i < parts.Length; i++) {
				string tag = parts[i].Trim();
				// TrimEnd strips every trailing asterisk, so "x**" becomes "x"; a lone "*" becomes
				// empty and is skipped by the check below.
				bool isMixed = tag.EndsWith("*");
				if (isMixed)
					tag = tag.TrimEnd(new char[] { '*' });
				if (!string.IsNullOrEmpty(tag) && !seen.Contains(tag.ToLowerInvariant())) {
					seen.Add(tag.ToLowerInvariant());
					tags.Add(tag);
					if (isMixed)
						allowed.Add(tag);
					else
						mustAdd.Add(tag);
				}
			}
			return tags;
		}

		public static IList<string> StringToTags(string tagString)
		{
			IList<string> mustAdd, allowed;
			return StringToTags(tagString, out mustAdd, out allowed);
		}

		public static string TagsString(Document doc)
		{
			return string.Join(", ", doc.TagList.ToArray());
		}

		/// <summary>
		/// The inverse of StringToTags: mixed tags get '*' appended, then everything is sorted with
		/// the default string comparer, so main {b} with mixed {a} gives "a*, b".
		/// </summary>
		public static string SortedTagString(ICollection<string> main, ICollection<string> mixed)
		{
			List<string> tags = new List<string>();
			if (main != null)
				tags.AddRange(main);
			if (mixed != null) {
				foreach (string tag in mixed)
					tags.Add(tag + "*");
			}
			tags.Sort();
			return string.Join(", ", tags.ToArray());
		}

		public int CountSelected()
		{
			int count = 0;
			foreach (IFSObject item in FileBrowserController.Instance.FilesToUploadSet.SelectedItems)
				count++;
			return count;
		}

		/// <summary>
		/// The non-creating Lookup leaves files that have no entry out of the library; only
		/// collection lists are emptied, and the other settings stay.
		/// </summary>
		public void ClearCollections()
		{
			UberDocument doc;
			foreach (IFSObject file in FileBrowserController.Instance.FilesToUploadSet.Files) {
				doc = Lookup(file.FullName, false);
				if (doc != null && doc.Collections != null)
					doc.Collections.Clear();
			}
		}

		/// <summary>
		/// Lookup here creates entries for selected files that have none yet.
		/// </summary>
		public IList<UberDocument> SelectedDocs()
		{
			IList<UberDocument> docs = new List<UberDocument>();
			UberDocument doc;
			foreach (IFSObject item in FileBrowserController.Instance.FilesToUploadSet.SelectedItems) {
				doc = Lookup(item.FullName);
				if (doc != null)
					docs.Add(doc);
			}
			return docs;
		}

		/// <summary>
		/// Pushes the local settings onto the document returned after upload, saves it only if a
		/// field changed, then adds it to collections. With norvolixBug2018 the access type is forced
		/// to COLLECTION and a save always happens.
		/// </summary>
		public void MergeAndPush(string fullName, Document fromNorvolix, bool norvolixBug2018)
		{
			bool changed = false;
			UberDocument settings = Instance.SettingsFor(fullName);
			// The flag creates blank settings when there are none and marks the document changed,
			// so a save follows even if no field differs.
			if (norvolixBug2018) {
				if (settings == null)
					settings = new InternalUberDocument(fullName, new Document(), null, false);
				fromNorvolix.AccessType = AccessTypes.COLLECTION;
				changed = true;
			}
			if (settings != null) {
				// The title is pushed only if it differs from both the remote title and the bare
				// file name: for "C:\docs\report.pdf" a local title "report" is not sent.
				if (!string.IsNullOrEmpty(settings.Document.Title) && !string.Equals(settings.Document.Title, fromNorvolix.Title) && !string.Equals(settings.Document.Title, Path.GetFileNameWithoutExtension(fullName))) {
					changed = true;
					fromNorvolix.Title = settings.Document.Title;
				}
				if (!string.IsNullOrEmpty(settings.Document.Description) && !string.Equals(settings.Document.Description, fromNorvolix.Description)) {
					changed = true;
					fromNorvolix.Description = settings.Document.Description;
				}
				if (!string.IsNullOrEmpty(settings.Document.Category) && !string.Equals(settings.Document.Category, fromNorvolix.Category)) {
					changed = true;
					fromNorvolix.Category = settings.Document.Category;
				}
				if (!string.IsNullOrEmpty(settings.Document.Subcategory) && !string.Equals(settings.Document.Subcategory, fromNorvolix.Subcategory)) {
					changed = true;
					fromNorvolix.Subcategory = settings.Document.Subcategory;
				}
				// The tags are compared as joined strings, so order counts: [a, b] against [b, a]
				// is treated as a change.
				if (settings.Document.TagList.Count > 0) {
					string localTags = TagsString(settings.Document);
					string remoteTags = TagsString(fromNorvolix);
					if (!string.Equals(localTags, remoteTags)) {
						changed = true;
						fromNorvolix.TagList = settings.Document.TagList;
					}
				}
				// The remote store settings are replaced by a fresh DocumentStore, and only
				// positive prices, pages and percentages and a non-null page range are copied into
				// it.
				if (settings.ForSale) {
					fromNorvolix.StoreSettings = new DocumentStore();
					DocumentStore store = settings.Document.StoreSettings;
					if (store.Price > 0f) {
						changed = true;
						fromNorvolix.StoreSettings.Price = store.Price;
					}
					if (store.ListPrice > 0f) {
						changed = true;
						fromNorvolix.StoreSettings.ListPrice = store.ListPrice;
					}
					if ((int)store.RestrictionType >= 0) {
						changed = true;
						fromNorvolix.StoreSettings.RestrictionType = store.RestrictionType;
					}
					if (store.MaxPages > 0) {
						changed = true;
						fromNorvolix.StoreSettings.MaxPages = store.MaxPages;
					}
					if (store.MaxPercentage > 0) {
						changed = true;
						fromNorvolix.StoreSettings.MaxPercentage = store.MaxPercentage;
					}
					if (store.PageRange != null) {
						changed = true;
						fromNorvolix.StoreSettings.PageRange = store.PageRange;
					}
				}
				if (changed)
					fromNorvolix.Save();
				// Records "Collections" as the current step in the shared error state before the
				// collections call.
				Program.CurrentErrorState.SubMessage = "Collections";
				fromNorvolix.AddToCollections(settings.Collections);
			}
			// The new entry wraps fromNorvolix itself, and the UberDocument constructor rewrites
			// its AccessType from the local private flag.
			IList<int> collections = null;
			if (settings != null)
				collections = new List<int>(settings.Collections);
			library[fullName] = settings != null
				? new InternalUberDocument(fullName, fromNorvolix, collections, settings.Document.AccessType == AccessTypes.PRIVATE)
				: new InternalUberDocument(fullName, fromNorvolix, null, false);
		}

		/// <summary>
		/// A null argument leaves its field unchanged, and an empty string clears the description,
		/// category or subcategory, but an empty title is ignored.
		/// </summary>
		public void Set(Document doc, string title, string description, string category, string subcategory, string tagstr)
		{
			if (!string.IsNullOrEmpty(title))
				doc.Title = title;
			if (description != null)
				doc.Description = description;
			if (category != null)
				doc.Category = category;
			if (subcategory != null)
				doc.Subcategory = subcategory;
			if (tagstr != null) {
				IList<string> mustAdd, allowed;
				StringToTags(tagstr, out mustAdd, out allowed);
				FuzzyIntersection<string>.Apply(doc.TagList, mustAdd, allowed);
			}
		}

		/// <summary>
		/// Null arguments mean "leave as is", and each change applies to every selected item. When
		/// the item is for sale, its store is rebuilt from scratch, and only non-negative values
		/// from storeSettings are copied; RestrictionType goes along only with max pages, max
		/// percentage or page range.
		/// </summary>
		public void SmartSet(string title, string description, string category, string subcategory, string tagstr, IList<int> collectionsChecked, IList<int> collectionsMaybes, bool? isPrivate, bool? isSellable, DownloadAndDRMTypes? allowableDownloads, DocumentStore storeSettings)
		{
			UberDocument doc;
			foreach (IFSObject item in FileBrowserController.Instance.FilesToUploadSet.SelectedItems) {
				doc = Lookup(item.FullName);
				Set(doc.Document, title, description, category, subcategory, tagstr);
				if (isPrivate.HasValue)
					doc.Document.AccessType = isPrivate.Value ? AccessTypes.PRIVATE : AccessTypes.COLLECTION;
				if (isSellable.HasValue)
					doc.ForSale = isSellable.Value;
				if (allowableDownloads.HasValue)
					doc.AllowableDownloads = allowableDownloads.Value;
				// This reads ForSale after isSellable has been applied above.
				if (doc.ForSale) {
					doc.Document.StoreSettings = new DocumentStore();
					if (storeSettings.Price >= 0f)
						doc.Document.StoreSettings.Price = storeSettings.Price;
					if (storeSettings.ListPrice >= 0f)
						doc.Document.StoreSettings.ListPrice = storeSettings.ListPrice;
					if (storeSettings.MaxPages >= 0) {
						doc.Document.StoreSettings.MaxPages = storeSettings.MaxPages;
						doc.Document.StoreSettings.RestrictionType = storeSettings.RestrictionType;
					}
					if (storeSettings.MaxPercentage >= 0) {
						doc.Document.StoreSettings.MaxPercentage = storeSettings.MaxPercentage;
						doc.Document.StoreSettings.RestrictionType = storeSettings.RestrictionType;
					}
					if (storeSettings.PageRange != null) {
						doc.Document.StoreSettings.PageRange = storeSettings.PageRange;
						doc.Document.StoreSettings.RestrictionType = storeSettings.RestrictionType;
					}
				}
				FuzzyIntersection<int>.Apply(doc.Collections, collectionsChecked, collectionsMaybes);
			}
		}

		/// <summary>
		/// A selected template wins: the result is then a fresh clone that is not stored in the
		/// library, so edits to it are not kept. Otherwise the library entry is returned, and it is
		/// created if missing.
		/// </summary>
		public UberDocument SettingsFor(string fullName)
		{
			UberDocument doc = null;
			DocumentTemplate template = TemplateLibrary.Instance.SelectedTemplate;
			if (template != null)
				doc = InternalUberDocument.Clone(fullName, template.UberDocument);
			if (doc == null)
				doc = Lookup(fullName);
			return doc;
		}

		public UberDocument Lookup(string fullName)
		{
			return Lookup(fullName, true);
		}

		/// <summary>
		/// With createIfNeeded false, an unknown path returns null and the library is left
		/// untouched.
		/// </summary>
		UberDocument Lookup(string fullName, bool createIfNeeded)
		{
			UberDocument doc;
			if (!library.TryGetValue(fullName, out doc)) {
				if (createIfNeeded) {
					doc = new InternalUberDocument(fullName);
					string title = Path.GetFileNameWithoutExtension(fullName);
					// Each new entry makes one network call; a null or empty reply keeps the
					// file-name title.
					string cleaned = TitleCleaner(title);
					if (!string.IsNullOrEmpty(cleaned))
						title = cleaned;
					doc.Document.Title = title;
					library[fullName] = doc;
				}
			}
			return doc;
		}

		/// <summary>
		/// Any exception is swallowed and gives null. The title is URL-encoded and appended to the
		/// service URL, and the response body is returned as it is.
		/// </summary>
		static string TitleCleaner(string title)
		{
			string result = null;
			try {
				using (WebClient client = new WebClient()) {
					client.Headers.Add("user-agent", Service.UserAgent);
					if (Service.WebProxy != null)
						client.Proxy = Service.WebProxy;
					client.Encoding = Encoding.UTF8;
					string encoded = HttpUtility.UrlEncode(title);
					string url = string.Format("{0}titlecleaner?title={1}", Service.ServiceUrl, encoded);
					result = client.DownloadString(url);
				}
			} catch (Exception) {
			}
			return result;
		}
	}
}
