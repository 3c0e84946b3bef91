namespace VALBERIO.Database2
{
    /// <summary>
    /// SQL pieces and message texts that SQLiteHandler, SQLiteTable and DbHandlerBase join into
    /// their statements.
    /// </summary>
    public static class SQLiteConstants
    {
        public const string DATA_SOURCE = "Data Source=";
        public const string DEFAULT_PRIMARY_KEY = DbBase.UNIQUE_COLUMN_NAME;
        public const string ONE = "1";
        public const string SYM_AT = "@";
        public const string L_PAREN = " (";

        // select
        public const string SELECT = "SELECT * FROM ";
        public const string ORDER_BY = " ORDER BY ";
        public const string SELECT_COLUMNS = "SELECT ";
        public const string FROM = " FROM ";
        public const string EQUALS_PARAM = " = ?";
        public const string SELECT_EOF = " LIMIT 0";
        public const string SELECT_NAME = "SELECT name FROM sqlite_master WHERE type = 'table' AND name = ";
        public const string SELECT_ROW_COUNT = "SELECT COUNT(*) FROM (SELECT 1 FROM ";
        public const string SELECT_ROW_COUNT_END = " LIMIT 1)";
        public const string WHERE = " WHERE ";

        // insert and update
        public const string INSERT = "INSERT INTO ";
        public const string INSERT_PARAM = SYM_AT + "1";
        public const string VALUES = " VALUES (";
        public const string UPDATE = "UPDATE ";
        public const string SET = " SET ";
        public const string MATCH_PARAM = SYM_AT + "0";
        public const string EQUALS_MATCH_PARAM = " = " + MATCH_PARAM;

        // create table
        public const string CREATE_TABLE = "CREATE TABLE ";
        public const string PRIMARY_KEY_AUTOINCREMENT = " INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL";
        public const string PRIMARY_KEY_NOTNULL = " NOT NULL PRIMARY KEY";
        public const string AUTO_INCREMENT = " AUTOINCREMENT";
        public const string NOTNULL = " NOT NULL";
        public const string TEXT = " TEXT";
        public const string INTEGER = " INTEGER";
        public const string NUMERIC = " NUMERIC";
        public const string DROP_TABLE = "DROP TABLE ";

        // indexes
        public const string CREATE_INDEX = "CREATE INDEX ";
        public const string ON = " ON ";
        public const string R_PAREN = ")";
        public const string ASCENDING_KEY = " ASC";
        public const string DROP_INDEX = "DROP INDEX ";
        public const string DROP_ALL_INDEXES = "PRAGMA writable_schema = 1; DELETE FROM sqlite_master WHERE type = 'index' AND name";
        public const string NOT_LIKE_AUTOINDEX = " NOT LIKE 'sqlite_autoindex%'";
        public const string SEMICOLON = ";";
        public const string WRITABLE_SCHEMA_OFF = " PRAGMA writable_schema = 0;";
        public const string VACUUM = " VACUUM;";

        // messages
        public const string DBOBJECT_ALREADY_EXISTS = "The database object '";
        public const string ALREADY_MAPPED = "' already exists: it is already mapped.";
        public const string INDEX_ALREADY_EXISTS = "The index '";
        public const string INDEX_ALREADY_MAPPED = "' already exists: it is already mapped.";
        public const string INCOMPATIBLE_DBOBJECT = "The type '";
        public const string NO_TYPE_AFFINITY = "' has no SQLite type affinity.";
        public const string NO_COLUMNS_SPECIFIED = "No columns were specified.";
    }
}
