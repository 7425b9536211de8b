/*
 * Watches each document's CommandEnded event and, after a command whose global name contains
 * RIBBON, tries to add a tab whose creation was deferred. The constructor hooks the documents
 * already open, and the DocumentCreated handler hooks each later one. RibbonTools sets
 * DeferredRibbon when the ribbon control is missing, and it is cleared once AddDeferred succeeds.
 */
using System;
using System.Linq;
using Autodesk.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace MPTRibbon
{
    public class Reactors
    {
        public RibbonTools DeferredRibbon { get; set; }

        public Reactors()
        {
            // Get notice when a new document opens
            Application.DocumentManager.DocumentCreated +=
              new DocumentCollectionEventHandler(DocumentManager_DocumentCreated);

            // Get list of current documents
            foreach (Document doc in Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager)
            {
                doc.CommandEnded += new CommandEventHandler(doc_CommandEnded);
            }
        }

        private void DocumentManager_DocumentCreated(
          object sender, DocumentCollectionEventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = e.Document;
            if (doc != null)
            {
                doc.CommandEnded += new Autodesk.AutoCAD.ApplicationServices.CommandEventHandler(doc_CommandEnded);
            }
        }

        private void doc_CommandEnded(object sender, CommandEventArgs e)
        {
            if (e.GlobalCommandName.Contains("RIBBON"))
            {
                if (DeferredRibbon != null)
                {
                    // A false result keeps the tab pending, so a later RIBBON command retries.
                    if (DeferredRibbon.AddDeferred())
                        DeferredRibbon = null;
                }
            }
        }
    }
}
