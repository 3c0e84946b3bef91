using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace VALBERIO.Common
{
    /// <summary>
    /// Helpers shared by dashboard controls: delayed UI actions, hex-to-colour conversion and a
    /// contrasting text colour.
    /// </summary>
    public static class GHelp
    {
        /// <summary>
        /// Perform an UI control action from anywhere.
        /// </summary>
        /// <param name="control">The control which UI action will be performed on.</param>
        /// <param name="action">A delegate which contains the UI action codes.</param>
        /// <param name="delay">Delay before performing the UI action, in milliseconds.</param>
        public static void DoUIActionLater(Control control, Action action, int delay)
        {
            // A null control or action is ignored silently rather than queued.
            if (control == null || action == null)
            {
                return;
            }

            object[] parms = new object[] { control, action, delay };
            // The wait runs on a pool thread so the caller's UI thread is never blocked by the
            // delay.
            ThreadPool.QueueUserWorkItem(new WaitCallback(PerformUIAction), parms);
        }

        // Perform UI action in a new thread
        private static void PerformUIAction(object parms)
        {
            object[] pars = (object[])parms;
            Control control = (Control)pars[0];
            Action action = (Action)pars[1];
            int delay = (int)pars[2];
            if (delay > 0)
            {
                // A delay of zero or less runs the action without waiting.
                Thread.Sleep(delay);
            }
            // The control may have been disposed during the sleep; BeginInvoke on it would throw.
            if (control != null && !control.IsDisposed)
            {
                // BeginInvoke marshals the action onto the control's UI thread and returns without
                // waiting for it.
                control.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Convert a hex String (like "3dcca9" or "#3dcca9" or "C3DCA922") to Color.
        /// </summary>
        public static Color HexRgbToColor(string hexColor)
        {
            // Fewer than six characters cannot hold three hex pairs, so Color.Empty is returned.
            if (hexColor == null || hexColor.Length <= 5)
            {
                return Color.Empty;
            }
            int length = hexColor.Length;
            if (length > 6)
            {
                // Only the last six characters are used, so "#3dcca9" drops the '#' and "C3DCA922"
                // reads as "DCA922".
                hexColor = hexColor.Substring(length - 6, 6);
            }
            // Each pair is parsed as base 16; a non-hex character makes Convert.ToByte throw a
            // FormatException.
            return Color.FromArgb(Convert.ToByte(hexColor.Substring(0, 2), 16), Convert.ToByte(hexColor.Substring(2, 2), 16), Convert.ToByte(hexColor.Substring(4, 2), 16));
        }

        /// <summary>
        /// 获取与参照背景色搭配的前景色：
        /// 考虑到绿色会让人眼睛刺激，以及观感的最大对比度，背景绿色时也返回黑色
        /// </summary>
        public static Color GetFontColor(Color backColor)
        {
            int g = backColor.G;
            // Black is used on bright backgrounds with strong green, or on any green above 250;
            // e.g. (200,200,200) averages 200 with G 200, giving black.
            if (((((backColor.R + g) + backColor.B) / 3) > 160 && g > 180) || g > 250) return Color.Black;
            return Color.White;
        }
    }
}
