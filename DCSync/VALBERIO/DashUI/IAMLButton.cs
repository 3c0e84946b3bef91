using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// Dashboard button with colour set-up, an optional count display and press state.
    /// </summary>
    public interface IAMLButton : IBase, IControl
    {
        void SetBtnColors(Color backColor, Color foreColor, Color selectColor);




        #region Counter Btn Stuff
        /// <summary>
        /// When on, the button can show the counts given by SetCountData.
        /// </summary>
        bool CountMode { get; set; }

        /// <summary>
        /// data structure: single = total count, array = current, total
        /// </summary>
        /// <param name="total"></param>
        void SetCountData(int total);

        /// <summary>
        /// data structure: single = total count, array = current, total
        /// </summary>
        /// <param name="total"></param>
        void SetCountData(string total);

        /// <summary>
        /// data structure: single = total count, array = current, total
        /// </summary>
        void SetCountData(string current, int total);

        void DrawCount();
        #endregion
        void BtnDown();
        void BtnUp();
        /// <summary>
        /// Receives the pressed state of the button.
        /// </summary>
        Action<bool> Pressed { get; set; }
    }
}
