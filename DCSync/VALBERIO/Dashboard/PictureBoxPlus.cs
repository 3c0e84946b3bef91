using System.ComponentModel;
using System.Windows.Forms;


namespace VALBERIO.Dashboard
{
	/// <summary>Picture data type Form Control for screen captures
	/// </summary>
	public class PictureBoxPlus : PictureBox, ISupportInitialize
	{
		/// <summary>
		/// A public field with no logic in this class; the field holds whatever the caller assigns.
		/// </summary>
		public TextBoxPlus TbxIndex;

		#region ISupportInitialize Members

		public void BeginInit()
		{}

		public void EndInit()
		{}

		#endregion
	}
}
