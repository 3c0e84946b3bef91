/*
 * Stores suite settings as name-to-value strings, either from a given dictionary or from an XML
 * node's children, and reads them back through GetInfo, which returns an empty string for anything
 * absent.
 */
using System.Collections.Generic;
using VALBERIO.Xml;
using System.Xml;

namespace VALBERIO.Dashboard
{
    public abstract class SuiteInfoBase
    {
        public const string SUITE_INFO_XML_TAG = "SuiteInfo";
        public const string SETTINGS_PW = "SettingsPW";
        public const string DATAFILE_PW = "DataFilePW";
        public const string SERVER_IP = "ServerIP";
        public const string SERVER_PORT = "ServerPort";

        /// <summary>
        /// May be null; GetInfo then treats every key as absent.
        /// </summary>
        protected Dictionary<string, string> info;

        public SuiteInfoBase(Dictionary<string, string> info)
        {
            this.info = info;
        }

        public SuiteInfoBase(XmlNode node)
        {
            info = XmlDocHelp.ChildNodesToDictionary(node);
        }

        public string GetInfo(string name)
        {
            if (info == null)
                return string.Empty;
            string value;
            value = (info.TryGetValue(name, out value)) ? value : string.Empty;

            if(name == SERVER_IP)
            {
                // HelperMethods.FormatIPAddress and FormatPort may rewrite value in place; when
                // they report failure the value is returned as empty, so callers never get an IP
                // or port that failed formatting.
                if(!HelperMethods.FormatIPAddress(ref value))
                {
                    value = string.Empty;
                }
            }
            else if (name == SERVER_PORT)
            {
                if (!HelperMethods.FormatPort(ref value))
                {
                    value = string.Empty;
                }
            }
            return value;
        }
    }
}
