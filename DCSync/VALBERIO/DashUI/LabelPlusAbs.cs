/*
 * A base Control that paints its own Text with a cached brush in ForeColor and keeps Text as
 * interned strings, so setting the same string again costs no redraw. Subclasses add framing or
 * reset behaviour through OnPaint and the virtual Reset.
 */
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public abstract class LabelPlusAbs : Control
    {
        #region constructor
        public LabelPlusAbs() : base()
        {
            this.Text = string.Intern(string.Empty);
            // The brush is made here because OnPaint uses it; the ForeColor setter replaces it,
            // and a colour taken from the parent reaches it in OnForeColorChanged.
            this.m_foreColorBrush = new System.Drawing.SolidBrush(this.ForeColor);
        }
        #endregion

        #region indexer
        /// <summary>
        /// Plain stored number; nothing in this class reads it.
        /// </summary>
        private int myFocusIndex;
        public int FocusIndex
        {
            get { return myFocusIndex; }
            set { myFocusIndex = value; }
        }


        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool Unlocked()
        {
            return true;
        }
        #endregion

        #region methods
        /// <summary>
        /// Returns true here; LabelPlus overrides it to restore its default text.
        /// </summary>
        public virtual bool Reset()
        {
            return true;
        }
        #endregion
        
        #region Inherited Properties
        protected System.Drawing.SolidBrush m_foreColorBrush;

        public override System.Drawing.Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            // Setting base.ForeColor can already recolour the brush through OnForeColorChanged;
            // the setter then replaces the brush anyway, disposing the old one first.
            set
            {
                base.ForeColor = value;
                if (m_foreColorBrush != null)
                    m_foreColorBrush.Dispose();
                m_foreColorBrush = new System.Drawing.SolidBrush(this.ForeColor);
            }
        }

        protected override void OnForeColorChanged(System.EventArgs e)
        {
            // The brush is recoloured in place rather than replaced.
            if (m_foreColorBrush != null)
                m_foreColorBrush.Color = this.ForeColor;
            base.OnForeColorChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The brush is cleared after disposal so the ForeColor setter and OnForeColorChanged
            // skip it.
            if (disposing && m_foreColorBrush != null)
            {
                m_foreColorBrush.Dispose();
                m_foreColorBrush = null;
            }
            base.Dispose(disposing);
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Compares references: since stored text is interned, assigning the same literal
                // again is skipped. A null value is stored as empty, and an equal but separate
                // string is interned and still causes one Invalidate.
                if ((object)this.Text != (object)value)
                {
                    base.Text = string.Intern(value ?? string.Empty);
                    this.Invalidate();
                }
            }
        }
        #endregion

       #region Events
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Text is laid out in a box that starts 3 pixels right and 2 pixels down but keeps the full
      // width and height.
      System.Drawing.RectangleF rect = new System.Drawing.RectangleF(3, 2, this.Width, this.Height);
      e.Graphics.DrawString(this.Text, this.Font, m_foreColorBrush, rect);

    }

    #endregion
    }
}
