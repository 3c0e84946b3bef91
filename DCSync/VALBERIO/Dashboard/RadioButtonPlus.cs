using System.Windows.Forms;

namespace VALBERIO.Dashboard
{
	/// <summary>
	/// A derivative RadioButton object.
	/// </summary>
	public class RadioButtonPlus : RadioButton
	{
		/// <summary>Capture field value
		/// </summary>
		public string CaptureValue;
	}
}
