/*
 * Bundles a Document with the local upload settings for one file: path, collection IDs, sale flag
 * and allowed download types. Construction leaves a non-null Document and collection list and sets
 * AccessType from the private flag, overriding the one the passed document had.
 */
using System.Collections.Generic;
using Norvolix.Net;

namespace Desktop
{
	public class UberDocument
	{
		
		public UberDocument() :
			this(null, null, null, false)
		{ }

		protected UberDocument(string fullPath) :
			this(fullPath, null, null, false)
		{ }
		
		protected UberDocument(string fullPath, Document doc, IList<int> collections, bool isPrivate)
		{
			FullPath = fullPath;
			Document = doc != null ? doc : new Document();
			
			Collections = collections;
			Document.AccessType = isPrivate ? AccessTypes.PRIVATE : AccessTypes.COLLECTION;
		}
		
		public Document Document
		{ get; private set; }

		public string FullPath
		{ get; private set; }

		bool isForSale;
		/// <summary>
		/// Setting true creates StoreSettings if missing; setting false keeps any existing store
		/// settings.
		/// </summary>
		public bool ForSale
		{
			get { return isForSale; }
			set 
			{ 
				isForSale = value; 
				if (isForSale) {
					if (Document.StoreSettings == null)
						Document.StoreSettings = new DocumentStore();
				}
			}
		}
		
		public DownloadAndDRMTypes AllowableDownloads { get; set; }
		IList<int> collections;
		/// <summary>
		/// The setter copies the given list, so the caller's later changes don't reach it, and null
		/// becomes an empty list.
		/// </summary>
		public IList<int> Collections {
			get { return collections; }
			set { 
				if (value == null) 
					collections = new List<int>();
				else
					collections = new List<int>(value);
			}
		}
	}
	
	class InternalUberDocument : UberDocument
	{
		public InternalUberDocument(string fullPath) : base(fullPath)
		{
		}
		
		public InternalUberDocument(string fullPath, Document doc, IList<int> collections, bool isPrivate) :
			base(fullPath, doc, collections, isPrivate) { }

		public static UberDocument Clone(string fullPath, UberDocument old)
		{			
			// The clone gets its own copy of the old Document, so neither sees the other's edits.
			UberDocument doc = new InternalUberDocument(fullPath, old.Document.Clone(), old.Collections, old.Document.AccessType == AccessTypes.PRIVATE);
			// Assigning ForSale after construction runs its setter, which creates StoreSettings on
			// the copy if it has none.
			doc.ForSale = old.ForSale;
			doc.AllowableDownloads = old.AllowableDownloads;
			return doc;
		}
	}
}
