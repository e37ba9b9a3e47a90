/*
 * Stores reusable upload templates. Each template is a name and id plus a document whose metadata,
 * privacy, collections and optional store settings are written to and read from XML by hand. The
 * library is a lazily created singleton: its first use runs LoadTemplates, which reads the backing
 * XML file and makes sure the registry holds a multi-string list of template names, so
 * RegistryKeyPath and TemplateBackingStorePath must be set before Instance is first read.
 * Templates are kept in a dictionary keyed by id, names are unique without regard to case, and
 * Save rewrites both the registry list and the file. Two independent single-selection slots,
 * selected and selected-for-edit, raise events carrying a transition flavor whenever they change.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using Norvolix.Net;
using Microsoft.Win32;

namespace Desktop
{
    // wrapper of everything we need to have a template
    public class DocumentTemplate : IXmlSerializable
    {
        public int Id { get; internal set; }
        public string Name { get; set; }
        public string Account { get; set; }
        /// <summary>
        /// Proxies the document's access type. True stores Private and false stores Public, and any
        /// access type other than Private reads back as false.
        /// </summary>
        public bool Private { get {return this.UberDocument.Document.AccessType == AccessTypes.Private;}
                 set {this.UberDocument.Document.AccessType = value? AccessTypes.Private : AccessTypes.Public;} }
        /// <summary>
        /// Reads and writes go straight to UberDocument.Collections, so the document must exist
        /// before this is used.
        /// </summary>
        public IList<int> Collections {
            get { return this.UberDocument.Collections; }
            set { this.UberDocument.Collections = value; } }

        public UberDocument UberDocument { get; private set; }

        /// <summary>
        /// UberDocument is created first because the Collections setter writes through to it.
        /// </summary>
        public DocumentTemplate() {
            UberDocument = new UberDocument();
            Collections = new List<int>();
        }

        public DocumentTemplate(string name) : this()
        {
            Name = name;
        }


        public override string ToString()
        {
            return Name;
        }

        ///////////////////////////////////////////////////////////////////////////
        // serialization support
        ///////////////////////////////////////////////////////////////////////////
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads elements strictly in the order WriteXml writes them, since each
        /// ReadElementContentAs call consumes the current element and fails if the name does not
        /// match. The enclosing element is written by whoever serializes the template, and this
        /// method consumes its start and end tags.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();

            Name = reader.ReadElementContentAsString("Name", "");
            Id = reader.ReadElementContentAsInt("Id", "");
            Account = reader.ReadElementContentAsString("Account", "");
            Private = reader.ReadElementContentAsBoolean("Private", "");

            // Enters the Collections wrapper; inside it is the element XmlSerializer produces for
            // a List<int>.
            reader.ReadStartElement();
			XmlSerializer ser;
            ser = new XmlSerializer(typeof(List<int>));
            Collections = (List<int>)ser.Deserialize(reader);
            reader.ReadEndElement();

            UberDocument.Document.Description = reader.ReadElementContentAsString("Description", "");
            UberDocument.Document.Category = reader.ReadElementContentAsString("Category", "");
            UberDocument.Document.Subcategory = reader.ReadElementContentAsString("Subcategory", "");
            // Tags are stored as one string and converted back through
            // DocumentLibrary.StringToTags, then appended to TagList.
            UberDocument.Document.TagList.AddRange(DocumentLibrary.StringToTags(reader.ReadElementContentAsString("TagList", "")));

            // ForSale is optional. When it is absent the reader is already on the closing tag, and
            // UberDocument.ForSale keeps whatever value it already had.
            if (!reader.EOF && reader.Name == "ForSale")
            {
                reader.ReadStartElement();
                UberDocument.ForSale = true;
                UberDocument.Document.StoreSettings.Price = reader.ReadElementContentAsFloat("Price", "");
                UberDocument.Document.StoreSettings.ListPrice = reader.ReadElementContentAsFloat("ListPrice", "");
                // Enum values are stored as their integer codes, matching the casts in WriteXml.
                UberDocument.AllowableDownloads = (DownloadAndDRMTypes)reader.ReadElementContentAsInt("DownloadSetting", "");
                UberDocument.Document.StoreSettings.RestrictionType = (PageRestrictionTypes)reader.ReadElementContentAsInt("PreviewSetting", "");
                UberDocument.Document.StoreSettings.MaxPages = reader.ReadElementContentAsInt("MaxPagesSpec", "");
                UberDocument.Document.StoreSettings.MaxPercentage = reader.ReadElementContentAsInt("MaxPercentSpec", "");
                UberDocument.Document.StoreSettings.PageRange = reader.ReadElementContentAsString("ExactPagesSpec", "");
                reader.ReadEndElement();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child elements; the caller writes the enclosing element. The boolean
        /// goes out in lowercase and the floats through XmlConvert, so ReadXml's typed readers
        /// accept them regardless of culture.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Id", Id.ToString());
            writer.WriteElementString("Account", Account);
            writer.WriteElementString("Private", Private.ToString().ToLowerInvariant());

            writer.WriteStartElement("Collections");
            XmlSerializer ser;
            ser = new XmlSerializer(typeof(List<int>));
            ser.Serialize(writer, Collections);
            writer.WriteEndElement();

            writer.WriteElementString("Description", UberDocument.Document.Description);
            writer.WriteElementString("Category", UberDocument.Document.Category);
            writer.WriteElementString("Subcategory", UberDocument.Document.Subcategory);

            writer.WriteElementString("TagList", DocumentLibrary.TagsString(UberDocument.Document));

            // The ForSale block is written only for templates marked for sale, which is how
            // ReadXml tells the two cases apart.
            if (UberDocument.ForSale)
            {
                writer.WriteStartElement("ForSale");
                writer.WriteElementString("Price", XmlConvert.ToString(UberDocument.Document.StoreSettings.Price));
                writer.WriteElementString("ListPrice", XmlConvert.ToString(UberDocument.Document.StoreSettings.ListPrice));
                writer.WriteElementString("DownloadSetting", ((int)UberDocument.AllowableDownloads).ToString());
                writer.WriteElementString("PreviewSetting", ((int)UberDocument.Document.StoreSettings.RestrictionType).ToString());
                writer.WriteElementString("MaxPagesSpec", UberDocument.Document.StoreSettings.MaxPages.ToString());
                writer.WriteElementString("MaxPercentSpec", UberDocument.Document.StoreSettings.MaxPercentage.ToString());
                writer.WriteElementString("ExactPagesSpec", UberDocument.Document.StoreSettings.PageRange);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Stores the preview text in the store field that matches the chosen restriction. Nothing
        /// happens for a null store or any other choice. For the numeric choices, text that is not
        /// an integer leaves the old value, so '12' sets 12 but '12 pages' changes nothing.
        /// </summary>
        public static void UpdatePreviewSpecsInStoreSettings(DocumentStore ds, PageRestrictionTypes choice, String text)
        {
            if (ds == null) return;
            int i;
            switch(choice)
            {
                case PageRestrictionTypes.RestrictExactPages:
                    ds.PageRange = text;
                    break;
                case PageRestrictionTypes.RestrictFirstPages:
                    if (int.TryParse(text, out i)) ds.MaxPages = i;
                    break;
                case PageRestrictionTypes.RestrictPercent:
                    if (int.TryParse(text, out i)) ds.MaxPercentage = i;
                    break;
            }
        }
    }

    // TemplateLibrary maintains a collection of templates
    public class TemplateLibrary
    {
        #region event support variables
        public delegate void DocumentTemplateEventHandler(object sender, DocumentTemplateEventArgs e);
        private event DocumentTemplateEventHandler TemplateSelectedForEditEvent;
        private event DocumentTemplateEventHandler TemplateSelectedEvent;
        #endregion
        /// <summary>
        /// Characters forbidden in template names: backslash, slash, asterisk, colon, question
        /// mark, angle brackets, pipe and double quote. The doubled quote in the verbatim string is
        /// one character.
        /// </summary>
        private static string invalidChars = @"\/*:?<>|""";
        #region singleton support
        /// <summary>
        /// The nested class's static constructor runs on first access to instance. The CLR runs it
        /// once, even with several threads, so the library is built and loaded exactly once, on
        /// first use of Instance.
        /// </summary>
        class Internal {
            internal static TemplateLibrary instance;
            static Internal() {
                instance = new TemplateLibrary();
                instance.LoadTemplates();
            }
        }
        internal static TemplateLibrary Instance
        {
            get
            {
                return Internal.instance;
            }
        }
        private TemplateLibrary()
        {
            TemplateDict = new Dictionary<int, DocumentTemplate>();
            
        }
        #endregion

        #region event support
        /// <summary>
        /// Public add and remove accessors wrap the private event fields, which this class alone
        /// invokes.
        /// </summary>
        public event DocumentTemplateEventHandler TemplateSelectedChanged
        {
            add { TemplateSelectedEvent += value; }
            remove { TemplateSelectedEvent -= value; }
        }
        public event DocumentTemplateEventHandler TemplateSelectedForEditChanged
        {
            add { TemplateSelectedForEditEvent += value; }
            remove { TemplateSelectedForEditEvent -= value; }
        }
        #endregion

        #region properties
        public DocumentTemplate SelectedTemplate { get; private set; }
        public DocumentTemplate SelectedForEditTemplate { get; private set; }

        public IEnumerable<DocumentTemplate> Templates
        {
            get
            {
                return TemplateDict.Values;
            }
        }
        public int Count { get { return TemplateDict.Count; } }
        #endregion

        /// <summary>
        /// Moves the edit selection. A call that would change nothing returns early: selecting the
        /// current template, or deselecting one that is not current. Selecting a new template while
        /// another is selected first notifies the old one as deselected, then the new one as
        /// selected, both with FromSelectedToSelected. Deselecting the current template clears the
        /// slot with FromSelectedToNull. Passing null with state true clears a filled slot and
        /// notifies only the previous template.
        /// </summary>
        public void SetSelectedForEdit(DocumentTemplate doc, bool state) {
            bool wasSelected = doc == SelectedForEditTemplate;
            
            if(wasSelected==state)
                return;
            
            DocumentTemplateEventArgs.TransitionFlavor flavor;
            if(null!=doc && null!=SelectedForEditTemplate && doc!=SelectedForEditTemplate)
				flavor = DocumentTemplateEventArgs.TransitionFlavor.FromSelectedToSelected;
			else if(state && null!=doc)
				flavor = DocumentTemplateEventArgs.TransitionFlavor.FromNullToSelected;
			else
				flavor = DocumentTemplateEventArgs.TransitionFlavor.FromSelectedToNull;
			
            if(state) {
            	DocumentTemplate previous = SelectedForEditTemplate;
                SelectedForEditTemplate = doc;
                if(null!=previous)
                    OnTemplateSelectedForEditChanged(previous, false, flavor);
	    	}
            else
                SelectedForEditTemplate = null;
            
            if(null!=doc)
                OnTemplateSelectedForEditChanged(doc, state, flavor);
        }
        
        /// <summary>
        /// Same rules as SetSelectedForEdit, applied to SelectedTemplate and its event. Example:
        /// with A selected, SetSelected(B, true) raises (A, false) then (B, true), both flavored
        /// FromSelectedToSelected. With B now current, SetSelected(C, false) does nothing because C
        /// is not current.
        /// </summary>
        public void SetSelected(DocumentTemplate doc, bool state) {
            bool wasSelected = (doc == SelectedTemplate);
            
            if (wasSelected == state)
                return;
            
            DocumentTemplateEventArgs.TransitionFlavor flavor;
            if(null!=doc && null!=SelectedTemplate && doc!=SelectedTemplate)
				flavor = DocumentTemplateEventArgs.TransitionFlavor.FromSelectedToSelected;
			else if(state && null!=doc)
				flavor = DocumentTemplateEventArgs.TransitionFlavor.FromNullToSelected;
			else
				flavor = DocumentTemplateEventArgs.TransitionFlavor.FromSelectedToNull;
			
            if(state) {
            	DocumentTemplate previous = SelectedTemplate;
                SelectedTemplate = doc;
                if(null!=previous)
                    OnTemplateSelectedChanged(previous, false, flavor);
            }
            else
                SelectedTemplate = null;
            
            if(null!=doc)
                OnTemplateSelectedChanged(doc, state, flavor);
        }

        /// <summary>
        /// Returns true if any forbidden character appears anywhere in the name; a null name
        /// throws, since IndexOfAny is called on it directly.
        /// </summary>
        public static bool HasInvalidCharacters(String name)
        {
            char[] arr = invalidChars.ToCharArray();
            if (name.IndexOfAny(arr) >= 0)
                return true;
            else
                return false;
        }

        public static string InvalidCharacters()
        {
            return invalidChars;
        }

        /// <summary>
        /// Removes every occurrence of each forbidden character, so 'a/b:c' becomes 'abc'.
        /// </summary>
        public static String StripInvalidCharacter(String name)
        {
            char[] arr = invalidChars.ToCharArray();
            string s;
            foreach(char c in arr)
            {
                s = c.ToString();
                name = name.Replace(s, "");
            }

            return name;
        }
        
        /// <summary>
        /// Returns false for a null template, an empty name, a name with forbidden characters, or a
        /// name another template already uses. A name equal to the current one ignoring case
        /// returns true without assigning, so a rename that only changes letter case keeps the old
        /// spelling.
        /// </summary>
        public bool SetTemplateName(DocumentTemplate template, string newTemplateName) {
            if (null == template)
                return false;
            
            // no change
            if (string.Equals(template.Name, newTemplateName, StringComparison.InvariantCultureIgnoreCase))
                return true;
            
            // if there's a problem
            if (string.IsNullOrEmpty(newTemplateName) ||
                HasInvalidCharacters(newTemplateName) ||
                IsNameUsed(newTemplateName))
                return false;

            template.Name = newTemplateName;
            return true;
        }

        /// <summary>
        /// Templates with Id 0 get the next id before the name is validated, so MaxId advances even
        /// when the add is then refused. An id above MaxId is refused. A duplicate id is refused
        /// through the ArgumentException that Dictionary.Add throws. Example: with MaxId 5, a new
        /// template gets 6, while one carrying id 9 is rejected.
        /// </summary>
        public bool Add(DocumentTemplate template)
        {
            if (0 == template.Id)
                template.Id = ++MaxId;
            
            // if there's a problem
            if(string.IsNullOrEmpty(template.Name) || IsNameUsed(template.Name))
                return false;
            
            bool result = true;
            try
            {
                if (template.Id > MaxId)
                    throw new ArgumentException("template has invalid Id");
                TemplateDict.Add(template.Id, template);
            }
            catch (ArgumentException)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Clears any selection pointing at the template first, so subscribers get a deselect event
        /// before it leaves the dictionary. A null argument is ignored.
        /// </summary>
        public void Remove(DocumentTemplate t)
        {
            if (null != t)
            {
                if (t == SelectedTemplate)
                    SetSelected(SelectedTemplate, false);
                if (t == SelectedForEditTemplate)
                    SetSelectedForEdit(SelectedForEditTemplate, false);
                TemplateDict.Remove(t.Id);
            }
        }

        /// <summary>
        /// An unknown id finds null, which the other overload ignores.
        /// </summary>
        public void Remove(int id)
        {
            Remove(Find(id));
        }

        public bool IsNameUsed(string name)
        {
            return null != Find(name);
        }

        /// <summary>
        /// Scans the templates one by one, comparing names without regard to case, and returns the
        /// first match or null.
        /// </summary>
        public DocumentTemplate Find(string name)
        {
            DocumentTemplate d = null;
            foreach(DocumentTemplate x in TemplateDict.Values)
                if (string.Equals(name, x.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    d = x;
                    break;
                }
            return d;
        }

        /// <summary>
        /// TryGetValue leaves t null when the id is absent, so a miss returns null.
        /// </summary>
        public DocumentTemplate Find(int id)
        {
            DocumentTemplate t;
            TemplateDict.TryGetValue(id, out t);
            return t;
        }

        public void Save()
        {
            Save(TemplateBackingStorePath);
        }

        /// <summary>
        /// The registry name list is written before the file is touched.
        /// </summary>
        public void Save(string toPath)
        {
            SaveTemplateListToRegistry();
            // ensure that the directory exists
            if(!File.Exists(toPath))
            {
                // Directory.CreateDirectory does nothing when the directory already exists.
                string dirName = Path.GetDirectoryName(toPath);
                if(!File.Exists(dirName))
                    Directory.CreateDirectory(dirName);
            }
			List<DocumentTemplate> list = new List<DocumentTemplate>();
			foreach(DocumentTemplate i in TemplateDict.Values)
				list.Add(i);
			
			// MaxId is saved with the templates, and Add assigns each new id as ++MaxId. Ids
			// handed out after a restore are therefore always higher than every earlier one, even
			// after deletions.
			TemplateStore templates = new TemplateStore(MaxId, list);
            
            // serialize template
            XmlSerializer ser;
            ser = new XmlSerializer(typeof(TemplateStore));
            using (TextWriter writer = new StreamWriter(toPath))
            {
                ser.Serialize(writer, templates);
                writer.Close();
            }
        }
        
        /// <summary>
        /// Mirrors the current template names into the TemplateList multi-string value under
        /// RegistryKeyPath, replacing the previous list.
        /// </summary>
        private void SaveTemplateListToRegistry() {
            List<string> names = new List<string>();
            foreach(DocumentTemplate d in Templates) {
                names.Add(d.Name);
            }
            using(RegistryKey templateListKey = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true))
                templateListKey.SetValue("TemplateList", names.ToArray(), RegistryValueKind.MultiString);
        }
        
        private TemplateStore Restore()
        {
            return Restore(TemplateBackingStorePath);
        }

        /// <summary>
        /// A missing file yields an empty store, not null, so a first run counts as a successful
        /// restore. A file that fails to deserialize is backed up and deleted, and the registry
        /// list is removed; DeleteValue with false does not throw if the value is already gone.
        /// Null is then returned, which LoadTemplates treats as a failed restore.
        /// </summary>
        private TemplateStore Restore(string fromPath)
        {
            TemplateStore s = null;
            // quietly return if the file doesn't exist
            if (!File.Exists(fromPath))
                return new TemplateStore(); 

            // deserialize template
            try
            {
                XmlSerializer ser;
 
                ser = new XmlSerializer(typeof(TemplateStore));

                using (TextReader reader = new StreamReader(fromPath))
                {
                    s = (TemplateStore)ser.Deserialize(reader);
                    reader.Close();

                }
            }

            catch (Exception)
            {
                // make a backup of it and shoot the file
                FSUtils.SafeBackupAndDelete(fromPath);
                using (RegistryKey templateListKey = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true)) {
                    templateListKey.DeleteValue("TemplateList", false);
                }
            }
            return s;
        }

        #region accessors
        public static string RegistryKeyPath {get; set;}
        
        private Dictionary<int, DocumentTemplate> TemplateDict { get; set; }

        public static string TemplateBackingStorePath { get; set; }
        #endregion

        /// <summary>
        /// Highest id handed out so far. Add uses it both to assign new ids and to reject ids above
        /// it.
        /// </summary>
        private int MaxId;
        /// <summary>
        /// Cleared only when the backing file could not be read; Initialize reports it.
        /// </summary>
        private bool restoreSuccess = true;

        public bool Initialize()
        {
            return restoreSuccess;
        }

        //////////////////////////////////////////////
        // serialization support
        //////////////////////////////////////////////
        private void LoadTemplates()
        {
            // MaxId is set from the store before the templates are added, so their saved ids pass
            // Add's range check. The registry name list is rewritten when the restore failed or
            // when the TemplateList value is missing.
            TemplateStore templates = Restore();
            bool createList = false;

            // if the backing store couldn't be read
            if (null == templates)
            {
                restoreSuccess = false;
                createList = true;
            }
            if (null != templates)
            {
                MaxId = templates.MaxId;

                foreach (DocumentTemplate t in templates.Templates)
                    Add(t);
                {
                    Object templateList = null;
                    using (RegistryKey templateListKey = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, false)) {
                        templateList = templateListKey.GetValue("TemplateList");
                    }
                    if(null==templateList)
                        createList = true;
                }
            }
            if(createList)
                SaveTemplateListToRegistry();
        }



        //////////////////////////////////////////////
        // serializable container for the template store
        //////////////////////////////////////////////
        public class TemplateStore : IXmlSerializable
        {
            /// <summary>
            /// Serialized form of the library: the id counter and the template list, written as
            /// MaxId followed by a Templates wrapper.
            /// </summary>
            public int MaxId;
            public List<DocumentTemplate> Templates;

            public TemplateStore()
            {
                MaxId = 0;
                Templates = new List<DocumentTemplate>();
            }

            public TemplateStore(int max, List<DocumentTemplate> list)
            {
                MaxId = max;
                Templates = list;                
            }

            #region IXmlSerializable
            public XmlSchema GetSchema()
            {
                return null;
            }

            /// <summary>
            /// Expects MaxId first, then the Templates wrapper around the list element. Each entry
            /// is read by DocumentTemplate.ReadXml, so the element order must match WriteXml.
            /// </summary>
            public void ReadXml(XmlReader reader)
            {
                reader.ReadStartElement();
                MaxId = reader.ReadElementContentAsInt("MaxId", "");

                reader.ReadStartElement();
				XmlSerializer ser;
                ser = new XmlSerializer(typeof(List<DocumentTemplate>));
                Templates = (List<DocumentTemplate>)ser.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadEndElement();
            }

            public void WriteXml(XmlWriter writer)
            {
                writer.WriteElementString("MaxId", MaxId.ToString());

                writer.WriteStartElement("Templates");
                XmlSerializer ser;
                ser = new XmlSerializer(typeof(List<DocumentTemplate>));
                ser.Serialize(writer, Templates);
                writer.WriteEndElement();
            }
            #endregion

        }

        /// <summary>
        /// Raises the event with the template as sender and also inside the arguments.
        /// </summary>
        private void OnTemplateSelectedForEditChanged(DocumentTemplate doc, bool state, DocumentTemplateEventArgs.TransitionFlavor flavor) {
            // don't fire if there are no subscribers
            if (null != TemplateSelectedForEditEvent)
                TemplateSelectedForEditEvent(doc, new DocumentTemplateEventArgs(doc, state, flavor));
        }
 
        private void OnTemplateSelectedChanged(DocumentTemplate doc, bool state, DocumentTemplateEventArgs.TransitionFlavor flavor)
        {
            // don't fire if there are no subscribers
            if (null != TemplateSelectedEvent)
                TemplateSelectedEvent(doc, new DocumentTemplateEventArgs(doc, state, flavor));
        }
    }

    // arguments used when a template selection state changes
    public class DocumentTemplateEventArgs : EventArgs
    {
        public DocumentTemplateEventArgs(DocumentTemplate template, bool selected, TransitionFlavor flavor)
        {
            Selected = selected;
            Template = template;
            Flavor = flavor;
        }

        /// <summary>
        /// Tells a handler whether the change went between two templates or to or from having none.
        /// In a FromSelectedToSelected switch, both the old and the new template receive events.
        /// </summary>
        public enum TransitionFlavor
        {
            FromNullToSelected,
            FromSelectedToNull,
            FromSelectedToSelected
        }
        
        public TransitionFlavor Flavor{ get; private set; }
        
        public bool Selected { get; private set; }
        public DocumentTemplate Template { get; private set; }
    }
}
