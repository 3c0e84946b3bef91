using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using VALBERIO.Database2;
using Xunit;

namespace DCSync.Tests
{
    /// <summary>
    /// Each test gets its own directory under the temp path, named with a fresh Guid, so no two
    /// runs share a database file; Dispose removes it with everything inside.
    /// </summary>
    public class SQLiteTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "dcsync-sqlite-" + Guid.NewGuid().ToString("N"));
        readonly string _file;

        public SQLiteTests() { Directory.CreateDirectory(_dir); _file = Path.Combine(_dir, "t.db"); }
        public void Dispose() { Directory.Delete(_dir, true); }

        /// <summary>
        /// Creates and opens a database at _file; the caller owns and disposes the returned
        /// handler.
        /// </summary>
        SQLiteHandler NewDb()
        {
            var db = new SQLiteHandler(_file);
            Assert.True(db.CreateDB(true));
            Assert.True(db.Open());
            return db;
        }

        [Fact]
        public void CreateCheckInsertUpdateSelectIndexDropDelete()
        {
            using (var db = NewDb())
            {
                Assert.True(db.CreateTable("Items", new[] { "Name", "Qty" }));
                Assert.True(db.TableExists("Items", "RowID", "Name", "Qty"));
                Assert.True(db.ColumnsAreDifferent("Items", "Name", "Qty"));
                // CreateTable puts a RowID column ahead of the given columns, as the expected
                // names show.
                Assert.Equal(new[] { "RowID", "Name", "Qty" }, db.GetColumnNames("Items"));
                Assert.False(db.HasRows("Items"));

                db.BeginTrans();
                db.SetInsertCommand("Items", new[] { "Name", "Qty" });
                Assert.Equal(1, db.Insert(new[] { "bolt", "3" }));
                Assert.Equal(1, db.Insert(new[] { "nut", "5" }));
                // The second commit runs with no transaction open and must pass without throwing.
                db.CommmitAndDisposeTrans();
                db.CommmitAndDisposeTrans();                // nothing left to commit
                Assert.True(db.HasRows("Items"));

                db.SetUpdateCommand("Items", new[] { "Qty" }, "Name");
                Assert.Equal(1, db.Update(new[] { "7" }, "nut"));

                db.SetSelectCmd("Items", new List<string> { "Name", "Qty" }, "Name");
                using (var r = db.Select("nut"))
                {
                    Assert.True(r.Read());
                    Assert.Equal("7", r.GetString(1));
                }
                Assert.True(db.SelectHasRows("bolt"));
                Assert.False(db.SelectHasRows("washer"));

                db.CreateIndex("Items", "ixName", "Name");
                int n = 0;
                // ExecuteScalar writes its result into the ref argument; n is reused, so the
                // second count must drop from 1 to 0.
                db.ExecuteScalar("SELECT COUNT(*) FROM sqlite_master WHERE type = 'index'", ref n);
                Assert.Equal(1, n);
                Assert.True(db.DropAllIndexes());
                db.ExecuteScalar("SELECT COUNT(*) FROM sqlite_master WHERE type = 'index'", ref n);
                Assert.Equal(0, n);
                string check = null;
                // integrity_check returns the single value "ok" when the file is sound.
                db.ExecuteScalar("PRAGMA integrity_check", ref check);
                Assert.Equal("ok", check);

                db.DeleteTable("Items");
                Assert.False(db.TableExists("Items"));
                // DeleteDB removes the file while the handler is still inside its using block; the
                // check after the block confirms it is gone.
                db.DeleteDB();
            }
            Assert.False(File.Exists(_file));
        }

        [Fact]
        public void TypedTableBuilderCreatesKeyAndColumns()
        {
            using (var db = NewDb())
            {
                var t = new SQLiteTable(db, "Cache");
                t.SetPrimaryKey(new SQLiteColumn("ListID"));
                t.Add(new SQLiteColumn("FullName"));
                t.Add(new SQLiteColumn("Count", DbType.Int32) { NotNullable = true });
                t.CreateTable();
                t.CreateIndex("ixFull", "FullName");
                Assert.True(db.TableExists("Cache", "ListID", "FullName", "Count"));

                var auto = new SQLiteTable(db, "Auto");
                auto.SetPrimaryKey(new SQLiteColumn("Id", DbType.Int64, true));
                auto.Add(new SQLiteColumn("When", DbType.DateTime));
                auto.Add(new SQLiteColumn("Seq", DbType.Int32, true));
                auto.CreateTable();
                // Column order is the key first, then the columns in Add order.
                Assert.Equal(new[] { "Id", "When", "Seq" }, db.GetColumnNames("Auto"));
            }
        }

        [Fact]
        public void WholeTableLoadsWithSafeNames()
        {
            // The apostrophe and comma in the table and column names must survive being placed
            // into SQL.
            const string app = "Bob's, Parts";
            using (var db = NewDb())
            {
                Assert.True(db.CreateTable(app, new[] { "Item's", "Qty" }));
                db.SetInsertCommand(app, new[] { "Item's", "Qty" });
                db.Insert(new[] { "b", "2" });
                db.Insert(new[] { "a", "1" });
            }

            DataTable dt = VALBERIOSqliteDatabase.GetDataTable(_file, app);
            // Rows come back in insert order, not sorted: "b" was inserted before "a".
            Assert.Equal(new[] { "b", "a" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["Item's"]));

            // No error log is given; the file is found through DataSource alone.
            using (var vdb = new VALBERIOSqliteDatabase(null) { DataSource = _file })
            {
                Assert.True(vdb.TableExists(app));
                Assert.True(vdb.Open(app));
                Assert.Equal(2, vdb.DataTable.Rows.Count);
            }
        }

        class Log : IErrorLog
        {
            public List<string> Messages = new List<string>();
            public void LogError(string message, Exception ex) { Messages.Add(message); }
        }

        [Fact]
        public void MissingFileAndDuplicateTable()
        {
            string missing = Path.Combine(_dir, "none.db");
            var log = new Log();
            using (var db = new SQLiteHandler(log) { DataSource = missing })
                Assert.False(db.Open());
            Assert.Equal(new[] { "Cannot open database connection." }, log.Messages);
            // GetDataTable throws where the handler logs.
            Assert.Throws<Exception>(() => VALBERIOSqliteDatabase.GetDataTable(missing, "t"));
            Assert.False(File.Exists(missing));

            using (var db = NewDb())
            {
                Assert.True(db.CreateTable("T", new[] { "A" }));
                // Creating a table that already exists still returns true and keeps the old
                // columns, while the typed builder throws on the same name.
                Assert.True(db.CreateTable("T", new[] { "B" }));
                Assert.Equal(new[] { "RowID", "A" }, db.GetColumnNames("T"));
                Assert.Throws<System.Data.SQLite.SQLiteException>(() => new SQLiteTable(db, "T").CreateTable());
            }
        }
    }
}
