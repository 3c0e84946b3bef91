using System.Drawing;
using VALBERIO.Common;
using VALBERIO.DashUI;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Builds an app's field pages on its view: one control per field of AppInfo.Fields7 by its
    /// ControlType, in list order, starting a new page when a field no longer fits. Hidden fields
    /// (ControlType.None) get no control. Every field control is tagged with its field index + 1
    /// and every page with its page index.
    /// </summary>
    public class HideTabLogic
    {
        private const int FIELD_LEFT = 12;
        private const int FIELD_WIDTH = 216;
        private const int PAGE_HEIGHT = 172;
        private const int CAPTION_HEIGHT = 23;

        private readonly ControlLogic logic;
        private PanelManager pages;

        public HideTabLogic(ControlLogic logic)
        {
            this.logic = logic;
        }

        public int TabPageCount
        {
            get { return pages == null ? 0 : pages.PageCount; }
        }

        public void SetHideTabLogic(IAppView app, AppInfo appInfo)
        {
            pages = new PanelManager(0, app.Width);
            IPanelEx page = null;
            int top = 0;
            for (int i = 0; i < appInfo.Fields7.Count; i++)
            {
                FieldInfo f = appInfo.Fields7[i];
                int height = GetFieldHeight(f);
                if (height == 0)
                {
                    continue;
                }
                // A field taller than a page still gets a page of its own.
                if (page == null || (top > 0 && top + height > PAGE_HEIGHT))
                {
                    page = pages.GetPanel(app, 1.0);
                    top = 0;
                }
                switch (f.CntrlType)
                {
                    case ControlType.RadioButtons:
                        CntlHelp.SetNewRadioBtnField(app, page, FIELD_LEFT, top, i, f.MinLength, f.MaxLength);
                        break;
                    case ControlType.TextOnly:
                        AddField(page, CntlHelp.CreateView(typeof(ITextOnlyPlus)), top, height, i);
                        break;
                    case ControlType.SmallLabelBox:
                    case ControlType.LargeLabelBox:
                    case ControlType.XL_LabelBox:
                    case ControlType.XXL_LabelBox:
                        AddField(page, CntlHelp.CreateView(typeof(ILabelEx)), top, CAPTION_HEIGHT, i);
                        AddField(page, CntlHelp.CreateView(typeof(ILabelPlus)), top + CAPTION_HEIGHT, height - CAPTION_HEIGHT, i);
                        break;
                    default:
                        CntlHelp.SetNewTextBoxPlus(page, FIELD_LEFT, top, FIELD_WIDTH, height - CAPTION_HEIGHT, i,
                            f.LockType != LockType.None, GetTextBoxDefault(f));
                        break;
                }
                top += height;
            }
        }

        public void SetHideTabPage(int pageIndex)
        {
            pages.MoveToPage(pageIndex);
        }

        /// <summary>
        /// The height a field takes on its page, caption included; 0 for a hidden field.
        /// </summary>
        private static int GetFieldHeight(FieldInfo f)
        {
            switch (f.CntrlType)
            {
                case ControlType.None:
                    return 0;
                case ControlType.RadioButtons:
                    return f.MaxLength < 3 ? 52 : f.MaxLength < 5 ? 107 : 162;
                case ControlType.TextOnly:
                    return 2 * CAPTION_HEIGHT;
                case ControlType.SmallTextBox:
                case ControlType.SmallLabelBox:
                    return CAPTION_HEIGHT + 30;
                case ControlType.LargeTextBox:
                case ControlType.LargeLabelBox:
                    return CAPTION_HEIGHT + 52;
                case ControlType.XL_TextBox:
                case ControlType.XL_LabelBox:
                    return CAPTION_HEIGHT + 74;
                default:
                    return CAPTION_HEIGHT + 96;
            }
        }

        /// <summary>
        /// The text a text box goes back to on Reset: the fixed default, or the empty mask.
        /// </summary>
        private static string GetTextBoxDefault(FieldInfo f)
        {
            if (f.DefaultValType == DefaultValType.Hardcoded_Default || f.DefaultValType == DefaultValType.Hidden)
            {
                return f.DefaultValue;
            }
            if (f.AllowedChars == AllowedCharType.Format)
            {
                return f.GetAllowedFormat();
            }
            return null;
        }

        private static void AddField(IPanelEx page, IControl c, int top, int height, int fieldIndex)
        {
            c.Font = CEDraw.GetFont(14f, FontStyle.Regular);
            c.Location = new Point(FIELD_LEFT, top);
            c.Size = new Size(FIELD_WIDTH, height);
            c.Tag = fieldIndex + 1;
            CntlHelp.Add(page, c);
        }
    }
}
