/*
 * Watches the device connection through the Api callback and runs RapiOps operations one at a time
 * on the thread pool. ConnectionAction sets IsDCActive when a configured service connects and
 * clears it on disconnect. DoOp refuses to run while the device is inactive or RetrievingData is
 * set; otherwise it creates a fresh RapiState, shows progress with an optional cancel action, and
 * queues the operation with a callback that clears the busy flag. Refusals and connection errors
 * go into exceptionEvent and are shown by DisplayExceptionEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.DesktopConnectSuite.Properties;
using VALBERIO.Sync.DCRapiOps;

namespace VALBERIO.Sync
{
    internal sealed class RapiManagerClass
    {
        /// <summary>
        /// Its connection callbacks drive IsDCActive, and it is also passed to RapiOps.Patch.
        /// </summary>
        private Api api;
        private System.Timers.Timer checkForDevCon;
        /// <summary>
        /// Lets only one operation run at a time: it is set before queuing and cleared by the
        /// completion callback given to SyncTool.Run. It also keeps the polling timer from
        /// restarting.
        /// </summary>
        private bool RetrievingData;
        /// <summary>
        /// True from a connect with a configured service until the next disconnect; DoOp refuses to
        /// run while it is false.
        /// </summary>
        private bool IsDCActive;
        private string exceptionEvent = string.Empty;
        private SyncInfo syncInfo = new SyncInfo();
        private DCServiceType svc;

        public RapiManagerClass()
        {
            api = new Api();
            api.SetConnectionActionEvent(new ConnectionActionDelegate(ConnectionAction));

            checkForDevCon = new System.Timers.Timer();
            checkForDevCon.Elapsed += new System.Timers.ElapsedEventHandler(CheckForDevCon);
        }

        #region Properties
        public bool GetRetrievingData() { return IsDCActive; }
        public string GetExceptionEvent() { return exceptionEvent; }

        /// <summary>
        /// Recreates the SyncInfo if it is null so callers never get null; otherwise the same
        /// instance is reused from run to run.
        /// </summary>
        public SyncInfo GetSyncInfo()
        {
            if (syncInfo == null)
            {
                syncInfo = new SyncInfo();
            }
            return syncInfo;
        }

        public DCServiceType GetDCService() { return svc; }
        
        public void SetDCService(DCServiceType value)
        {
            svc = value;
        }
        #endregion

        /// <summary>
        /// Each tick stops the timer and restarts it only when no operation is running, through
        /// StartTimer, which also requires a live connection.
        /// </summary>
        private void CheckForDevCon(object source, System.Timers.ElapsedEventArgs e)
        {
            checkForDevCon.Stop();
            if (!RetrievingData)
            {
                StartTimer();
            }
        }

        /// <summary>
        /// On connect, activates only when a service is configured; the status is set to true
        /// unless VersionUpdateCheck showed its dialog, which sets the status itself. On any other
        /// code, an active session is torn down, and only when the session is already inactive do
        /// codes 2 and 3 report an error or offer the repair helper.
        /// </summary>
        private void ConnectionAction(int connectionAction)
        {
            if (connectionAction == 1)  // connected
            {
                if (!IsDCActive)
                {
                    SetDCService(SyncSettings.GetDCService());
                    if (GetDCService() != DCServiceType.None)
                    {
                        IsDCActive = true;
                        if (!VersionUpdateCheck())
                            VALBERIOSyncSettings.SetWMDCStatus(true);
                    }
                }
            }
            else // disconnected...
            {
                if (IsDCActive)
                {
                    IsDCActive = false;
                    SetDCService(DCServiceType.None);
                    VALBERIOSyncSettings.SetWMDCStatus(false);
                }
                else if (connectionAction == 2)  // error
                {
                    exceptionEvent = Load.Connection.ConnectError;
                    DisplayExceptionEvent();
                }
                else if (connectionAction == 3)  // retry
                {
                    AlertUserToAppMissing();
                }
            }
        }

        #region Order of Execution public operations
        /// <summary>
        /// Polls every second, but only while idle and connected.
        /// </summary>
        public void StartTimer()
        {
            if (!RetrievingData)
            {
                checkForDevCon.Interval = 1000;
                if (api.IsConnected())
                    checkForDevCon.Start();
            }
        }

        /// <summary>
        /// obs is passed unchanged to RapiOps.Fetch, which reads four entries from it.
        /// </summary>
        public bool CheckDevCon(List<object> obs)
        {
            return DoOp(Load.RapiManager.Fetch, false, true, sop => sop.Fetch(GetSyncInfo(), obs));
        }

        public bool InstallApp()
        {
            return DoOp(Load.RapiManager.InstallApp, false, true, sop => sop.Install());
        }

        /// <summary>
        /// quiet suppresses the not-connected message when no device is active.
        /// </summary>
        public bool CheckDevCon(bool quiet)
        {
            if (!DC.IsSyncAllowed())
            {
                return false;
            }
            return DoOp(Load.RapiManager.SyncStart + Const.ACRONYM + Load.RapiManager.SyncEnd,
                        quiet, true, RunSync);
        }

        /// <summary>
        /// Passes cancellable as false, so no cancel action is given to the progress view while the
        /// device is patched.
        /// </summary>
        public bool InstallNewVersion()
        {
            return DoOp(
                Load.RapiOps.SelfUpdateStart1 + Const.ACRONYM + Load.RapiManager.UpgradeExe,
                false, false, RunPatch);
        }

        public bool RefetchApps()
        {
            return DoOp(Load.RapiManager.FetchApps,
                        false, true, sop => sop.FetchApps());
        }
        #endregion

        #region DoOps internal mechanisms
        /// <summary>
        /// When the device is active and idle, it marks itself busy, shows progress, queues op with
        /// a new RapiOps on the thread pool and returns true at once. Otherwise it sets
        /// exceptionEvent to busy, to not connected, or to empty when quiet, and returns false
        /// after DisplayExceptionEvent, which closes the report when the message is empty.
        /// </summary>
        private bool DoOp(String startMessage, bool quiet, bool cancellable, Action<RapiOps> op)
        {
            Action cancel;

            if (IsDCActive)
            {
                if (!RetrievingData)
                {
                    RetrievingData = true;
                    RapiState rs = new RapiState();

                    if (cancellable)
                        cancel = () => { rs.IsCancelled = true; };
                    else
                        cancel = null;

                    TaskReport.Show(startMessage, cancel);

                    System.Threading.ThreadPool.QueueUserWorkItem(delegate {
                        // The callback resets RetrievingData; without it, DoOp would refuse every
                        // later operation.
                        SyncTool.Run(op, new RapiOps(rs), () => { RetrievingData = false; });
                    });

                    return true;
                }
                exceptionEvent = Load.Errors.DCBusy;
            }
            else if (!quiet)
            {
                exceptionEvent = Load.Connection.NotConnected;
            }
            else
            {
                exceptionEvent = string.Empty;
            }
            DisplayExceptionEvent();
            return false;
        }

        private void RunSync(RapiOps sop)
        {
            sop.Sync(GetSyncInfo());
        }

        private void RunPatch(RapiOps sop)
        {
            // Sync runs only when the patch succeeded and sync is allowed, on the same worker and
            // with the same RapiOps instance.
            if (sop.Patch(api) && DC.IsSyncAllowed())
            {
                sop.Sync(GetSyncInfo());
            }
        }
        #endregion

        #region Event Displaying
        private void DisplayExceptionEvent()
        {
            // An expired trial returns before anything is shown and before the UI is re-enabled.
            if (DC.IsTrialExpired())
            {
                return;
            }
            else if (!String.IsNullOrEmpty(GetExceptionEvent()))
            {
                TaskReport.Run(GetExceptionEvent(), false);
                VALBERIOMsgBox.Show(GetExceptionEvent(), Load.Errors.Error, MessageBoxIcon.Error);
            }
            else
            {
                TaskReport.Done((string)null);
            }
            DC.SetUIEnabled(true);
        }


        /// <summary>
        /// Offers to run the admin repair helper, with the message wording chosen by SyncAppFlag.
        /// On Yes it waits up to 60 seconds for the helper and then sets the flag to trigger a
        /// retry. A missing helper is turned into a NullReferenceException so that it reaches the
        /// cannot-launch message.
        /// </summary>
        private void AlertUserToAppMissing()
        {
            string message = Load.RapiManager.AlertMsgStart;

            if (DC.Settings.GetFlag(Load.RapiManager.SyncAppFlag))
            {
                message = message
                          + Load.RapiManager.AlertMsgAct1MobDev 
                          + Const.FRIENDLY_NAME 
                          + Load.RapiManager.AlertMsgAct2;
            }
            else
            {
                message = message
                          + Load.RapiManager.AlertMsgAct1ActSync 
                          + Const.FRIENDLY_NAME 
                          + Load.RapiManager.AlertMsgAct2Question;
            }
            DialogResult res = VALBERIOMsgBox.Show(message, 
                                              Load.RapiManager.AlertCaption, 
                                              MessageBoxButtons.YesNoCancel, 
                                              MessageBoxIcon.Question, 
                                              MessageBoxDefaultButton.Button3);
            if (res == DialogResult.Yes)
            {
                try
                {
                    String launchExe = Const.ADMIN_RAPIFIX_EXE;
                    if (!File.Exists(launchExe))
                    {
                        throw new NullReferenceException();
                    }
                    using (System.Diagnostics.Process dcRepair 
                        = System.Diagnostics.Process.Start(launchExe, Load.RapiManager.AdminCMD))
                    {
                        dcRepair.WaitForExit(60000);
                    }

                    //Encourage user to retry, setting trigger at this pt will kick off a check
                    DC.Settings.SetFlag(Load.RapiManager.SyncAppFlag, true);
                    VALBERIOMsgBox.Show(Load.RapiManager.AlertMsgWillRetry1 + Const.FRIENDLY_NAME + Load.RapiManager.AlertMsgWillRetry2, Load.RapiManager.SyncAppWillBeRetried);
                }
                catch (NullReferenceException)
                {
                    VALBERIOMsgBox.Show(Load.RapiManager.CannotLaunchDCHelper, Load.RapiManager.LaunchAttemptHappened, MessageBoxIcon.Error);
                }
                catch (Exception e)
                {
                    VALBERIOMsgBox.Show(e.Message, Load.RapiManager.LaunchAttemptHappened, MessageBoxIcon.Error);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when an update message was shown; the user's answer to it opens a web
        /// page.
        /// </summary>
        private bool VersionUpdateCheck()
        {
            if (DC.Settings.GetNeedsToLoadSyncApp())
            {

                string message = null;

                String apiName = Const.ACRONYM + ".exe";
                // A null version means the device app could not be read and leads to the not-found
                // message. For example, a device at 1.2 against a release of 1.3 compares below
                // zero and leads to the upgrade message.
                Version apiReleaseVersion = RapiHelper.GetDeviceVersion();
                if (apiReleaseVersion != null)
                {
                    if (apiReleaseVersion.CompareTo(Version.Parse(Load.RapiManager.DCSuiteExeReleaseVersion)) < 0)
                    {
                        message = Load.RapiManager.ItAppearsThat + apiName + Load.RapiManager.DCSuiteHasUpdateAvailable + DC.GetDecimalVersion(apiReleaseVersion) + Load.RapiManager.BetterThan + apiName + Load.RapiManager.YouShouldUpgrade;
                    }
                }
                else
                {
                    message = 
                        Load.RapiManager.LooksLike
                        + apiName 
                        + Load.RapiManager.NoCocerningCE1 
                        + apiName 
                        + Load.RapiManager.NoCocerningCE2
                        + apiName 
                        + Load.RapiManager.CommandConnectability;
                }
                // Checked only when the device version raised no message.
                if ((message == null) && (RapiHelper.EmbeddedCopyNeedsUpdate()))
                {
                    message = Load.RapiManager.EmbeddedExeNeedsUpdate + apiName + Load.RapiManager.YouShouldUpgrade;
                }
                if (message != null)
                {
                    // Sets the status itself because a true result makes ConnectionAction skip its
                    // own call.
                    VALBERIOSyncSettings.SetWMDCStatus(true);
                    if (VALBERIOMsgBox.Show(message, apiName + Load.RapiManager.AppIsOutOfDate, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        WebHelper.GoToProductList();
                    else
                        WebHelper.GoToMainSite();
                    return true;
                }
            }
            return false;
        }

    }
}
