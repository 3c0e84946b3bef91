using System;
using System.IO;
using System.Linq;
using VALBERIO.Controls;
using VALBERIO.Database2;
using Xunit;

namespace DCSync.Tests
{
    // WPF does not run under Mono: only the library's model classes are loaded here.
    public class ControlsTests : IDisposable
    {
        /// <summary>
        /// A fresh file per test instance, so parallel runs never share a database; Dispose deletes
        /// it.
        /// </summary>
        readonly string _file = Path.Combine(Path.GetTempPath(), "dcsync-inv-" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose() { File.Delete(_file); }

        [Fact]
        public void InventoryLoadReadsCountedItemsGroupedBySerialAndItem()
        {
            using (var db = new SQLiteHandler(_file))
            {
                Assert.True(db.CreateDB(true));
                Assert.True(db.Open());
                string[] cols = { "invId", "state", "serialNum", "fullName", "count" };
                Assert.True(db.CreateTable("invBarcodeLog", cols));
                db.SetInsertCommand("invBarcodeLog", cols);
                // The "inv'9" row checks that an invId holding a quote is passed to the query
                // correctly.
                foreach (var row in new[] {
                    new[] { "7", "I", "S2", "Bolt", "5" }, new[] { "7", "I", "S1", "Nut", "2" },
                    new[] { "7", "I", "S1", "Bolt", "3" }, new[] { "7", "I", "S1", "Bolt", "3" },
                    new[] { "7", "X", "S1", "Washer", "1" }, new[] { "8", "I", "S1", "Screw", "1" },
                    new[] { "inv'9", "I", "S3", "Pin", "90" } })
                    db.Insert(row);

                var items = new QBInvItemsCollection();
                items.Load(db, "7");
                Assert.Equal(new[] { "Bolt", "Nut", "Bolt" }, items.InvItems.Select(i => i.FullName));
                Assert.Equal(new[] { 3, 2, 5 }, items.InvItems.Select(i => i.Count));

                var quoted = new QBInvItemsCollection();
                quoted.Load(db, "inv'9");
                QBInvItem pin = quoted.InvItems.Single();
                // Together these asserts imply an on-hand of 100 and 5.0 a unit. Count 90 gives
                // -10 and -50.0; count 95 gives -5 and -25.0; with on-hand 93, 95 gives 2 and
                // 10.0.
                Assert.Equal(-10, pin.Difference);
                Assert.Equal(-50.0M, pin.AmountDiff);
                pin.Count = 95;
                Assert.Equal(-5, pin.Difference);
                Assert.Equal(-25.0M, pin.AmountDiff);
                pin.OnHand = 93;
                Assert.Equal(2, pin.Difference);
                Assert.Equal(10.0M, pin.AmountDiff);
            }
        }
    }
}
