using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace VALBERIO.Common
{
    public static class GHelper
    {
        public static void DoUIActionLater(object control, Action action, int delay)
        {
            Control c = control as Control;
            if (c == null || action == null)
                return;
            // [control, action, delay]
            object[] o = new object[] { c, action, delay };
            // The wait runs on a pool thread so the caller's thread is not blocked.
            ThreadPool.QueueUserWorkItem(new WaitCallback(DoUIActionInAnotherThread), o);
        }

        private static void DoUIActionInAnotherThread(object b)
        {
            object[] oa = b as object[];
            Control c = oa[0] as Control;
            Action a = oa[1] as Action;
            int delay = (int)oa[2];
            if (delay > 0)
                Thread.Sleep(delay);
            // The control may be disposed during the sleep; the action then never runs.
            if (c != null && !c.IsDisposed)
                c.BeginInvoke(a);
        }

        public static void DrawStringCentered(string text, Graphics g, float emSize, FontStyle style, int x, int y)
        {
            // The font is created fresh and disposed after drawing.
            using (Font f = CEDraw.GetFontNoRef(emSize, style))
            using (SolidBrush sb = new SolidBrush(Color.White))
            using (StringFormat sf = new StringFormat())
            {
                // Centring on both axes makes (x, y) the middle of the text.
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                g.DrawString(text, f, sb, x, y, sf);
            }
        }

        /// <summary>
        /// Draws a single 1px point
        /// </summary>
        public static void DrawPoint(Graphics g, Brush b, int x, int y)
        {
            // A 1x1 fill marks one pixel.
            g.FillRectangle(b, x, y, 1, 1);
        }

        public static void DoEvents()
        {
            Application.DoEvents();
        }
    }
}
