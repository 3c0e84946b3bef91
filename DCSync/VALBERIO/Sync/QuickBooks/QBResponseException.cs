using System;
using QBFC13Lib;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// A QuickBooks request that failed: a failure found by the program, or a response whose status
    /// is not 0 (its code and message).
    /// </summary>
    public class QBResponseException : Exception
    {
        public QBResponseException(string message)
            : base(message)
        {
        }

        public QBResponseException(IResponse response)
            : base(response.StatusMessage)
        {
            StatusCode = response.StatusCode;
        }

        /// <summary>
        /// The response's status code; 1 is a query that found nothing.
        /// </summary>
        public int StatusCode { get; private set; }
    }
}
