using System;

namespace VALBERIO.Database2
{
    /// <summary>
    /// Receives the errors of the database classes; without one they throw instead.
    /// </summary>
    public interface IErrorLog
    {
        void LogError(string message, Exception ex);
    }
}
