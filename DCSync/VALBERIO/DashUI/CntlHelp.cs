using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// Bridges IControl objects to Windows Forms. Every method treats its IControl arguments as
    /// Control instances.
    /// </summary>
    public static class CntlHelp
    {
        public static void Add(IControl parent, IControl child)
        {
            // A parent that is not a Control makes tpar null, and the Add call throws.
            var tpar = parent as Control;
            var tchild = child as Control;
            tpar.Controls.Add(tchild);
        }

        /// <summary>
        /// Lists direct children only, without recursion. Children that do not implement IControl
        /// are skipped.
        /// </summary>
        public static List<IControl> GetIControls(IControl control)
        {
            var list = new List<IControl>();
            foreach (var c in (control as Control).Controls)
            {
                var i = (c as IControl);
                if (i != null )
                {
                    list.Add(i);
                }
            }
            return list;
        }

        public static IControl GetParent(IControl child)
        {
            // Returns null when there is no parent or the parent is not an IControl.
            return (child as Control).Parent as IControl;
        }

        /// <summary>
        /// Anything that is not a Form is silently ignored. Application.Run blocks until that form
        /// closes.
        /// </summary>
        public static void Run(IControl form)
        {
            Form f = form as Form;
            if (f != null)
            {
                Application.Run(f);
            }
        }

        public static void Exit()
        {
            Application.Exit();
        }

        public static void HideCursor()
        {
            Cursor.Hide();
        }

        /// <summary>
        /// Matches the exact interface type only. A derived or unlisted type throws.
        /// </summary>
        public static IControl CreateView(Type type)
        {
            if (type == typeof(ITextOnlyPlus)) return new TextOnlyPlus();
            if (type == typeof(ILabelPlus)) return new LabelPlus();
            if (type == typeof(ILabelEx)) return new LabelEx();
            if (type == typeof(IDataGridEx)) return new DataGridEx();
            if (type == typeof(IAppView)) return new VALBERIOApp();
            throw new Exception("No such IControl registered in CntlHelp. " + type.ToString() + ". Please add the requested IControl.");
        }

        /// <summary>
        /// Builds a 23 px caption label with the text box directly under it. Every part is tagged
        /// appFieldIndex + 1, so index 0 gives tag 1.
        /// </summary>
        public static void SetNewTextBoxPlus(IPanelEx panel, int left, int top, int tbxWidth, int tbxHeight, int appFieldIndex, bool useLock, string dfltVal)
        {
            ILabelEx lField = new LabelEx();
            var f = CEDraw.GetFont(14f, FontStyle.Regular);
            lField.Font = f;
            lField.Location = new System.Drawing.Point(left, top);
            lField.Size = new System.Drawing.Size(tbxWidth, 23);
            lField.Tag = appFieldIndex + 1;
            ITextBoxPlus tbxField = new TextBoxPlus();
            tbxField.Font = f;
            tbxField.Location = new System.Drawing.Point(left, top + lField.Height);
            tbxField.Tag = appFieldIndex + 1;

            // Heights above 30 switch the text box to multiline.
            if (tbxHeight > 30)
            {
                tbxField.Multiline = true;
            }
            if (dfltVal != null)
            {
                tbxField.DefaultValue = dfltVal;
            }
            IPictureBoxPlus picBox = null;
            // The lock icon takes 42 px from the right of the field. Example: a width of 216
            // leaves a 174 px text box, with the 42x30 icon at left + 174.
            if (useLock)
            {
                tbxField.Size = new System.Drawing.Size(tbxWidth - 42, tbxHeight);
                picBox = new PictureBoxPlus();
                picBox.Size = new System.Drawing.Size(42, 30);
                picBox.Location = new System.Drawing.Point(left + tbxField.Width, tbxField.Location.Y);
                picBox.Tag = appFieldIndex + 1;
            }
            else
            {
                tbxField.Size = new System.Drawing.Size(tbxWidth, tbxHeight);
            }

            Add(panel, lField);
            Add(panel, tbxField);
            if (picBox != null)
            {
                Add(panel, picBox);
            }
        }

        /// <summary>
        /// The group height depends on maxLength: 1–2 gives 52, 3–4 gives 107, 5 or more gives 162.
        /// A maxLength of 0 or less creates no buttons and keeps the 52 px size.
        /// </summary>
        public static void SetNewRadioBtnField(IControl parent, IPanelEx panel, int left, int top, int appFieldIndex, int minLength, int maxLength)
        {
            RBtnGroupBox rField = new RBtnGroupBox();
            rField.Location = new System.Drawing.Point(left, top);
            // The group takes the parent's background colour, not the panel's.
            rField.BackColor = parent.BackColor;
            rField.Tag = appFieldIndex + 1;
            rField.MinLength = minLength;
            if (maxLength < 3)
                rField.Size = new System.Drawing.Size(216, 52); //Use 1 to 2
            else if (maxLength < 5) 
                rField.Size = new System.Drawing.Size(216, 107); //Use 3 to 4
            else
                rField.Size = new System.Drawing.Size(216, 162); //Use 5+

            var radButtons = new List<IRadioButtonPlus>();
            RadioButtonPlus radioButton;
            int offsetTop = 0;
            var f = CEDraw.GetFont(14f, FontStyle.Regular);
            for (int i = 0; i < maxLength; i++ )
            {
                radioButton = new RadioButtonPlus();
                radioButton.Font = f;
                radioButton.Location = new System.Drawing.Point(0, offsetTop);
                // Each button is made 3 px taller than its default height. offsetTop then advances
                // by that new height, so the buttons stack without overlap.
                radioButton.Size = new System.Drawing.Size(216, radioButton.Height + 3);
                offsetTop += radioButton.Height;
                radButtons.Add(radioButton);
            }
            rField.SetRadioButtons(radButtons);

            Add(panel, rField);
        }


    }
}
