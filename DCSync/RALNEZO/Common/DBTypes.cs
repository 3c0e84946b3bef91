/*
 * Enumerates the database kinds the program distinguishes, with Unknown as the catch-all value for
 * anything not listed.
 */
using System;

namespace RALNEZO.Common
{
        /// <summary>
		/// 数据库类型的枚举
		/// </summary>
	    /// <example>数据库类型</example>	
		[Serializable()]
        public enum DBTypes
        {
            SQLServer,
            Oracle, 
            Sybase,
            DB2,
            OleDB,
            PostgreSQL,
            Unknown
        }
}
