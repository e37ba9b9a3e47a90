using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace Norvolix.Support
{
    /// <summary>
    /// Settings shared by the uploader control, the file browser and the host program.
    /// </summary>
    public static class Configuration
    {
        static readonly HashSet<string> allowedTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly NameValueCollection postParams = new NameValueCollection();

        /// <summary>
        /// Takes "*.pdf;*.doc" as well as "pdf, pps".
        /// </summary>
        public static void SetAllowedTypes(string types)
        {
            allowedTypes.Clear();
            if (string.IsNullOrEmpty(types))
                return;
            foreach (string part in types.Split(';', ','))
            {
                string type = part.Trim().TrimStart('*');
                if (type.Length == 0)
                    continue;
                allowedTypes.Add(type.StartsWith(".") ? type : "." + type);
            }
        }

        public static ICollection<string> AllowedTypes
        {
            get { return allowedTypes; }
        }

        public static string EndpointURI { get; set; }

        /// <summary>
        /// EndpointURI with the post parameters appended as its query.
        /// </summary>
        public static string EndpointURIWithParams
        {
            get
            {
                StringBuilder uri = new StringBuilder(EndpointURI);
                string separator = (EndpointURI ?? "").Contains("?") ? "&" : "?";
                foreach (string key in postParams.AllKeys)
                {
                    uri.AppendFormat("{0}{1}={2}", separator, Uri.EscapeDataString(key), Uri.EscapeDataString(postParams[key]));
                    separator = "&";
                }
                return uri.ToString();
            }
        }

        public static void SetPostParam(string name, string value)
        {
            postParams[name] = value;
        }

        public static NameValueCollection PostParams
        {
            get { return new NameValueCollection(postParams); }
        }

        public static string CopyrightWarning { get; set; }
        public static bool UseDoubleBufferOnList { get; set; }
        public static bool ExpandAsync { get; set; }
        /// <summary>
        /// How many folder levels a checked folder queues; 0 means no limit.
        /// </summary>
        public static int DepthLimit { get; set; }
        public static bool ShowTopLevelCheckboxes { get; set; }
    }
}
