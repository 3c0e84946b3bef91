// Stand-in for QBFC13Lib.QBSessionManager, the QuickBooks Foundation Class 13 COM object through
// which a program talks to QuickBooks Desktop (Intuit), which cannot run here. It answers as a
// QuickBooks with the company file the session was begun on. The company file is an XML file:
//   <QBCompanyFile Country="US">
//     <Account ListID=".." FullName=".."/>          <DataExtDef Name=".."/>
//     <ItemInventory ListID=".." Name=".." FullName=".." SalesDesc=".." QuantityOnHand="10"
//                    IsActive="true" TimeModified="2020-01-01T00:00:00" BarCodeValue="..">
//       <DataExt Name=".." Value=".."/></ItemInventory>
//     <ListDeleted ListDelType="ldtItemInventory" ListID=".." TimeDeleted=".."/>
//   </QBCompanyFile>
// Inventory adjustments change the items' quantities on hand and are written back to the file.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace QBFC13Lib
{
    public class QBSessionManager
    {
        bool _connected;
        QBCompanyFile _company;

        public void OpenConnection(string appID, string appName)
        {
            if (_connected)
                throw new COMException("A connection to QuickBooks is already open.");
            if (string.IsNullOrEmpty(appName))
                throw new COMException("The application name is missing.");
            _connected = true;
        }

        public void BeginSession(string qbFile, ENOpenMode openMode)
        {
            if (!_connected)
                throw new COMException("The connection to QuickBooks has not been opened.");
            if (_company != null)
                throw new COMException("A session with QuickBooks has already begun.");
            if (string.IsNullOrEmpty(qbFile) || !File.Exists(qbFile))
                throw new COMException("Could not start QuickBooks: the company data file " + qbFile + " could not be found.");
            _company = new QBCompanyFile(qbFile);
        }

        /// <summary>The qbXML versions QuickBooks supports for this company file.</summary>
        public Array QBXMLVersionsForSession
        {
            get
            {
                CheckSession();
                return new string[] { "1.0", "1.1", "2.0", "2.1", "3.0", "4.0", "4.1", "5.0", "6.0", "7.0", "8.0", "10.0", "11.0", "12.0", "13.0" };
            }
        }

        public IMsgSetRequest CreateMsgSetRequest(string Country, short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            CheckSession();
            if (qbXMLMajorVersion > 13 || qbXMLMajorVersion < 1)
                throw new COMException("The qbXML version " + qbXMLMajorVersion + "." + qbXMLMinorVersion + " is not supported.");
            return new QBMsgSetRequest(Country);
        }

        /// <summary>Runs every request of the set in order against the company file.</summary>
        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            CheckSession();
            QBMsgSetResponse response = new QBMsgSetResponse();
            foreach (QBRequest rq in (QBMsgSetRequest)request)
                response.Add(rq.Do(_company));
            return response;
        }

        public void EndSession()
        {
            _company = null;
        }

        public void CloseConnection()
        {
            if (_company != null)
                throw new COMException("The session must end before the connection is closed.");
            _connected = false;
        }

        void CheckSession()
        {
            if (_company == null)
                throw new COMException("No session with QuickBooks has begun.");
        }
    }
}
