/*
 * Text box contract that adds editing, selection and locking members to the capture-field and
 * focus-field interfaces, with a PbxIndex link to a picture box.
 */
namespace VALBERIO.DashUI
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

    using VALBERIO.Common;
    using VALBERIO.Dashboard;

    public interface ITextBoxPlus : IBase, IControl, ICaptureField, IFocusField
    {
        void Enable(bool enable);
        bool LockField(bool lockField);
        string DefaultValue { get; set; }
        int MaxLength { get; set; }
        bool Multiline { get; set; }
        IPictureBoxPlus PbxIndex { get; set; }
        bool ReadOnly { get; set; }
        void SelectAll();
        int SelectionLength { get; set; }
        int SelectionStart { get; set; }

        /// <summary>
        /// Receives the text box and the typed character, and returns a bool.
        /// </summary>
        Func<ITextBoxPlus, char, bool> KeyPressAct { get; set; }
    }
}
