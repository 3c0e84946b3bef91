using VALBERIO.Dashboard;
using VALBERIO.Sync.QuickBooks;

namespace VALBERIO.QuickBooks
{
    /// <summary>
    /// An app that works on QuickBooks data: an app with its QuickBooks settings (QBInfo), the app
    /// type and the company file it is attached to.
    /// </summary>
    public class QBAppInfo : AppInfoFull
    {
        private readonly QBInfo qbInfo = new QBInfo();

        public QBAppInfo()
        {
            qbInfo.Parent = this;
        }

        public QBAppType QBType
        {
            get { return qbInfo.QBType; }
            set { qbInfo.QBType = value; }
        }

        public QBCompanyEx QBCo
        {
            get { return qbInfo.QBCo; }
            set { qbInfo.QBCo = value; }
        }
    }
}
