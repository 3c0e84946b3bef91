/*
 * Holds one application's settings: its driver and parameters, colours, data file options, lookup
 * files and capture field list. Most setters store a value only when it differs and then raise
 * Modified through OnModified, so a listener can track changes. AppName, FriendlyNameOnly,
 * AppType, Fields and AppOrder change state without raising it. Getters substitute defaults for
 * unset colours and type. Static helpers parse text to byte, int and Color, and other classes here
 * reuse them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;



namespace VALBERIO.Dashboard
{
	public class AppMainInfo
	{
		protected string appName = string.Empty;
		protected string friendlyName = string.Empty;
		private bool lockDataFile;
		private string driver = string.Empty;
		private object driverParms = string.Empty;
		private Color rgbMain = Color.Empty;
		private Color rgbSecond = Color.Empty;
		private Color rgbSelect = Color.Empty;
		private string savePath = string.Empty;
		private DataFileType fileType;
		private bool dataAppend;
		private bool colRemove;
		private List<VALBERIO.Sync.LookupFileEx> lookupFiles = new List<VALBERIO.Sync.LookupFileEx>();
		private string dataFileName = string.Empty;

		public AppMainInfo()
		{
			Fields = new List<AppFieldInfo>();
		}

		public static Color DefaultRGBMain		{ get { return Color.FromArgb(0, 64, 128); } }
		public static Color DefaultRGBSelect	{ get { return Color.FromArgb(100, 100, 100); } }

		public string AppName
		{
			get { return appName; }
			set { appName = value; }
		}

		/// <summary>
		/// Read and write go through separate properties; FriendlyNameOnly sets the name without
		/// touching appName or raising Modified.
		/// </summary>
		public string FriendlyName { get { return friendlyName; } }
		public string FriendlyNameOnly	{ set { friendlyName = value; } }

		public string Driver
		{
			get { return driver; }
			set
			{
				if (driver != value)
				{
					driver = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public virtual object Params
		{
			get { return driverParms; }
			set
			{
				// driverParms is typed object, so != compares references: assigning an equal
				// string held in a different instance still counts as a change and raises
				// Modified.
				if (driverParms != value)
				{
					driverParms = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		/// <summary>Compares the driver parameters with those of another app.
		/// </summary>
		/// <param name="appInfo"></param>
		/// <returns></returns>
		public virtual bool ParamsEqual(AppMainInfo appInfo) { return true; }

		#region not in DB

		public Color RGBMain
		{
			get
			{
				if (rgbMain.IsEmpty)
					return DefaultRGBMain;
				return rgbMain;
			}
			set
			{
				if (rgbMain != value)
				{
					rgbMain = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public Color RGBSecond
		{
			get
			{
				// An unset secondary colour is copied from RGBMain on first read and kept, without
				// raising Modified. From then on, changes to RGBMain no longer reach RGBSecond.
				if (rgbSecond.IsEmpty) rgbSecond = RGBMain;
				return rgbSecond;
			}
			set
			{
				if (rgbSecond != value)
				{
					rgbSecond = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public Color RGBSelect
		{
			get
			{
				if (rgbSelect.IsEmpty)
					return DefaultRGBSelect;
				return rgbSelect;
			}
			set
			{
				if (rgbSelect != value)
				{
					rgbSelect = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public bool LockDataFile
		{
			get { return lockDataFile; }
			set
			{
				if (lockDataFile != value)
				{
					lockDataFile = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public string SavePath
		{
			get { return savePath; }
			set
			{
				if (savePath != value)
				{
					savePath = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public DataFileType FileType
		{
			get { return fileType; }
			set
			{
				if (fileType != value)
				{
					fileType = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public bool DataAppend
		{
			get { return dataAppend; }
			set
			{
				if (dataAppend != value)
				{
					dataAppend = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public bool ColRemove
		{
			get { return colRemove; }
			set
			{
				if (colRemove != value)
				{
					colRemove = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public List<VALBERIO.Sync.LookupFileEx> LookupFiles
		{
			get { return lookupFiles; }
		}

		public string DataFileName
		{
			get { return dataFileName; }
			set
			{
				if (dataFileName != value)
				{
					dataFileName = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		public bool NoDataFileName
		{
			// True when no name is set or the name starts with '*'; for example "*temp" gives true
			// and "data.csv" gives false.
			get { return string.IsNullOrEmpty(DataFileName) || DataFileName[0] == '*'; }
		}

		#endregion not in DB

		public List<AppFieldInfo> Fields { get; set; }

		public AppType AppType
		{
			get
			{
				// None is the field's unset default and reads as Standard, so Is and
				// CanUseStandardFields treat an untyped app as Standard.
				if (appType == AppType.None)
					return AppType.Standard;
				return appType;
			}
			set { appType = value; }
		}public void SetFriendlyAndAppName(string name)
		{
			// An unchanged name does nothing. Otherwise the display name is kept as given, and
			// appName gets DbSafe's file-safe form only when the name holds an illegal file
			// character. Modified is then raised once for both.
			if (friendlyName != name)
			{
				friendlyName = name;
				if (Database2.DbSafe.GetIllegalFileChar(name) != Database2.IllegalFileChar.None)
					appName = Database2.DbSafe.GetSafeFileString(name);
				else
					appName = name;
				OnModified(EventArgs.Empty);
			}
		}

		public bool Is(AppType type)
		{
			return AppType == type;
		}

		public virtual bool CanUseStandardFields()
		{
			return AppType == AppType.Standard;
		}

		public static byte StrToByteElseZero(string str)
		{
			// Any parse failure gives 0, such as null, non-numeric text or "256", which is outside
			// 0..255. Callers cannot tell this apart from a real 0.
			try { return Byte.Parse(str); }
			catch { return 0; }
		}

		public static int StrToIntElseZero(string str)
		{
			if (str != null)
			{
				int l = str.Length;
				// Any non-digit character returns 0 before parsing, so "-5" and " 7" both give 0
				// while "42" gives 42.
				for (int i = 0; i < l; i++)
					if (Char.IsDigit(str[i]) == false)
						return 0;
				return Int32.Parse(str);
			}
			return 0;
		}

		/// <summary>Convert a string with format "R,G,B" to a Color
		/// </summary>
		/// <param name="cStr"></param>
		/// <param name="defColor"></param>
		/// <returns>If format is invalid, returns defColor</returns>
		internal static Color ParseRgbOrDefault(string cStr, Color defColor)
		{
			// Any parse error, including null cStr or a component outside 0..255, gives
			// defColor.
			int r, g, b;
			try
			{
				string[] cSplit = cStr.Split(',');
				// "0, 64, 128" splits into three parts that are trimmed and parsed; "0,64" or
				// "0,64,128,9" has the wrong count and returns defColor.
				if (cSplit.Length != 3)
					return defColor;
				r = Int32.Parse(cSplit[0].Trim());
				g = Int32.Parse(cSplit[1].Trim());
				b = Int32.Parse(cSplit[2].Trim());
				return Color.FromArgb(r, g, b);
			}
			catch { return defColor; }

		}

		/// <summary>Occurs when the App has been modified.
		/// </summary>
		public EventHandler Modified;

		/// <summary>Raises the Modified event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.
		/// </param>
		protected void OnModified(EventArgs e)
		{
			// Modified is a public delegate field rather than an event, so any caller can replace
			// or clear it; the check skips the call when nothing is attached.
			if (Modified != null)
				Modified(this, e);
		}

		public byte AppOrder;

		public AppFieldInfo[] GetSortedCaptureFields()
		{
			if (Fields == null)
				return null;

			// Returns null rather than an empty array when Fields is null. Fields with an empty
			// CaptureName are dropped, and OrderBy keeps list order for equal CaptureOrder values.
			return Fields.Where(f => f.CaptureName != string.Empty).OrderBy(f => f.CaptureOrder).ToArray();
		}

		public bool HasValidCaptureFields { get { return Fields.Where(f => f.CaptureName != string.Empty).Count() > 0; } }

		private AppType appType;
	}
}
