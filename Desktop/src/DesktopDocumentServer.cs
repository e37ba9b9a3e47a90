/*
 * Uploads one local document through the service, choosing a paid-content or a plain upload from
 * the document's saved settings. It tries twice and pushes merged metadata back once the service
 * returns a document. Factory hands out a single lazily created instance, which Program registers
 * with DocumentServerFactory. Error logging is suspended for every try but the last, so only the
 * final attempt's service errors reach the per-file error state.
 */
using Norvolix.Net;
using Norvolix.Support;
using System.Net;
using System.Collections.Specialized;

namespace Desktop {
    class DesktopDocumentServer : DotNetDocumentServer {

        #region Override Methods
        /// <summary>
        /// Returns OK when an attempt yields a document with a nonzero id and BadRequest otherwise;
        /// responseText is always empty.
        /// </summary>
        public override HttpStatusCode Upload(FSDocument doc, NameValueCollection nvc, string uriString, out string responseText) {
            responseText = "";
            HttpStatusCode rslt = HttpStatusCode.OK;

            string fullpath = doc.FullPath;

            // Check for Paid content stuff
            AccessTypes accessType = AccessTypes.UrlOnly; // set to sentinel value
            // Without saved settings the upload keeps UrlOnly and takes the plain, non-paid path.
            UberDocument settings = DocumentLibrary.Instance.SettingsFor(fullpath);
            if (settings != null) {
                accessType = settings.Document.AccessType;
            }

            Norvolix.Net.Document d = null;
            try {
                int maxTries = 2;
                Program.SuspendErrorLogging = true;

                // With maxTries of 2, try 1 runs with logging suspended and try 2 with it on; a
                // nonzero DocumentId ends the loop early.
                for (int i = 1; i <= maxTries; i++) {
                    if (i == maxTries) {
                        Program.SuspendErrorLogging = false;
                    }

                    if (settings != null && settings.ForSale) {
                        d = Norvolix.Net.Document.UploadPaidContent(
                                fullpath,
                                accessType, 0, null, settings.AllowableDownloads, false);
                    }
                    else {
                        d = Norvolix.Net.Document.Upload(fullpath, accessType, false);
                    }
                    if (d != null && d.DocumentId != 0) {
                        break;
                    }
                }
            }
            finally {
                // Restores logging even if an upload call throws.
                Program.SuspendErrorLogging = false;
            }

            if ((d == null) || (d.DocumentId == 0)) {
                rslt = HttpStatusCode.BadRequest;
            }
            else {
                bool newPaid = false;
                // Marks the document as newly paid when the settings left the sentinel UrlOnly, it
                // is for sale, and the service reports it as Public.
                if ((accessType == AccessTypes.UrlOnly) && (settings != null && settings.ForSale)
                    && (d.AccessType == AccessTypes.Public)) {
                    newPaid = true;
                }
                // Errors raised while merging metadata are logged with this submessage and raise
                // ErrorCount, which turns the file's success into a warning.
                Program.CurrentErrorState.SubMessage = "Setting metadata";
                DocumentLibrary.Instance.MergeAndPush(doc.FullPath, d, newPaid);
            }

            return rslt;
        }
        #endregion

        #region Static Entry Point (per factory)
        private static DesktopDocumentServer self;

        /// <summary>
        /// Creates the shared instance on the first call and returns that same instance afterwards.
        /// </summary>
        public static IDocumentServer Factory() {
            if (self == null) {
                self = new DesktopDocumentServer();
            }
            return self;
        }
        #endregion

        #region Constructor
        protected DesktopDocumentServer() {
        }
        #endregion

    }
}
