/*
 * Reads a device's serial number and language from a fixed-name XML file in a given folder. Both
 * values pass through XVH.Trim as they are set during deserialization.
 */
using System;
using System.IO;
using VALBERIO.Dashboard;
using VALBERIO.Xml.Serialize;

namespace VALBERIO.Model
{
    public class DeviceInfoXML
    {
        public const string FILENAME = "valberioDI.xml";

        string _lastLoadedFilename;

        string _sn;
        [System.Xml.Serialization.XmlElement("SN")]
        public string SerialNum { get { return this._sn; } set { this._sn = XVH.Trim(value); } }

        string _lang;
        [System.Xml.Serialization.XmlElement("Lang")]
        public string Lang { get { return this._lang; } set { this._lang = XVH.Trim(value); } }
        
        public static DeviceInfoXML LoadFromPath( string pathOnly )
        {
            try
            {
                // Any exception from reading or deserializing, not only a missing file, makes the
                // caller get null.
                return SerializeHelp.Deserialize<DeviceInfoXML>(Path.Combine(pathOnly, FILENAME));
            }
            catch // File not found.
            {
                return null;
            }
        }
    }
}
