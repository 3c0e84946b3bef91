using VALBERIO.Dashboard;
using VALBERIO.Dashboard.Button;
using System.Windows.Forms;

/// <summary>
/// Dashboard action handler that takes no action.
/// </summary>
internal sealed class DashboardController : IAppActionHandler
{
    public DashboardController()
    {
    }

    /// <summary>
    /// Every member is empty, so this handler accepts all notifications, key events and start/stop
    /// calls without reacting to any.
    /// </summary>
    public void Notify(bool visible)
    {
    }

    public bool Notify(IApp app, AppMainInfo info, string name, bool enable)
    {
        // Always false, whatever app, info, name or enable flag is passed.
        return false;
    }

    public void Notify(IApp suite)
    {
    }

    public void Notify()
    {
    }

    public void Notify(AppButtonInfo info)
    {
    }

    /// <summary>
    /// Called when a character key is pressed.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    public void OnKeyPress(KeyPressEventArgs e)
    {
    }

    /// <summary>
    /// Called when a key is pressed down.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    public void OnKeyDown(KeyEventArgs e)
    {
    }

    public void OnStarted()
    {
    }

    public void OnStopped()
    {
    }
}
