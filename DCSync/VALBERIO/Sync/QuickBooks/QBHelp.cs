/*
 * Removes QuickBooks database files that a saved suite no longer refers to. The suite document is
 * scanned for elements of one name, and their values form the set of referenced file names. Every
 * file listed by the app's company info for its app type but absent from that set is deleted from
 * the source directory. The overload taking the suite object serializes it and loads it as an
 * XDocument first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using VALBERIO.Dashboard;
using VALBERIO.QuickBooks;
using VALBERIO.Xml.Serialize;
using h = RENNOREL.Help.Help;

namespace VALBERIO.Sync.QuickBooks
{
    public static class QBHelp
    {
        public static List<string> GetAllQbDbFilenames(XDocument doc, QBAppInfo app)
        {
            List<string> dbNames = new List<string>();
            // Duplicate values are skipped, so each referenced name appears once.
            foreach (var element in doc.Root.Descendants(h.k(5512)))
            {
                string dbName = element.Value;
                if (!dbNames.Contains(dbName))
                    dbNames.Add(dbName);
            }
            return dbNames;
        }

        /// <summary>
        /// The suite manager's form of the call: the suite as the document it is saved as.
        /// </summary>
        public static void DeleteUnusedDbsFromSuite(string sourceDir, AppInfoFull appInfo, DCSuiteXML suite)
        {
            DeleteUnusedDbsFromSuite(sourceDir, appInfo, XDocument.Load(new MemoryStream(SerializeHelp.Serialize(suite))));
        }

        public static void DeleteUnusedDbsFromSuite(string sourceDir, AppInfoFull appInfo, XDocument doc)
        {
            QBAppInfo qbAppInfo = appInfo as QBAppInfo;
            // Non-QuickBooks apps, apps without company info, and a missing file list all leave
            // the directory untouched.
            if (qbAppInfo == null)
                return;
            QBCompanyEx info = qbAppInfo.QBCo;
            if (info == null)
                return;
            List<string> docDbNames = GetAllQbDbFilenames(doc, qbAppInfo);
            string[] dbNames = info.GetDbFilenames(qbAppInfo.QBType);
            if (dbNames == null)
                return;
            foreach (string dbName in dbNames)
            {
                if (!docDbNames.Contains(dbName))
                {
                    string fileName = Path.Combine(sourceDir, dbName);
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
            }
        }
    }
}
