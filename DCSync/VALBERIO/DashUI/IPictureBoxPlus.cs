/*
 * Picture box contract that points to a text box through TbxIndex, while ITextBoxPlus points back
 * through PbxIndex.
 */
namespace VALBERIO.DashUI
{
	using System;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using VALBERIO.Common;
	using VALBERIO.Dashboard;

    public interface IPictureBoxPlus : IBase, IControl
    {
        ITextBoxPlus TbxIndex { get; set; }
        event EventHandler MouseUpAct;
        void Lock(bool yes);
    }
}
