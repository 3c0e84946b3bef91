using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class TrayIcon
{
    #region Campos
    private NotifyIcon notifyIcon;
    #endregion

    #region Constructor
    /// <summary>
    /// The icon stays hidden until ShowBalloon; a menu click passes the item's zero-based position
    /// in contextMenuItemTexts.
    /// </summary>
    public TrayIcon(
        Icon icon,
        String text,
        String message,
        String title,
        Action<MouseEventArgs> onClick,
        Action<int> onContextMenuItemClick,
        params String[] contextMenuItemTexts)
    {
        var eventActions = new { ContextMenuItemClick = onContextMenuItemClick, NotifyIconItemClick = onClick };
        var contextMenuStrip = new ContextMenuStrip();
        contextMenuStrip.Size = new Size(177, 48);

        foreach (var contextMenuItemText in contextMenuItemTexts)
        {
            // Read before the Add, so it equals this item's position.
            var index = contextMenuStrip.Items.Count;
            var toolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem.Size = new Size(176, 22);
            toolStripMenuItem.Text = contextMenuItemText;
            toolStripMenuItem.Click += delegate { eventActions.ContextMenuItemClick(index); };

            contextMenuStrip.Items.Add(toolStripMenuItem);
        }

        notifyIcon = new NotifyIcon();
        notifyIcon.BalloonTipText = message;
        notifyIcon.BalloonTipTitle = title;
        notifyIcon.ContextMenuStrip = contextMenuStrip;
        notifyIcon.Text = text;
        notifyIcon.Visible = false;
        notifyIcon.Icon = icon;

        notifyIcon.MouseClick += delegate(object sender, MouseEventArgs e) { eventActions.NotifyIconItemClick(e); };
    }
    #endregion

    #region Metodos publicos
    public void ShowBalloon()
    {
        // The balloon needs a visible tray icon; the timeout is 8000 milliseconds.
        notifyIcon.Visible = true;
        notifyIcon.ShowBalloonTip(8000);
    }

    public void HideIcon()
    {
        notifyIcon.Visible = false;
    }
    #endregion
}
