/*
 * Declares delegates and the interface the app loader plugin uses to report visibility, app and
 * suite changes, button info, and starting and stopping.
 */
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Dashboard.Button;
using VALBERIO.Sync;

internal delegate void AppButtonInfoCallback(AppButtonInfo info);

/// <summary>
/// Defines a group of events raised by the app loader plugin
/// </summary>
internal interface IAppActionHandler
{
    #region Loader notification events
    void Notify(bool visible);
    bool Notify(IApp app, AppMainInfo appmain, string ip, bool setStatusNow);
    void Notify(IApp suite);
    void Notify();
    void Notify(AppButtonInfo info);
    void OnStarted();
    void OnStopped();
    #endregion Loader notification events
}

/// <summary>
/// The handled flag is passed by reference so a handler can change the caller's value.
/// </summary>
internal delegate void TextCheckHandler(string text, ref bool handled);

internal delegate void FlagChangedHandler(bool flag);
