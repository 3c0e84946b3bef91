/*
 * Builds data apps from XML and checks them before they are used or saved. CreateFromXMLNode reads
 * the child nodes of an app node into an AppMainInfo and collects field and lookup-file nodes,
 * which are loaded afterwards through LoadField, LoadFieldExtras and LoadLookupFiles. Results are
 * passed back as message strings: an empty string means success, and any other string describes
 * the first problem found. ValidateApp wraps ValidateAppSave, which runs the app-level validate,
 * each field's ValidateField, the field-count and duplicate checks and validateLFs, then renumbers
 * the fields by display order.
 */
namespace VALBERIO.Dashboard
{
    using VALBERIO.Database2;
    using VALBERIO.Dashboard.Button;
    using VALBERIO.Sync;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Xml;
    public static class AppInfoHelp
    {
        /// <summary>
        /// Loads with no button info, so the app-level name, type, order and colour tags are read.
        /// Returns null when a message results and warnings are not ignored; in either case the app
        /// passed in may already be partly filled.
        /// </summary>
        public static AppMainInfo CreateFromXMLNode(AppMainInfo app, XmlNode appNode, bool ignoreWarnings)
        {
            string msg;
            CreateFromXMLNode(app, appNode, null, out msg);
            if (!ignoreWarnings && !string.IsNullOrEmpty(msg))
                return null;
            return app;
        }

