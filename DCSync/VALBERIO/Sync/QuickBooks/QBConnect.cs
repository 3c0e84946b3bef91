/*
 * Wraps a QBFC session to one company file. The first version query or GetRequest connects, begins
 * a session, picks the highest supported qbXML version and asks the host for its country to build
 * the request set. Callers take the cleared set from GetRequest, append requests, run DoRequests
 * (which checks every response) and read details in order with GetNextResponseDetail. A failure
 * while connecting or sending ends the session and closes the connection, as Dispose and the
 * finalizer do.
 */
using System;
using System.Globalization;
using QBFC13Lib;
using h = RENNOREL.Help.Help;


namespace VALBERIO.Sync.QuickBooks
{
    public class QBConnect : IDisposable
    {
        #region Private Members

        readonly string _appName;
        readonly string _companyFile;
        /// <summary>
        /// Null when not connected; NetInit treats a non-null value as an established session and
        /// returns at once.
        /// </summary>
        QBSessionManager _connection;
        IMsgSetRequest _requestSet;
        IResponseList _responseSet;
        /// <summary>
        /// Index of the next response GetNextResponseDetail returns; reset whenever a request set
        /// is prepared or sent.
        /// </summary>
        int _next;
        bool _disposed;
        /// <summary>
        /// Record which of the two opening steps succeeded, so LockCleanup undoes only those.
        /// </summary>
        bool _isConnected, _isBegunSession;
        short _major, _minor;
        bool _barcodeEnabled;

        #endregion

        #region Public Properties

        /// <summary>
        /// Supported major version.  Connects first if not already connected.
        /// </summary>
        public short Major { get { NetInit(); return _major; } }

        /// <summary>
        /// Supported minor version.  Connects first if not already connected.
        /// </summary>
        public short Minor { get { NetInit(); return _minor; } }

