using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using VALBERIO.Xml.Serialize;
using System.IO;
using System.Xml;
using System.Linq;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// The file contains a list of Apps and SuiteInfo with some various other
    /// info. Each app contains the list of fields and its lookup file info.
    /// </summary>
    [XmlRoot("DCSuite")]
    public class DCSuiteXML
    {
        public const string FILENAME = "VALBERIO_App.xml";
        public const string FILENAME_FACTORY = "VALBERIO_App_Factory.xml";
        public const string DC_UPLINK = "DC_UPLINK";

        private List<AppInfo> _apps;
        private SuiteInfo _suiteInfo;
        private string _sn;
        private string _lastLoadedFilename;

        #region Properties
        [XmlArray("AppInfo")]
        [XmlArrayItem("App")]
        public List<AppInfo> Apps {
            get 
            {
                if (_apps == null)
                    _apps = new List<AppInfo>();
                return _apps;
            }
            set { _apps = value;  }
        }
        public SuiteInfo SuiteInfo { 
            get 
            {
                if (_suiteInfo == null)
                    _suiteInfo = new SuiteInfo();
                return _suiteInfo;
            }
            set { _suiteInfo = value; }
        }

        /// <summary>Obsolete! Do not use. It's here so existing serial number files can be deserialized, and its
        /// value migrated to the SuiteInfo class.</summary>
        [XmlElement("SN")]
        public string SerialNum_Obsolete { get { return _sn; } set { _sn = XVH.Trim(value); } }

        #endregion

        #region Static methods (regular methods below)

        public static DCSuiteXML LoadFromPath(string dir)
        {
            return LoadFromFile(Path.Combine(dir, FILENAME));
        }
        public static DCSuiteXML LoadFromFile(string filename)
        {
            // Duplicate apps are removed and orders renumbered on every load, so a loaded suite
            // never holds two apps with the same AppName.
            DCSuiteXML ret = SerializeHelp.Deserialize<DCSuiteXML>(filename);
            ret.SortApps();
            return ret;
        }

        public static DCSuiteXML LoadFromPathSorted_(string pathOnly, out string msg)
        {
            DCSuiteXML suite = LoadFromPath_(pathOnly);
            msg = suite.SortApps();
            return suite;
        }

        public static DCSuiteXML LoadFromPath_(string pathOnly)
        {
            // A missing settings file is replaced by the factory copy before reading.
            string filename = Path.Combine(pathOnly, FILENAME);
            if (!File.Exists(filename))
                ReplaceWithFactoryXML(pathOnly);

            DCSuiteXML suite = SerializeHelp.Deserialize<DCSuiteXML>(filename);
            suite._lastLoadedFilename = filename;
            return suite;
        }

        static void ReplaceWithFactoryXML(string pathOnly)
        {
            string xmlFile = Path.Combine(pathOnly, FILENAME);
            string factory = Path.Combine(pathOnly, FILENAME_FACTORY);

            // With neither the settings file nor the factory copy present, this throws a
            // NullReferenceException rather than a descriptive error.
            if (!File.Exists(factory))
                throw null;

            if (File.Exists(xmlFile))
            {
                // Only one backup generation is kept.
                string bak = xmlFile + ".bak";
                if (File.Exists(bak))
                    File.Delete(bak);
                File.Move(xmlFile, bak);
            }

            // The factory file is moved rather than copied.
            File.Move(factory, xmlFile);
        }

        public void SaveToFile(string filename)
        {
            SerializeHelp.Serialize<DCSuiteXML>(filename, this, true);
        }
        #endregion

        #region Methods

        public DCSuiteXML DeepClone()
        {
            DCSuiteXML ret = new DCSuiteXML();
            List<AppInfo> newApps = ret.Apps;
            foreach(AppInfo app in this.Apps)
                newApps.Add(app.DeepCopy());
            ret.SuiteInfo = this.SuiteInfo.DeepCopy();
            ret.SerialNum_Obsolete = this.SerialNum_Obsolete;
            return ret;
        }

        /// <summary>Removes duplicates, sets display order, sets display order on apps by app order.</summary>
        private string SortApps()
        {
            string dups = null;
            List<AppInfo> apps = this.Apps;
            // Of the apps sharing a name, the first stays and only the extra copies are removed.
            foreach(string appName in apps.GroupBy(x => x.AppName).Where(grouped => grouped.Count() > 1).Select(grouped => grouped.Key))    //treat as duplicate
            {
                AppInfo first = apps.Find(f => f.AppName == appName);
                if(first != null)//should always be true
                    apps.RemoveAll(x => x.AppName == appName && x != first);
            }
            // Renumbers apps from 1 in AppOrder sequence: orders 5, 2, 255 become 2→1, 5→2, 255→3.
            apps = apps.OrderBy(o => o.AppOrder).ToList();
            for(int i = 0; i < apps.Count; i++)
                apps[i].AppOrder = (byte)(i + 1);
            this.Apps = apps;
            // dups is never assigned, so this always returns null.
            return dups;
        }

        public static bool IsReservedName(string appName) { return appName == DC_UPLINK; }

        #endregion
    }
}
