using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// Touch scroll strip that DataGridEx puts beside the expanded grid: an up arrow at the top
    /// and a down arrow at the bottom, each BarHeight high.
    /// </summary>
    public class ScrollBarEx : Control
    {
        private const int BAR_HEIGHT = 20;

        public ScrollBarEx(Point location, Size size)
        {
            Location = location;
            Size = size;
            BackColor = Color.DarkGray;
        }

        /// <summary>
        /// The thickness of the strip and the height of each arrow.
        /// </summary>
        public int BarHeight
        {
            get { return BAR_HEIGHT; }
        }

        /// <summary>
        /// 'U' for the upper half of the strip, 'D' for the lower half.
        /// </summary>
        public char GetHitType(int x, int y)
        {
            return y < Height / 2 ? 'U' : 'D';
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ArrowPainter.Draw(e.Graphics, new Rectangle(0, 0, Width, BarHeight), true);
            ArrowPainter.Draw(e.Graphics, new Rectangle(0, Height - BarHeight, Width, BarHeight), false);
        }
    }

    /// <summary>
    /// The arrow strip under the expanded grid: its "up" arrow is at the left end and its "down"
    /// arrow at the right end, each as wide as the strip is high.
    /// </summary>
    public class VScrollBarExN : Control
    {
        public VScrollBarExN(Point location, Size size)
        {
            Location = location;
            Size = size;
            BackColor = Color.DarkGray;
        }

        public bool ArrowUpHit(int x, int y)
        {
            return x < Height;
        }

        public bool ArrowDownHit(int x, int y)
        {
            return x >= Width - Height;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ArrowPainter.Draw(e.Graphics, new Rectangle(0, 0, Height, Height), true);
            ArrowPainter.Draw(e.Graphics, new Rectangle(Width - Height, 0, Height, Height), false);
        }
    }

    internal static class ArrowPainter
    {
        /// <summary>
        /// A black triangle pointing up or down, centred in r.
        /// </summary>
        internal static void Draw(Graphics g, Rectangle r, bool up)
        {
            int cx = r.X + r.Width / 2, h = r.Height / 3;
            int top = r.Y + h, bottom = r.Bottom - h;
            Point[] p = up
                ? new[] { new Point(cx, top), new Point(cx - h, bottom), new Point(cx + h, bottom) }
                : new[] { new Point(cx, bottom), new Point(cx - h, top), new Point(cx + h, top) };
            g.FillPolygon(Brushes.Black, p);
        }
    }
}
