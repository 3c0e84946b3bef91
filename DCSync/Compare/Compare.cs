using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.DashUI;

namespace Compare
{
    /// <summary>
    /// Screen of the compare app: two scans go into fields 1 and 2 and are verified against each
    /// other; the affirmation line and the scanner's feedback tell whether they matched. While
    /// capturing, field 3 takes the data that goes with the scans.
    /// </summary>
    public class Compare : VALBERIOApp
    {
        PanelEx fields;
        Label affirmation;
        bool captureData;
        Action goodScanAction, badScanAction;

        public bool CaptureData
        {
            get { return captureData; }
            set
            {
                // Field 3 exists only while capturing, since its Tag points at the app's third
                // field.
                if (value && !captureData)
                    CntlHelp.SetNewTextBoxPlus(fields, 12, 121, 216, 30, 2, false, null);
                captureData = value;
            }
        }

        public Action GoodScanAction
        {
            get { return goodScanAction; }
            set { goodScanAction = value; }
        }

        public Action BadScanAction
        {
            get { return badScanAction; }
            set { badScanAction = value; }
        }

        /// <summary>
        /// Lays out the two scan fields; runs once, before the logic starts on this view.
        /// </summary>
        public void Init()
        {
            if (fields != null)
                return;
            fields = new PanelEx();
            fields.Location = new Point(0, 20);
            fields.Size = new Size(240, 239);
            fields.BackColor = BackColor;
            CntlHelp.SetNewTextBoxPlus(fields, 12, 5, 216, 30, 0, false, null);
            CntlHelp.SetNewTextBoxPlus(fields, 12, 63, 216, 30, 1, false, null);
            affirmation = new Label();
            affirmation.Location = new Point(12, 185);
            affirmation.Size = new Size(216, 40);
            affirmation.Font = CEDraw.GetFont(16f, FontStyle.Bold);
            affirmation.TextAlign = ContentAlignment.MiddleCenter;
            affirmation.Visible = false;
            fields.Controls.Add(affirmation);
            Controls.Add(fields);
        }

        /// <summary>
        /// The two scans match when both are filled and equal.
        /// </summary>
        public void Verify2()
        {
            TextBox first = null, second = null;
            foreach (Control c in fields.Controls)
            {
                TextBox t = c as TextBox;
                if (t == null)
                    continue;
                if (first == null)
                    first = t;
                else if (second == null)
                    second = t;
            }
            bool good = first.Text.Length > 0 && first.Text == second.Text;
            affirmation.Text = good ? "MATCH" : "NO MATCH";
            affirmation.BackColor = good ? Color.LimeGreen : Color.Red;
            affirmation.ForeColor = CEDraw.GetFontColor(affirmation.BackColor);
            affirmation.Visible = true;
            Action feedback = good ? goodScanAction : badScanAction;
            if (feedback != null)
                feedback();
        }

        public void ResetAffirmation()
        {
            affirmation.Visible = false;
        }
    }
}