        /// <summary>
        /// Adds a delete prompt to any save-time failure; a valid app gives string.Empty.
        /// </summary>
        public static string ValidateApp(AppMainInfo app)
        {
            string msg;
            if ((msg = ValidateAppSave(app)) != string.Empty) return msg + " You will be unable to save any changes to this app. Would you like to delete?";
            return string.Empty;
        }
        /// <summary>
        /// Stops at the first failure. Only a fully valid app reaches SortFieldsByDisplayOrder, so
        /// a successful call also reorders and renumbers app.Fields.
        /// </summary>
        public static string ValidateAppSave(AppMainInfo app)
        {
            string msg;
            if ((msg = validate(app)) != string.Empty) return msg;
            foreach (AppFieldInfo field in app.Fields)
            {
                // A field's message is prefixed with its display name when the field has one.
                if ((msg = field.ValidateField()) != string.Empty)
                {
                    if (field.DisplayName != string.Empty)
                        return "Field \"" + field.DisplayName + "\": " + msg;
                    return msg;
                }
            }
            // Custom DLL apps skip the field-count rules; the duplicate and lookup checks below
            // still apply to them.
            if (app.AppType != AppType.Custom_DLL)
            {
                if (app.Fields == null || app.Fields.Count < 1)
                    return "App \"" + app.FriendlyName + "\" does not have possess any fields. You must add at least one that can be captured.";
                if (app.Fields.Count > 50)
                    return "App \"" + app.FriendlyName + "\" has too many fields. It is currently able to display a maximum of 50 fields at a time.";
                if (app.Fields.Where(c => c.CntrlType != ControlType.None).Count() == 0)
                    return "App \"" + app.FriendlyName + "\" must have at least one field that can be captured.";
            }
            // Fields with an empty capture name are left out, so any number of them may share it;
            // any non-empty name used twice fails.
            if (app.Fields.Where(c => c.CaptureName != string.Empty).GroupBy(c => c.CaptureName).Where(g => g.Count() > 1).Count() > 0)
                return "App \"" + app.FriendlyName + "\" contains duplicate capture names. Each capture name within a data app must be unique.";
            if ((msg = validateLFs(app)) != string.Empty) return "App \"" + app.FriendlyName + "\": " + msg;
            SortFieldsByDisplayOrder(app);
            return string.Empty;
        }
        /// <summary>
        /// OrderBy is stable, so equal display orders keep their list order before positions become
        /// 1..n. For fields A:5, B:99, C:5 the new order is A, C, B, numbered 1, 2, 3.
        /// </summary>
        public static void SortFieldsByDisplayOrder(AppMainInfo app)
        {
            if (app.Fields == null)
                return;
            app.Fields = app.Fields.OrderBy(x => x.DisplayOrder).ToList();
            for (int i = 0; i < app.Fields.Count; i++)
                app.Fields[i].DisplayOrder = (byte)(i + 1);
            app.Fields.TrimExcess();
        }
        /// <summary>
        /// Reads the app node's children in one pass. With a btnInfo, the app's name, friendly
        /// name, type, order and main and second colours are left as they are and only the other
        /// tags apply. msg ends empty on success or holds the first problem found.
        /// </summary>
        public static void CreateFromXMLNode(AppMainInfo app, XmlNode appNode, AppButtonInfo btnInfo, out string msg)
        {
            List<XmlNode> fields = new List<XmlNode>();
            List<XmlNode> lookups = new List<XmlNode>();
            // Field and lookup nodes are only collected here, so they are loaded after every
            // app-level tag is known, whatever order the nodes come in.
            foreach (XmlNode dataInfo in appNode.ChildNodes)
            {
                switch (dataInfo.Name)
                {
                    case XmlTag.AppName: if (btnInfo == null) app.AppName = dataInfo.InnerText.Trim(); break;
                    case XmlTag.FriendlyName: if (btnInfo == null) app.FriendlyNameOnly = dataInfo.InnerText.Trim(); break;
                    case XmlTag.AppType: if (btnInfo == null) app.AppType = (AppType)AppMainInfo.StrToByteElseZero(dataInfo.InnerText.Trim()); break;
                    case XmlTag.AppOrder: if (btnInfo == null) app.AppOrder = AppMainInfo.StrToByteElseZero(dataInfo.InnerText.Trim()); break;
                    case XmlTag.RGBMain: if (btnInfo == null) app.RGBMain = AppMainInfo.ParseRgbOrDefault(dataInfo.InnerText.Trim(), Color.Empty); break;
                    case XmlTag.RGBSecond: if (btnInfo == null) app.RGBSecond = AppMainInfo.ParseRgbOrDefault(dataInfo.InnerText.Trim(), Color.Empty); break;
                    case XmlTag.RGBSelect: app.RGBSelect = AppMainInfo.ParseRgbOrDefault(dataInfo.InnerText.Trim(), Color.Empty); break;
                    case XmlTag.Params: app.Params = dataInfo.InnerXml; break;
                    case XmlTag.DataFileName: app.DataFileName = dataInfo.InnerText.Trim(); break;
                    case XmlTag.LockDataFile: app.LockDataFile = dataInfo.InnerText.Trim() == XmlTag.True; break;
                    // Fields may come grouped in a container, where only child Field nodes count,
                    // or as direct Field children; both feed the same list.
                    case XmlTag.Fields: foreach (XmlNode field in dataInfo.ChildNodes) if (field.Name == XmlTag.Field) fields.Add(field); break;
                    case XmlTag.Field: fields.Add(dataInfo); break;
                    case XmlTag.LookupFile: lookups.Add(dataInfo); break;
                    case XmlTag.SavePath: app.SavePath = dataInfo.InnerText.Trim(); break;
                    case XmlTag.FileType: app.FileType = (DataFileType)AppMainInfo.StrToByteElseZero(dataInfo.InnerText.Trim()); break;
                    case XmlTag.DataAppend: app.DataAppend = dataInfo.InnerText.Trim() == XmlTag.True; break;
                    case XmlTag.ColRemove: app.ColRemove = dataInfo.InnerText.Trim() == XmlTag.True; break;
                    case XmlTag.ColModified: (app as AppInfoFull).ColModified = dataInfo.InnerText.Trim() == XmlTag.True; break;
                    case XmlTag.UseRGBSecond: (app as AppInfoFull).UseRGBSecond = dataInfo.InnerText.Trim() == XmlTag.True; break;
                }
            }
            if (btnInfo == null)
            {
                if (string.IsNullOrEmpty(app.FriendlyName))
                {
                    msg = "XML file did not contain Friendly Name and is invalid. This data app has not been added, please contact GalriFen Solutions with this issue.";
                    return;
                }
                if (string.IsNullOrEmpty(app.AppName))
                {
                    msg = MissingNodeMessage(app, XmlTag.AppName);
                    return;
                }
                // A missing or zero type defaults to UserMade.
                if (app.AppType == 0) app.AppType = AppType.UserMade;
            }
            // Apps that are not Standard need a driver already set on app; no driver tag is read
            // in the loop above.
            if (app.AppType != AppType.Standard)
            {
                if (string.IsNullOrEmpty(app.Driver))
                {
                    msg = MissingNodeMessage(app, XmlTag.Driver);
                    return;
                }
                // Except for a Custom_DLL app whose name is not reserved, non-standard apps end
                // here with only app-level validation, and their field and lookup nodes are not
                // loaded.
                if (app.AppType != AppType.Custom_DLL || SuiteXML.IsReservedName(app.AppName))
                {
                    msg = validate(app);
                    return;
                }
            }
            // Each field is bound to app so that its changes notify it; the first field that fails
            // to load stops the loop, and the fields added before it stay in the list.
            foreach(var field in fields)
            {
                AppFieldInfo info = new AppFieldInfo(app);
                if (!string.IsNullOrEmpty(msg = LoadField(app, info, field)))
                    return;
                app.Fields.Add(info);
            }
            LoadLookupFiles(app, lookups);
            // Full validation runs only after fields and lookup files are loaded, because it
            // checks them too.
            msg = ValidateApp(app);
        }
        /// <summary>
        /// App-level checks that return the first failure. They also change state: an AppOrder of 0
        /// becomes 255.
        /// </summary>
        static string validate(AppMainInfo app)
        {
            if (app.FriendlyName == string.Empty) 
                return "XML file did not contain Friendly Name and is invalid. This data app has not been added, please contact GalriFen Solutions with this issue.";
            // Any result other than '\0' from GetIllegalFileChar counts as an illegal file name.
            if (app.AppName == string.Empty || DbSafe.GetIllegalFileChar(app.AppName) != '\0') 
                return "App \"" + app.FriendlyName + "\" does not define a file name to use to save this data app. This data app has not been added.";
            if (app.AppOrder == 0) { app.AppOrder = 255; }
            if (!Enum.IsDefined(typeof(AppType), app.AppType)) 
                return "App \"" + app.FriendlyName + "\" contains an unknown app type. This data app has not been added.";
            if (app.AppType != AppType.Standard && app.Driver == string.Empty) 
                return "App \"" + app.FriendlyName + "\" does not have a driver specified. This data app has not been added.";
            return string.Empty;
        }
        static string MissingNodeMessage(AppMainInfo app, string missingNode)
        {
            return "App \"" + app.FriendlyName + "\" cannot be created because it is missing the <" + missingNode + "> node.";
        }
        /// <summary>
        /// Keeps only the children whose names are known tags, keyed by name; Dictionary.Add throws
        /// if a known tag appears twice. Required tags are checked in a fixed order and the first
        /// missing one returns its message, leaving the properties set before it already on field.
        /// </summary>
        static string LoadField(AppMainInfo app, AppFieldInfo field, XmlNode fieldNode)
        {
            string[] tagNames = SuiteXML.GetTagNames();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (XmlNode node in fieldNode.ChildNodes)
                if (tagNames.Contains(node.Name))
                    dict.Add(node.Name, node.InnerText);
            string val;
            if (!dict.TryGetValue(XmlTag.CaptureName, out val)) return MissingFieldNodeMessage(app, XmlTag.CaptureName);
            field.CaptureName = val;
            if (!dict.TryGetValue(XmlTag.CaptureOrder, out val)) return MissingFieldNodeMessage(app, XmlTag.CaptureOrder);
            field.CaptureOrder = AppMainInfo.StrToByteElseZero(val);
            if (!dict.TryGetValue(XmlTag.DefaultValType, out val)) return MissingFieldNodeMessage(app, XmlTag.DefaultValType);
            field.DefaultValType = (DefaultValType)AppMainInfo.StrToByteElseZero(val);
            if (!dict.TryGetValue(XmlTag.CntrlType, out val)) return MissingFieldNodeMessage(app, XmlTag.CntrlType);
            field.CntrlType = (ControlType)AppMainInfo.StrToByteElseZero(val);
            if (!dict.TryGetValue(XmlTag.DisplayName, out val)) return MissingFieldNodeMessage(app, XmlTag.DisplayName);
            field.DisplayName = val;
            if (!dict.TryGetValue(XmlTag.DisplayOrder, out val)) return MissingFieldNodeMessage(app, XmlTag.DisplayOrder);
            byte displayOrder = AppMainInfo.StrToByteElseZero(val);
            // A display order of 0 becomes 99, so the field sorts after fields with orders 1 to 98
            // when SortFieldsByDisplayOrder runs.
            if (displayOrder == 0) displayOrder = 99;
            field.DisplayOrder = displayOrder;
            if (!dict.TryGetValue(XmlTag.DefaultValue, out val)) return MissingFieldNodeMessage(app, XmlTag.DefaultValue);
            field.DefaultValue = val;
            if (!dict.TryGetValue(XmlTag.MaxLength, out val)) return MissingFieldNodeMessage(app, XmlTag.MaxLength);
            field.MaxLength = AppMainInfo.StrToByteElseZero(val);
            if (!dict.TryGetValue(XmlTag.MinLength, out val)) return MissingFieldNodeMessage(app, XmlTag.MinLength);
            field.MinLength = AppMainInfo.StrToByteElseZero(val);
            if (!dict.TryGetValue(XmlTag.AllowedInput, out val)) return MissingFieldNodeMessage(app, XmlTag.AllowedInput);
            field.AllowedInput = (AllowedInputType)AppMainInfo.StrToByteElseZero(val);
            if (!dict.TryGetValue(XmlTag.AllowedChars, out val)) return MissingFieldNodeMessage(app, XmlTag.AllowedChars);
            field.AllowedChars = (AllowedCharType)AppMainInfo.StrToByteElseZero(val);
            if (!dict.TryGetValue(XmlTag.CharCase, out val)) return MissingFieldNodeMessage(app, XmlTag.CharCase);
            field.CharCase = (CharCaseType)AppMainInfo.StrToByteElseZero(val);
            if (!dict.TryGetValue(XmlTag.LockType, out val)) return MissingFieldNodeMessage(app, XmlTag.LockType);
            field.LockType = (LockType)AppMainInfo.StrToByteElseZero(val);
            // Flags is optional. When present and parsable it replaces the whole bit set, the
            // Active|IsRequied defaults included; when missing or unparsable, those defaults stay.
            byte b;
            if (dict.TryGetValue(XmlTag.Flags, out val) && TryByteParse(out b, val))
                field.Flags = (FieldFlags)b;
            // Prefix, suffix and padding tags are read only for AppInfoFull apps.
            if (app is AppInfoFull) LoadFieldExtras(field, dict);
            return string.Empty;
        }
        static string MissingFieldNodeMessage(AppMainInfo app, string missingNode)
        {
            return "App \"" + app.FriendlyName + "\" cannot create a field because it is missing the <" + missingNode + "> node.";
        }
        /// <summary>
        /// Replaces the existing lookup files only when the XML supplied at least one lookup node;
        /// otherwise the app's current list is left untouched.
        /// </summary>
        static void LoadLookupFiles(AppMainInfo app, List<XmlNode> lookups)
        {
            if (lookups == null || lookups.Count == 0) 
                return;
            app.LookupFiles.Clear();
            foreach (var info in lookups)
            {
                LookupFileFull1 fileInfo = new LookupFileFull1(app);
                fileInfo.Init(info);
                app.LookupFiles.Add(fileInfo);
                break; ///assuming at this time that each app may only have one lookup file
            }
        }
        /// <summary>
        /// Wraps byte.Parse: null, empty, non-numeric or out-of-range text such as "300" gives
        /// false with val set to 0.
        /// </summary>
        public static bool TryByteParse(out byte val, string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                try
                {
                    val = byte.Parse(str);
                    return true;
                }
                catch { }
            }
            val = 0;
            return false;
        }
        /// <summary>
        /// Checks in order: no lookup file passes, more than one fails, then each file needs
        /// non-blank original and real names and, for CSV and Excel, a non-empty delimiter; last,
        /// at most one LookupMatch field is allowed.
        /// </summary>
        static string validateLFs(AppMainInfo app)
        {
            if (app.LookupFiles.Count == 0)
                return string.Empty;
            if (app.LookupFiles.Count > 1)
                return "Only one default lookup file may be set to each app, the other lookup files will be updated but not used unless they are accessed by another Data Capture Suite function.";
            foreach (LookupFileEx info in app.LookupFiles)
            {
                if (StringComparer.Ordinal.Equals(info.OrigFileName, null) || info.OrigFileName.Trim() == string.Empty ||
                    StringComparer.Ordinal.Equals(info.RealFileName, null) || info.RealFileName.Trim() == string.Empty)
                    return "Lookup file name cannot be empty.";
                // For Excel, the Delimiter property holds the radix cell number rather than a
                // separator.
                if (info.Delimiter == string.Empty)
                {
                    if (info.Type == LookupType.CSV)
                        return "Lookup file \"" + info.OrigFileName + "\" must have a specified delimiter to be able to be processed.";
                    else if (info.Type == LookupType.Excel)
                        return "Lookup file \"" + info.OrigFileName + "\" must have a specified radix to be able to be processed.  This value should be the cell in the range that contains the lookup data represented as a number";
                }
            }
            if (app.Fields.Where(c => c.DefaultValType == DefaultValType.LookupMatch).Count() > 1)
                return "Only one lookup match field may be set to each app, others will be created as new lookup field types.";
            return string.Empty;
        }
        /// <summary>
        /// Missing prefix and suffix tags become empty strings. DataPadding takes a one-character
        /// value as it is, turns any longer value into a space, and stores '\0' when the tag is
        /// missing or empty.
        /// </summary>
        static void LoadFieldExtras(AppFieldInfo field, Dictionary<string, string> dict)
        {
            string val;
            if (!dict.TryGetValue(XmlTag.DataPrefix, out val)) val = string.Empty;
            field.DataPrefix = val;
            if (!dict.TryGetValue(XmlTag.DataSuffix, out val)) val = string.Empty;
            field.DataSuffix = val;
            if (!dict.TryGetValue(XmlTag.ColPrefix, out val)) val = string.Empty;
            field.ColPrefix = val;
            if (!dict.TryGetValue(XmlTag.ColSuffix, out val)) val = string.Empty;
            field.ColSuffix = val;
            if (dict.TryGetValue(XmlTag.DataPadding, out val) && val.Length > 0)
            {
                if (val.Length > 1) field.DataPadding = ' ';
                else field.DataPadding = val[0];
            }
            else field.DataPadding = '\0';
        }

    }
}
