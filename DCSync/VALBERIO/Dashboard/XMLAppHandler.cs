/*
 * Keeps a suite document (an XDocument of app definitions) up to date as apps are created, copied,
 * saved, deleted, or as the suite's own settings change. Apps are found through GetAllAppElements,
 * which joins regular and built-in app elements and keys them by app name; AppOrder holds each
 * app's 1-based position. Each add path first renumbers capture order with
 * ResolveCaptureFieldOrder and sets AppOrder to the app count plus one. It then appends a node
 * from GetAppElementNode under the suite element and passes the order back through the ref
 * parameter. Name clashes, reserved names and the app limit are shown to the user in message
 * boxes, and the method returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;
using VALBERIO.Sync;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Holds no state of its own; every method reads or changes only the document and app objects
    /// passed to it.
    /// </summary>
    public static class XMLAppHandler
    {
        /// <summary>
        /// Renumbers capture order on the app's fields: fields with a capture name get 1, 2, 3… in
        /// their current relative order, and the rest get 0. Example: names "A", "", "B" with
        /// orders 3, 0, 5 sort to "", A, B and end as 0, 1, 2.
        /// </summary>
        public static void ResolveCaptureFieldOrder(AppMainInfo appInfo)
        {
            // ToList runs the sort once, up front, so changing CaptureOrder inside the loop cannot
            // reorder fields still being visited.
            List<AppFieldInfo> sortedFields = (from f in appInfo.Fields orderby f.CaptureOrder select f).ToList();
            byte capOrder = 1;

            foreach (AppFieldInfo fi in sortedFields)
            {
                // Only the empty string counts as no name here; a null CaptureName is not equal to
                // string.Empty and still gets a number.
                if (fi.CaptureName != string.Empty)
                {
                    fi.CaptureOrder = capOrder++;
                }
                else
                {
                    // Because unnamed fields become 0, they sort ahead of all named fields the
                    // next time this runs, and the named ones keep their 1-based sequence.
                    fi.CaptureOrder = 0;
                }
            }
        }

        /// <summary>
        /// Returns true only when a matching app was found, it is not on a device, and the user
        /// chose OK. The element is removed from doc, and the later apps shift down one place.
        /// </summary>
        public static bool DeleteAppFromXML(XDocument doc, AppMainInfo appInfo, bool usingDevice)
        {
            if (appInfo == null)
            {
                return false;
            }

            if (doc == null)
            {
                return false;
            }

            // Matches on AppName across both regular and built-in app elements; only the first
            // match is removed below.
            XElement[] apps = (from a in GetAllAppElements(doc) where a.Element(Config.App_AppName).Value == appInfo.AppName select a).ToArray();

            if (apps.Length > 0)
            {
                string msg;

                // While the app is on a device, the warning is shown with OK alone and nothing is
                // deleted.
                if (usingDevice)
                {
                    msg = "Deleting " + appInfo.FriendlyName + " is not possible while the application is on a " +
                                Const.ACRONYM + ". You must delete this app from the device before deleting it from this computer.";
                    VALBERIOMsgBox.Show(msg, "Delete Application", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return false;
                }
                else
                {
                    msg = "Deleting " + appInfo.FriendlyName +
                                    " will remove it from the local suite information.  This change CAN NOT BE UNDONE!\r\n\r\nContinue?";
                }

                // Cancel leaves the document untouched and the method returns false.
                if (VALBERIOMsgBox.Show(msg, "Delete Application", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    // The order is read before Remove, since it is needed afterwards to close the
                    // gap.
                    int appOrder = int.Parse(apps[0].Element(Config.App_AppOrder).Value);
                    apps[0].Remove();

                    // Every AppOrder element in the whole document above the removed order is
                    // shifted down by one. Example: with orders 1, 2, 3, 4, removing 2 turns 3
                    // into 2 and 4 into 3.
                    apps = (from a in doc.Descendants(Config.App_AppOrder) where int.Parse(a.Value) > appOrder select a).ToArray();

                    for (int a = 0; a < apps.Length; a++)
                    {
                        apps[a].Value = (int.Parse(apps[a].Value) - 1).ToString();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes an edited app back to the document; prevAppName is the app's name before the edit
        /// and identifies the element it replaces. On success the old element is removed and a
        /// fresh one is appended in the same order slot.
        /// </summary>
        public static bool SaveApp(XDocument doc, string prevAppName, AppInfoFull appInfo, ref byte appOrder)
        {
            bool retVal = true;
            
            // An app whose new name is reserved may be saved only if it kept that name.
            if (SuiteXML.IsReservedName(appInfo.AppName))
            {
                if (appInfo.AppName != prevAppName)
                {
                    string msg = "An application conflicts with a server built-in application, '" + appInfo.FriendlyName + "'.  Renaming this " + Const.COMPANY + " application is prohibited.";

                    VALBERIOMsgBox.Show(msg, "Save Application", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                    return false;
                }
            }
            else if (SuiteXML.IsReservedName(prevAppName))
            {
                if (prevAppName != appInfo.AppName)
                {
                    string msg = "An application conflicts with a server built-in application, '" + appInfo.FriendlyName + "'.  Renaming a built-in " + Const.COMPANY + " application is prohibited.";

                    VALBERIOMsgBox.Show(msg, "Save Application", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                    return false;
                }
            }

            // A null document skips all XML work and leaves retVal false, so doc.Root below is
            // never reached with a null doc.
            if (doc != null)
            {
                ResolveCaptureFieldOrder(appInfo);

                // This query is lazy: each Count or filter below walks the document again as it
                // stands at that moment.
                var allAppElements = GetAllAppElements(doc);
                XElement[] apps = null;

                // Default order for a brand-new app, for example 5 when four apps exist; it is
                // replaced by the old element's order when an element named prevAppName is found.
                appInfo.AppOrder = (byte)(allAppElements.Count() + 1);

                // The duplicate check runs only on a rename; saving under the same name is
                // expected to find its own element.
                if (appInfo.AppName != prevAppName)
                {
                    apps = (from app in allAppElements where app.Element(Config.App_AppName).Value == appInfo.AppName select app).ToArray();

                    if (apps.Length != 0)
                    {
                        string appFriendlyName = apps[0].Element(Config.App_FriendlyName).Value;
                        string msg = "An application with the name '" + appInfo.FriendlyName + "' already exists." +
                                     "\r\nThe existing name of the already existing application is '" + appFriendlyName + "'.";

                        VALBERIOMsgBox.Show(msg, "Save Application", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        retVal = false;
                    }
                }

                if (retVal)
                {
                    // Finds the element with the old name; UpdateSuiteXMLVersion removes it and
                    // copies its AppOrder, so the saved app keeps its place in the numbering.
                    apps = (from app in allAppElements where app.Element(Config.App_AppName).Value == prevAppName select app).ToArray();

                    if (apps.Length != 0)
                    {
                        UpdateSuiteXMLVersion(apps, appInfo);
                    }
                }
            }
            else
            {
                retVal = false;
            }

            if (retVal)
            {
                appOrder = appInfo.AppOrder;
                // The new node always goes at the end of the suite element, so its position in the
                // document can differ from its AppOrder value.
                doc.Root.Element(Config.SuiteElementName).Add(GetAppElementNode(appInfo));
            }

            return retVal;
        }

        /// <summary>
        /// Adds a copy of an app to a suite document. A non-null copyToSuiteFile means the target
        /// is another suite file: a name clash there only warns and the copy fails. With a null
        /// copyToSuiteFile the user can choose Yes to replace the existing app, and the copy then
        /// takes over its order.
        /// </summary>
        public static bool CopyAppTo(XDocument doc, AppInfoFull appInfo, ref byte appOrder, string copyToSuiteFile)
        {
            bool retVal = true;

            if (doc != null)
            {
                ResolveCaptureFieldOrder(appInfo);

                var allAppElements = GetAllAppElements(doc);
                XElement[] apps = null;

                // The limit check is "at most 50 before adding", so a suite can reach 51 apps.
                // Example: 50 existing apps are allowed and the new one gets order 51, while 51
                // existing apps are refused.
                if (allAppElements.Count() <= 50)
                {
                    appInfo.AppOrder = (byte)(allAppElements.Count() + 1);

                    apps = (from app in allAppElements where app.Element(Config.App_AppName).Value == appInfo.AppName select app).ToArray();

                    if (apps.Length != 0)
                    {
                        string appFriendlyName = apps[0].Element(Config.App_FriendlyName).Value;

                        string msg;

                        // Starts as Cancel so the other-file branch, which asks nothing, falls
                        // through to failure.
                        DialogResult confirm = DialogResult.Cancel;

                        if (copyToSuiteFile != null)
                        {
                            msg = "An application with the name '" + appInfo.FriendlyName + "' already exists." +
                                    "\r\nThe existing name of the already existing application is '" + appFriendlyName +
                                    "'.\n\nCannot copy the application to '" + copyToSuiteFile + "'.";

                            VALBERIOMsgBox.Show(msg, "Copy Application", MessageBoxIcon.Warning);
                        }
                        else
                        {
                            msg = "An application with the name '" + appInfo.FriendlyName + "' already exists." +
                                    "\r\nThe existing name of the already existing application is '" + appFriendlyName + "'." +
                                    "\r\n\n\"Yes\" overwrites application '" + appFriendlyName + "'." +
                                    "\r\n\"No\" or \"Cancel\" cancels the copy operation.";

                            // Button3 makes Cancel the default, so pressing Enter does not
                            // overwrite.
                            confirm = VALBERIOMsgBox.Show(msg, "Save Application", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button3);
                        }

                        if (confirm == DialogResult.Yes)
                        {
                            UpdateSuiteXMLVersion(apps, appInfo);
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                }
                else
                {
                    VALBERIOMsgBox.Show("Unable to add the application.  " + Const.COMPANY +
                                    " suites cannot contain any more applications.", "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

                    retVal = false;
                }
            }
            else
            {
                retVal = false;
            }

            if (retVal)
            {
                appOrder = appInfo.AppOrder;
                doc.Root.Element(Config.SuiteElementName).Add(GetAppElementNode(appInfo));
            }

            return retVal;
        }

        /// <summary>
        /// Adds a new app without asking the user: a clashing name is changed by SetNewAppName
        /// instead of rejected.
        /// </summary>
        public static bool CreateNewApp(XDocument doc, AppInfoFull appInfo, ref byte appOrder)
        {
            bool retVal = true;

            if (doc != null)
            {
                ResolveCaptureFieldOrder(appInfo);

                var allAppElements = GetAllAppElements(doc);

                if (allAppElements.Count() <= 50)
                {
                    appInfo.AppOrder = (byte)(allAppElements.Count() + 1);

                    SetNewAppName(appInfo, allAppElements);
                }
                else
                {
                    VALBERIOMsgBox.Show("Unable to add the application.  " + Const.COMPANY +
                                    " suites cannot contain any more applications.", "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

                    retVal = false;
                }
            }
            else
            {
                retVal = false;
            }

            if (retVal)
            {
                appOrder = appInfo.AppOrder;
                doc.Root.Element(Config.SuiteElementName).Add(GetAppElementNode(appInfo));
            }

            return retVal;
        }

        /// <summary>
        /// Works like CreateNewApp and also carries the name change into the lookup file names. A
        /// null document returns false without a message.
        /// </summary>
        public static bool IncrementAndAddApp(XDocument doc, AppInfoFull appInfo, ref byte appOrder)
        {
            bool retVal = false;

            if (doc != null)
            {
                ResolveCaptureFieldOrder(appInfo);

                var allAppElements = GetAllAppElements(doc);

                if (allAppElements.Count() <= 50)
                {
                    appInfo.AppOrder = (byte)(allAppElements.Count() + 1);

                    // The name is captured before and after renaming so that lookup file names can
                    // be changed to match.
                    string prevAppName = appInfo.AppName;
                    SetNewAppName(appInfo, allAppElements);
                    string newAppName = appInfo.AppName;

                    foreach(var lf in appInfo.LookupFiles)
                    {
                        // Replace changes every occurrence of the old app name in the real file
                        // name; if the name did not change, the names stay as they are.
                        lf.RealFileName = lf.RealFileName.Replace(prevAppName, newAppName);
                    }

                    appOrder = appInfo.AppOrder;
                    doc.Root.Element(Config.SuiteElementName).Add(GetAppElementNode(appInfo));

                    retVal = true;
                }
                else
                {
                    VALBERIOMsgBox.Show("Unable to add the application.  " + Const.COMPANY +
                                    " suites cannot contain any more applications.", "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Replaces the suite settings in the document and keeps the built-in network sync app in
        /// step with the CanNetworkSync flag. A null suiteInfo removes the old settings, adds
        /// nothing, and leaves the apps untouched.
        /// </summary>
        public static void SetSuiteInfoXML(XDocument doc, SuiteInfo suiteInfo, ref byte appOrder)
        {
            // ToArray copies the matches first, so removing them does not change the sequence
            // being looped over.
            var oldSuite = doc.Descendants(Config.SuiteInfo_Element).ToArray();

            foreach (var ele in oldSuite)
            {
                ele.Remove();
            }

            if (suiteInfo != null)
            {
                XElement node = suiteInfo.GetNode();
                doc.Root.Add(node);

                var allAppElements = GetAllAppElements(doc);

                if (suiteInfo.FlagsAreSet(SuiteFlags.CanNetworkSync))
                {
                    // Counts AppName elements anywhere in the document, so a sync app stored under
                    // either element kind counts.
                    var numBuiltInApps = (from a in doc.Descendants(Config.App_AppName) where a.Value == Config.NetSyncAppName select a).Count();

                    if (numBuiltInApps == 0)
                    {
                        // appOrder is written only when the sync app is actually added; otherwise
                        // the caller's value is left as it was.
                        appOrder = (byte)(allAppElements.Count() + 1);
                        doc.Root.Element(Config.SuiteElementName).Add(GetBuiltInAppElementNode(Config.NetSyncAppName, appOrder));
                    }
                }
                else
                {
                    // When network sync is off, every sync app element is removed and appOrder is
                    // set to 1. The AppOrder values of the remaining apps are not shifted.
                    var elems = (from a in allAppElements where a.Element(Config.App_AppName).Value == Config.NetSyncAppName select a).ToArray();

                    for (int e = 0; e < elems.Length; e++)
                    {
                        appOrder = 1;
                        elems[e].Remove();
                    }
                }
            }
        }

        /// <summary>
        /// Loops until appInfo.AppName matches no element in apps. Each pass sets the friendly name
        /// to the original one plus " #" and a counter that starts at 2, for example "Inventory #2"
        /// and then "Inventory #3". The final AppName is whatever SetFriendlyAndAppName derives.
        /// </summary>
        public static void SetNewAppName(AppMainInfo appInfo, IEnumerable<XElement> apps) // no duplicate app names
        {
            int counter = 2;
            string prevFriendlyName = appInfo.FriendlyName;

            while ((from app in apps where app.Element(Config.App_AppName).Value == appInfo.AppName select app).Count() > 0)
            {
                appInfo.SetFriendlyAndAppName(prevFriendlyName + " #" + counter);

                counter++;
            }
        }

        /// <summary>
        /// Removes every given element; the app takes its AppOrder from the first one, so a
        /// replacement keeps that order slot.
        /// </summary>
        private static void UpdateSuiteXMLVersion(XElement[] apps, AppMainInfo appInfo)
        {
            for (int a = 0; a < apps.Length; a++)
            {
                if (a == 0)
                {
                    appInfo.AppOrder = byte.Parse(apps[a].Element(Config.App_AppOrder).Value);
                }

                apps[a].Remove();
            }
        }

        /// <summary>
        /// Builds a full app element: colors are written as "R,G,B", flags as "1" or "0", and enums
        /// as their byte values. The Params, Fields and LookupFiles children follow the fixed
        /// elements, in that order.
        /// </summary>
        public static XElement GetAppElementNode(AppInfoFull app)
        {
            XElement appNode = new XElement(Config.App_Element,
                new XElement(Config.App_AppName, app.AppName),
                new XElement(Config.App_FriendlyName, app.FriendlyName),
                new XElement(Config.App_AppType, (byte)app.AppType),
                new XElement(Config.App_Driver, app.Driver),
                new XElement(Config.App_RGBMainColor, string.Format("{0},{1},{2}", app.RGBMain.R, app.RGBMain.G, app.RGBMain.B)),
                new XElement(Config.App_RGBSecondColor, string.Format("{0},{1},{2}", app.RGBSecond.R, app.RGBSecond.G, app.RGBSecond.B)),
                new XElement(Config.App_RGBSelectColor, string.Format("{0},{1},{2}", app.RGBSelect.R, app.RGBSelect.G, app.RGBSelect.B)),
                new XElement(Config.App_AppOrder, app.AppOrder),
                new XElement(Config.App_SaveFilePath, app.SavePath),
                new XElement(Config.App_DataFileName, app.DataFileName),
                new XElement(Config.App_FileType, (byte)app.FileType),
                new XElement(Config.App_DataAppend, app.DataAppend ? "1" : "0"),
                new XElement(Config.App_ClearCols, app.ColRemove ? "1" : "0"),
                new XElement(Config.App_LockDataFile, app.LockDataFile ? "1" : "0"),
                new XElement(Config.App_ColumnsModified, app.ColModified ? "1" : "0"),
                new XElement(Config.App_RGBSecondUsed, app.UseRGBSecond ? "1" : "0")
                );

            SetXMLNode(appNode, app.Params);
            SetXMLNode(appNode, app.Fields);
            SetXMLNode(appNode, app.LookupFiles);

            return appNode;
        }

        /// <summary>
        /// Only the network sync name gets its own driver and color; any other name is used as its
        /// own driver and gets the default main color. The node has no params, fields or lookup
        /// files.
        /// </summary>
        public static XElement GetBuiltInAppElementNode(string appName, byte appOrder)
        {
            string driver, color;

            if (appName == Config.NetSyncAppName)
            {
                driver = Config.NetSyncAppDriver;
                color = FormatColorToSuite(Color.DarkSlateGray);
            }
            else
            {
                driver = appName;
                color = FormatColorToSuite(AppMainInfo.DefaultRGBMain);
            }

            // Built-in apps use their own element name and app type Custom_DLL. GetAllAppElements
            // still includes them.
            XElement appNode = new XElement(AppMainInfo.AppBuiltInElementName,
                new XElement(Config.App_AppName, appName),
                new XElement(Config.App_FriendlyName, appName.Replace('_', ' ')),
                new XElement(Config.App_AppType, (byte)AppType.Custom_DLL),
                new XElement(Config.App_Driver, driver),
                new XElement(Config.App_RGBMainColor, color),
                new XElement(Config.App_RGBSecondColor, color),
                new XElement(Config.App_RGBSelectColor, FormatColorToSuite(AppMainInfo.DefaultRGBSelect)),
                new XElement(Config.App_AppOrder, appOrder)
            );

            return appNode;
        }

        /// <summary>
        /// Always adds one Params element. A List&lt;XmlNode&gt; is copied node by node by
        /// reparsing each OuterXml, null leaves the element empty, and any other value must be a
        /// string or the cast throws.
        /// </summary>
        static void SetXMLNode(XElement baseNode, object data) // <Params>
        {
            XElement list = new XElement(Config.App_Params);

            if (data is List<XmlNode>)
            {
                List<XmlNode> nodes = data as List<XmlNode>;

                foreach (XmlNode node in nodes)
                {
                    list.Add(XElement.Parse(node.OuterXml));
                }
            }
            else if (data != null)
            {
                list.Value = (string)data;
            }

            baseNode.Add(list);
        }

        /// <summary>
        /// Each lookup file becomes its own element added straight under the app node, with no
        /// wrapping parent; a null list adds nothing.
        /// </summary>
        static void SetXMLNode(XElement baseNode, List<LookupFileEx> fileList) // <LookupFiles>
        {
            if (fileList == null)
            {
                return;
            }

            foreach (LookupFileEx fo in fileList)
            {
                XElement fileNode = new XElement(Config.Dash_XML_Sub_Parent_Files);
                fileNode.Add(new XElement(Config.Suite_File_Type, (byte)fo.Type),
                                new XElement(Config.Suite_File_RealName, fo.RealFileName),
                                new XElement(Config.Suite_File_OrigName, fo.OrigFileName),
                                new XElement(Config.Suite_File_UpdateName, fo.UpdateFileName),
                                new XElement(Config.Suite_File_UpdatePath, fo.UpdatePath),
                                new XElement(Config.Suite_File_Delimiter, fo.Delimiter),
                                new XElement(Config.Suite_File_OrigDateTime, fo.OrigDate),
                                new XElement(Config.Suite_File_UpdateDateTime, fo.UpdateDate),
                                new XElement(Config.Suite_File_Columns, fo.Columns),
                                new XElement(Config.Dash_XML_FileFlags, (byte)fo.Flags));

                baseNode.Add(fileNode);
            }
        }

        /// <summary>
        /// Always adds one wrapping parent, empty when there are no fields; fieldList must not be
        /// null, because the loop has no guard.
        /// </summary>
        static void SetXMLNode(XElement baseNode, List<AppFieldInfo> fieldList) // <Fields>
        {
            XElement fieldsNode = new XElement(Config.Dash_XML_Sub_Parent);

            foreach (AppFieldInfo fi in fieldList)
            {
                string padString = string.Empty;

                // Char.MinValue means no padding and is written as an empty string; a space is
                // written as the "[SPC]" token, and any other character as itself.
                if (fi.DataPadding != Char.MinValue)
                {
                    if (fi.DataPadding == ' ')
                    {
                        padString = "[SPC]";
                    }
                    else
                    {
                        padString = fi.DataPadding.ToString();
                    }
                }

                XElement field = new XElement(Config.Dash_XML_Sub_ParentField,
                                    new XElement(Config.Dash_XML_FieldFlags, (byte)fi.Flags),
                                    new XElement(Config.Dash_XML_Input_AllowedChars, (byte)fi.AllowedChars),
                                    new XElement(Config.Dash_XML_Input_AllowedInput, (byte)fi.AllowedInput),
                                    new XElement(Config.Dash_XML_CaptureName, fi.CaptureName),
                                    new XElement(Config.Dash_XML_CaptureOrder, fi.CaptureOrder),
                                    new XElement(Config.Dash_XML_CharCase, (byte)fi.CharCase),
                                    new XElement(Config.Dash_XML_CntrlType, (byte)fi.CntrlType),
                                    new XElement(Config.Dash_XML_DefaultValType, (byte)fi.DefaultValType),
                                    new XElement(Config.Dash_XML_DefaultVal, fi.DefaultValue),
                                    new XElement(Config.Dash_XML_DisplayName, fi.DisplayName),
                                    new XElement(Config.Dash_XML_DisplayOrder, fi.DisplayOrder),
                                    new XElement(Config.Dash_XML_LockType, (byte)fi.LockType),
                                    new XElement(Config.Dash_XML_Input_MaxLength, fi.MaxLength),
                                    new XElement(Config.Dash_XML_Input_MinLength, fi.MinLength),
                                    new XElement(Config.Dash_XML_Input_DataPrefix, fi.DataPrefix),
                                    new XElement(Config.Dash_XML_Input_DataSuffix, fi.DataSuffix),
                                    new XElement(Config.Dash_XML_Input_DataPadding, padString),
                                    new XElement(Config.Dash_XML_Input_ColPrefix, fi.ColPrefix),
                                    new XElement(Config.Dash_XML_Input_ColSuffix, fi.ColSuffix)
                                );

                fieldsNode.Add(field);
            }

            baseNode.Add(fieldsNode);
        }

        /// <summary>
        /// Writes the color as decimal "R,G,B" and drops alpha, so Color.FromArgb(255, 128, 0)
        /// becomes "255,128,0".
        /// </summary>
        public static string FormatColorToSuite(Color color)
        {
            return string.Format("{0},{1},{2}", color.R, color.G, color.B);
        }

        /// <summary>
        /// Converts the hex string to a Color with GHelp.HexRgbToColor, then formats it the same
        /// way.
        /// </summary>
        public static string FormatColorToSuite(string hexColor)
        {
            return FormatColorToSuite(GHelp.HexRgbToColor(hexColor));
        }

        /// <summary>
        /// Returns all regular app elements first, then all built-in ones, so document order across
        /// the two kinds is lost. The sequence is lazy and reflects the document each time it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<XElement> GetAllAppElements(XDocument doc)
        {
            return doc.Descendants(Config.App_Element).Concat(doc.Descendants(AppMainInfo.AppBuiltInElementName));
        }
    }
}
