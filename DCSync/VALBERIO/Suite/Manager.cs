/*
 * Keeps one suite cache file inside a storage folder as the working copy, and treats the user's
 * suite file as either an .act zip of that whole folder or an older .dcf file that is copied over
 * the cache. LoadDCSuite reads the cache into storage, keeps storage.SuiteInfo as the saved
 * snapshot with an editable deep copy beside it, and resets the views. Apps get the same
 * treatment: the chosen app is the snapshot and appInfo is its editable copy. Snapshot and copy
 * are compared so that pending edits prompt a save before other actions run. Saving and app
 * operations edit a suite object in memory, write it to the cache file, zip the folder to the
 * session's path, and then call LoadDCSuite again.
 */
namespace VALBERIO.Suite
{
    using VALBERIO.Dashboard;
    using VALBERIO.DashUI;
    using VALBERIO.kit;
    using VALBERIO.Suite.Properties;
    using VALBERIO.Sync;
    using VALBERIO.Sync.QuickBooks;
    using Ionic.Zip;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    internal static class Manager
    {
        /// <summary>
        /// Raised with null sender and null args each time AssignAppInfo installs a new app copy;
        /// subscribers join and leave through AddAppWriteRequested and RemoveAppWriteRequested.
        /// </summary>
        private static EventHandler AppWriteRequested;
        /// <summary>
        /// The default file name for the save dialog, used for a new suite and for the SyncOp
        /// session. The filter variant only labels the file type in both dialogs.
        /// </summary>
        internal static readonly string APP_SUITE_FILE_NAME = (VALBERIO.Sync.Const.ACRONYM + Resources.STORAGE_FILE_PATH);
        internal static readonly string APP_SUITE_FILE_NAME_FILTER = (VALBERIO.Sync.Const.ACRONYM + Resources.STORAGE_FILE_NAME);
        /// <summary>
        /// The suite last loaded from the cache file. It is replaced on every LoadDCSuite, so
        /// references taken from it before a reload point at the old object.
        /// </summary>
        public static DCSuiteXML storage;
        /// <summary>
        /// The editable copy of the suite details, made by DeepCopy in LoadDCSuite. Edits stay here
        /// until a save copies them back.
        /// </summary>
        public static SuiteInfo suiteInfo;
        /// <summary>
        /// The same object as storage.SuiteInfo, not a copy, so DeepCopyTo into it changes what
        /// storage will save. Comparing against suiteInfo tells whether there are unsaved suite
        /// edits.
        /// </summary>
        private static SuiteInfo suiteInfoAutoSave;
        /// <summary>
        /// A deep copy of appInfoAutoSave, and the object the setup views edit; null between a
        /// suite load and the next SetActiveApp.
        /// </summary>
        public static AppInfo appInfo;
        /// <summary>
        /// The app passed to SetActiveApp. AppName() reads its name, so a rename made in appInfo
        /// can be told apart from the stored name.
        /// </summary>
        private static AppInfo appInfoAutoSave;
        /// <summary>
        /// Holds the session type, the current and previous type, and the suite path; every session
        /// query in this class is forwarded to it.
        /// </summary>
        private static Session session = new Session();
        /// <summary>
        /// For example, a suite path of C:\Suites\Shop.act gives "Shop". GetSuiteFilePath adds
        /// ".act" back on for its default name.
        /// </summary>
        public static string AppFileName()
        {
            return Path.GetFileNameWithoutExtension(SuitePath());
        }

        /// <summary>
        /// Returns the stored name, not the edited one, and throws NullReferenceException when no
        /// app has been set.
        /// </summary>
        public static string AppName()
        {
            return appInfoAutoSave.AppName;
        }

        public static void AddAppWriteRequested(EventHandler e)
        {
            AppWriteRequested += e;
        }

        public static void RemoveAppWriteRequested(EventHandler e)
        {
            AppWriteRequested -= e;
        }


        /// <summary>
        /// Returns true when the caller may go on. App edits are checked first, and a Cancel there
        /// stops the call before suite edits are compared. The ProEdgeOp session skips both checks.
        /// </summary>
        public static bool CheckSessionCriticalEx()
        {
            if (CurrentSessionType() == SessionType.ProEdgeOp)
            {
                return true;
            }
            else if (!CheckAppsCritical())
            {
                return false;
            }
            // When suiteInfo is null, this is a reference comparison: it counts as a change only
            // if the snapshot is not null.
            bool dataChanged = false;
            if (suiteInfo != null)
                dataChanged = !suiteInfo.Same(suiteInfoAutoSave);
            else
                dataChanged = suiteInfo != suiteInfoAutoSave;
            if (!dataChanged)
            {
                return true;
            }
            return promtSaveSuite(true);
        }

        /// <summary>
        /// Returns true when there are no app edits, when the user saves them, or when the user
        /// chooses No to discard them.
        /// </summary>
        public static bool CheckAppsCritical()
        {
            if (CurrentSessionType() == SessionType.ProEdgeOp)
            {
                return true;
            }
            bool dataChanged = false;
            // With appInfo null, a non-null appInfoAutoSave still counts as changed and brings up
            // the prompt.
            if (appInfo != null)
                dataChanged = !appInfo.Same(appInfoAutoSave);
            else
                dataChanged = appInfo != appInfoAutoSave;
            if (!dataChanged)
            {
                return true;
            }
            return promtSaveSuite(false);
        }

        /// <summary>
        /// Suite selects only the wording of the prompt. Both kinds of change are saved the same
        /// way, according to the session type.
        /// </summary>
        private static bool promtSaveSuite(bool Suite)
        {
            string sMessageSuite = Suite ? "Suite Details" : "App Details";
            // Button3 is Cancel, so pressing Enter keeps the user where they are.
            DialogResult result = VALBERIOMsgBox.Show("There have been changes made to the " + sMessageSuite + " Save Changes?", "Sync Suite", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button3);
            if (result == DialogResult.Yes)
            {
                if (CurrentSessionType() == SessionType.UserFile)
                {
                    return SaveIntoUserFile();
                }
                else
                {
                    // A Save As leaves the session on a new file, so the pending action is stopped
                    // even when the save succeeds.
                    SaveAppStorageFileAs();
                    return false;
                }
            }
            else if (result == DialogResult.Cancel)
            {
                return false;
            }
            else
            {
                // No discards the edits. The caller goes on and later replaces the copies without
                // saving them.
                return true;
            }
        }

        /// <summary>
        /// Tests only that suite details are loaded. Save paths use it as their guard against
        /// running before any suite load.
        /// </summary>
        public static bool CheckServerAppsExists()
        {
            if (suiteInfo == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false with no message when there is no app or when its Fields7 is empty. Only an
        /// exception from Validate produces a message.
        /// </summary>
        public static bool ValidateApps()
        {
            if ((appInfo == null) || (appInfo.Fields7.Count == 0))
            {
                return false;
            }
            // The capture field order is resolved before Validate, so validation sees the order
            // that will be saved.
            appInfo.ResolveCaptureFieldOrder(false);
            try
            {
                appInfo.Validate();
                return true;
            }
            catch (Exception exception)
            {
                VALBERIOMsgBox.Show(exception.Message + " Please save this application before making any changes.", "Sync Suite", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
        }

        /// <summary>
        /// A null app only produces a message. The current app and its copy are left as they were.
        /// </summary>
        public static void SetActiveApp(AppInfo ai)
        {
            if (ai == null)
            {
                VALBERIOMsgBox.Show("Load a valid application from the left panel to setup.", "Sync Suite", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            else
            {
                appInfoAutoSave = ai;
                AssignAppInfo();
            }
        }

        /// <summary>
        /// Each call replaces appInfo with a new deep copy, so edits made in the views are
        /// discarded unless they were saved.
        /// </summary>
        public static void AssignAppInfo()
        {
            if (appInfoAutoSave != null)
            {
                appInfo = appInfoAutoSave.DeepCopy();
            }
            if (appInfo != null)
            {
                CntrlAppSetupView.LoadAppData();
                CntrlScreenView.LoadAppData(DC.GetMainForm());
                CntrlLookupView.LoadAppData(DC.GetMainForm());
                CntrlCompanyView.LoadAppData(DC.GetMainForm());
                CntrlLogView.UpdateLogOption();
                CntrlDCDatabaseView.UpdateDCDatabaseSetup();
                appInfo.Modified += new EventHandler(Manager.AppInfoModifyInvoked);
                DC.ShowModifiedStatus(false, "Program Setup");
                // The null-conditional call skips the event when nobody has subscribed.
                AppWriteRequested?.Invoke(null, null);
            }
        }

        public static void AppInfoModifyInvoked(object sender, EventArgs e)
        {
            DC.ShowModifiedStatus(true, "Program Setup");
        }

        /// <summary>
        /// True when any loaded app satisfies isDCUplink. If storage is null, the
        /// NullReferenceException is caught and reported here, and the result is false.
        /// </summary>
        public static bool UplinkApps()
        {
            try
            {
                return (storage.Apps.Find((ai) => ai.isDCUplink()) != null);
            }
            catch (Exception exception)
            {
                VALBERIOMsgBox.Show(exception.Message, "DC Suite Manager", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
        }

        /// <summary>
        /// mode is passed on unchanged to CntrlLeftFrame.UpdateApps. Callers pass 0, 1 or the
        /// AppOrder of an app they have just written.
        /// </summary>
        internal static bool LoadDCSuite(byte mode)
        {
            try
            {
                storage = DCSuiteXML.LoadFromFile(VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH);
                // storage.SuiteInfo stays the snapshot, and only the deep copy is edited, which is
                // what CheckSessionCriticalEx compares.
                suiteInfoAutoSave = storage.SuiteInfo;
                suiteInfo = suiteInfoAutoSave.DeepCopy();
            }
            catch (Exception exception)
            {
                // Load errors are usually wrapped, so the inner message is shown when there is
                // one. CreateApp is called before the message, and storage keeps whatever value it
                // had.
                if (exception.InnerException != null)
                {
                    exception = exception.InnerException;
                }
                AppSelector.CreateApp();
                VALBERIOMsgBox.Show(exception.Message, "DCSuite Manager", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
            // "Data File" is set to the suite path only in a UserFile session and is cleared in
            // every other session.
            DC.DCRegistry.WriteString("Data File", (session.SessionType() == SessionType.UserFile) ? session.SuitePath() : string.Empty);
            // The manager view is switched only when the session has just become UserFile, not on
            // each reload of a user file.
            if ((session.SessionType() == SessionType.UserFile) && (session.SessionTypePrevious() != SessionType.UserFile))
            {
                CntrlSelector.ShowDCSuiteManager(SessionType.UserFile);
            }
            // After a reload no app is selected, and the app views are cleared, so callers that
            // need an app open must select it again.
            appInfo = null;
            appInfoAutoSave = null;
            CntrlAppSetupView.ClearAppData();
            CntrlSyncParmsView.LoadSuiteData();
            CntrlScreenView.ClearAppData(DC.GetMainForm());
            CntrlLookupView.ClearAppData(DC.GetMainForm());
            CntrlCompanyView.ClearAppData(DC.GetMainForm());
            CntrlDCDatabaseView.ResetDCDatabaseSetup();
            CntrlLogView.ResetLogOption();
            VALBERIO.Sync.CntrlLeftFrame.UpdateApps(storage.Apps, mode);
            return true;
        }

        internal static void SetSessionType(SessionType sessionType)
        {
            session.SetSessionType(sessionType);
        }

        internal static void SetSessionType(string path)
        {
            session.SetSessionType(path);
        }

        internal static string SuitePath()
        {
            return session.SuitePath();
        }

        internal static SessionType CurrentSessionType()
        {
            return session.SessionType();
        }

        internal static string SuiteFileExtension()
        {
            return session.SuiteFileExtension();
        }

        /// <summary>
        /// The session is switched to SyncOp before SuitePath() is read, so the path is that
        /// session's suite file. The copy replaces the cache file.
        /// </summary>
        public static bool ResetCurrentSession()
        {
            // The copy goes to the cache file path itself, so the current cache contents are
            // overwritten without a prompt.
            string appDataFile = VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH;
            SetSessionType(SessionType.SyncOp);
            ToolKit.CreateDirAsNeeded(VALBERIO.Sync.Const.APP_STORAGE_DIR);
            File.Copy(SuitePath(), appDataFile, true);
            // File.Copy carries the source's attributes. Setting Normal keeps a read-only source
            // from leaving a read-only cache that later saves could not overwrite.
            File.SetAttributes(appDataFile, (FileAttributes.Normal));
            return LoadDCSuite(1);
        }

        /// <summary>
        /// Passing null makes OpenDCSuite show the open dialog.
        /// </summary>
        public static bool OpenNewSuiteFile()
        {
            return OpenDCSuite(null);
        }

        /// <summary>
        /// A null path opens the file dialog, and an empty path means the dialog was cancelled. A
        /// .dcf file becomes the cache file, and an .act archive is unpacked, in the storage folder
        /// emptied once the file has been read, so a file that cannot be read keeps the open
        /// suite's files. Extensions are compared in lower case.
        /// </summary>
        public static bool OpenDCSuite(string path)
        {
            if (path == null)
            {
                path = SelectSuiteFilePath(false);
            }
            if (path != string.Empty)
            {
                try
                {
                    string storageDir = VALBERIO.Sync.Const.APP_STORAGE_DIR;
                    ToolKit.CreateDirAsNeeded(storageDir);
                    string ext = Path.GetExtension(path).ToLowerInvariant();
                    if (ext == ".dcf")
                    {
                        byte[] suite = File.ReadAllBytes(path);
                        ToolKit.EmptyDir(storageDir);
                        File.WriteAllBytes(VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH, suite);
                    }
                    else if (ext == ".act")
                    {
                        ToolKit.ExtractZip(path, storageDir);
                    }
                    else
                    {
                        // Any other extension is thrown into the catch below, so the message names
                        // the file and the storage folder is left as it was.
                        throw new Exception("File extension [" + ext + "] for selected file is unknown or invalid.");
                    }
                }
                catch (Exception exception)
                {
                    if (path != null)
                    {
                        VALBERIOMsgBox.Show("The selected file [" + path + "] could not be opened.\n\nCheck whether the this file is open in another program or if there are any errors with this file. " + exception.Message, "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    }
                    return false;
                }
                // The session changes before the load, so LoadDCSuite writes "Data File" and
                // switches views for the new path. A failed load leaves the session on this path.
                SetSessionType(path);
                if (LoadDCSuite(1))
                {
                    // The folder is remembered only after a good load and becomes the initial
                    // directory of both file dialogs.
                    DC.DCRegistry.WriteString("Suite Folder", Path.GetDirectoryName(path));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With no destination, only the cache file is written and nothing is zipped.
        /// </summary>
        internal static bool StoreSuiteFilePublicly(DCSuiteXML suite)
        {
            return StoreSuiteFilePublicly(suite, null);
        }

        /// <summary>
        /// With a null suite, nothing is written to the cache, so the cache file as it is on disk
        /// is packed into the archive.
        /// </summary>
        internal static bool CopyCacheFileToSuiteFile(string destinationSuiteFile)
        {
            return StoreSuiteFilePublicly(null, destinationSuiteFile);
        }

        /// <summary>
        /// Writes suite, when given, to the cache file, then zips the storage folder to
        /// destinationSuiteFile, when given. With both null it returns true and does nothing.
        /// </summary>
        internal static bool StoreSuiteFilePublicly(DCSuiteXML suite, string destinationSuiteFile)
        {
            try
            {
                // The extension is checked before anything is written, so a wrong destination
                // leaves the cache untouched.
                if ((destinationSuiteFile != null) && (Path.GetExtension(destinationSuiteFile).ToLowerInvariant() != ".act"))
                {
                    throw new Exception("Invalid storage file extension. Must be an 'ACT' File.");
                }
                string appDataFile = VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH;
                if (suite != null)
                {
                    suite.SaveToFile(appDataFile);
                }
                if (destinationSuiteFile != null)
                {
                    // Directory.GetFiles lists only the top level of the storage folder, so
                    // subfolders are not packed. The cache file and the lookup files beside it
                    // are.
                    ToolKit.CompressFiles(Directory.GetFiles(VALBERIO.Sync.Const.APP_STORAGE_DIR), destinationSuiteFile);
                    DC.DCRegistry.WriteString("Suite Folder", Path.GetDirectoryName(destinationSuiteFile));
                }
                return true;
            }
            catch (Exception exception)
            {
                if (destinationSuiteFile != null)
                {
                    VALBERIOMsgBox.Show("The selected file [" + destinationSuiteFile + "] could not be saved.\n\nCheck whether the this file is open in another program or if there are any errors with this file. " + exception.Message, "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the full path of the chosen file, or an empty string when the dialog is
        /// cancelled. uploadTarget changes only the title.
        /// </summary>
        private static string SelectSuiteFilePath(bool uploadTarget)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            try
            {
                openFileDialog.CheckPathExists = true;
                openFileDialog.Filter = APP_SUITE_FILE_NAME_FILTER + " files (*.act;*.dcf)|*.act;*.dcf";
                openFileDialog.FilterIndex = 0;
                openFileDialog.Multiselect = false;
                if (uploadTarget)
                {
                    openFileDialog.Title = "Select Suite File to Upload Into";
                }
                else
                {
                    openFileDialog.Title = "Open Suite File";
                }
                openFileDialog.CheckFileExists = true;
                openFileDialog.InitialDirectory = DC.DCRegistry.ReadString("Suite Folder");
                string path;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    path = openFileDialog.FileName;
                    try
                    {
                        // If normalising fails, the path is returned as the dialog gave it.
                        path = Path.GetFullPath(path);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    path = string.Empty;
                }
                return path;
            }
            finally
            {
                openFileDialog.Dispose();
            }
        }

        /// <summary>
        /// Returns an empty string on Cancel and for any name that does not end in .act.
        /// AddExtension only adds .act when the typed name has no extension.
        /// </summary>
        private static string GetSuiteFilePath(bool newStorageFile)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            try
            {
                saveFileDialog.AddExtension = true;
                saveFileDialog.CheckPathExists = true;
                saveFileDialog.DefaultExt = ".act";
                saveFileDialog.Filter = APP_SUITE_FILE_NAME_FILTER + " files (*.act)|*.act";
                saveFileDialog.FilterIndex = 0;
                saveFileDialog.OverwritePrompt = true;
                if (newStorageFile)
                {
                    saveFileDialog.Title = "Save New Suite File As";
                    saveFileDialog.FileName = APP_SUITE_FILE_NAME;
                }
                else
                {
                    saveFileDialog.Title = "Save Selected Program Setup File As";
                    // For example, a UserFile session on Shop.dcf offers "Shop.act", while SyncOp
                    // and a new suite offer the fixed suite file name.
                    if (CurrentSessionType() == SessionType.SyncOp)
                    {
                        saveFileDialog.FileName = APP_SUITE_FILE_NAME;
                    }
                    else
                    {
                        saveFileDialog.FileName = (AppFileName() + ".act");
                    }
                }
                saveFileDialog.ValidateNames = true;
                saveFileDialog.InitialDirectory = DC.DCRegistry.ReadString("Suite Folder");
                string path = string.Empty;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    path = saveFileDialog.FileName;
                    // Lower-casing accepts ".ACT" and similar forms, and any other extension gets
                    // a message and an empty result.
                    if (Path.GetExtension(path).ToLowerInvariant() != ".act")
                    {
                        VALBERIOMsgBox.Show("Invalid storage file extension. File must be an 'ACT' File.", "Sync Suite", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        path = string.Empty;
                    }
                }
                return path;
            }
            finally
            {
                saveFileDialog.Dispose();
            }
        }

        /// <summary>
        /// The storage folder is emptied first, so the new archive holds only the empty suite.
        /// </summary>
        public static void CreateNewSuiteFile()
        {
            // Unsaved edits are offered for saving first, and Cancel stops before any dialog
            // opens.
            if (!CheckSessionCriticalEx())
            {
                return;
            }
            string path = GetSuiteFilePath(true);
            if (path != string.Empty)
            {
                try
                {
                    ToolKit.EmptyDir(VALBERIO.Sync.Const.APP_STORAGE_DIR);
                    // The empty suite goes into the cache file, and the emptied folder is zipped
                    // to the chosen path before the session moves to it.
                    if (StoreSuiteFilePublicly(new DCSuiteXML(), path))
                    {
                        SetSessionType(path);
                        LoadDCSuite(0);
                    }
                }
                catch (Exception exception)
                {
                    VALBERIOMsgBox.Show(exception.Message, "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// With true, adds one uplink app unless one already exists. With false, removes every
        /// uplink app. Only the cache file is written, and then the suite is reloaded.
        /// </summary>
        public static void AddUpdateDCUplinkApp(bool addUpdate)
        {
            List<AppInfo> apps = storage.Apps;
            foreach (AppInfo ai in apps)
            {
                // The return happens before the save and the reload, so asking to add when an
                // uplink app exists changes nothing at all.
                if (ai.isDCUplink() && addUpdate)
                {
                    return;
                }
            }
            if (addUpdate)
            {
                // The new app goes last, for example AppOrder 4 when three apps exist.
                AppInfo info = new AppInfo
                {
                    FriendlyName = UplinkAppDetails.FRIENDLY_NAME.Replace('_', ' '),
                    Driver = UplinkAppDetails.DRIVER_NAME,
                    RGBMain = Color.DarkSlateGray,
                    RGBSecond = Color.DarkSlateGray,
                    RGBSelect = AppInfo.DefaultRGBSelect,
                    AppOrder = (byte)(apps.Count + 1)
                };
                apps.Add(info);
            }
            else
            {
                // Walking backwards keeps RemoveAt from skipping the entry that moves into the
                // freed index. The remaining apps keep their AppOrder values.
                for (int i = apps.Count - 1; i >= 0; i--)
                {
                    if (apps[i].isDCUplink())
                    {
                        apps.RemoveAt(i);
                    }
                }
            }
            storage.SaveToFile(VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH);
            LoadDCSuite(1);
        }

        /// <summary>
        /// Saves into the session's own file. A .dcf file is sent to Save As, because the writer
        /// here produces only .act archives.
        /// </summary>
        public static bool SaveIntoUserFile()
        {
            bool autoSaved = false;
            if (SuiteFileExtension().ToLowerInvariant() == ".dcf")
            {
                VALBERIOMsgBox.Show("The current suite file uses an older format and must be saved as an 'ACT' file.", "Sync Suite", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                return SaveAppStorageFileAs();
            }
            // Without a loaded storage or suite details, nothing is saved, and false is returned
            // without a message.
            if ((storage != null) && CheckServerAppsExists())
            {
                byte writeAppIndicator = 0;
                if (DC.RetailMode() == "Program Setup")
                {
                    bool writeResult = ValidateApps();
                    if (writeResult)
                    {
                        // suiteInfoAutoSave is storage.SuiteInfo, so this puts the edited suite
                        // details into storage before it is written.
                        suiteInfo.DeepCopyTo(suiteInfoAutoSave);
                        // The edited app replaces the entry stored under its saved name
                        // (AppName()), so a rename still replaces the right entry.
                        // writeAppIndicator receives that app's order.
                        if (StoreSuiteFilePublicly(storage, AppName(), appInfo, ref writeAppIndicator))
                        {
                            // This writes storage to the cache file and zips the storage folder to
                            // the current suite path.
                            if (StoreSuiteFilePublicly(storage, SuitePath()))
                            {
                                LoadDCSuite(writeAppIndicator);
                                autoSaved = true;
                            }
                        }
                    }
                }
                else
                {
                    // Outside "Program Setup", only the suite details are saved, and the apps in
                    // storage are written as they are.
                    suiteInfo.DeepCopyTo(suiteInfoAutoSave);
                    if (StoreSuiteFilePublicly(storage, SuitePath()))
                    {
                        if (writeAppIndicator != 0)
                        {
                            LoadDCSuite(writeAppIndicator);
                        }
                        autoSaved = true;
                    }
                }
            }
            if (autoSaved)
            {
                VALBERIOMsgBox.Show("The current session has been saved to the program suite data file. You may launch the application using the program tab above.", "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }       
            return autoSaved;
        }

        /// <summary>
        /// Reads the cache file fresh instead of using storage and writes it, with the edited suite
        /// details, to a new .act path.
        /// After success the session moves to that path. writeAppIndicator stays 1 unless an app
        /// was written.
        /// </summary>
        public static bool SaveAppStorageFileAs()
        {
            bool autoSaved = false;
            string path = null;

            try
            {
                if (CheckServerAppsExists())
                {
                    // Outside "Program Setup" no validation is done. The save dialog opens only
                    // after validation passes, and an empty path ends the call with false.
                    if (((DC.RetailMode() != "Program Setup") || ValidateApps()) && ((path = GetSuiteFilePath(false)) != string.Empty))
                    {
                        // required is true, so a missing cache file shows a message, and nothing
                        // is saved.
                        DCSuiteXML suiteFile = ReadDCSuiteFile(VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH, true, false);
                        if (suiteFile != null)
                        {
                            byte writeAppIndicator = 1;
                            // The edits go into the fresh copy only. suiteInfoAutoSave is
                            // refreshed when LoadDCSuite reads the new cache.
                            suiteInfo.DeepCopyTo(suiteFile.SuiteInfo);
                            if (DC.RetailMode() == "Program Setup")
                            {
                                if (StoreSuiteFilePublicly(suiteFile, AppName(), appInfo, ref writeAppIndicator))
                                {
                                    autoSaved = StoreSuiteFilePublicly(suiteFile, path);
                                }
                            }
                            else
                            {
                                autoSaved = StoreSuiteFilePublicly(suiteFile, path);
                            }
                            if (autoSaved)
                            {
                                SetSessionType(path);
                                LoadDCSuite(writeAppIndicator);
                                VALBERIOMsgBox.Show("The current session has been saved to the DCSuite file [" + Path.GetFileName(path) + "]. Close down DCSuite and open the newly created file from the dashboard to use the settings in this new file.", "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                VALBERIOMsgBox.Show(exception.Message, "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            return autoSaved;
        }

        /// <summary>
        /// Adds a copy of ai to the cached suite as a new entry, through the three-argument
        /// overload, then writes the cache and archive and reloads.
        /// </summary>
        public static void ReloadApp(AppInfo ai)
        {
            if (ai == null)
            {
                return;
            }
            if (!CheckAppsCritical())
            {
                return;
            }
            byte writeAppIndicator = 1;
            // required is false, so a missing cache file yields an empty suite, and the saved
            // result holds only this app. A load error gives null, and the overload below then
            // returns false.
            DCSuiteXML suiteFile = ReadDCSuiteFile(VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH, false, false);
            // The entry keeps ai's AppName, but its FriendlyName gets a number suffix if the name
            // is already taken.
            if (StoreSuiteFilePublicly(suiteFile, ai, ref writeAppIndicator))
            {
                // Passing suiteFile here writes it to the cache file before the folder is zipped.
                if (StoreSuiteFilePublicly(suiteFile, SuitePath()))
                {
                    LoadDCSuite(writeAppIndicator);
                }
            }
        }

        /// <summary>
        /// Deletes the currently edited app, matched by AppName in a freshly read cache, after a
        /// confirmation. Reserved apps are refused before any file is read.
        /// </summary>
        public static void DeleteApp()
        {
            AppInfo ai = appInfo;
            if (DCSuiteXML.IsReservedName(ai.AppName))
            {
                VALBERIOMsgBox.Show("Application [" + ai.FriendlyName + "] is a program that is reserved for the DC Suite to manage. It is used for special internal operations that cannot be removed.", "DC Suite Manager", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }
            DCSuiteXML suiteFile = ReadDCSuiteFile(VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH, true, false);
            if (suiteFile == null)
            {
                return;
            }
            // No match means the app is not in the cache file, and the method returns silently.
            List<AppInfo> matches = (from ai2 in suiteFile.Apps where ai2.AppName == ai.AppName select ai2).ToList();
            if (matches.Count == 0)
            {
                return;
            }
            if (VALBERIOMsgBox.Show("Delete the application [" + ai.FriendlyName + "] from the program suite?", "DC Suite Confirm Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.OK)
            {
                return;
            }
            // Only the first match is removed. Later apps move up one place, for example orders
            // 1,2,3,4 with 2 deleted become 1,2,3.
            int removedOrder = matches[0].AppOrder;
            suiteFile.Apps.Remove(matches[0]);
            List<AppInfo> following = (from ai2 in suiteFile.Apps where ai2.AppOrder > removedOrder select ai2).ToList();
            for (int i = 0; i < following.Count; i++)
            {
                following[i].AppOrder = (byte)(following[i].AppOrder - 1);
            }
            // The one-argument call writes only the cache file, so the lookup and database cleanup
            // below can run before anything is zipped.
            if (StoreSuiteFilePublicly(suiteFile))
            {
                string storageDir = VALBERIO.Sync.Const.APP_STORAGE_DIR;
                // Lookup files go only after the cache no longer lists the app, and before
                // zipping, so the archive does not carry them.
                RemoveLookupFiles(storageDir, ai, suiteFile);
                QBHelp.DeleteUnusedDbsFromSuite(storageDir, ai, suiteFile);
                // A null suite is passed, so the cache written above is packed as it is.
                if (CopyCacheFileToSuiteFile(SuitePath()))
                {
                    LoadDCSuite(1);
                }
            }
        }

        /// <summary>
        /// Duplicates the edited app into the cache as a new entry, gives it its own lookup file
        /// names, copies those files, and then rewrites the archive.
        /// </summary>
        public static void CopyApp()
        {
            AppInfo ai = appInfo;
            if (DCSuiteXML.IsReservedName(ai.AppName))
            {
                VALBERIOMsgBox.Show("Application [" + ai.FriendlyName + "] is a program that is reserved for the DC Suite to manage. It is used for special internal operations that cannot be overwritten.", "DC Suite Manager", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            else if (CheckAppsCritical())
            {
                byte writeAppIndicator = 1;
                // The current file names must be captured before ResolveRealFileName changes them,
                // so the files can be copied from the old names.
                List<string> oldLookupNames = new List<string>();
                foreach (LookupFileEx lfex in ai.LookupFiles)
                {
                    oldLookupNames.Add(lfex.RealFileName);
                }
                DCSuiteXML suiteFile = ReadDCSuiteFile(VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH, false, false);
                // This changes suiteFile only in memory, adding ai as the last entry with a unique
                // FriendlyName.
                if (StoreSuiteFilePublicly(suiteFile, ai, ref writeAppIndicator))
                {
                    string newAppName = ai.AppName;
                    // ai is the object now held in suiteFile.Apps, so the re-resolved names end up
                    // in the cache written next.
                    foreach (LookupFileEx lfex in ai.LookupFiles)
                    {
                        lfex.ResolveRealFileName(newAppName);
                    }
                    // This second write is what saves the new names. The overload above does not
                    // touch the disk.
                    if (StoreSuiteFilePublicly(suiteFile))
                    {
                        // The old and new lists pair up by index because both were built from the
                        // same ai.LookupFiles list.
                        CopyLookupFiles(oldLookupNames, ai.LookupFiles);
                        if (CopyCacheFileToSuiteFile(SuitePath()))
                        {
                            LoadDCSuite(writeAppIndicator);
                            VALBERIOMsgBox.Show("The application has been copied successfully.", "DC Suite Manager", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the edited app to another suite archive. That archive is unpacked into the temp
        /// folder, changed there, and zipped back over the chosen file, and the open suite is not
        /// touched.
        /// </summary>
        public static void UploadAppDetail()
        {
            AppInfo aiUpload = appInfo;
            if (DCSuiteXML.IsReservedName(aiUpload.AppName))
            {
                VALBERIOMsgBox.Show("Application [" + aiUpload.FriendlyName + "] is a program that is reserved for the DC Suite to manage. It is used for special internal operations that cannot be overwritten.", "DC Suite Manager", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            else
            {
                if (!ValidateApps())
                {
                    return;
                }
                string path = SelectSuiteFilePath(true);
                if (path == string.Empty)
                {
                    return;
                }
                // The path is built by concatenation, so TEMP_STORAGE_DIR must end with a
                // directory separator.
                string tempSuiteFile = VALBERIO.Sync.Const.TEMP_STORAGE_DIR + VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_NAME;
                // ExtractZip empties the folder first, so files from an earlier or failed upload
                // are not packed into this archive.
                ToolKit.ExtractZip(path, VALBERIO.Sync.Const.TEMP_STORAGE_DIR);
                // required is false, so an archive without a cache file is treated as an empty
                // suite.
                DCSuiteXML suiteFile = ReadDCSuiteFile(tempSuiteFile, false, false);
                if (suiteFile == null)
                {
                    return;
                }
                string filename = Path.GetFileName(path);
                aiUpload.ResolveCaptureFieldOrder(false);
                List<AppInfo> apps = suiteFile.Apps;
                // 50 is the cap. A file that already has 50 apps is refused before anything is
                // written.
                if (apps.Count >= 50)
                {
                    VALBERIOMsgBox.Show("A maximum of 50 applications only are supported per " + VALBERIO.Sync.Const.COMPANY + " Edge suite file. Currently, this file contains the maximum number of applications possible.", "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    return;
                }
                // The uploaded app is appended, for example order 4 in a file with three apps.
                aiUpload.AppOrder = (byte)(apps.Count + 1);
                List<AppInfo> conflicts = (from ss in apps where ss.AppName == aiUpload.AppName select ss).ToList();
                // filename comes from a non-empty path and is never null here, so an app-name
                // conflict always ends in the warning and a return. Nothing in the target file is
                // replaced.
                if (conflicts.Count > 0)
                {
                    string conflictWithName = conflicts[0].FriendlyName;
                    DialogResult selectedOption = DialogResult.Cancel;
                    if (filename != null)
                    {
                        VALBERIOMsgBox.Show("Application selected to upload [" + aiUpload.FriendlyName + "] is already linked to " + conflictWithName + ". Since you are uploading the program from Dropbox, our software cannot override the conflict. Please take these steps:\n\nOpen up " + filename + ", remove the application [" + conflictWithName + "] and re-upload this file.", "DC Suite Confirm Upload", MessageBoxIcon.Warning);
                    }
                    else
                    {
                        selectedOption = VALBERIOMsgBox.Show("Application selected to upload [" + aiUpload.FriendlyName + "] is already linked to " + conflictWithName + ". To replace the program linkage with " + conflictWithName + ", select YES. This may cause loss in resolved links with the current program such as the Field Capturing selections and the setup parameters.\n\nSelect NO to cancel the upload of the program.", "DC Suite Confirm Overwrite", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button3);
                    }
                    if (selectedOption == DialogResult.Yes)
                    {
                        if (conflicts.Count > 0)
                        {
                            aiUpload.AppOrder = conflicts[0].AppOrder;
                            foreach (AppInfo aix in conflicts)
                            {
                                apps.Remove(aix);
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                // ai is saved with its lookup file names unchanged, and the files are copied under
                // those same names.
                apps.Add(aiUpload);
                suiteFile.SaveToFile(tempSuiteFile);
                // Lookup files come from the open suite's storage folder. A file with the same
                // name already in the extracted target makes File.Copy throw.
                CopyLookupFiles(aiUpload.LookupFiles, VALBERIO.Sync.Const.TEMP_STORAGE_DIR);
                // The zip is written straight over the chosen file, which also receives everything
                // else extracted into the temp folder.
                ToolKit.CompressZip(VALBERIO.Sync.Const.TEMP_STORAGE_DIR, path);
                VALBERIOMsgBox.Show("Upload Completed. [" + Path.GetFileName(path) + "] saved.", "DC Suite", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                // The temp folder is deleted only after a complete run. An exception on the way up
                // propagates to the caller and leaves the folder in place.
                Directory.Delete(VALBERIO.Sync.Const.TEMP_STORAGE_DIR, true);
            }
        }

        /// <summary>
        /// Offers a save of pending edits, then asks for confirmation before QBConfig.Upload. The
        /// session only changes the message text, not what gets uploaded.
        /// </summary>
        public static void AutoUploadManagerQBConfig()
        {
            if (!CheckSessionCriticalEx())
            {
                return;
            }
            // All four conditions must hold to stop here. In Retail2K20 mode with an uplink app
            // and no server IP, the default button is Cancel, and choosing it resets the retail
            // mode before returning.
            if ((QBConfig.Mode() == QBConfigMode.Retail2K20) && UplinkApps() && String.IsNullOrEmpty(suiteInfo.ServerIP)
                && (VALBERIOMsgBox.Show("Send Sync Configuration to Sync Server?\n\nThe Sync Server IP settings are empty and therefore Sync connection settings will not be sent."
                + " Normally the Sync Server IP Address is detected automatically. You may continue the upload but please check the IP Address in the Sync Configuration later.",
                "Sync Suite", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.OK))
            {
                DC.RetailMode("2K11");
                return;
            }
            string message;
            if (CurrentSessionType() == SessionType.SyncOp)
            {
                message = "Sync Suite settings will be changes to retail mode and the program will continue to Save into the suite file.";
            }
            else
            {
                message = "Sync Suite settings in " + AppFileName() + " will be changed to retail mode and the Save Program Suite As dialog will launch.";
            }
            // Cancel is the default button here too, so the upload runs only when OK is chosen
            // explicitly.
            if (VALBERIOMsgBox.Show(message + " Continue?", "DC Suite Manager", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                QBConfig.Upload();
            }
        }

        /// <summary>
        /// The SyncOp session always reloads with mode 1, whatever the caller passed.
        /// </summary>
        public static void SaveSessionAsNew(byte mode)
        {
            if (CurrentSessionType() == SessionType.SyncOp)
            {
                mode = 1;
            }
            LoadDCSuite(mode);
        }

        /// <summary>
        /// Drops suite edits by copying the snapshot back over the copy. App edits are left alone.
        /// </summary>
        public static void RevertCriticalProperties()
        {
            if ((suiteInfoAutoSave == null) || (suiteInfo == null))
            {
                return;
            }
            suiteInfoAutoSave.DeepCopyTo(suiteInfo);
            CntrlSyncParmsView.LoadSuiteData();
        }

        /// <summary>
        /// Copies each button's AppOrder onto the cached app with the same AppName. Buttons without
        /// a match are skipped, and only the cache file is written, not the archive.
        /// </summary>
        public static void UpdateStorageWithAppCaptureFields(List<CntrlAppButton> lookItems)
        {
            DCSuiteXML suiteFile = ReadDCSuiteFile(VALBERIO.Sync.Const.APP_SUITE_CACHE_FILE_PATH, true, false);
            if (suiteFile == null)
            {
                return;
            }
            List<AppInfo> apps = suiteFile.Apps;
            foreach (CntrlAppButton bi in lookItems)
            {
                AppInfo info = (from ai in apps where ai.AppName == bi.AppInfo.AppName select ai).FirstOrDefault<AppInfo>();
                if (info != null)
                {
                    // Only the order is taken from the button's app. No other field of that app is
                    // copied.
                    info.AppOrder = bi.AppInfo.AppOrder;
                }
            }
            // storage is not reloaded, so the new order appears in memory only after the next
            // LoadDCSuite.
            StoreSuiteFilePublicly(suiteFile);
        }

        /// <summary>
        /// Returns the loaded suite, or null after a message. serverDrop only selects the wording
        /// of the missing-file message.
        /// </summary>
        private static DCSuiteXML ReadDCSuiteFile(string path, bool required, bool serverDrop)
        {
            DCSuiteXML suiteFile = null;
            if (File.Exists(path))
            {
                try
                {
                    suiteFile = DCSuiteXML.LoadFromFile(path);
                }
                catch (Exception exception)
                {
                    VALBERIOMsgBox.Show(exception.Message + " File [" + path + "] failed to load. The upload task cannot be completed.", "DC Suite Manager", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return null;
                }
                return suiteFile;
            }
            // A missing optional file gives a new, empty suite, so callers can add apps to a file
            // that does not exist yet.
            if (!required)
            {
                return new DCSuiteXML();
            }
            if (serverDrop)
            {
                VALBERIOMsgBox.Show("Cannot find the configuration file parameters from the server. Please contact your administor for assistance.", "DC Suite Driver", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            else
            {
                VALBERIOMsgBox.Show("Cannot find uplink file, File Transfer failed: " + path, "DC Suite Upload", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            return null;
        }

        /// <summary>
        /// Deletes ai's lookup files from storageDir unless another app in suite uses the same
        /// RealFileName. Apps named like ai are left out of that check.
        /// </summary>
        private static void RemoveLookupFiles(string storageDir, AppInfo ai, DCSuiteXML suite)
        {
            if (ai.LookupFiles.Count == 0)
            {
                return;
            }
            List<LookupFileEx> lfexsToCheck = new List<LookupFileEx>();
            foreach (AppInfo ai2 in suite.Apps)
            {
                if ((ai2.AppName != ai.AppName) && (ai2.LookupFiles.Count > 0))
                {
                    lfexsToCheck.AddRange(ai2.LookupFiles);
                }
            }
            foreach (LookupFileEx lfex in ai.LookupFiles)
            {
                // For example, if apps A and B both use rates.csv, deleting A keeps the file,
                // while a file used only by A is removed.
                if ((lfexsToCheck.Count <= 0) || (((from lfex2 in lfexsToCheck where lfex2.RealFileName == lfex.RealFileName select lfex).Count<LookupFileEx>() <= 0)))
                {
                    // storageDir is joined by concatenation, so it must end with a separator.
                    string path = storageDir + lfex.RealFileName;
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            }
        }

        /// <summary>
        /// File.Copy is called without overwrite, so a destination that already holds one of the
        /// names throws IOException and stops the copy partway.
        /// </summary>
        private static void CopyLookupFiles(List<LookupFileEx> lfexs, string destPath)
        {
            string srcPath = VALBERIO.Sync.Const.APP_STORAGE_DIR;
            for (int i = 0; i < lfexs.Count; i++)
            {
                File.Copy(srcPath + lfexs[i].RealFileName, destPath + lfexs[i].RealFileName);
            }
        }

        /// <summary>
        /// Pairs entries by index, so laFilesNew must have at least as many entries as laFilesOld.
        /// </summary>
        private static void CopyLookupFiles(List<string> laFilesOld, List<LookupFileEx> laFilesNew)
        {
            string storagePath = VALBERIO.Sync.Const.APP_STORAGE_DIR;
            for (int i = 0; i < laFilesOld.Count; i++)
            {
                // Both ends are in the storage folder. The old file stays, so the original app
                // keeps its lookup data.
                File.Copy(storagePath + laFilesOld[i], storagePath + laFilesNew[i].RealFileName);
            }
        }

        /// <summary>
        /// Writes ai into suite in place of the entry whose AppName equals destinationDcfFile,
        /// which holds an app name, not a path. A reserved name may only replace itself, in either
        /// direction. When ai carries a different name, an app already holding that name blocks
        /// the write. Only on success does writeAppIndicator receive ai's AppOrder. A null suite
        /// returns false with no message.
        /// </summary>
        public static bool StoreSuiteFilePublicly(DCSuiteXML suite, string destinationDcfFile, AppInfo ai, ref byte writeAppIndicator)
        {
            // For example, a reserved ai may be written only over an entry with that same name,
            // and no app may be written over a reserved entry.
            if ((DCSuiteXML.IsReservedName(ai.AppName) && (ai.AppName != destinationDcfFile))
                || (DCSuiteXML.IsReservedName(destinationDcfFile) && (destinationDcfFile != ai.AppName)))
            {
                string message;
                if (DCSuiteXML.IsReservedName(ai.AppName))
                {
                    message = "Sync Application [" + ai.FriendlyName + "] is an application that is reserved for the " + VALBERIO.Sync.Const.COMPANY + " Suite to manage. It is used for special internal operations that cannot be written directly in Retail mode. To push the program to the server for the specified program. Click 'File' from the menu. Select this program from the list and select 'Send App Configuration to Database Server' option.";
                }
                else
                {
                    message = "The file name [" + ai.FriendlyName + "] is a file that is reserved for the " + VALBERIO.Sync.Const.COMPANY + " Suite to manage. It is used for special internal operations that cannot be written directly in Retail mode. To push the program to the server for the specified program. Click 'File' from the menu. Select this program from the list and select 'Send App Configuration to Database Server' option.";
                }
                VALBERIOMsgBox.Show(message, "DC Suite Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return false;
            }
            bool ready = true;
            if (suite != null)
            {
                // The capture order is resolved before ai is stored, so the saved entry carries
                // the resolved order.
                ai.ResolveCaptureFieldOrder(false);
                List<AppInfo> apps = suite.Apps;
                // This order is the default for an app with no entry to replace, which puts it
                // last.
                ai.AppOrder = (byte)(apps.Count + 1);
                // A rename is blocked only when the new name is already taken, so two entries
                // never share the renamed AppName.
                if (ai.AppName != destinationDcfFile)
                {
                    List<AppInfo> conflicts = (from ai2 in apps where ai2.AppName == ai.AppName select ai2).ToList();
                    if (conflicts.Count > 0)
                    {
                        VALBERIOMsgBox.Show("Application  [" + ai.FriendlyName + "] is already linked with the selected filename to " + conflicts[0].FriendlyName + ". This software cannot overwrite the program with the same DCF file.", "DC Suite Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        ready = false;
                    }
                }
                if (ready)
                {
                    // When no entry has that name, nothing is removed, and ai is added as a new
                    // app.
                    List<AppInfo> oldApps = (from ai2 in apps where ai2.AppName == destinationDcfFile select ai2).ToList();
                    if (oldApps.Count > 0)
                    {
                        // The replaced entry's position is kept, for example order 2 in a five-app
                        // suite instead of 6.
                        ai.AppOrder = oldApps[0].AppOrder;
                        foreach (AppInfo ai2 in oldApps)
                        {
                            apps.Remove(ai2);
                        }
                    }
                }
            }
            else
            {
                ready = false;
            }
            if (ready)
            {
                // Callers pass this to LoadDCSuite as its mode once the suite has been written.
                writeAppIndicator = ai.AppOrder;
                suite.Apps.Add(ai);
            }
            return ready;
        }

        /// <summary>
        /// Appends ai as a new entry without touching the disk. A null suite or a full suite, 50
        /// apps, returns false, and writeAppIndicator is then left unchanged.
        /// </summary>
        public static bool StoreSuiteFilePublicly(DCSuiteXML suite, AppInfo ai, ref byte writeAppIndicator)
        {
            if (suite == null)
            {
                return false;
            }
            ai.ResolveCaptureFieldOrder(false);
            List<AppInfo> apps = suite.Apps;
            // The check runs before ai is changed, so a refused app keeps its name and order.
            if (apps.Count >= 50)
            {

                VALBERIOMsgBox.Show("A maximum of 50 applications only are supported per " + VALBERIO.Sync.Const.COMPANY + " Edge suite file. Currently, this file contains the maximum number of applications.", "Sync Suite", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                return false;
            }
            ai.AppOrder = (byte)(apps.Count + 1);
            int suffix = 2;
            string oldFriendlyName = ai.FriendlyName;
            // The loop counts up until the name is free, for example "Sales" taken and "Sales 2"
            // taken gives "Sales 3". The AppName is never changed.
            while ((from temp in apps where temp.FriendlyName == ai.FriendlyName select temp).Count<AppInfo>() > 0)
            {
                ai.FriendlyName = oldFriendlyName + " " + suffix;
                suffix++;
            }
            // Set only on success, this is ai's new order, which is also its one-based position at
            // the end of the list.
            writeAppIndicator = ai.AppOrder;
            apps.Add(ai);
            return true;
        }
    }
}
