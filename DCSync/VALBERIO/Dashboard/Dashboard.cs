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

		/// <summary>The folder of the running exe, with a trailing separator.</summary>
		public static string GetExePath()
		{
			return Const.MAIN_EXE_DIR + "\\";
		}

		public static void ShowMessage(string message)
		{
			VALBERIOMsgBox.Show(message, Const.FRIENDLY_NAME);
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
					dpi = g.DpiX / 96.0f;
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
				if (split.Length != 4)
					return false;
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
}
