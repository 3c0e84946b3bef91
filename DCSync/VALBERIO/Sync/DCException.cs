using System;

namespace VALBERIO.Sync
{
    /// <summary>
    /// A device operation's error; its message is shown to the user.
    /// </summary>
    internal sealed class DCException : Exception
    {
        public enum ErrorKind
        {
            None,
            /// <summary>The device cannot do it now: the file is in use there.</summary>
            CantRun
        }

        private ErrorKind kind;

        public DCException(string message) : base(message) { }

        public ErrorKind GetErrorCode() { return kind; }
    }
}
