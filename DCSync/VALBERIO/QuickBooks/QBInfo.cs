/*
 * Holds a QuickBooks app type and company for an AppInfo, and turns them into a list of XML nodes
 * through Params. The getter writes only the QB_TYPE node and throws if a company is set. The
 * setter ignores the incoming value and sets QBType to Unknown.
 */
using VALBERIO.Dashboard;
using VALBERIO.Sync.QuickBooks;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using VALBERIO.Xml;

namespace VALBERIO.QuickBooks
{
    public class QBInfo
    {
        #region Members

        private AppInfo parent;
        private QBAppType qbType;
        private QBCompanyEx qbCompany;
     
        #endregion
        #region Constants
        public const string QB_TYPE = "t";
        public const string DB_FILE = "DbFilename";
        #endregion

        #region Constructor's

        public QBInfo()
        {         
        }

        #endregion
        #region Props

        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing or reading the owning AppInfo, so after
        /// deserialization it stays null until code assigns it.
        /// </summary>
        [XmlIgnore()]
        public AppInfo Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        public QBAppType QBType
        {
            get { return this.qbType; }
            set { this.qbType = value; }
        }

        public QBCompanyEx QBCo
        {
            get { return this.qbCompany; }
            set { this.qbCompany = value; }
        }

        public object Params
        {
            get 
            {
                List<XmlNode> nodeCol = new List<XmlNode>();
                // The enum is stored as its number; for example, a QBType whose value is 2 is
                // written as "2" under the key "t".
                nodeCol.Add(XmlDocHelp.CreateXmlNode(QB_TYPE, ((int)this.QBType).ToString()));

                // The company database file is no longer supported: it is created in
                // a user's data folder, which breaks multi-user check-outs and check-ins.
                if (null != this.QBCo)
                    throw new Exception ("DEPRECATED.  Do not use...");

                return nodeCol;
            }
            set 
            {
                // The value passed in is never read, so QBType always ends up Unknown.
                QBAppType qbType = QBAppType.Unknown;
                QBCompany qbCo = null;

                this.QBType = qbType;

                if (null != qbCo)
                {
                    this.QBCo = qbCo as QBCompanyEx;
                    this.QBCo.Parent = this.Parent as QBAppInfo;
                }
            }
        }
        #endregion
    }
}
