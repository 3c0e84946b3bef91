/*
 * A text box used as a capture field on dashboard forms. Its input rules come from an AppFieldInfo
 * stored in Tag, which UseScanner, NeedData and Reset all read, so Tag must hold one before they
 * are called. It also marks Enter and the Up and Down arrow keys as handled before the base
 * control processes them.
 */
using System;

namespace VALBERIO.Dashboard
{
    public class TextBoxPlus : System.Windows.Forms.TextBox, ICaptureField, IFocusField
    {
        public PictureBoxPlus PbxIndex;
        /// <summary>
        /// Plain storage behind FocusIndex; nothing in this class sets it.
        /// </summary>
        private int focusIndex;

        public TextBoxPlus() : base()
        {
        }

        public int FocusIndex
        {
            get { return focusIndex; }
            set { focusIndex = value; }
        }

        public bool UseScanner
        {
            // True only when the Scanner bit is set in the field's AllowedInput flags.
            get { return (((this.Tag as AppFieldInfo).AllowedInput & AllowedInputType.Scanner) == AllowedInputType.Scanner); }
        }

        public bool NeedData()
        {
            // Compares against the trimmed text: with MinLength 3, the text " ab " counts as 2
            // characters and still needs data.
            return ((this.Tag as AppFieldInfo).MinLength > this.Text.Trim().Length);
        }

        public bool Unlocked()
        {
            return !this.ReadOnly;
        }

        public bool Reset()
        {
            // Read-only boxes keep their text and report false, so callers can tell whether
            // anything was reset.
            if (!this.ReadOnly)
            {
                AppFieldInfo finfo = this.Tag as AppFieldInfo;
                if (finfo.DefaultValType == DefaultValType.Text)
                    this.Text = finfo.DefaultValue;
                else if (finfo.DefaultValType == DefaultValType.CustomFormat)
                    this.Text = finfo.GetCustomFormatString();
                else
                    this.Text = string.Empty;
                return true;
            }
            return false;
        }

        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            // Marking Enter handled stops the box from acting on it.
            if (e.KeyChar == '\r')
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            // Up and Down are marked handled on both key down and key up before the base call, so
            // event subscribers already see them as handled.
            if (e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down)
                e.Handled = true;
            base.OnKeyUp(e);
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down)
                e.Handled = true;
            base.OnKeyDown(e);
        }
    }
}
