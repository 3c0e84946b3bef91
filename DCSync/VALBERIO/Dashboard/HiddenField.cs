using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using VALBERIO.Sync;
using VALBERIO.Xml;


namespace VALBERIO.Dashboard
{
	/// <summary>Hidden textBox that NEVER should have form focus.
	/// </summary>
	public class HiddenField : ICaptureField
	{
		private object tag;
		private string text = string.Empty;

		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>Reset the hidden field's text value only if its default value comes from a lookup field
		/// </summary>
		/// <returns>Always returns true.
		/// </returns>
		public bool Reset()
		{
			// Throws if Tag is not an AppFieldInfo.
			if ((Tag as AppFieldInfo).DefaultValType == DefaultValType.LookupField)
				text = string.Empty;
			return true;
		}
	}
}
