/*
 * Reports the file that a running Inventor process has open, so the tracker can record it as a
 * document. CheckForProcess picks the process by name, and GetDocumentInfo then attaches to the
 * running Inventor COM application, reads a document object and its path through
 * ReflectionDynamicWrapperExtension, and builds a DocumentInfo from that path. COM references
 * taken along the way are released in a finally block, even when a call throws.
 */
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using System;
using System.Collections.Generic;
using Finkit.ManicTime.Common.Win32.COM;
using System.Runtime.InteropServices;
using System.IO;
using ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking;

namespace Plugins.AutoDeskInventor
{
    // This class is an implementation of IDocumentRetreiver interface
    // IDocumentRetreiver instances retrieve document information from information about
    // running processes
    [DocumentRetreiver(DocumentCacheOption = DocumentCacheOption.CacheByDocumentName)]
    public class InventorRetriever : DocumentRetreiverBase
    {
        private const uint ComCallErrorCode = 0x8001_000A;

        protected override bool CheckForProcess(ApplicationInfo application)
        {
            // Ordinal, case-insensitive comparison, so "inventor" and "INVENTOR" also match.
            return string.Equals(application.ProcessName, "Inventor", StringComparison.OrdinalIgnoreCase);
        }

        protected override DocumentInfo GetDocumentInfo(ApplicationInfo application)
        {
            // The application argument is ignored; the document comes from whichever instance
            // GetActiveObject returns.
            return GetInventorActiveDocumentInfo();
        }

        private DocumentInfo GetInventorActiveDocumentInfo()
        {
            // Declared outside the try so the finally block can release whatever was obtained
            // before a failure.
            dynamic inventorApp = null, document = null;
            try
            {
                // No catch here, so a failure to attach propagates to the caller.
                inventorApp = MarshalEx.GetActiveObject("Inventor.Application");

                document = ReflectionDynamicWrapperExtension.toKc8SpTiVY(inventorApp).c9RUK;

                dynamic documentPath = ReflectionDynamicWrapperExtension.toKc8SpTiVY(document).cyVis;
                // A null or empty path yields no document; the finally block still releases both
                // objects.
                if (string.IsNullOrEmpty(documentPath))
                    return null;

                // For example, the path C:\Parts\Bracket.ipt gives the group name "Bracket.ipt"
                // and keeps the full path as the name.
                return new DocumentInfo
                {
                    DocumentGroupName = Path.GetFileName(documentPath), 
                    DocumentName = documentPath,
                    DocumentType = "3D CAD"
                };
            }
            finally
            {
                // The document is released before the application object it came from.
                if (document != null && Marshal.IsComObject(document))
                    Marshal.ReleaseComObject(document);
                if (inventorApp != null && Marshal.IsComObject(inventorApp))
                    Marshal.ReleaseComObject(inventorApp);
            }
        }

        private readonly Dictionary<string, DocumentInfo> cachedDocumentIds = new Dictionary<string, DocumentInfo>();

    }
}
