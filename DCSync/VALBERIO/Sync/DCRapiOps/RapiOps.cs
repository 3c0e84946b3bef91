/*
 * Runs operations against a connected device through Rapi calls: fetching data files into local
 * tables, installing app files, patching the device executable, and syncing app definitions and
 * lookup files. The constructor reads the device version once, and that version switches the
 * lookup-file fetch and the country and manufacturer code fetches on or off. The RapiState is the
 * shared state between these methods and the caller: its IsCancelled flag is checked between steps
 * through IsSyncCancelled, and its InstallPatchErrorMsg collects the message that Install, Patch
 * and Sync report at the end. Progress and results go out through TaskReport lines and message
 * boxes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.Model;
using VALBERIO.Sync.QuickBooks;
using VALBERIO.DesktopConnectSuite.Properties;
using Network = VALBERIO.Dashboard.Network;

namespace VALBERIO.Sync.DCRapiOps
{
    sealed class RapiOps
    {
        /// <summary>
        /// Registry root and value-type constants passed to the Rapi registry calls in
        /// DevRegSetValue.
        /// </summary>
        private const uint HKEY_LOCAL_MACHINE = 0x80000002;
        private const int REG_SZ = 1;

        /// <summary>
        /// Created by the caller for each operation; the caller's cancel action sets IsCancelled
        /// while this object runs on a worker thread.
        /// </summary>
        public RapiState State;

        /// <summary>
        /// Bound to AssertNotInUserCancelledState in the constructor. It is called between steps
        /// and passed to DirListing and UpdateLookup, so a cancel surfaces as a DCException that
        /// unwinds the current operation.
        /// </summary>
        private Action IsSyncCancelled;

        /// <summary>
        /// When false, FetchByIni returns false at once, so no lookup files are fetched and Sync
        /// skips SyncLookupFiles.
        /// </summary>
        private bool CanUseIsFileLockedApis;
        /// <summary>
        /// When false, FetchCountryCode and FetchManufacturerCode return without doing anything.
        /// </summary>
        private bool CanUseRegKeyApis;

        public RapiOps(RapiState state)
        {
            // The version is read once per instance, and RapiManagerClass builds a new instance
            // for every operation.
            var deviceVersion = RapiHelper.GetDeviceVersion();

            CanUseRegKeyApis = RapiHelper.CanUseRegKeyApi(deviceVersion);
            CanUseIsFileLockedApis = RapiHelper.CanUseIsFileLockedApis(deviceVersion);

            State = state;

            IsSyncCancelled = AssertNotInUserCancelledState;
        }

        #region Fetch

        /// <summary>
        /// objs must hold at least four entries: [0] a selected table name or null, and [1]..[3]
        /// bools for useExistingDB, updateSettings and the inverse of rawSyncData; a wrong type
        /// throws on the cast. Each task with an associated app is copied into the fetch dir and
        /// then handed to DataFetcher. The QB and SyncTable objects are passed by ref, reused
        /// across files and disposed once in the finally block.
        /// </summary>
        public void Fetch(SyncInfo syncInfo, List<object> objs)
        {

            QB qb = null;
            SyncTable table = null;

            try
            {
                string fetchDir = Workspace.FetchDir();

                // A null name stays null, and an empty name stays empty without the RemotePath
                // suffix.
                String selectedTable = null;
                if (objs[0] != null)
                {
                    selectedTable = (String)objs[0];
                    if (selectedTable != String.Empty)
                        selectedTable += Load.RapiOps.RemotePath;
                }

                bool useExistingDB = (bool)objs[1];
                bool updateSettings = (bool)objs[2];
                // The flag is inverted, so true at index 3 gives rawSyncData false.
                bool rawSyncData = !((bool)objs[3]);

                // One start time is shared by every file fetched in this run.
                DateTime startTime = DateTime.Now;

                // Passed by ref so DataFetcher can carry a count from one file to the next; it
                // starts at 1.
                int tableLookupExistCount = 1;
                UsbDCDataFile file = null;
                StringBuilder fileReport = new StringBuilder();

                // Tasks without an associated app are skipped and produce no report line.
                for (int i = 0; i < syncInfo.GetTaskCount(); i++)
                {
                    file = syncInfo.GetFetchDataFile(i);
                    if (file.HasAssociatedApp())
                    {
                        // Once the run is cancelled, each remaining file gets the user-cancelled
                        // message as its state instead of being copied; the loop still runs to the
                        // end.
                        if (!State.IsCancelled)
                        {
                            // Sets the item to Ready on success or stores an error text as its
                            // state, and catches every exception from the copy, so the loop always
                            // goes on to the next file.
                            CopyFromDeviceWithCatch(file, 
                                file.FullPathAndFileName, 
                                fetchDir + file.FileName);

                            // Only a file that copied successfully goes on to DataFetcher.
                            if (file.GetSyncState() == ItemState.Ready)
                            {
                                string serialNumberToSave = null;

                                if (file.App != null)
                                {
                                    Network.SvrTaskResult r;
                                    // qb is created or reused by DataFetcher through ref and stays
                                    // open for later files of the same type.
                                    if (file.App.FileType == DataFileType.QuickBooksData)
                                    {
                                        r = DataFetcher.FetchTable(fetchDir,
                                        file, ref qb, rawSyncData, startTime,
                                        syncInfo.SerialNumber, ref serialNumberToSave);
                                    }
                                    else
                                    {
                                        // The non-QB path reuses one SyncTable across files.
                                        // selectedTable, useExistingDB and tableLookupExistCount
                                        // are used only by this path.
                                        r = DataFetcher.FetchTable(fetchDir, selectedTable,
                                            file, ref table,
                                            useExistingDB, rawSyncData, startTime,
                                            syncInfo.SerialNumber, ref tableLookupExistCount,
                                            ref serialNumberToSave);
                                    }

                                    // RetryLimitExceeded is the only result checked here; other
                                    // failures rely on the state DataFetcher left on the file.
                                    if (r == Network.SvrTaskResult.RetryLimitExceeded)
                                        file.SetItemState(ItemState.SyncOperationFailed);

                                    // A serial number found during the fetch replaces the stored
                                    // one, and later files in the loop receive the new value
                                    // through syncInfo.SerialNumber.
                                    if (serialNumberToSave != null)
                                        syncInfo.SerialNumber = serialNumberToSave;

                                    // With updateSettings on, a failed file is deleted from the
                                    // device. After a successful delete, the friendly name is set
                                    // and the locked-file text is appended; the default error text
                                    // is appended whether or not the delete succeeded.
                                    if (updateSettings && file.GetSyncState() == ItemState.SyncOperationFailed)
                                    {
                                        try
                                        {
                                            if (Rapi.Delete(file.FullPathAndFileName))
                                            {
                                                file.SetFriendlyName(true);
                                                file.SetMessageAppend(Load.CommonRapi.FileLocked);
                                            }
                                            file.SetMessageAppend(Load.Common.DefaultErrorMessage);
                                        }
                                        catch
                                        {
                                            // If the delete throws, only the exception text is
                                            // recorded.
                                            file.SetMessageAppend(Load.Common.Exception);
                                        }
                                    }
                                }
                                else
                                {
                                    file.SetMessageAppend(Load.Common.AppNotFound);
                                }
                            }
                        }
                        else
                        {
                            file.SetItemState(Load.Common.UserCancelled);
                        }

                        // Each file that has a message gets its own report line in the form
                        // "FriendlyName - message". The builder is cleared first so lines do not
                        // pile up.
                        if (!String.IsNullOrEmpty(file.GetTaskMessage()))
                        {
                            fileReport.Length = 0;
                            fileReport.Append(file.FriendlyName).Append(" - ").Append(file.GetTaskMessage());
                            TaskReport.Run(new String[] { fileReport.ToString() });
                        }
                    }
                }
                CntrlFetchView.ClosePanelSyncInProgress();
                TaskReport.Done(Load.Common.TaskCompleted);
            }
            finally
            {
                // Runs even when a cast or copy throws, so the QB and table objects shared across
                // iterations are released once here rather than after each file.
                if (qb != null) qb.Dispose(); qb = null;
                if (table != null) table.Dispose(); table = null;
            }
        }

        #endregion

        #region Install, Update and Launch

        /// <summary>
        /// Waits until the device app is no longer running, and throws if the user cancels that
        /// prompt. It then deletes the version-related files in the device root and pushes the
        /// files in APP_STORAGE_DIR back to the device. A cancel between these steps throws out of
        /// Install.
        /// </summary>
        public void Install()
        {
            InvokeFailureErrorRetryAbort(String.Concat(Load.RapiOps.InstallStart, Const.ACRONYM, Load.RapiOps.Install),
                  Load.RapiOps.UpgradeIniFileName,
                  null);
            IsSyncCancelled();
            TaskReport.Run(new String[] { Load.RapiOps.InstallDelVers });
            DeleteVersionRelatedResourcesOnDevice();
            IsSyncCancelled();
            RemoveAppsAndLookups(Const.APP_STORAGE_DIR);
            // InstallPatchErrorMsg decides whether the run ends with a warning dialog or with the
            // completed message.
            if (!String.IsNullOrEmpty(State.InstallPatchErrorMsg))
            {
                TaskReport.Run(State.InstallPatchErrorMsg, false);
                VALBERIOMsgBox.Show(State.InstallPatchErrorMsg, Load.RapiOps.InstallCaption, MessageBoxIcon.Exclamation);
            }
            else
            {
                TaskReport.Finish(Load.Common.TaskCompleted);
            }
        }

        /// <summary>
        /// Runs three steps in order, each of which sets InstallPatchErrorMsg when it fails.
        /// UploadPatchExe pushes the local cab copy to a temp name on the device. UploadPatchIni
        /// turns protection on, pushes the ini, notifies the device and renames the ini onto the
        /// temp exe path. ApplyPatchOnDevice waits for that path to disappear and then records the
        /// new version. Any failure returns the result of ReportPatchFailure, which is false.
        /// </summary>
        public bool Patch(Api api)
        {
            String currentExeFileName = Const.ACRONYM + ".exe";
            String tempExeFileName = Const.ACRONYM + Load.RapiOps.ActualVersionSuffix;
            String updateIniFileName = Load.RapiOps.UpdateIniFileName;
            String remoteEmbPath = Load.RapiOps.RemotePath;
            String cabFile = Path.Combine(Const.CAB_DIR, tempExeFileName);

            // Protection is only turned on inside UploadPatchIni, so this early failure has no
            // protection to clear.
            if (!UploadPatchExe(currentExeFileName, remoteEmbPath + tempExeFileName, cabFile))
            {
                return ReportPatchFailure();
            }

            // Short-circuit: ApplyPatchOnDevice runs only when the ini step succeeded, and both
            // failures share the cleanup below.
            if (!UploadPatchIni(api, currentExeFileName, remoteEmbPath + tempExeFileName, remoteEmbPath + updateIniFileName, updateIniFileName)
                || !ApplyPatchOnDevice(api, currentExeFileName, remoteEmbPath + tempExeFileName))
            {
                // cleanup spot
                Rapi.Delete(remoteEmbPath + tempExeFileName);
                Rapi.Delete(remoteEmbPath + updateIniFileName);
                SetWorkFolderProtection(false);
                return ReportPatchFailure();
            }
            // Work folder protection, turned on inside UploadPatchIni, is cleared here once the
            // device has applied the patch, and above when the patch failed.
            SetWorkFolderProtection(false);

            // On success, removes any file left at the ini path.
            Rapi.Delete(remoteEmbPath + updateIniFileName);
            // On success this holds the text set by ApplyPatchOnDevice, which names the new
            // version.
            TaskReport.Done(State.InstallPatchErrorMsg);
            return true;
        }

        /// <summary>
        /// Returns false with InstallPatchErrorMsg set at the first failing step: the user declined
        /// to close the device app, the cab file is missing locally, an old temp exe cannot be
        /// deleted, or the copy to the device throws. The outer catch handles anything else that
        /// throws, such as the existence checks.
        /// </summary>
        private bool UploadPatchExe(string currentExeFileName, string remoteExePath, string cabFile)
        {
            try
            {
                try
                {
                    // Blocks while the app runs on the device and asks again each time the user
                    // answers OK. Cancel throws, and the catch turns that into a failure.
                    InvokeFailureErrorRetryAbort(Load.RapiOps.LaunchDownload + currentExeFileName +
                        Load.RapiOps.SelfVersion1 + currentExeFileName + Load.RapiOps.SelfVersion2,
                        Load.RapiOps.SelfUpdateStart1 + currentExeFileName,
                        null);
                }
                catch
                {
                    State.InstallPatchErrorMsg = currentExeFileName + Load.RapiOps.FailedDldInstall;
                    return false;
                }
                if (!File.Exists(cabFile))
                {
                    State.InstallPatchErrorMsg = currentExeFileName + Load.RapiOps.MissingDldMessage1 + Path.GetFileName(cabFile) + Load.RapiOps.MissingDldMessage2;
                    return false;
                }
                // An old file at the temp path must go first; when none exists, the delete is
                // skipped.
                if (Rapi.Exists(remoteExePath) && !Rapi.Delete(remoteExePath))
                {
                    State.InstallPatchErrorMsg = Load.RapiOps.CannotEvict1 + currentExeFileName + Load.RapiOps.CannotEvict2;
                    return false;
                }
                try
                {
                    TaskReport.Run(new String[] { Load.RapiOps.UpdateExtracting });
                    RapiHelper.CopyToDevice(cabFile, remoteExePath);
                }
                catch
                {
                    State.InstallPatchErrorMsg = Load.RapiOps.ExtractDeviceFail1 + currentExeFileName + Load.RapiOps.ExtractDeviceFail2;
                    return false;
                }
            }
            catch
            {
                State.InstallPatchErrorMsg = Load.RapiOps.Extract + currentExeFileName + Load.RapiOps.ExtractFail + Path.GetFileName(cabFile) + Load.RapiOps.Quote;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns work folder protection on before anything else, so every failure here leaves it
        /// on; Patch clears it in both outcomes. Any exception not caught by an inner step gets the
        /// general setup-failure message.
        /// </summary>
        private bool UploadPatchIni(Api api, string currentExeFileName, string remoteExePath, string remoteIniPath, string updateIniFileName)
        {
            try
            {
                SetWorkFolderProtection(true);

                // The ini is read from the local installer dir, not the cab dir.
                if (!File.Exists(Path.Combine(Const.INSTALLER_DIR, updateIniFileName)))
                {
                    State.InstallPatchErrorMsg = Load.RapiOps.MissinglDldIni;
                    return false;
                }
                if (Rapi.Exists(remoteIniPath) && !Rapi.Delete(remoteIniPath))
                {
                    State.InstallPatchErrorMsg = Load.RapiOps.CannotEvict1 + currentExeFileName + Load.RapiOps.CannotEvict2;
                    return false;
                }
                try
                {
                    RapiHelper.CopyToDevice(Path.Combine(Const.INSTALLER_DIR, updateIniFileName), remoteIniPath);
                    TaskReport.Done(new String[] { Load.RapiOps.ActualExeDld });
                }
                catch
                {
                    State.InstallPatchErrorMsg = Load.RapiOps.DldIniFail;
                    return false;
                }
                // The device is notified before the ini is renamed.
                api.NotifyDevice(1);
                // The rename moves the ini onto remoteExePath, the path that ApplyPatchOnDevice
                // then polls.
                if (!Rapi.RenameFile(remoteIniPath, remoteExePath))
                {
                    State.InstallPatchErrorMsg = Load.RapiOps.RenameInsFileFail;
                    return false;
                }
                TaskReport.Run(new String[] { Load.RapiOps.IniFileDownload });
            }
            catch
            {
                State.InstallPatchErrorMsg = Load.RapiOps.DldIniSetUpFail + currentExeFileName + Load.RapiOps.QuoteNewLine;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Notifies the device and polls once a second until remoteExePath is gone; if the file is
        /// still there afterwards, the patch counts as failed. On success it copies the device's
        /// suite exe to the local root dir to read its file version, writes that version to the
        /// device registry, sets the success text and deletes the local copy.
        /// </summary>
        private bool ApplyPatchOnDevice(Api api, string currentExeFileName, string remoteExePath)
        {
            api.NotifyDevice(10);
            try
            {
                int update = 0;
                int maxSpinUpToSeconds = 20;
                // update++ < 20 allows 20 sleeps: values 0 to 19 pass the test and 20 fails it, so
                // the wait is about 20 seconds at most.
                while (Rapi.Exists(remoteExePath) && update++ < maxSpinUpToSeconds)
                {
                    Thread.Sleep(1000);
                }
            }
            catch
            {
                // If an existence check throws, the loop ends after one more second, and the check
                // below decides the outcome.
                Thread.Sleep(1000);
            }
            try
            {
                if (Rapi.Exists(remoteExePath))
                {
                    // Throwing sends control into the catch, so a file that is still there gets
                    // the launch-failure message.
                    throw new ApplicationException();
                }
                TaskReport.Done(new String[] { Load.RapiOps.ActualExeDld, Load.RapiOps.ExeLaunched });
                CeCopyFileSmart(Const.REMOTE_APP_DIR + Const.DCSUITE_EXE_NAME, Const.ROOT_STORAGE_DIR + Const.DCSUITE_EXE_NAME);

                // The FileVersion of the fetched copy gives the version string that is written to
                // the registry and shown to the user.
                string newVersion = DC.GetApiVersion(FileVersionInfo.GetVersionInfo(Const.ROOT_STORAGE_DIR + Const.DCSUITE_EXE_NAME).FileVersion);
                DevRegSetValue(Load.RapiOps.AppSubKey, newVersion);
                State.InstallPatchErrorMsg = String.Concat(currentExeFileName, Load.RapiOps.UpdatedTo, newVersion, Load.RapiOps.Acknowledge);
                File.Delete(Const.ROOT_STORAGE_DIR + Const.DCSUITE_EXE_NAME);
            }
            catch
            {
                State.InstallPatchErrorMsg = Load.RapiOps.LaunchPrefix + currentExeFileName + Load.RapiOps.LaunchSuffix;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs the step error if there is one, then logs and shows a manual-update instruction
        /// that includes the release version with dots replaced by dashes, so 1.2.3 becomes 1-2-3.
        /// The dialog puts the step error first, joined by MessageSeparator. It always returns
        /// false so callers can return its result directly.
        /// </summary>
        private bool ReportPatchFailure()
        {
            if (!String.IsNullOrEmpty(State.InstallPatchErrorMsg))
            {
                TaskReport.Run(new String[] { State.InstallPatchErrorMsg });
            }
            String message = String.Concat(Load.RapiOps.ManualUpdate1, Const.ACRONYM, Load.RapiOps.ManualUpdate2,
                Load.RapiManager.DCSuiteExeReleaseVersion.Replace('.', '-'), Load.RapiOps.ManualUpdate3);
            TaskReport.Run(message, false);
            if (!String.IsNullOrEmpty(State.InstallPatchErrorMsg))
            {
                message = String.Concat(State.InstallPatchErrorMsg, Load.RapiOps.MessageSeparator, message);
            }
            VALBERIOMsgBox.Show(message, Const.ACRONYM + Load.RapiOps.UpdateFailedCaption, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Writes a fixed setting to turn protection on and an empty string to turn it off. It
        /// returns DevRegSetValue's result, which Patch does not check.
        /// </summary>
        private bool SetWorkFolderProtection(bool enable)
        {
            if (enable)
            {
                return DevRegSetValue(Load.RapiOps.WorkFolderProtectSubKey, Load.RapiOps.WorkFolderProtectionSetting);
            }
            return DevRegSetValue(Load.RapiOps.WorkFolderProtectSubKey, string.Empty);
        }

        /// <summary>
        /// Opens or creates the suite key under HKEY_LOCAL_MACHINE on the device and writes value
        /// as a null-terminated UTF-16 string under the name subKey. It returns true only when both
        /// calls return 0; any exception is swallowed and gives false.
        /// </summary>
        private bool DevRegSetValue(string subKey, string value)
        {
            bool result = false;
            uint rapiHkey = 0;

            try
            {
                if (Rapi.RapiRegCreateKey(HKEY_LOCAL_MACHINE, Const.DCSUITE_REG_KEY, 0, 1u, out rapiHkey) == 0)
                {
                    // The buffer holds the UTF-16 bytes plus a two-byte terminator. For example,
                    // "ab" is 4 bytes, so the buffer is 6.
                    byte[] pBytes = new byte[Encoding.Unicode.GetByteCount(value) + 2];
                    byte[] baValue = Encoding.Unicode.GetBytes(value);
                    for (int i = 0; i < baValue.Length; i++)
                        pBytes[i] = baValue[i];
                    // The new array already holds zeros, so the last two bytes are both zero and
                    // form the UTF-16 terminator.
                    pBytes[pBytes.Length - 1] = Convert.ToByte('\0');
                    result = Rapi.RapiRegSetValueEx(rapiHkey, subKey, 0, REG_SZ, pBytes, pBytes.Length) == 0;
                }
            }
            catch
            {
            }
            // Closed whether or not the write succeeded; rapiHkey stays 0 if the create failed or
            // threw.
            Rapi.RapiRegCloseKey(rapiHkey);
            return result;
        }
        #endregion

        #region Sync

        /// <summary>
        /// Fetches the suite exe, and lookup files when allowed, into SYNC_STORAGE_DIR. It then
        /// reads the serial number, rebuilds the task list from the device data files, and pushes
        /// the folder back to the device when every lookup file was fetched and at least one was
        /// updated. The UI is disabled for the run and re-enabled at the end.
        /// </summary>
        public void Sync(SyncInfo syncInfo)
        {
            DC.SetUIEnabled(false);
            string targetDir = Const.SYNC_STORAGE_DIR;
            bool hadAnAppIni;
            // hadAnAppIni is true only when there was at least one lookup file and every one of
            // them was fetched.
            DCSuiteXML suiteXml = SetupLocalSyncFolder(targetDir, out hadAnAppIni);
            // Both fetches are optional, and a missing file is ignored.
            FetchCountryCode(targetDir);
            FetchManufacturerCode(targetDir);

            // A device info file, when present, takes precedence over the serial number stored in
            // the suite xml.
            DeviceInfoXML deviceInfoXml = DeviceInfoXML.LoadFromPath(targetDir);
            if (deviceInfoXml != null)
            {
                syncInfo.SerialNumber = deviceInfoXml.SerialNum;
            }
            else
            {
                syncInfo.SerialNumber = suiteXml.SerialNum_Obsolete;
            }

            DataFileXML dataFileXml = DataFileXML.LoadFromPath(targetDir);
            BindDataFilesWithApps(syncInfo, suiteXml, dataFileXml);

            List<AppInfo> apps = suiteXml.Apps;
            // Lookup sync runs only after a complete lookup fetch, and the folder goes back to the
            // device only if some lookup was actually updated.
            if (hadAnAppIni && SyncLookupFiles(targetDir, apps))
            {
                RemoveAppsAndLookups(targetDir);
            }

            if (!String.IsNullOrEmpty(State.InstallPatchErrorMsg))
            {
                TaskReport.Done(State.InstallPatchErrorMsg);
            }
            else
            {
                TaskReport.Finish(Load.Common.TaskCompleted);
            }
            CntrlFetchView.UpdateView();
            DC.SetUIEnabled(true);
        }

        /// <summary>
        /// Refreshes the suite exe and lookup files in APP_STORAGE_DIR, then refreshes the
        /// selector; data files and the serial number are left untouched.
        /// </summary>
        public void FetchApps()
        {
            bool hadAnAppIni;
            SetupLocalSyncFolder(Const.APP_STORAGE_DIR, out hadAnAppIni);
            CntrlSelector.RefreshApps();
            TaskReport.Done(Load.Common.TaskCompleted);
        }

        #endregion

        #region Fetch/Install utility

        /// <summary>
        /// Throws DCException when the file is not in the device app dir; otherwise copies it
        /// through CeCopyFileSmart, which rewrites locked-file errors.
        /// </summary>
        private void Fetch(string fileName, string targetDir)
        {
            String deviceFileFullPath = Path.Combine(Const.REMOTE_APP_DIR, fileName);
            if (!Rapi.Exists(deviceFileFullPath))
            {
                throw new DCException(Load.RapiOps.FetchFilePrefix + fileName + Load.RapiOps.FetchError1);
            }
            CeCopyFileSmart(deviceFileFullPath, Path.Combine(targetDir, fileName));
        }


        private void FetchExe(string targetDir)
        {
            try
            {
                Fetch(Load.RapiOps.DCSuiteExe, targetDir);
            }
            catch
            {
                // Every failure, including the missing-file message, is replaced by FetchError2,
                // so Sync and FetchApps stop at this step.
                throw new DCException(Load.RapiOps.FetchError2);
            }
        }

        private void FetchCountryCode(string targetDir)
        {
            if (!CanUseRegKeyApis) return;
            try
            {
                Fetch("intlcode.txt", targetDir);
            }
            catch { }
        }
        
        private void FetchManufacturerCode(string targetDir)
        {
            if (!CanUseRegKeyApis) return;
            try
            {
                Fetch("makecode.txt", targetDir);
            }
            catch { }
        }

        /// <summary>
        /// Fetches each app's lookup files and reports each failure under the first non-empty name
        /// among the update, original and real names. It returns true only when at least one file
        /// was attempted and none failed; for example, two apps with no lookup files give false,
        /// and so does one failure among ten files.
        /// </summary>
        private bool FetchByIni(List<AppInfo> AppInfoList, string targetDir)
        {
            if (!CanUseIsFileLockedApis) return false;

            bool HadMissingItem = false;
            bool HadFileToProcess = false;
            foreach (AppInfo eachAppInfo in AppInfoList)
            {
                foreach (LookupFileEx eachLookupFile in eachAppInfo.LookupFiles)
                {
                    try
                    {
                        HadFileToProcess = true;
                        Fetch(eachLookupFile.RealFileName, targetDir);
                    }
                    catch
                    {
                        HadMissingItem = true;
                        string nameToReport;
                        if (!String.IsNullOrEmpty(eachLookupFile.UpdateFileName))
                        {
                            nameToReport = eachLookupFile.UpdateFileName;
                        }
                        else if (!String.IsNullOrEmpty(eachLookupFile.OrigFileName))
                        {
                            nameToReport = eachLookupFile.OrigFileName;
                        }
                        else
                        {
                            nameToReport = eachLookupFile.RealFileName;
                        }

                        TaskReport.Run(
                            new String[] { Load.RapiOps.ErrorFetchingFile + nameToReport + Load.RapiOps.FetchErrorMiddle + eachAppInfo.FriendlyName + Load.RapiOps.FetchErrorMessageEnding });
                    }
                }
            }
            return (HadFileToProcess && (!HadMissingItem));
        }

        /// <summary>
        /// Creates the folder, fetches the exe, loads the suite description from the folder and
        /// then fetches the lookups of its apps. A failed exe fetch throws before anything is
        /// loaded.
        /// </summary>
        private DCSuiteXML SetupLocalSyncFolder(string targetDir, out bool hadAnAppIni)
        {
            FileUtility.CreateDirectory(targetDir);
            FetchExe(targetDir);
            DCSuiteXML suiteXml = DCSuiteXML.LoadFromPath(targetDir);
            hadAnAppIni = FetchByIni(suiteXml.Apps, targetDir);
            return suiteXml;
        }

        /// <summary>
        /// For each lookup file that has both an update path and an update name, runs UpdateLookup
        /// with one SyncTable shared across all calls and disposed at the end. A null result means
        /// the lookup was updated; any other string is reported as it is. A failing file is
        /// reported and the loop continues, except on cancellation, which IsSyncCancelled rethrows
        /// from the catch.
        /// </summary>
        private bool SyncLookupFiles(string targetDir, List<AppInfo> AppInfoList)
        {
            SyncTable table = null;
            bool hadUpdatedLookups = false;

            try
            {
                foreach (AppInfo eachAppInfo in AppInfoList)
                {
                    IsSyncCancelled();
                    foreach (LookupFileEx eachLookupFile in eachAppInfo.LookupFiles)
                    {
                        IsSyncCancelled();
                        try
                        {
                            if (!String.IsNullOrEmpty(eachLookupFile.UpdatePath) && !String.IsNullOrEmpty(eachLookupFile.UpdateFileName))
                            {
                                TaskReport.Run(
                                    new String[] { Load.RapiOps.UpdatingLookup + eachLookupFile.UpdateFileName + Load.RapiOps.Ellipsis });
                                eachLookupFile.Parent = eachAppInfo;
                                LookupFileSync lookupSync = new LookupFileSync();
                                string result = lookupSync.UpdateLookup(eachLookupFile, targetDir, ref table, false, IsSyncCancelled);
                                if (result == null)
                                {
                                    result = Load.RapiOps.LookupUpdated;
                                    hadUpdatedLookups = true;
                                }
                                TaskReport.Run(new String[] { result });
                            }
                        }
                        catch (Exception ex)
                        {
                            IsSyncCancelled();
                            TaskReport.Run(new String[] { ex.Message });
                        }
                    }
                }
            }
            finally
            {
                if (table != null) table.Dispose();
            }

            return hadUpdatedLookups;
        }

        #endregion

        #region Synchronization aspects

        /// <summary>
        /// Rebuilds the task list from the device files in REMOTE_DB_DIR that match SearchPattern.
        /// A file listed in the device data file list with zero or fewer rows is skipped; every
        /// other match becomes a CheckingRemote task. Each app then claims the tasks whose
        /// AssociatedApp equals its AppName and sets App, the capture fields and, when its trimmed
        /// DataFileName is not empty, the friendly name.
        /// </summary>
        private void BindDataFilesWithApps(SyncInfo syncInfo, DCSuiteXML suiteXml, DataFileXML devDataFileXML)
        {
            syncInfo.GetTasks().Clear();
            List<UsbDCDataFile> dataFiles;

            foreach (string absoluteDevValidFeedPath in RapiHelper.DirListing(
                Const.REMOTE_DB_DIR, Load.RapiOps.SearchPattern, IsSyncCancelled))
            {
                if (devDataFileXML != null)
                {
                    DataFile dataFile = devDataFileXML.getFile(absoluteDevValidFeedPath);
                    if (dataFile != null)
                    {
                        if (dataFile.Rows <= 0)
                            continue;
                        syncInfo.AddUsbFileTask(absoluteDevValidFeedPath, ItemState.CheckingRemote);
                        continue;
                    }
                }
                syncInfo.AddUsbFileTask(absoluteDevValidFeedPath, ItemState.CheckingRemote);
            }

            if (syncInfo.GetTaskCount() < 1)
            {
                return;
            }

            // List must be sorted for search patterns to work
            dataFiles = syncInfo.GetTasks()
                .OrderBy(dataFile => dataFile.DefaultFriendlyName)
                .OrderBy(dataFile => dataFile.AssociatedApp)
                .ToList();

            // SetTasks gets a copy of the list, so removing claimed entries from dataFiles below
            // leaves the task list intact.
            syncInfo.SetTasks(dataFiles.ToList());

            foreach (AppInfo eachAppInfo in suiteXml.Apps)
            {
                FieldInfo[] sortedCaptureFields = eachAppInfo.GetSortedCaptureFields();
                string associatedFriendlyName = eachAppInfo.DataFileName.Trim();

                // Walking backwards keeps the indices valid while RemoveAt drops claimed files,
                // and a file claimed here cannot be bound again by a later app.
                for (int i = dataFiles.Count - 1; i >= 0; i--)
                {
                    UsbDCDataFile searchFile = dataFiles[i];
                    if (searchFile.AssociatedApp == eachAppInfo.AppName)
                    {
                        if (associatedFriendlyName != String.Empty)
                        {
                            searchFile.FriendlyName = associatedFriendlyName;
                        }
                        searchFile.App = eachAppInfo;
                        searchFile.SortedCaptureFields = sortedCaptureFields;
                        dataFiles.RemoveAt(i);
                    }
                }
            }
        }

        #endregion

        #region working with copy public API(s) in exception-safe and rty
        /// <summary>
        /// Rewrites a CantRun copy error into a locked-file message: one for the suite exe and one
        /// naming the file for anything else. Other DCExceptions are rethrown unchanged, and other
        /// exception types pass through.
        /// </summary>
        private void CeCopyFileSmart(String sourcePath, String destPath)
        {
            try
            {
                RapiHelper.CopyFromDevice(sourcePath, destPath);
            }
            catch (DCException copyE)
            {
                if (copyE.GetErrorCode() == DCException.ErrorKind.CantRun)
                {
                    String fileName = Path.GetFileName(sourcePath);
                    if (fileName == Load.RapiOps.DCSuiteExe)
                    {
                        throw new DCException(Load.RapiOps.FileLocked);
                    }
                    else
                    {
                        throw new DCException(Load.Common.File + fileName + Load.RapiOps.AppLocked);
                    }
                }
                else
                    throw;
            }
        }


        /// <summary>
        /// Catches every exception from the copy. On success the item becomes Ready. On CantRun the
        /// state names the missing app when AssociatedApp is not empty, and otherwise a locked exe
        /// or a locked file. Any other exception's message becomes the state.
        /// </summary>
        private void CopyFromDeviceWithCatch(UsbDCDataFile item, String absoluteDevPath, String destinationPath)
        {
            Exception e = null;
            try
            {
                RapiHelper.CopyFromDevice(absoluteDevPath, destinationPath);
                item.SetItemState(ItemState.Ready);
            }
            catch (DCException ex)
            {
                if (ex.GetErrorCode() == DCException.ErrorKind.CantRun)
                {
                    if (item.AssociatedApp != String.Empty)
                    {
                        item.SetItemState(Load.RapiOps.MissingApp11 + item.AssociatedApp + Load.RapiOps.MissingApp12);
                    }
                    else if (Path.GetFileName(absoluteDevPath) == Load.RapiOps.DCSuiteExe)
                    {
                        item.SetItemState(Load.RapiOps.FileLocked);
                    }
                    else
                    {
                        item.SetItemState(Load.Common.File + item.FileName + Load.RapiOps.AppLocked);
                    }
                }
                else
                    e = ex;
            }
            catch (Exception ex)
            {
                e = ex;
            }
            if (e != null)
                item.SetItemState(e.Message);

        }

        #endregion

        #region Remove Apps and Lookups on Device
        /// <summary>
        /// Pushes a local folder back to the device app dir. Files with DefExtension are deleted
        /// locally instead of copied, and every other file has its attributes reset to Normal and
        /// is copied, with MetaExtension files copied after all the others. Extensions are compared
        /// ignoring case.
        /// </summary>
        private void RemoveAppsAndLookups(string targetDir)
        {
            String[] fileNames = Directory.GetFiles(targetDir);
            // Cancellation is checked only once, after the listing and before any copy.
            IsSyncCancelled();
            TaskReport.Run(new String[] { Load.RapiOps.CleaningMessage });
            List<String> copyMetaLater = new List<String>();
            foreach (String afile in fileNames)
            {
                String ext = Path.GetExtension(afile);
                if (String.Equals(Load.RapiOps.DefExtension, ext, StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(afile);
                    continue;
                }
                File.SetAttributes(afile, FileAttributes.Normal);
                if (String.Equals(Load.RapiOps.MetaExtension, ext, StringComparison.OrdinalIgnoreCase))
                {
                    copyMetaLater.Add(afile);
                }
                else
                {
                    RapiHelper.CopyToDevice(afile, Path.Combine(Const.REMOTE_APP_DIR, Path.GetFileName(afile)));
                }
            }
            foreach (String afile in copyMetaLater)
            {
                RapiHelper.CopyToDevice(afile, Path.Combine(Const.REMOTE_APP_DIR, Path.GetFileName(afile)));
            }

            TaskReport.Run(new String[] { Load.RapiOps.CleanedMessage });
        }

        /// <summary>
        /// Deletes each file matching SearchPattern in the device root; the first file that will
        /// not delete throws and stops Install.
        /// </summary>
        private void DeleteVersionRelatedResourcesOnDevice()
        {
            foreach (string fileName in RapiHelper.DirListing(
                Const.REMOTE_ROOT_DIR, Load.RapiOps.SearchPattern, IsSyncCancelled))
            {
                if (!Rapi.Delete(fileName))
                {
                    throw new ApplicationException(Load.RapiOps.OldResouceWillNotBeDeleted);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns as soon as the app is not running on the device. While it runs, the message is
        /// shown each time, and OK checks again; for example, if the app stops after two OKs, the
        /// method returns on the third check. Cancel throws a DCException carrying keepTrying, or
        /// an empty message when keepTrying is null.
        /// </summary>
        private static void InvokeFailureErrorRetryAbort(String currentMessage, string header, string keepTrying)
        {
            DialogResult res = DialogResult.OK;

            while (res == DialogResult.OK)
            {
                if (!RapiHelper.IsAppRunningOnDevice())
                    break;

                res = VALBERIOMsgBox.Show(currentMessage, header, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                if (res != DialogResult.OK)
                    break;
            }
            if (res != DialogResult.OK)
            {
                if (keepTrying == null) keepTrying = String.Empty;
                throw new DCException(keepTrying);
            }
        }

        #region User aborted show
        private void AssertNotInUserCancelledState()
        {
            if (State.IsCancelled)
                throw new DCException(Load.Common.UserCancelled);
        }
        #endregion

    }
}