        /// <summary>
        /// Returns whether or not barcode is enabled for the connected companyFile.
        /// </summary>
        public bool IsBarcodeEnabled
        {
            get { return _barcodeEnabled; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for QBConnect.  The appName is the text that will appear in the QB users prompt for allowing connection.
        /// </summary>
        public QBConnect(string appName, string companyFile)
        {
            _appName = appName;
            _companyFile = companyFile;
        }

        /// <summary>
        /// Runs only if Dispose was not called; ends any open session and connection.
        /// </summary>
        ~QBConnect()
        {
            LockCleanup();
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            if (_disposed) return;
            LockCleanup();
            GC.SuppressFinalize(this);
            _disposed = true;
        }

        #region Private Methods

        private void NetInit()
        {
            if (_disposed)
                throw new ObjectDisposedException(h.k(1793));
            if (_connection != null)
                return;

            // Default country used for the first request set; it is replaced below if the host
            // reports a different one.
            string countryStr = h.k(2834);

            IMsgSetResponse response = null;
            try
            {
                _connection = new QBSessionManager();
                // The session must be open before its supported versions can be read on the next
                // line.
                LockInit();
                // Versioning
                SetVersionOnRequestSet(_connection.QBXMLVersionsForSession);

                // Access connection's supported request set
                _requestSet = _connection.CreateMsgSetRequest(countryStr, _major, _minor);
                // roeContinue lets later requests run when one fails; ErrorCheck then inspects
                // each status.
                _requestSet.Attributes.OnError = ENRqOnError.roeContinue;
                _requestSet.AppendHostQueryRq();

                // This batch holds only the host query, used to learn the company's country.
                response = _connection.DoRequests(_requestSet);
            }
            catch (Exception ex)
            {
                // The partial connection is torn down so a later call starts over. IsMsgException
                // may throw a replacement chosen by the message text; otherwise the original
                // exception is rethrown.
                LockCleanup();
                IsMsgException(ex);
                throw;
            }
            // Reading the country is best effort: any failure keeps the request set built with the
            // default country.
            try
            {
                // Country name
                IHostRet hostRet = response.ResponseList.GetAt(0).Detail as IHostRet;
                string country = hostRet.Country.GetValue();
                if (!String.IsNullOrEmpty(country) && country != countryStr)
                    _requestSet = _connection.CreateMsgSetRequest(country, _major, _minor);
            }
            catch
            {
            }
            // Clearing removes the host query so callers get an empty set. OnError is set again
            // because the set may have been recreated above.
            _requestSet.ClearRequests();
            _requestSet.Attributes.OnError = ENRqOnError.roeContinue;
        }

        /// <summary>
        /// Takes the highest version in the array and splits its invariant text at the decimal
        /// point. For example, 13.0 formats as "13", giving major 13 and minor 0, while 12.1 gives
        /// major 12 and minor 1.
        /// </summary>
        private void SetVersionOnRequestSet(System.Array versionArr)
        {
            double max = 0.0;
            for (int i = 0; i < versionArr.Length; i++)
            {
                double val = Convert.ToDouble(versionArr.GetValue(i), CultureInfo.InvariantCulture);
                if (max < val)
                    max = val;
            }
            _major = (short)max;
            string version = max.ToString(CultureInfo.InvariantCulture);
            int indexOfDecimal = version.IndexOf('.');
            if (indexOfDecimal > 0 && indexOfDecimal < version.Length - 1)
            {
                version = version.Substring(indexOfDecimal + 1, version.Length - (indexOfDecimal + 1));
                _minor = Int16.Parse(version);
            }
            else
                _minor = 0;
        }

        /// <summary>
        /// Each flag is set right after its step succeeds. If BeginSession throws, only the
        /// connection is marked open, and LockCleanup closes just that.
        /// </summary>
        private void LockInit()
        {
            _connection.OpenConnection(String.Empty, _appName);
            _isConnected = true;
            _connection.BeginSession(_companyFile, ENOpenMode.omDontCare);
            _isBegunSession = true;
        }
        /// <summary>
        /// Ends the session before closing the connection, then drops the manager so the next
        /// NetInit reconnects.
        /// </summary>
        private void LockCleanup()
        {
            if (_connection != null)
            {
                if (_isBegunSession)
                {
                    _connection.EndSession();
                    _isBegunSession = false;
                }
                if (_isConnected)
                {
                    _connection.CloseConnection();
                    _isConnected = false;
                }
                _connection = null;
            }
            else
                _isBegunSession = _isConnected = false;
        }

        /// <summary>
        /// Matches known error texts by substring and throws an exception with another message; the
        /// third case needs both substrings. When nothing matches it returns, and the caller
        /// rethrows the original.
        /// </summary>
        private void IsMsgException(Exception exc)
        {
            string msg = exc.Message;
            if (msg.Contains(h.k(4774)))
            {
                throw new Exception(h.k(1599));
            }
            if (msg.Contains(h.k(3314)))
            {
                throw new Exception(h.k(1636));
            }
            if (msg.Contains(h.k(3589)) && msg.Contains(h.k(760)))
            {
                throw new Exception(h.k(1687));
            }
        }

        /// <summary>
        /// Validates a sent batch: there must be one response per request, each with status 0, a
        /// type, and a typed detail. The first failing response throws, and a non-zero status is
        /// passed into QBResponseException.
        /// </summary>
        private void ErrorCheck()
        {
            if (_responseSet == null)
                throw new QBResponseException(h.k(1725));
            IRequestList reqList = _requestSet.RequestList;
            int count = _responseSet.Count;
            if (count != reqList.Count)
                throw new QBResponseException(h.k(1768));
            for (int i = 0; i < count; i++)
            {
                IResponse response = _responseSet.GetAt(i);
                if (response == null)
                    throw new QBResponseException(h.k(1804));

                if (response.StatusCode != 0)
                    throw new QBResponseException(response);

                if (response.Type == null)
                    throw new QBResponseException(h.k(2485));

                IQBBase detail = response.Detail;
                if (detail == null)
                    throw new QBResponseException(h.k(1831));
                if (detail.Type == null)
                    throw new QBResponseException(h.k(2769));
            }
        }

        #endregion

        #region Public Interface Methods

        /// <summary>
        /// Gets the QBFC MsgSetRequest interface.
        /// </summary>
        public IMsgSetRequest GetRequest()
        {
            // Connects on first use, then drops earlier responses so GetNextResponseDetail cannot
            // return results from a previous batch.
            NetInit();
            _responseSet = null;
            _next = 0;
            _requestSet.ClearRequests();
            _requestSet.Attributes.OnError = ENRqOnError.roeContinue;
            return _requestSet;
        }
        /// <summary>
        /// Tries to execute the request within requestSet. Throws exception on failure or if no requests have been added.
        /// </summary>
        public void DoRequests()
        {
            // Expects GetRequest to have been called and at least one request appended.
            if (_disposed)
                throw new ObjectDisposedException(h.k(1851));
            if (_requestSet.RequestList.Count == 0)
                throw new QBResponseException(h.k(1887));

            IMsgSetResponse response = null;
            _responseSet = null;
            _next = 0;
            try
            {
                response = _connection.DoRequests(_requestSet);
            }
            catch (Exception exc)
            {
                // A failed send tears down the connection like a failed connect, so the next
                // GetRequest reconnects.
                LockCleanup();
                IsMsgException(exc);
                throw;
            }
            if (response == null)
                throw new QBResponseException(h.k(1943));
            _responseSet = response.ResponseList;
            ErrorCheck();
        }
        /// <summary>
        /// Gets the next response detail after call to DoResquests.
        /// </summary>
        public IQBBase GetNextResponseDetail()
        {
            // Returns details in request order, and null once all have been read or before any
            // successful DoRequests.
            if (_responseSet != null && _next < _responseSet.Count)
                return _responseSet.GetAt(_next++).Detail;
            return null;
        }

        #endregion

        #endregion
    }
}
