/*
 * Holds a suite's settings as a string dictionary inherited from SuiteInfoBase and adds the
 * writing side: setting values, packing boolean flags into one byte stored under
 * SuiteXML.DC_FLAGS, copying from another instance, comparing and emitting XML. Writes go through
 * SetInfo, which raises Modifed only when a value is added or changes, so listeners can track
 * edits. Comparison and XML output both read through GetInfo, so a missing key acts as an empty
 * string and the IP and port keys pass through the base class formatting first.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using VALBERIO.Xml;
using System.Xml.Linq;
using System;

namespace VALBERIO.Dashboard
{
    public class SuiteInfo : SuiteInfoBase
    {
        /// <summary>
        /// Raised after SetInfo adds a key or changes a value; LoadFrom does not raise it.
        /// </summary>
        public EventHandler Modifed;

        public SuiteInfo()
            : base(new Dictionary<string, string>())
        {
        }

        public SuiteInfo(XmlNode node)
            :base(node)
        {
        }

        public bool SetInfo(string name, string val)
        {
            // The dictionary can be null after LoadFrom copied from an empty source, so it is
            // created on the first write.
            if(info == null)
            {
                info = new Dictionary<string, string>();
            }
            
            if(info.Keys.Contains(name))
            {
                // Writing the same value again leaves the event unraised.
                if(info[name] != val)
                {
                    info[name] = val;
                    if (Modifed != null)
                        Modifed(this, EventArgs.Empty);
                }
            }
            else
            {
                info.Add(name, val);
                if (Modifed != null)
                    Modifed(this, EventArgs.Empty);
            }
            // The result is true on every path, including when nothing changed.
            return true;
        }

        public bool FlagsAreSet(SuiteFlags val)
        {
             string flagsText = GetInfo(SuiteXML.DC_FLAGS);
             try
             {
                 byte flags = byte.Parse(flagsText);
                 // True only when every bit of val is set; text that does not parse as a byte,
                 // such as an empty value or 300, throws into the catch and gives false.
                 if ((flags & (byte)val) == (byte)val)
                     return true;
             }
             catch { }
             return false;
        }

        public bool SetFlags(SuiteFlags val, bool set)
        {
            string flagsText = GetInfo(SuiteXML.DC_FLAGS);
            byte flags = 0;
            // Unparsable text counts as 0 when setting, so with stored text "abc" setting a flag
            // whose byte value is 4 stores "4"; clearing on unparsable text stores nothing and
            // returns false. With stored "5", clearing 4 gives 1 and setting 2 gives 7.
            if(byte.TryParse(flagsText, out flags) || set)
            {
                if (set)
                    flags |= (byte)val;
                else
                    flags = (byte)(flags & ~(byte)val);
                
                return SetInfo(SuiteXML.DC_FLAGS, flags.ToString());
            }
            return false;
        }

        public void LoadFrom(SuiteInfo suiteInfo)
        {
            // Clearing first means a null source leaves this instance empty rather than keeping
            // its old values; the copy is a new dictionary, so later writes to either side do not
            // affect the other.
            info = null;
            if (suiteInfo == null || suiteInfo.info == null)
                return;

            info = new Dictionary<string,string>(suiteInfo.info);
        }

        public bool Equal(SuiteInfo suiteInfo)
        {
            // Only these six keys are compared; any other entries in the dictionaries are ignored.
            if ((GetInfo(SERVER_IP) != suiteInfo.GetInfo(SERVER_IP)) ||
                (GetInfo(SERVER_PORT) != suiteInfo.GetInfo(SERVER_PORT)) ||
                (GetInfo(SETTINGS_PW) != suiteInfo.GetInfo(SETTINGS_PW)) ||
                (GetInfo(DATAFILE_PW) != suiteInfo.GetInfo(DATAFILE_PW)) ||
                (GetInfo(SuiteXML.DC_FLAGS) != suiteInfo.GetInfo(SuiteXML.DC_FLAGS)) ||
                (GetInfo(SuiteXML.DC_NAME) != suiteInfo.GetInfo(SuiteXML.DC_NAME)) )
            {
                return false;
            }
                
            return true;
        }

        public XElement GetNode()
        {
            // Writes the same six keys that Equal compares, each as a child element, with missing
            // values written as empty elements.
            return new XElement(SUITE_INFO_XML_TAG,
                   new XElement(SETTINGS_PW, GetInfo(SETTINGS_PW)),
                   new XElement(DATAFILE_PW, GetInfo(DATAFILE_PW)),
                   new XElement(SERVER_IP, GetInfo(SERVER_IP)),
                   new XElement(SERVER_PORT, GetInfo(SERVER_PORT)),
                   new XElement(SuiteXML.DC_FLAGS, GetInfo(SuiteXML.DC_FLAGS)),
                   new XElement(SuiteXML.DC_NAME, GetInfo(SuiteXML.DC_NAME)));
        }
    }
}
