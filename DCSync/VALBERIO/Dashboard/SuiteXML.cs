/*
 * Reads the dashboard's app-button XML file. LoadAppButtonXML walks each FORM_FILE_TAG element,
 * turns each App or App_S node under APP_NODES_XML_TAG into an AppButtonInfo, keeps the first
 * non-empty SuiteInfo node, then drops duplicate app names and renumbers the rest in order.
 * LoadAppXmlNode walks the same path to return the raw node for one app so it can be edited. Both
 * report problems as a returned message instead of throwing.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using VALBERIO.Xml;
using VALBERIO.Dashboard.Button;
using System.Collections.Generic;

namespace VALBERIO.Dashboard
{
    public static partial class SuiteXML
    {
        public const string DC_UPLINK = "DC_UPLINK";
        public const string APP_XML_TAG = "App";
        public const string SYS_APP_XML_TAG = "App_S";

        /// <summary>
        /// Returns DC_FLAGS followed by nineteen names produced at run time by StringResolver.bc
        /// from the given numbers.
        /// </summary>
        internal static string[] GetTagNames()
        {
            return new string[] { DC_FLAGS,
                                  StringResolver.bc(1649282180),
                                  StringResolver.bc(1649282231),
                                  StringResolver.bc(1649282889),
                                  StringResolver.bc(1649282855),
                                  StringResolver.bc(1649282193),
                                  StringResolver.bc(1649282831),
                                  StringResolver.bc(1649282868),
                                  StringResolver.bc(1649282298),
                                  StringResolver.bc(1649279095),
                                  StringResolver.bc(1649282847),
                                  StringResolver.bc(1649282285),
                                  StringResolver.bc(1649282146),
                                  StringResolver.bc(1649282263),
                                  StringResolver.bc(1649282215),
                                  StringResolver.bc(1649279729),
                                  StringResolver.bc(1649279681),
                                  StringResolver.bc(1649282323),
                                  StringResolver.bc(1649279714),
                                  StringResolver.bc(1649279697) };
        }

        #region Button Driver Schema

        public const string APP_NAME = "AppName";
        public const string APP_ORDER = "AppOrder";
        public const string DRIVER = "Driver";
        public const string LOOKUP = "Lookup";

        public const string LOOKUP_ORIG_FILE = "OrigFileName";
        public const string LOOKUP_UPDATE_FILE = "UpdateFileName";
        public const string LOOKUP_UPDATE_PATH = "UpdatePath";
        public const string LOOKUP_TYPE = "Type";
        public const string LOOKUP_DELIMITER = "Delimiter";
        public const string LOOKUP_ORIG_DATE = "OrigDate";
        public const string LOOKUP_UPDATE_DATE = "UpdateDate";
        public const string LOOKUP_COLUMNS = "Columns";

        #endregion //Button Driver Schema
    
        /// <summary>
        /// Returns an empty string on success or an error message; both ref outputs are reset
        /// first, so on any error appBtnInfoArr stays null, and suiteInfo stays null unless a
        /// SuiteInfo node was read before the error.
        /// </summary>
        public static string LoadAppButtonXML(string path, ref AppButtonInfo[] appBtnInfoArr, ref SuiteInfoBase suiteInfo)
        {
            appBtnInfoArr = null;
            suiteInfo = null;
            List<AppButtonInfo> btnInfoList = new List<AppButtonInfo>();
            XmlDocument doc = null;

            // A load failure is returned as the exception's message.
            try { doc = XmlDocHelp.GetDoc(path); }
            catch(Exception e) { return e.Message; }

            AppButtonInfo appInfo;
            string errorStr = string.Empty;
            bool formFileFound = false;
            bool suiteInfoFound = false;
            foreach (XmlNode node in doc.ChildNodes)
            {
                if (node.Name == FORM_FILE_TAG)
                {
                    foreach (XmlNode nodeL2 in node.ChildNodes)
                    {
                        if (nodeL2.Name == APP_NODES_XML_TAG)
                        {
                            foreach (XmlNode app in nodeL2.ChildNodes)
                            {
                                string appName = app.Name;
                                if (appName == SuiteXML.APP_XML_TAG || appName == SuiteXML.SYS_APP_XML_TAG)
                                {
                                    appInfo = new AppButtonInfo();
                                    // The first app whose values fail to initialize aborts the
                                    // whole load with its error, discarding buttons already
                                    // collected.
                                    errorStr = appInfo.InitFromAppNodeValues(XmlDocHelp.ChildNodesToDictionary(app, AppButtonInfo.GetAppBtnTags()));
                                    if (errorStr == string.Empty)
                                        btnInfoList.Add(appInfo);
                                    else
                                        return errorStr;
                                }
                            }
                        }
                        else if (nodeL2.Name == SuiteInfoBase.SUITE_INFO_XML_TAG && nodeL2.ChildNodes.Count > 0)
                        {
                            // Only the first SuiteInfo node with children is kept; later ones are
                            // ignored, and an empty one is skipped so a later filled one can still
                            // be used.
                            if (suiteInfo == null)
                            {
                                suiteInfo = new SuiteInfo(nodeL2);
                                suiteInfoFound = true;
                            }
                        }
                    }
                    // Set for each FORM_FILE_TAG element at the document's top level, even one
                    // with no apps.
                    formFileFound = true;
                }
            }
            // The message shows the expected element path, built from the dashboard acronym and
            // FORM_FILE_TAG.
            if (!formFileFound)
                return "Missing <" + Dashboard.GetAcronym() + ">\\<" + FORM_FILE_TAG + ">";
            if (!suiteInfoFound && suiteInfo != null)
                suiteInfo = null;

            // Every button whose name appears more than once is removed, not just the extra
            // copies: with apps A, A and B only B is kept.
            var duplicateNames = from c in btnInfoList
                         group c.AppName by c.AppName into g
                         where g.Count() > 1
                         select g.Key;
   
            foreach (var duplicateName in duplicateNames)
            {
                int index = btnInfoList.FindIndex(a => a.AppName == duplicateName);
                if (index > -1)
                    btnInfoList.RemoveAll( a => a.AppName == duplicateName);
                    
            }

            // Sorted by the stored AppOrder, with ties keeping file order, then renumbered from 1
            // so gaps and ties disappear: orders 3, 7, 7 become 1, 2, 3.
            appBtnInfoArr = (from c in btnInfoList
                             orderby c.AppOrder
                             select c).ToArray();

            // to avoid duplicates
            for (int i = 0; i < appBtnInfoArr.Length; i++)
                appBtnInfoArr[i].AppOrder = (byte)(i + 1);

            return string.Empty;
        }

        /// <summary>
        /// Unlike LoadAppButtonXML, success is signalled by a null return, with the matching node
        /// in appNodeReturn; any message means no node was returned.
        /// </summary>
        public static string LoadAppXmlNode(string path, AppButtonInfo btnInfo, ref XmlNode appNodeReturn)
        {
            appNodeReturn = null;
            XmlDocument doc = null;
            // The exception is discarded and replaced with a message naming the app.
            try { doc = XmlDocHelp.GetDoc(path); }
            catch { return "Could not load app \"" + btnInfo.FriendlyName + "\""; }

            foreach (XmlNode node in doc.ChildNodes)
            {
                if (node.Name == FORM_FILE_TAG)
                {
                    foreach (XmlNode nodeL2 in node.ChildNodes)
                    {
                        if (nodeL2.Name == APP_NODES_XML_TAG)
                        {
                            foreach (XmlNode app in nodeL2.ChildNodes)
                            {
                                string appName = app.Name;
                                if (appName == SuiteXML.APP_XML_TAG || appName == SuiteXML.SYS_APP_XML_TAG)
                                {
                                    // An app matches when its first child node's trimmed text
                                    // equals btnInfo.AppName; the first match in document order is
                                    // returned.
                                    if(app.ChildNodes.Count > 0 && app.ChildNodes[0].InnerText.Trim() == btnInfo.AppName)
                                    {
                                        appNodeReturn = app;
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return "Could not load app \"" + btnInfo.FriendlyName + "\" into the editor.  The xml file is likely corrupt";
        }
        
        /// <summary>
        /// Exact, case-sensitive comparison with Dashboard.RESERVED_NAME.
        /// </summary>
        public static bool IsReservedName(string appName)
        {
            return appName == Dashboard.RESERVED_NAME;
        }
    }
}
