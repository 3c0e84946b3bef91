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
	/// <summary>Provides access to the product acronym.
	/// </summary>
	public static class Dashboard
	{
		internal static string GetAcronym()
		{
			return Const.ACRONYM;
		}
	}

	/// <summary>
	/// A data file named "friendly.app.EXT", where EXT is Const.EXTENSION, sent to the client as a
	/// NetDataFile task.
	/// </summary>
	public class DCDataFileDevice : Network.ServerTaskAbs
	{
		protected const string FILE_NAME = "FileName";

		private string fileName;
		private string fullPathAndFileName;
		private bool predefinedFriendlyName;
		private string associatedApp;
		private string friendlyName = string.Empty;
		private string friendlyNameDefault = string.Empty;

		protected DCDataFileDevice(XmlNode node, string pcStoragePath)
			: base(node)
		{
			// base(node) runs SetIncomingTaskValues first, and this class ignores incoming values,
			// so FileName is still null here unless a derived override sets it.
			fullPathAndFileName = pcStoragePath + FileName;
		}

		/// <summary>Initializes the device from a full path and file name.
		/// </summary>
		/// <param name="fullPathAndFileName">Full path and file name of the data file.
		/// </param>
		public DCDataFileDevice(string fullPathAndFileName)
			: base(null)
		{
			this.fullPathAndFileName = fullPathAndFileName;
			FileName = System.IO.Path.GetFileName(fullPathAndFileName);
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
			protected set
			{
				if (string.IsNullOrEmpty(value) == true)
					return;
				// Only names with exactly three dot-separated parts and the expected extension are
				// accepted. Any other name is dropped without notice, so Valid() stays false.
				string[] sSplit = value.Split('.');
				if (sSplit.Length == 3 && sSplit[2] == Const.EXTENSION)
				{
					friendlyNameDefault = sSplit[0];
					associatedApp = sSplit[1];
					fileName = value;
				}
			}
		}

		public string FriendlyName
		{
			get
			{
				if (string.IsNullOrEmpty(friendlyName))
					return friendlyNameDefault;
				return friendlyName;
			}
			set
			{
				string[] sSplit = value.Split('.');
				// A value of the form "D_FILENAME.x" swaps the marker for the default friendly
				// name and leaves predefinedFriendlyName as it was.
				if (sSplit.Length == 2 && sSplit[0] == Const.D_FILENAME)
				{
					// A null value throws at Split.
					friendlyName = value.Replace(Const.D_FILENAME, friendlyNameDefault);
				}
				else
				{
					predefinedFriendlyName = string.IsNullOrEmpty(value) == false;
					friendlyName = value;
				}
			}
		}

		public string FullPathAndFileName
		{
			get { return fullPathAndFileName; }
		}

		public string DefaultFriendlyName
		{
			get { return friendlyNameDefault; }
		}

		public bool HasPredefinedFileName
		{
			get { return predefinedFriendlyName; }
		}

		public string AssociatedApp
		{
			get { return associatedApp; }
		}

		public bool Valid()
		{
			return !string.IsNullOrEmpty(FileName);
		}

		protected override void SetIncomingTaskValue(string name, string val)
		{
		}

		protected override Network.SvrTaskType SetOutgoingValues(XmlDocument doc, XmlNode node)
		{
			XmlDocHelp.AddNewNode(doc, FILE_NAME, node, FileName);
			return Network.SvrTaskType.NetDataFile;
		}
	}

	/// <summary>
	/// Common Dashboard(DCSuite) definitions to both Server and Client
	/// </summary>
	public class DCSuiteClass
	{
		public const string DEVICE_XML_FILE_NAME = "VALBERIO_App.xml";
		public const string ROOT_XML_TAG = "DCSuite";
		public const string MAIN_XML_TAG_INCASING_APPS = "AppInfo";
		public const string DEVICE_SERIAL_NUMBER = "SN";
	}

	/// <summary>
	/// DPI (Dots Per Inch) is used to set the font size depending on the monitor's settings
	/// </summary>
	public static class DPI
	{
		/// <summary>GetFont
		/// </summary>
		/// <param name="emSize">Font size</param>
		/// <param name="style">Font style</param>
		/// <returns>The returned Font object.</returns>
		public static Font GetFont(float emSize, FontStyle style)
		{
			return GetFontNoRef(emSize, style);
		}

		/// <summary>Create a font and do not add a reference
		/// </summary>
		/// <param name="emSize">Font size</param>
		/// <param name="style">Font style</param>
		/// <returns>The returned font object, or null if it could not be created.</returns>
		public static Font GetFontNoRef(float emSize, FontStyle style)
		{
			// The DPI scale is worked out once from a throwaway control and cached. At 144 DPI the
			// scale is 1.5, so a request for 12 gives a 8-point font, which keeps the on-screen
			// size fixed.
			if (dpi == 0)
			{
				using (Control desktopReference = new Control())
				using (System.Drawing.Graphics g = desktopReference.CreateGraphics())
				{
					dpi = ((float)g.DpiX) / 96.0f;
				}
			}
			try
			{
				// Returns null rather than throwing, so callers must check the result.
				return new Font("Lucida Console", emSize / dpi, style);
			}
			catch (System.Exception)
			{
				return null;
			}

		}
		private static float dpi = 0;
	}

	/// <summary>Static class that provides additional utility methods.
	/// </summary>
	public static class HelperMethods
	{
		/// <summary>Sort by tag and convert a List to an Array.
		/// </summary>
		/// <typeparam name="T">Control type.</typeparam>
		/// <param name="collection">Collection to convert and sort.</param>
		/// <returns>Sorted result.</returns>
		/// <remarks>This routine does not modify the original list, only orders the returned array;
		/// use this method if you want to keep the original in an unsorted state.</remarks>
		public static T[] GetArraySortByTag<T>(List<T> collection) where T : Control 
		{
			// Each Tag must convert to an int; a null Tag counts as 0, and a non-numeric Tag
			// throws.
			return collection.OrderBy(c => Convert.ToInt32(c.Tag)).ToArray();
		}

		/// <summary>Sort by tag.
		/// </summary>
		/// <typeparam name="T">Control type.</typeparam>
		/// <param name="collection">Collection to sort.</param>
		/// <returns>Sorted result.</returns>
		public static List<T> GetListSortByTag<T>(List<T> collection) where T : Control
		{
			return collection.OrderBy(c => Convert.ToInt32(c.Tag)).ToList();
		}

		/// <summary>Tests if a string is legal.
		/// </summary>
		/// <param name="type">Test as this type.</param>
		/// <param name="str">String to test.</param>
		/// <returns>Returns true if legal; otherwise false.</returns>
		public static bool IsLegalString(AllowedCharType type, string str)
		{
			string emsg = null;
			switch (type)
			{
				// Only the null or non-null state of emsg is used; the text is never shown.
				case AllowedCharType.Digit:
					if (!IsDigitsOnly(str))
						emsg = "0123456789";
					break;
				case AllowedCharType.Numeric:
					if (!IsNumericString(str))
						emsg = "0123456789.";
					break;
				case AllowedCharType.Alpha:
					if (!IsAlphaString(str))
						emsg = "@%";
					break;
				case AllowedCharType.AlphaNumeric:
					if (!IsAlphaNumericString(str))
						emsg = "A-Za-z0-9";
					break;
			}
			if (emsg == null)
				return true;
			return false;
		}

		internal static bool IsDigitsOnly(string str)
		{
			for (int i = 0; i < str.Length; i++)
				if (Char.IsDigit(str[i]) == false && str[i] != (char)Keys.Back && str[i] != (char)Keys.Enter)
					return false;
			return true;
		}

		internal static bool IsNumericString(string str)
		{
			for (int i = 0; i < str.Length; i++)
				if (Char.IsDigit(str[i]) == false && str[i] != '.' && str[i] != (char)Keys.Back && str[i] != (char)Keys.Enter)
					return false;
			return true;
		}

		internal static bool IsAlphaString(string str)
		{
			for (int i = 0; i < str.Length; i++)
				if (Char.IsLetter(str[i]) == false && str[i] != (char)Keys.Back && str[i] != (char)Keys.Enter)
					return false;
			return true;
		}

		internal static bool IsAlphaNumericString(string str)
		{
			for (int i = 0; i < str.Length; i++)
				if (Char.IsLetterOrDigit(str[i]) == false && str[i] != (char)Keys.Back && str[i] != (char)Keys.Enter)
					return false;
			return true;
		}

		public static bool FormatIPAddress(ref string ipAddress)
		{
			try
			{
				ipAddress = ipAddress.Trim();
				string[] split = ipAddress.Split('.');
				byte[] p = new byte[4];
				for (int i = 0; i < 4; i++)
					p[i] = Byte.Parse(split[i]);
				System.Net.IPAddress ip = new System.Net.IPAddress(p);
				ipAddress = ip.ToString();
				return true;
			}
			catch { }
			return false;
		}

		public static bool FormatPort(ref string port)
		{
			try
			{
				int p = Int32.Parse(port);
				port = p.ToString();
				// The port is normalized even when out of range; only 10021..65535 returns true.
				return p > 10020 && p < 65536;
			}
			catch { }
			return false;
		}
	}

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

	/// <summary>Simple label but with a border.
	/// </summary>
	public class LabelPlus : LabelPlusAbs, ICaptureField
	{
		private Pen foreColorPen;

		public LabelPlus()
		{
			foreColorPen = new Pen(Color.Black);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The border is drawn after the base paint and inset by one pixel so it fits inside
			// the client area.
			e.Graphics.DrawRectangle(foreColorPen, 0, 0, Width - 1, Height - 1);
		}

		/// <summary>Reset the caption value.
		/// </summary>
		/// <returns>Always returns true.</returns>
		public override bool Reset()
		{
			AppFieldInfo info = Tag as AppFieldInfo;
			if (info.DefaultValType == DefaultValType.Text)
				Text = info.DefaultValue;
			else if (info.DefaultValType == DefaultValType.CustomFormat)
				Text = info.GetCustomFormatString();
			else
				Text = string.Empty;
			return true;
		}

		object ICaptureField.Tag { get { return Tag; } }
	}

	/// <summary>Base data for LabelPlus.
	/// </summary>
	public abstract class LabelPlusAbs : Control, IFocusField
	{
		public LabelPlusAbs()
		{
			// Text is interned, so a reference compare in the Text setter can skip redraws for
			// equal strings.
			Text = string.Intern(string.Empty);
			m_foreColorBrush = new SolidBrush(ForeColor);
		}

		public bool UseScanner { get { return false; } }

		protected SolidBrush m_foreColorBrush = null;

		private int focusIndex;

		public int FocusIndex
		{
			get { return focusIndex; }
			set { focusIndex = value; }
		}

		/// <summary>Always false; can't set focus to a LabelPlus.
		/// </summary>
		/// <returns>False.</returns>
		public bool NeedData() { return false; }

		/// <summary>Always true regardless of locked state.
		/// </summary>
		/// <returns>True.</returns>
		public bool Unlocked() { return true; }

		public virtual bool Reset()
		{
			return true;
		}

		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				base.ForeColor = value;
				if (m_foreColorBrush != null)
					m_foreColorBrush.Dispose();
				// The brush is rebuilt on each colour change because OnPaint draws with the brush,
				// not with ForeColor.
				m_foreColorBrush = new SolidBrush(ForeColor);
			}
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				if (!object.ReferenceEquals(Text, value))
				{
					base.Text = string.Intern(value);
					Invalidate();
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			RectangleF rect = new RectangleF(3, 2, Width, Height);
			e.Graphics.DrawString(Text, Font, m_foreColorBrush, rect);
		}

		#region IControl Members
		//Explicit interface member implementation allows the class to only indicate support for the interface.

		bool IFocusField.Enabled
		{
			get { return this.Enabled; }
			set { this.Enabled = value; }
		}

		bool IFocusField.Focus() { return this.Focus(); }

		IAsyncResult IFocusField.BeginInvoke(Delegate d) { return this.BeginInvoke(d); }

		Control IFocusField.Parent { get { return this.Parent; } }

		object IFocusField.Tag { get { return this.Tag; } }

		#endregion IControl Members
	}

	/// <summary>Base lookup file exchanged between server and client
	/// </summary>
	public class LookupFileBase : Network.ServerTaskAbs, IDbSearchFile
	{
		/// <summary>DBase table name
		/// </summary>
		public const string TABLE_NAME = "Lookup";

		public const string REAL_FILE_NAME = "RealFileName";

		/// <summary>This is not the External file; It is the file that gets included in a DataFile
		/// </summary>
		private string realFileName;

		/// <summary>set via Flags
		/// </summary>
		protected LookupFlags m_flags;

		public LookupFileBase()
			: base(null)
		{}
		public LookupFileBase(XmlNode node) : base(node)
		{}

		public string GetTableName()
		{
			return LookupFileBase.TABLE_NAME;
		}

		public string RealFileName
		{
			get { return realFileName; }
			set { realFileName = value; }
		}

		public LookupFlags Flags
		{
			get { return m_flags; }
			set
			{
				if (m_flags != value)
				{
				    m_flags = value;
                    OnModified(EventArgs.Empty);
				}
			}
		}

		public bool FlagsExist(LookupFlags flags)
		{
			return (m_flags & flags) == flags;
		}
        
		/// <summary>Called after Flags has been set.
		/// </summary>
		/// <param name="e">See EventArgs.</param>
        protected virtual void OnModified(EventArgs e)
        {}
        
        /// <summary>Initializes the file name.
        /// </summary>
        /// <param name="node">Set the file name from this node's value.</param>
        public virtual void Init(XmlNode node)
        {
        	foreach (XmlNode child in node.ChildNodes)
				SetIncomingTaskValue(child.Name, child.InnerText);
        }

		protected override void SetIncomingTaskValue(string name, string val)
		{
			// Empty values are skipped, and so is anything after Trim.
			if (val.Length == 0)
				return;
			switch (name)
			{
				case LookupFileBase.REAL_FILE_NAME:
					RealFileName = val.Trim();
					break;
				case LookupDB.FLAGS:
					byte bitValue = 0;
					// A flags value that doesn't parse becomes 0, meaning no flags. It is set
					// through the field, so OnModified is not raised.
					try { bitValue = Byte.Parse(val.Trim()); }
					catch {}
				    m_flags = (LookupFlags)bitValue;
					break;
			}
		}

		protected override Network.SvrTaskType SetOutgoingValues(XmlDocument doc, XmlNode node)
		{
			XmlDocHelp.AddNewNode(doc, LookupFileBase.REAL_FILE_NAME, node, RealFileName);
			return Network.SvrTaskType.LookupUpdate;
		}
	}
}
