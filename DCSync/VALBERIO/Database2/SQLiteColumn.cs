using System;
using System.Data;

namespace VALBERIO.Database2
{
    /// <summary>
    /// Describes one column for SQLiteTable: its name, DbType, and the auto increment and not null
    /// flags.
    /// </summary>
    public class SQLiteColumn
    {
        // fields
        private string name;
        /// <summary>
        /// Turned into an SQLite affinity by SQLiteTable.GetTypeAffinity, which throws for any type
        /// other than date, time, integer or string types.
        /// </summary>
        private DbType type;
        private bool notNull;

        // auto increment helper fields
        private bool auto;

        // properties
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public DbType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// When set on the primary key, SQLiteTable appends its auto increment clause; SQLite takes
        /// it on no other column.
        /// </summary>
        public bool AutoIncrement
        {
            get
            {
                return auto;
            }
            set
            {
                auto = value;
            }
        }

        /// <summary>
        /// False by default; when true, SQLiteTable appends a not null clause after the column.
        /// </summary>
        public bool NotNullable
        {
            get
            {
                return notNull;
            }
            set
            {
                notNull = value;
            }
        }

        // constructors

        /// <summary>
        /// Initialize with the specified column name and DbType "String" affinity.
        /// * AutoIncrement and NotNull flags default to false.
        /// </summary>
        public SQLiteColumn(string colName)
        {
            Name = colName;
            // String maps to the TEXT affinity when the table is created.
            Type = System.Data.DbType.String;
        }

        /// <summary>
        /// Initialize with the specified column name and DbType affinity.
        /// </summary>
        public SQLiteColumn(string colName, DbType type)
        {
            Name = colName;
            Type = type;
        }

        /// <summary>
        /// Initialize with the specified column name and DbType affinity, additionally setting the AutoIncrement flag.
        /// * NOTE: DbType MUST be set to INT if AutoIncrement is true.
        /// * NOTE: Column name MUST NOT be "ROWID".
        /// </summary>
        public SQLiteColumn(string colName, DbType type, bool autoIncrement)
        {
            Name = colName;
            Type = type;
            AutoIncrement = autoIncrement;
        }
    }
}
