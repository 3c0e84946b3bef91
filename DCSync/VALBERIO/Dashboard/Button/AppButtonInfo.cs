/*
 * Builds read-only button data for one application from a dictionary of tag values, keyed by the
 * tag names GetAppBtnTags lists. InitFromAppNodeValues checks the tags in a fixed order and
 * returns an error message at the first problem, or an empty string on success. Fields set before
 * a failure keep their values.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;


namespace VALBERIO.Dashboard.Button
{
	public class AppButtonInfo
	{
		private string appName;
		private string friendlyName;
		private Color rgbMain;
		private Color rgbSecond;
		private byte appOrder;
		private AppType appType;
		private string driver;

		public AppButtonInfo()
		{ }

		public string AppName { get { return appName; } }

		public string FriendlyName { get { return friendlyName; } }

		public Color RGBMain { get { return rgbMain; } }

		public Color RGBSecond { get { return rgbSecond; } }

		public byte AppOrder
		{
			get { return appOrder; }
			set { appOrder = value; }
		}

		public AppType AppType
		{
			get { return appType; }
			set { appType = value; }
		}

		public string Driver
		{
			get { return driver; }
			set { driver = value; }
		}

		public static string[] GetAppBtnTags()
		{
			return new string[] {
                App.v_appnameTag,
                App.v_friendlynameTag,
                App.v_rgbmainTag,
                App.v_rgbsecondTag,
                App.v_apporderTag,
                App.v_apptypeTag,
                App.v_driverTag};
		}

		public string InitFromAppNodeValues(Dictionary<string, string> values)
		{
			string str = string.Empty;
			// The friendly name is read first because every later error message includes it; this
			// first message cannot, so it is written out here.
			if (!values.TryGetValue(App.v_friendlynameTag, out str))
				return "tag from AppInfo file not found";
			if (str == string.Empty)
				return "invalid friendly name";
			friendlyName = str;

			if (!values.TryGetValue(App.v_appnameTag, out str))
				return get_tag_error_string(App.v_appnameTag);
			if (str == string.Empty || Database2.DbSafe.GetIllegalFileChar(str) != Database2.IllegalFileChar.None)
				return "Application " + friendlyName + " has an invalid name";
			appName = str;

			if (!values.TryGetValue(App.v_rgbmainTag, out str))
				return get_tag_error_string(App.v_rgbmainTag);
			rgbMain = AppMainInfo.ParseRgbOrDefault(str, Color.DimGray);

			if (!values.TryGetValue(App.v_rgbsecondTag, out str))
				return get_tag_error_string(App.v_rgbsecondTag);
			rgbSecond = AppMainInfo.ParseRgbOrDefault(str, rgbMain);

			if (!values.TryGetValue(App.v_apporderTag, out str))
				return get_tag_error_string(App.v_apporderTag);
			// An order of 0, or one that fails to parse, becomes 255; for example "abc" gives 255.
			AppOrder = AppMainInfo.StrToByteElseZero(str);
			if (AppOrder == 0)
				AppOrder = 255;

			// The type tag is optional. An absent tag means UserMade, while unparseable text casts
			// 0 to AppType.
			if (values.TryGetValue(App.v_apptypeTag, out str) == true)
				AppType = (AppType)AppMainInfo.StrToByteElseZero(str);
			else
				AppType = AppType.UserMade;

			// Driver is read only for Custom_DLL apps. It stays null for other types or when the
			// tag is missing.
			if (AppType == AppType.Custom_DLL)
				if (values.TryGetValue(App.v_driverTag, out str) == true)
					Driver = str;

			return string.Empty;
		}

		private string get_tag_error_string(string tag)
		{
			StringBuilder sb = new StringBuilder("Application ");
			sb.Append(friendlyName).Append(" has no <").Append(tag).Append("> value");
			return sb.ToString();
		}
	}
}
