using System;
using System.IO;
using System.Linq;
using RALNEZO.Common;
using RALNEZO.Interface;
using Xunit;

namespace DCSync.Tests
{
    /// <summary>
    /// The binary round trip and CloneObject need [Serializable]. The XML form uses the public
    /// fields and the implicit parameterless constructor.
    /// </summary>
    [Serializable]
    public class RestItem
    {
        public string Name;
        public int Count;
    }

    public class RestTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "resttests_" + Guid.NewGuid().ToString("N"));

        public RestTests() { Directory.CreateDirectory(_dir); }
        /// <summary>
        /// Errors are swallowed so that a file still held open does not fail a test that has
        /// already passed.
        /// </summary>
        public void Dispose() { try { Directory.Delete(_dir, true); } catch { } }

        string Put(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            // Names like "src/a.txt" need their subfolder created first.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ZipFolderAndUnzip_WithPassword_LeavesOutGzFiles()
        {
            Put("src/a.txt", "alpha");
            Put("src/b.dat", "beta");
            Put("src/c.gz", "skipped");
            string zip = Path.Combine(_dir, "f.zip"), outDir = Path.Combine(_dir, "out");

            Assert.True(ZIP.ZipFile(Path.Combine(_dir, "src"), zip, "pw"));
            // Without the password the result starts with the "1; " error prefix. It extracts into
            // its own folder so that "out" holds only the good run.
            Assert.StartsWith("1; ", ZIP.unZipFile(zip, Path.Combine(_dir, "nopw"), ""));
            ZIP.unZipFile(zip, outDir, "pw");

            // c.gz is left out of the archive, so only a.txt and b.dat come back.
            Assert.Equal(new[] { "a.txt", "b.dat" }, Directory.GetFiles(outDir).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(outDir, "a.txt")));
        }

        [Fact]
        public void Unzip_EntryOutsideTheFolder_IsRefused()
        {
            string zip = Path.Combine(_dir, "evil.zip"), outDir = Path.Combine(_dir, "out");
            // SharpZipLib stores the entry name "../evil.txt" as given; if it were followed, the
            // entry would land in _dir, outside "out".
            using (var s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zip)))
            {
                s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("../evil.txt"));
                s.Write(new byte[] { 65 }, 0, 1);
            }

            // The entry is refused with the "1; " prefix and a message that ends with the entry
            // name, and nothing is written above the folder.
            Assert.Equal("1; 压缩文件条目路径超出解压目录：../evil.txt", ZIP.unZipFile(zip, outDir, ""));
            Assert.False(File.Exists(Path.Combine(_dir, "evil.txt")));
        }

        [Fact]
        public void SingleFileZip_WithPassword_RoundTripsIntoTheFolder()
        {
            string src = Put("one.txt", "single file body");
            string zip = Path.Combine(_dir, "one.zip"), back = Path.Combine(_dir, "back.txt");

            ZIP.ZipsingleFile(src, zip, 6, "pw");
            // The output file is named "back.txt" inside _dir.
            ZIP.UnZipSingleFile(zip, _dir, "back.txt", "pw");

            Assert.Equal("single file body", File.ReadAllText(back));
        }

        [Fact]
        public void Gzip_RoundTripsOverALongerFile()
        {
            // 22 characters × 200 lines = 4400 characters, all ASCII, so 4400 bytes.
            string text = string.Concat(Enumerable.Repeat("gzip line 0123456789\r\n", 200));
            string src = Put("g.txt", text);
            // The .gz path already holds the plain text. CompressFile overwrites it, and the
            // trailer check below would fail if it had not, because the last four bytes would
            // still be the text.
            string gz = Put("g.txt.gz", text), back = Path.Combine(_dir, "g.back");

            ZIP.CompressFile(src, gz, "");
            ZIP.UnCompressStringToFile(gz, back);

            Assert.Equal(text, File.ReadAllText(back));
            byte[] bytes = File.ReadAllBytes(gz);   // the file ends with the gzip trailer's length
            // The gzip trailer ends with the uncompressed size modulo 2^32 as little-endian; here
            // that is 4400. BitConverter reads it in the machine's byte order.
            Assert.Equal(text.Length, BitConverter.ToInt32(bytes, bytes.Length - 4));
        }

        [Fact]
        public void WinRarAbsent_ExistsAnswersFalse()
        {
            Assert.False(ZIP.Exists());
        }

        [Fact]
        public void Serializer_XmlAndBinaryForms_RoundTrip()
        {
            var item = new RestItem { Name = "pallet", Count = 7 };

            var fromXml = Serializer.DeXmlSerialize<RestItem>(Serializer.XmlSerialize(item));
            var fromBinary = Serializer.Deserialize<RestItem>(Serializer.Serialize(item));
            var clone = (RestItem)Serializer.CloneObject(item);
            // Null serializes and comes back as null rather than throwing.
            Assert.Null(Serializer.Deserialize<RestItem>(Serializer.Serialize(null)));

            foreach (var o in new[] { fromXml, fromBinary, clone })
            {
                // Each path yields a new object, not the original reference.
                Assert.NotSame(item, o);
                Assert.Equal("pallet", o.Name);
                Assert.Equal(7, o.Count);
            }
        }

        [Fact]
        public void ZipWriterAndReader_CarryFormatAndData()
        {
            string data = Put("data.src", "the business data");
            string zip = Path.Combine(_dir, "w.zip"), back = Path.Combine(_dir, "data.back");

            var writer = new ZipWriter(new DataFileInfo(), zip, "");
            writer.PutRALNEZODataFile(data);
            writer.Finish();
            writer.Close();

            var reader = new ZipReader(zip, "");
            try
            {
                Assert.NotNull(reader.DataInfo);
                reader.GetRALNEZODataToFile(back);
            }
            finally { reader.Close(); }
            Assert.Equal("the business data", File.ReadAllText(back));
        }

        [Fact]
        public void TxtFileBuffer_FlushesWhenFullAndOnEnd()
        {
            // The buffer holds 8 characters. 5 + 5 = 10 does not fit, so "abcde" must be written
            // out before "fghij" is held; "kl" is still buffered until EndSave.
            var buffer = new TxtFileBuffer(8, Path.Combine(_dir, "t.txt"));
            buffer.BeginSave();
            buffer.SaveTxt("abcde");
            buffer.SaveTxt("fghij");
            buffer.SaveTxt("kl");
            // A single text longer than the whole buffer throws, and the output shows that none of
            // it was written.
            Assert.Throws<Exception>(() => buffer.SaveTxt("too long text"));
            buffer.EndSave();

            Assert.Equal("abcdefghijkl", File.ReadAllText(buffer.FileName));
        }

        [Fact]
        public void IniFile_Missing_AnswersDefaults()
        {
            string ini = Path.Combine(_dir, "none.ini");
            // A missing file answers -1 for integers and an empty string for strings.
            Assert.Equal(-1, IniFileAccess.LoadConfigInt(ini, "Main", "Port"));
            Assert.Equal("", IniFileAccess.LoadConfigString(ini, "Main", "Host"));
        }

        /// <summary>
        /// The types are internal to the program's assembly and sit in the global namespace.
        /// Generic methods are closed over `generic` before the call.
        /// </summary>
        static object CallInternal(string type, string method, Type generic, params object[] args)
        {
            var m = typeof(VALBERIO.Sync.Const).Assembly.GetType(type).GetMethod(method,
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return (generic != null ? m.MakeGenericMethod(generic) : m).Invoke(null, args);
        }

        [Fact]
        public void CollectionUtils_ComparesAsMultisetsAndDigits()
        {
            // `?.` passes a null array on as a null list rather than an empty one.
            Func<string[], string[], object> same = (a, b) => CallInternal("CollectionUtils", "AreEquivalent", typeof(string), a?.ToList(), b?.ToList());
            Assert.Equal(true, same(new[] { "a", "a", "b" }, new[] { "b", "a", "a" }));
            // Counts matter: a,a,b against a,b,b is unequal even though the same letters appear.
            Assert.Equal(false, same(new[] { "a", "a", "b" }, new[] { "a", "b", "b" }));
            Assert.Equal(false, same(new[] { "a" }, null));
            // Two nulls compare equal; one null against a list does not.
            Assert.Equal(true, same(null, null));

            // The empty string counts as digits only.
            Assert.Equal(true, CallInternal("CollectionUtils", "IsDigitsOnly", null, ""));
            Assert.Equal(false, CallInternal("CollectionUtils", "IsDigitsOnly", null, "12a"));
            // The null is wrapped so that params receives one null argument rather than a null
            // array.
            Assert.Equal(false, CallInternal("CollectionUtils", "IsDigitsOnly", null, new object[] { null }));
        }

        [Fact]
        public void CEIO_NameWithoutExtension_FromDevicePath()
        {
            // Only the last extension is cut, and device paths use backslashes.
            Assert.Equal("a.b", VALBERIO.Sys.CEIO.GetFileNameWithoutExtension(@"\Program Files\DC\a.b.txt"));
            // A name that is all extension gives "".
            Assert.Equal("", VALBERIO.Sys.CEIO.GetFileNameWithoutExtension(@"\x\.cfg"));
            Assert.Null(VALBERIO.Sys.CEIO.GetFileNameWithoutExtension(null));
        }

        [Fact]
        public void TrayIcon_MenuClickPassesItemPosition()
        {
            int clicked = -1;
            var type = typeof(VALBERIO.Sync.Const).Assembly.GetType("TrayIcon");
            var tray = Activator.CreateInstance(type, System.Drawing.SystemIcons.Application, "DC Sync", "msg", "title",
                (Action<System.Windows.Forms.MouseEventArgs>)(e => { }), (Action<int>)(i => clicked = i), new[] { "Open", "Exit" });
            var icon = (System.Windows.Forms.NotifyIcon)type.GetField("notifyIcon", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tray);

            // The menu reports the clicked item's position, here 1 for "Exit".
            icon.ContextMenuStrip.Items[1].PerformClick();

            Assert.Equal(1, clicked);
            // Disposing removes the icon from the notification area.
            icon.Dispose();
        }

        static object DateTimeManagerFor(VALBERIO.DashUI.LabelPlus[] labels, out Type type)
        {
            type = typeof(VALBERIO.Sync.Const).Assembly.GetType("DateTimeManager");
            // The constructor is non-public. The labels array is wrapped so it arrives as one
            // argument instead of being spread over the argument list.
            return Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { labels }, null);
        }

        static void Call(Type type, object target, string method, params object[] args)
        {
            type.GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(target, args);
        }

        [Fact]
        public void DateTimeManager_BindsLabelsToFieldsAndFormatsNow()
        {
            var app = new VALBERIO.Dashboard.AppMainInfo();
            app.Fields.Add(new VALBERIO.Dashboard.AppFieldInfo(app) { DefaultValue = "yyyy", CaptureOrder = 0 });
            app.Fields.Add(new VALBERIO.Dashboard.AppFieldInfo(app) { DefaultValue = "MM/dd", CaptureOrder = 3 });
            // Tag 2 and Tag 1 pick Fields[1] and Fields[0]; after binding each Tag holds the field
            // itself. Each field's DefaultValue is a date format.
            var labels = new[] { new VALBERIO.DashUI.LabelPlus { Tag = 2 }, new VALBERIO.DashUI.LabelPlus { Tag = 1 } };
            var save = new System.Collections.Generic.List<VALBERIO.DashUI.ICaptureField>();

            var mgr = DateTimeManagerFor(labels, out var type);
            Call(type, mgr, "BindFields", app, save);

            Assert.Same(app.Fields[1], labels[0].Tag);
            Assert.Equal(DateTime.Now.ToString("MM/dd"), labels[0].Text);
            Assert.Equal(DateTime.Now.ToString("yyyy"), labels[1].Text);
            // Only the label whose field has CaptureOrder 3 joins the save list; the field with
            // CaptureOrder 0 is left out.
            Assert.Equal(new object[] { labels[0] }, save.Cast<object>());
        }

        [Fact]
        public void DateTimeManager_TimerRefreshesTheLabels()
        {
            var app = new VALBERIO.Dashboard.AppMainInfo();
            app.Fields.Add(new VALBERIO.Dashboard.AppFieldInfo(app) { DefaultValue = "yyyy" });
            var labels = new[] { new VALBERIO.DashUI.LabelPlus { Tag = 1 } };
            var mgr = DateTimeManagerFor(labels, out var type);
            Call(type, mgr, "BindFields", app, new System.Collections.Generic.List<VALBERIO.DashUI.ICaptureField>());
            // The "stale" text shows whether the timer has rewritten the label.
            labels[0].Text = "stale";

            Call(type, mgr, "StartOrStopTimer", true);
            // Polling stops at the first refresh or after 40 × 100 ms = 4 s.
            for (int i = 0; i < 40 && labels[0].Text == "stale"; i++) System.Threading.Thread.Sleep(100);
            Call(type, mgr, "StartOrStopTimer", false);

            Assert.Equal(DateTime.Now.ToString("yyyy"), labels[0].Text);
        }
    }
}
