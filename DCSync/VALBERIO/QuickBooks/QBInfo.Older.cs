/*
 * Holds a type key constant and a parent link kept out of XML.
 */
using System.Xml.Serialization;

namespace VALBERIO.QuickBooks
{
    public class QBInfo
    {
        public const string QB_TYPE = "t";

        [XmlIgnore]
        public VALBERIO.Dashboard.AppInfo Parent { get; set; }
    }
}
