/*
 * Builds the metadata model behind a details view for an upload template, a single document,
 * several documents or an empty selection, and pushes the user's edits back out to documents. The
 * constructor picks the mode and fills Uber, which the view reads; with several documents
 * MergeSettings reduces them to one document whose fields hold either the shared value or a mixed
 * marker. Each Set method wraps its change in a MetaSetter delegate and hands it to SmartSet,
 * which runs it on Uber and then on the library document for every file selected in the file
 * browser. In template mode SmartSet returns at once, so only the model's own flags change.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Desktop
{
	/// <summary>
	/// The public fields are read by the view after construction. In the multi-document case
	/// isPrivate and isForSale stay null when the documents disagree, which is the mixed state.
	/// </summary>
	public class DetailsModel
	{
		public bool isTemplate;
        public bool isEmpty;
        public bool isMultiple;
        public UberDocument Uber;    // This always has our original accurate answer in it
        public bool tagsHelperNeeded;
        public string selectionDescription;
        /// <summary>
        /// Collection IDs held by some but not all selected documents, taken from the remainder of
        /// the fuzzy intersection; only MergeSettings assigns it, so it is null in the other modes.
        /// </summary>
        public ICollection<int> collectionsMixed;
        public Nullable<bool> isPrivate;
        public Nullable<bool> isForSale;
        /// <summary>
        /// Set by MergeSettings when the selected documents have differing categories; SetCategory
        /// clears it.
        /// </summary>
        public bool mixedCategory;

        public string targetAccount;// template ignores doc's account, it's separate

		/// <summary>
		/// One edit for one document; SmartSet calls it once for each target document.
		/// </summary>
		private delegate void MetaSetter(UberDocument doc);

        public DetailsModel(DocumentTemplate template, IList<UberDocument> docs)
		{
            // Note! setting forSale and private = null means they show up in a "mixed" state in the UI
            Uber = new UberDocument();
            isMultiple = false; // single, multi-selection, or none selected
            // Template?
            isTemplate = template != null;
			if (isTemplate)
			{
                isEmpty = false; // template is always non-empty
                // Uber is replaced by the template's UberDocument, and the flags come from the
                // template rather than from any selected file.
                Uber = template.UberDocument;
                Uber.Document.Title = null; // templates let you edit the title after loading
                targetAccount = template.Account;
                isForSale = template.UberDocument.ForSale;
                isPrivate = template.Private;
            }
            else
            {
                // Single or multiselection?
                int uploadCount = docs.Count;
                isEmpty = uploadCount == 0;
                isMultiple = uploadCount > 1;
                // A single document becomes Uber itself, and isPrivate and isForSale take its
                // definite values, so nothing shows as mixed.
                if (uploadCount == 1)
                {
                    Uber = docs[0];
                    selectionDescription = Path.GetFileName(Uber.FullPath);
                    isForSale = Uber.ForSale;
                    isPrivate = (Uber.Document.AccessType == Norvolix.Net.AccessTypes.Private);
                }
                else
                {
                    if (uploadCount > 1)
                    {
                        MergeSettings(docs);
                    }
                    else
                    {
                        // With nothing selected both flags are false rather than null, so they are
                        // not shown as mixed.
                        isPrivate = false;
                        isForSale = false;
                    }
                }
            }
        }

        public void SetTitle(string title)
        {
            // With several files selected the title is not changed on any of them.
            if (!isMultiple)
            {
                SmartSet(true, delegate(UberDocument uber)
                {
                    uber.Document.Title = title;
                });
            }
        }

        public void SetDescription(string desc)
        {
            SmartSet(true, delegate (UberDocument uber)
            {
                uber.Document.Description = desc;
            });
        }
        public void SetTag(string tagstr)
        {
            // StringToTags splits the typed text into two lists, which FuzzyIntersection.Apply
            // then uses to update each target document's tag list.
            IList<string> mustAdd;
            IList<string> allowed;
            DocumentLibrary.StringToTags(tagstr, out mustAdd, out allowed);

            SmartSet(true, delegate (UberDocument uber)
            {
                FuzzyIntersection<string>.Apply(uber.Document.TagList, mustAdd, allowed);
            });
        }

        public void SetPrivate(bool state)
        {
            // The flag is set before SmartSet, so in template mode the model still records the
            // choice even though no document changes.
            isPrivate = state;
            SmartSet(true, delegate(UberDocument uber)
            {
                uber.Document.AccessType = (state ? Norvolix.Net.AccessTypes.Private : Norvolix.Net.AccessTypes.Public);
            });
        }

        public void SetForSale(bool state)
        {
            isForSale = state;
            SmartSet(true, delegate(UberDocument uber)
            {
                uber.ForSale = state; // FYI the UI disables any store settings controls when this is off
            });
		}

        public void SetCategory(string category, string subcategory)
        {
            // A null category clears both fields to empty strings. A non-null category with a null
            // subcategory sets the category and leaves each document's subcategory as it was.
            if (category == null)
            {
                subcategory = category = "";
            }
            // After an explicit choice every target document shares the same category, so the
            // mixed marker is dropped.
            this.mixedCategory = false;
            SmartSet(true, delegate(UberDocument uber)
            {
                if (category != null)
                {
                    uber.Document.Category = category;
                }
                if (subcategory != null)
                {
                    uber.Document.Subcategory = subcategory;
                }
            });
        }
 
        public void SetCollections(IList<int> collectionsChecked, IList<int> collectionsMaybes)
        {
            SmartSet(true, delegate(UberDocument uber)
            {
                // The checked and maybe collection IDs go through the int form of
                // FuzzyIntersection.Apply on each document's collection list, in the same way
                // SetTag handles tags.
                FuzzyIntersection<int>.Apply(uber.Collections, collectionsChecked, collectionsMaybes);
            });
        }

        public bool SetPrice(string price, out string errMessage)
        {
            float p;
            // When UIFormat.NonNegativeFloat rejects the text, false is returned along with its
            // message, and no document is changed.
            if (!UIFormat.NonNegativeFloat(price, out p, out errMessage))
            {
                return false;
            }
            SmartSet(true, delegate(UberDocument uber)
            {
                // Documents that are not for sale are skipped, so in a mixed selection only the
                // for-sale ones receive the price.
                if (uber.ForSale)
                {
                    uber.Document.StoreSettings.Price = p;
                }
            });
            return true;
        }

        public bool SetListPrice(string price, out string errMessage)
        {
            float p;
            if (!UIFormat.NonNegativeFloat(price, out p, out errMessage))
            {
                return false;
            }
            SmartSet(true, delegate(UberDocument uber)
            {
                if (uber.ForSale)
                {
                     uber.Document.StoreSettings.ListPrice = p;
                }
            });
            return true;
        }

        public void SetAllowableDownloads(Norvolix.Net.DownloadAndDRMTypes allowableDownloads)
        {
            SmartSet(true, delegate(UberDocument uber)
            {
                if (uber.ForSale)
                {
                    uber.AllowableDownloads = allowableDownloads;
                }
            });
        }

        public void SetPreviewOption(Norvolix.Net.PageRestrictionTypes previewOption)
        {
            SmartSet(true, delegate(UberDocument uber)
            {
                if (uber.ForSale)
                {
                    uber.Document.StoreSettings.RestrictionType = previewOption;
                }
            });
        }

        public bool SetPreviewExtraInfo(string extra, out string errMessage)
        {
            // Validation uses Uber's restriction type, while the update below passes each
            // document's own restriction type.
            if (!UIFormat.ExtraInfoValidate(extra, Uber.Document.StoreSettings.RestrictionType, out errMessage))
            {
                return false;
            }
            SmartSet(true, delegate(UberDocument uber)
            {
                if (uber.ForSale)
                {
                    DocumentTemplate.UpdatePreviewSpecsInStoreSettings(uber.Document.StoreSettings, uber.Document.StoreSettings.RestrictionType, extra);
                }
            });
            return true;
        }

        // Applies metaSetter() to the current model and to the documents library for all other selected files.
        //
        private void SmartSet(bool doOnThis, MetaSetter metaSetter)
        {
            // Template mode: the edit is applied to no document at all.
            if (isTemplate)
            {
                return;
            }
            // Passing false would skip Uber and touch only the selected files; every caller in
            // this class passes true.
            if (doOnThis)
            {
                metaSetter(Uber);
            }
            // On the others
            foreach (Norvolix.Support.IFSObject file in Norvolix.Support.FileBrowserController.Instance.FilesToUploadSet.SelectedItems)
            {
                // Each selected file in the upload set is looked up in the document library by its
                // full path, and the same edit is applied to that document.
                var doc = DocumentLibrary.Instance.Lookup(file.FullName);
                metaSetter(doc); 
            }
        }
        // Supply me with a list of UberDocuments and I'll figure out common elements.
        private void MergeSettings(IList<UberDocument> docs)
        {
            var count = docs.Count;
            // Several documents have no single file name, so the description is a count instead,
            // for example "3 selected files".
            selectionDescription = string.Format("{0} selected files", count);

            // Run through the list and figure out the fuzzy intersections of tags and categories
            Uber.Document.Title = null;
            Uber.Document.Description = null;
            // Each document adds one entry to each list, so FuzzyIntersection.Do compares the same
            // field across all documents.
            List<ICollection<string>> cats = new List<ICollection<string>>();
            List<ICollection<string>> tags = new List<ICollection<string>>();
            List<ICollection<int>> collectPrefs = new List<ICollection<int>>();

            // Private and for-sale agreement is measured against the first document. The store
            // fields are compared only among for-sale documents, against the first for-sale one,
            // so a document that is not for sale never breaks price agreement.
            bool isPrivateAgreed = true;
            bool isFirstDocument = true;
            bool firstIsPrivate = false;
            bool isStoreAgreed = true;
            bool isFirstForSale = true;
            bool firstIsForSale = false;
            bool isPriceAgreed = true;
            // -1 and "" are starting values that the first for-sale document overwrites.
            float currPrice = -1f;
            bool isListPriceAgreed = true;
            float currListPrice = -1f;
            bool isDownloadTypeAgreed = true;
            Nullable<Norvolix.Net.DownloadAndDRMTypes> currDownloadType = null;
            bool isPreviewTypeAgreed = true;
            Nullable<Norvolix.Net.PageRestrictionTypes> currPreviewType = null;
            bool isMaxPagesAgreed = true;
            int currMaxPages = -1;
            bool isMaxPercentAgreed = true;
            int currMaxPercent = -1;
            bool isPageRangeAgreed = true;
            string currPageRange = "";


            foreach (UberDocument doc in docs)
            {
                List<string> catList = new List<string>();
                // The single category is wrapped in a one-element list so it can go through the
                // same fuzzy intersection as tags.
                catList.Add(doc.Document.Category);
                cats.Add(catList);
                tags.Add(doc.Document.TagList);
                collectPrefs.Add(doc.Collections);

                if (isFirstDocument)
                {
                    firstIsPrivate = (doc.Document.AccessType == Norvolix.Net.AccessTypes.Private);
                    firstIsForSale = doc.ForSale;
                    isFirstDocument = false;
                }
                else
                {
                    if ((doc.Document.AccessType == Norvolix.Net.AccessTypes.Private) != firstIsPrivate)
                    {
                        isPrivateAgreed = false;
                    }
                    if (doc.ForSale != firstIsForSale)
                    {
                        isStoreAgreed = false;
                    }
                }
                // Example: three documents, where the first is for sale at 5, the second is not
                // for sale and the third is for sale at 7. The first document sets currPrice to 5,
                // the third differs so isPriceAgreed becomes false, and isStoreAgreed is false
                // because the second differs from the first.
                if (doc.ForSale)
                {
                    Norvolix.Net.DocumentStore storeSettings = doc.Document.StoreSettings;
                    if (isFirstForSale)
                    {
                        isFirstForSale = false;
                        currPrice = storeSettings.Price;
                        currListPrice = storeSettings.ListPrice;
                        currDownloadType = doc.AllowableDownloads;
                        currPreviewType = storeSettings.RestrictionType;
                        currMaxPages = storeSettings.MaxPages;
                        currMaxPercent = storeSettings.MaxPercentage;
                        currPageRange = storeSettings.PageRange;
                    }
                    else
                    {
                        if (storeSettings.Price != currPrice)
                        {
                            isPriceAgreed = false;
                        }
                        if (storeSettings.ListPrice != currListPrice)
                        {
                            isListPriceAgreed = false;
                        }
                        if (doc.AllowableDownloads != currDownloadType)
                        {
                            isDownloadTypeAgreed = false;
                        }
                        if (storeSettings.RestrictionType != currPreviewType)
                        {
                            isPreviewTypeAgreed = false;
                        }
                        if (storeSettings.MaxPages != currMaxPages)
                        {
                            isMaxPagesAgreed = false;
                        }
                        if (storeSettings.MaxPercentage != currMaxPercent)
                        {
                            isMaxPercentAgreed = false;
                        }
                        if (storeSettings.PageRange != currPageRange)
                        {
                            isPageRangeAgreed = false;
                        }
                    }
                }
            }
            string category = "";
            {
                FuzzyIntersection<string>.Result<string> categoryResult = FuzzyIntersection<string>.Do(cats);
                // The documents agree only when exactly one category is common to all and nothing
                // is left over. Any leftover marks the category as mixed; with nothing common and
                // nothing left over, the category stays "" and is not marked mixed.
                if (categoryResult.Intersection.Count == 1 && categoryResult.Remainder.Count == 0)
                {   // They all agree
                    category = categoryResult.Intersection[0];
                }
                else if (categoryResult.Remainder.Count > 0)
                {   // They don't agree, in some category in one file is not in another file
                    mixedCategory = true;
                }
                Uber.Document.Category = category;

                FuzzyIntersection<string>.Result<string> tagResult = FuzzyIntersection<string>.Do(tags);
                // SortedTagString joins the shared and the partial tags into one comma-separated
                // string, which is split back into the tag list the view edits.
                string tagStr = DocumentLibrary.SortedTagString(tagResult.Intersection, tagResult.Remainder);
                Uber.Document.TagList = new List<string>(tagStr.Split(','));

                // Any tag missing from some of the documents makes the tags helper needed.
                tagsHelperNeeded = tagResult.Remainder.Count > 0;

                FuzzyIntersection<int>.Result<int> collectionResult = FuzzyIntersection<int>.Do(collectPrefs);
                Uber.Collections = collectionResult.Intersection;
                collectionsMixed = collectionResult.Remainder;

                // When the documents disagree, isPrivate is never assigned and stays null, which
                // is the mixed state; isForSale works the same way.
                if (isPrivateAgreed)
                {
                    isPrivate = firstIsPrivate;
                }
                if (isStoreAgreed)
                {
                    isForSale = firstIsForSale;
                }
                // Store values are filled when all documents are for sale or when they disagree.
                // In both cases at least one document is for sale, so currDownloadType and
                // currPreviewType hold values before their casts. In the earlier example isForSale
                // is null, so Uber.ForSale becomes true and Price becomes -1.
                if (isForSale == null || (bool)isForSale)
                {
                    Uber.ForSale = true;
                    Norvolix.Net.DocumentStore storeSettings = Uber.Document.StoreSettings;
                    // -1, or null for PageRange, marks a field that differs among the for-sale
                    // documents; fields that agree keep the shared value.
                    storeSettings.Price = isPriceAgreed ? currPrice : -1;
                    storeSettings.ListPrice = isListPriceAgreed ? currListPrice : -1;
                    Uber.AllowableDownloads = isDownloadTypeAgreed ? (Norvolix.Net.DownloadAndDRMTypes)currDownloadType : (Norvolix.Net.DownloadAndDRMTypes)(-1);
                    storeSettings.RestrictionType = isPreviewTypeAgreed ? (Norvolix.Net.PageRestrictionTypes)currPreviewType : (Norvolix.Net.PageRestrictionTypes)(-1);
                    storeSettings.MaxPages = isMaxPagesAgreed ? currMaxPages : -1;
                    storeSettings.MaxPercentage = isMaxPercentAgreed ? currMaxPercent : -1;
                    storeSettings.PageRange = isPageRangeAgreed ? currPageRange : null;
                }
            }
        }
	}
}
