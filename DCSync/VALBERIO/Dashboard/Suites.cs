/*
 * SuiteInfo holds suite settings as trimmed strings and is mapped to XML elements through the
 * attributes on its properties. Every setter passes its value through XVH.Trim before storing it.
 * Flags is kept as the decimal text of a byte. FlagsAreSet and SetFlags parse that text and
 * rewrite it, treating text they cannot parse as unset. Same compares only a subset of the
 * settings, and DeepCopyTo copies the raw backing fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using VALBERIO.Dashboard.Network;
using VALBERIO.QuickBooks;

namespace VALBERIO.Dashboard
{
    #region SuiteInfo

    [Flags]
    public enum SuiteFlags : byte
    {
        None = 0,
    }

    [XmlRoot("SuiteInfo")]
    public class SuiteInfo
    { //We use this class for settings and to transfer settings files to the server
        private string _sPW;
        private string _dPW;
        private string _logo;
        private string _appsPP;
        private string _bColor;
        private string _sImage;
        private string _sIP;
        private string _sPort;
        /// <summary>
        /// Decimal text of a SuiteFlags byte, for example "5"; FlagsAreSet and SetFlags parse it.
        /// </summary>
        private string _flags;
        private string _ver;
        private string _lang;
        private string _splsh;

        [XmlElement("SettingsPW")]
        public string SettingsPW { get { return _sPW; } set { _sPW = XVH.Trim(value); } }
        [XmlElement("DataFilePW")]
        public string DataFilePW { get { return _dPW; } set { _dPW = XVH.Trim(value); } }
        [XmlElement("Logo")]
        public string Logo { get { return _logo; } set { _logo = XVH.Trim(value); } }
        [XmlElement("AppsPerPage")]
        public string AppsPerPage { get { return _appsPP; } set { _appsPP = XVH.Trim(value); } }
        [XmlElement("BackColor")]
        public string BackColor { get { return _bColor; } set { _bColor = XVH.Trim(value); } }
        [XmlElement("SettingsImage")]
        public string SettingsImage { get { return _sImage; } set { _sImage = XVH.Trim(value); } }
        [XmlElement("ServerIP")]
        public string ServerIP { get { return _sIP; } set { _sIP = XVH.Trim(value); } }
        [XmlElement("ServerPort")]
        public string ServerPort { get { return _sPort; } set { _sPort = XVH.Trim(value); } }
        [XmlElement("Flags")]
        public string Flags { get { return _flags; } set { _flags = XVH.Trim(value); } }
        [XmlElement("Version")]
        public string Version { get { return _ver; } set { _ver = XVH.Trim(value); } }
        [XmlElement("Lang")]
        public string Lang_Obsolete { get { return _lang; } set { _lang = XVH.Trim(value); } }
        [XmlElement("Splash")]
        public string Splash { get { return _splsh; } set { _splsh = XVH.Trim(value); } }
        [XmlArray("Settings")]
        [XmlArrayItem("Btn")]
        public List<SettingsBtn> Btns { get; set; }


        /// <summary>
        /// Only SettingsPW, DataFilePW, ServerIP, ServerPort, Flags and Version are compared, so
        /// two instances that differ only in Logo, colours, images, Lang, Splash or Btns count as
        /// the same.
        /// </summary>
        public bool Same(SuiteInfo si)
        {
            if (si == this) return true;

            if (si == null) return false;

            return si.SettingsPW == SettingsPW
                    && si.DataFilePW == DataFilePW
                    && si.ServerIP == ServerIP
                    && si.ServerPort == ServerPort
                    && si.Flags == Flags
                    && si.Version == Version;
        }
        /// <summary>
        /// Writes the backing fields directly, so no trimming is reapplied; s must not be null, and
        /// s.Btns is not touched.
        /// </summary>
        public void DeepCopyTo(SuiteInfo s)
        {
            s._appsPP = _appsPP;
            s._bColor = _bColor;
            s._dPW = _dPW;
            s._flags = _flags;
            s._lang = _lang;
            s._logo = _logo;
            s._sImage = _sImage;
            s._sIP = _sIP;
            s._splsh = _splsh;
            s._sPort = _sPort;
            s._sPW = _sPW;
            s._ver = _ver;
        }
        /// <summary>
        /// The new instance keeps Btns at its default null.
        /// </summary>
        public SuiteInfo DeepCopy()
        {
            SuiteInfo ret = new SuiteInfo();
            this.DeepCopyTo(ret);

            return ret;
        }
        /// <summary>
        /// Any parse failure, such as null, empty, non-numeric or over 255, gives false; for
        /// example "5" with val 4 gives 5 &amp; 4 = 4, which is true.
        /// </summary>
        public bool FlagsAreSet(SuiteFlags val)
        {
            try
            {
                byte b = byte.Parse(_flags);
                return (b & (byte)val) == (byte)val;
            }
            catch { return false; }
        }
        /// <summary>
        /// Setting on unparsable text starts from 0. Clearing on unparsable text changes nothing
        /// and returns false. Example: "5", clear 4 gives 5 &amp; ~4 = 1, stored as "1".
        /// </summary>
        public bool SetFlags(SuiteFlags val, bool set)
        {
            bool ret = false;
            byte b = 0;
            try
            {
                b = byte.Parse(_flags);
                ret = true;
            }
            catch { }

            if (ret || set)
            {
                if (set)
                    b |= (byte)val;
                else
                    b = (byte)(b & ~((byte)val));

                // Goes through the property setter, so the value is trimmed like any other
                // assignment.
                Flags = b.ToString();
                return true;
            }

            else return false;
        }
    }

    #endregion
}
