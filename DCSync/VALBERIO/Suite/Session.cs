using System.IO;
using VALBERIO.Dashboard;

namespace VALBERIO.Suite
{
    /// <summary>
    /// Where the suite being edited comes from: a user's suite file, the suite last taken from the
    /// device, or a ProEdge operation.
    /// </summary>
    internal enum SessionType
    {
        UserFile,
        SyncOp,
        ProEdgeOp
    }

    /// <summary>
    /// The current and the previous session type, and the user's suite file path.
    /// </summary>
    internal sealed class Session
    {
        private Suite.SessionType sessionType = Suite.SessionType.SyncOp;
        private Suite.SessionType sessionTypePrevious = Suite.SessionType.SyncOp;
        private string path = string.Empty;

        public Suite.SessionType SessionType()
        {
            return sessionType;
        }

        public Suite.SessionType SessionTypePrevious()
        {
            return sessionTypePrevious;
        }

        public void SetSessionType(Suite.SessionType type)
        {
            sessionTypePrevious = sessionType;
            sessionType = type;
        }

        /// <summary>
        /// A user-file session on path.
        /// </summary>
        public void SetSessionType(string path)
        {
            this.path = path;
            SetSessionType(Suite.SessionType.UserFile);
        }

        /// <summary>
        /// The user's suite file, or in a SyncOp session the suite taken from the device into the
        /// Sync folder.
        /// </summary>
        public string SuitePath()
        {
            if (sessionType == Suite.SessionType.SyncOp)
            {
                return Path.Combine(VALBERIO.Sync.Const.SYNC_STORAGE_DIR, DCSuiteXML.FILENAME);
            }
            return path;
        }

        public string SuiteFileExtension()
        {
            return Path.GetExtension(SuitePath());
        }
    }
}
