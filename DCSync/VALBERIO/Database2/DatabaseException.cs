/*
 * Exception for database failures, created with or without a message.
 */
using System;

namespace VALBERIO.Database2
{
    public class DatabaseException : Exception
    {
        public DatabaseException()
        {
        }

        public DatabaseException(string msg)
            : base(msg)
        {
        }
    }
}
