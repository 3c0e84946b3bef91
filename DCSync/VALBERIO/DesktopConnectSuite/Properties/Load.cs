namespace VALBERIO.DesktopConnectSuite.Properties
{
    /// <summary>
    /// String resources of the device operations (RapiManagerClass, RapiOps): messages, captions,
    /// device paths, file names and patterns. Device paths agree with VALBERIO.Sync.Const for DC.
    /// </summary>
    internal static class Load
    {
        /// <summary>
        /// Leading spaces let a text follow a name, as in File + "a.db" + AppNotFound.
        /// </summary>
        internal static class Common
        {
            internal const string AppNotFound = " No app of the suite takes this data file.";
            internal const string DefaultErrorMessage = " The data file was not fetched.";
            internal const string Exception = " The data file could not be removed from the device.";
            internal const string File = "File ";
            internal const string TaskCompleted = "Task completed.";
            internal const string UserCancelled = "Cancelled by the user.";
        }

        internal static class CommonRapi
        {
            internal const string FileLocked = " The file was removed from the device.";
        }

        internal static class Connection
        {
            internal const string ConnectError = "Could not connect to the device.";
            internal const string NotConnected = "No device is connected. Connect the handheld and try again.";
        }

        internal static class Errors
        {
            internal const string DCBusy = "A device operation is already running. Wait for it to finish.";
            internal const string Error = "Error";
        }

        internal static class RapiManager
        {
            internal const string AdminCMD = "/rapifix";
            internal const string AlertCaption = "Device connection";
            /// <summary>
            /// AlertMsgStart, then one of the two Act1 texts, the helper name, and Act2 for a
            /// statement or Act2Question to ask.
            /// </summary>
            internal const string AlertMsgStart = "The device is connected, but its connection service does not answer. ";
            internal const string AlertMsgAct1MobDev = "Windows Mobile Device Center may need repair. Let the ";
            internal const string AlertMsgAct1ActSync = "ActiveSync may need repair. Let the ";
            internal const string AlertMsgAct2 = " helper repair it.";
            internal const string AlertMsgAct2Question = " helper repair it?";
            /// <summary>
            /// WillRetry1 + name + WillRetry2 reads "The repair has run. X will check the device
            /// again when it connects."
            /// </summary>
            internal const string AlertMsgWillRetry1 = "The repair has run. ";
            internal const string AlertMsgWillRetry2 = " will check the device again when it connects.";
            internal const string SyncAppWillBeRetried = "The connection will be retried";
            internal const string CannotLaunchDCHelper = "The connection helper could not be started.";
            internal const string LaunchAttemptHappened = "Connection helper";
            internal const string AppIsOutOfDate = " is out of date";
            /// <summary>
            /// ItAppearsThat + name + DCSuiteHasUpdateAvailable + device version + BetterThan +
            /// name + YouShouldUpgrade.
            /// </summary>
            internal const string ItAppearsThat = "It appears that ";
            internal const string DCSuiteHasUpdateAvailable = " on the device has an update available: the device has version ";
            internal const string BetterThan = ", and a newer ";
            internal const string YouShouldUpgrade = " is out. Open the product page to upgrade?";
            internal const string EmbeddedExeNeedsUpdate = "The built-in copy on the device is older than this ";
            /// <summary>
            /// LooksLike, NoCocerningCE1, NoCocerningCE2 and CommandConnectability each follow a
            /// name, in that order.
            /// </summary>
            internal const string LooksLike = "It looks like ";
            internal const string NoCocerningCE1 = " is not on the device. Install ";
            internal const string NoCocerningCE2 = " on the device so that ";
            internal const string CommandConnectability = " can answer the desktop. Open the product page?";
            /// <summary>
            /// Kept as text. Ordering versions needs numeric parts, because as strings "4.10" sorts
            /// before "4.9".
            /// </summary>
            internal const string DCSuiteExeReleaseVersion = "4.1.2";
            internal const string Fetch = "Fetching the data files from the device...";
            internal const string FetchApps = "Loading the suite from the device...";
            internal const string InstallApp = "Sending the suite to the device...";
            /// <summary>
            /// SyncStart + "X" + SyncEnd gives "Synchronizing the X Suite with the device...".
            /// </summary>
            internal const string SyncStart = "Synchronizing the ";
            internal const string SyncEnd = " Suite with the device...";
            internal const string UpgradeExe = " program on the device...";
            internal const string SyncAppFlag = "SyncAppRetry";
        }

        internal static class RapiOps
        {
            internal const string Acknowledge = ".";
            internal const string ActualExeDld = "The update was sent to the device.";
            /// <summary>
            /// Appended to a base name: "App" becomes "App_new.exe".
            /// </summary>
            internal const string ActualVersionSuffix = "_new.exe";
            internal const string AppLocked = " is in use on the device. Close the app on the device and try again.";
            internal const string AppSubKey = "Version";
            /// <summary>
            /// CannotEvict1 + name + CannotEvict2.
            /// </summary>
            internal const string CannotEvict1 = "An older update of ";
            internal const string CannotEvict2 = " on the device could not be removed.";
            internal const string CleaningMessage = "Sending the suite files to the device...";
            internal const string CleanedMessage = "The suite files were sent to the device.";
            internal const string DCSuiteExe = "VALBERIO_App.xml";
            internal const string DefExtension = ".def";
            internal const string DldIniFail = "The update settings could not be sent to the device.";
            internal const string DldIniSetUpFail = "Could not prepare the update of \"";
            internal const string Ellipsis = "...";
            /// <summary>
            /// ErrorFetchingFile + file + FetchErrorMiddle + app + FetchErrorMessageEnding.
            /// </summary>
            internal const string ErrorFetchingFile = "Error fetching the lookup file ";
            internal const string FetchErrorMiddle = " of the app ";
            internal const string FetchErrorMessageEnding = ".";
            internal const string ExeLaunched = "The update was started on the device.";
            internal const string Extract = "Could not extract ";
            internal const string ExtractFail = " from \"";
            /// <summary>
            /// Extract + name + ExtractFail + path + QuoteNewLine closes the quoted path and ends
            /// the line.
            /// </summary>
            internal const string Quote = "\"";
            internal const string QuoteNewLine = "\"\n";
            internal const string ExtractDeviceFail1 = "Could not copy the update of ";
            internal const string ExtractDeviceFail2 = " to the device.";
            internal const string FailedDldInstall = " is running on the device: the update was stopped.";
            internal const string FetchFilePrefix = "The file ";
            internal const string FetchError1 = " is not on the device.";
            internal const string FetchError2 = "The suite could not be read from the device. Check that the suite is installed on the device.";
            internal const string FileLocked = "The suite is in use on the device. Close the suite on the device and try again.";
            internal const string IniFileDownload = "The update settings were sent to the device.";
            /// <summary>
            /// InstallStart + name + Install.
            /// </summary>
            internal const string InstallStart = "The ";
            internal const string Install = " Suite is running on the device. Close it and press OK, or press Cancel to stop.";
            internal const string InstallCaption = "Send Suite to Device";
            internal const string InstallDelVers = "Removing old version files from the device...";
            /// <summary>
            /// LaunchDownload + name + SelfVersion1 + name + SelfVersion2.
            /// </summary>
            internal const string LaunchDownload = "The program ";
            internal const string SelfVersion1 = " is running on the device. Close ";
            internal const string SelfVersion2 = " on the device and press OK, or press Cancel to stop.";
            internal const string LaunchPrefix = "The update of ";
            internal const string LaunchSuffix = " could not be started on the device.";
            internal const string LookupUpdated = "Lookup updated.";
            /// <summary>
            /// ManualUpdate1 + name + ManualUpdate2 + file + ManualUpdate3.
            /// </summary>
            internal const string ManualUpdate1 = "To update by hand, install the ";
            internal const string ManualUpdate2 = " Suite update ";
            internal const string ManualUpdate3 = " on the device.";
            /// <summary>
            /// Puts one blank line between two messages.
            /// </summary>
            internal const string MessageSeparator = "\n\n";
            internal const string MetaExtension = ".xml";
            /// <summary>
            /// MissingApp11 + name + MissingApp12.
            /// </summary>
            internal const string MissingApp11 = "The app ";
            internal const string MissingApp12 = " is in use on the device. Close it and try again.";
            /// <summary>
            /// Name + MissingDldMessage1 + file + MissingDldMessage2 quotes the missing file name.
            /// </summary>
            internal const string MissingDldMessage1 = " cannot be updated: the update file \"";
            internal const string MissingDldMessage2 = "\" is missing. Download the update first.";
            internal const string MissinglDldIni = "The update settings file is missing. Download the update first.";
            internal const string OldResouceWillNotBeDeleted = "An old version file on the device could not be deleted.";
            /// <summary>
            /// The trailing backslash lets a file name be appended directly, as in RemotePath +
            /// UpdateIniFileName.
            /// </summary>
            internal const string RemotePath = "\\Program Files\\DCSuite\\";
            internal const string RenameInsFileFail = "The update settings could not be put in place on the device.";
            /// <summary>
            /// Wildcard pattern that matches only file names ending in .db.
            /// </summary>
            internal const string SearchPattern = "*.db";
            internal const string SelfUpdateStart1 = "Updating the ";
            internal const string UpdateExtracting = "Sending the update to the device...";
            internal const string UpdateFailedCaption = " update failed";
            internal const string UpdateIniFileName = "Update.ini";
            internal const string UpdatedTo = " was updated to version ";
            internal const string UpdatingLookup = "Updating the lookup ";
            internal const string UpgradeIniFileName = "Send Suite to Device";
            internal const string WorkFolderProtectSubKey = "WorkFolderProtect";
            /// <summary>
            /// Stored as the text "1", not as a number.
            /// </summary>
            internal const string WorkFolderProtectionSetting = "1";
        }
    }
}
