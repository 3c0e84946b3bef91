using System;
using System.IO;
using System.Linq;
using VALBERIO.Dashboard;
using VALBERIO.Model;
using Xunit;

namespace DCSync.Tests
{
    /// <summary>
    /// Each test writes into its own directory under the temp path, which Dispose deletes.
    /// </summary>
    public class SuiteFileTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "dcsync-suite-" + Guid.NewGuid().ToString("N"));

        public SuiteFileTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        /// <summary>
        /// Builds one App element; the default Fields block holds a single field with capture name
        /// c1.
        /// </summary>
        static string App(string name, int order, string fields = "<Fields><Field><CaptureName>c1</CaptureName></Field></Fields>")
        {
            return "<App><AppName>" + name + "</AppName><FriendlyName>" + name + " app</FriendlyName><AppOrder>" + order + "</AppOrder>" + fields + "</App>";
        }

        string Write(string file, string xml)
        {
            string path = Path.Combine(_dir, file);
            File.WriteAllText(path, xml);
            return path;
        }

        [Fact]
        public void SuiteLoadDropsDuplicatesSortsRenumbersAndRoundTrips()
        {
            // One of the two "dup" apps must be dropped; the rest sort by AppOrder and are
            // renumbered from 1, so orders 1, 4, 9 become 1, 2, 3.
            string path = Write(DCSuiteXML.FILENAME, "<DCSuite><AppInfo>" + App("b", 9) + App("dup", 1) + App("a", 4) + App("dup", 2)
                + "</AppInfo><SuiteInfo><AppsPerPage>4</AppsPerPage></SuiteInfo></DCSuite>");

            DCSuiteXML suite = DCSuiteXML.LoadFromFile(path);
            Assert.Equal(new[] { "dup", "a", "b" }, suite.Apps.Select(a => a.AppName));
            Assert.Equal(new byte[] { 1, 2, 3 }, suite.Apps.Select(a => a.AppOrder));

            string copy = Path.Combine(_dir, "copy.xml");
            suite.SaveToFile(copy);
            DCSuiteXML again = DCSuiteXML.LoadFromFile(copy);
            Assert.Equal(new[] { "dup", "a", "b" }, again.Apps.Select(a => a.AppName));
            Assert.Equal("4", again.SuiteInfo.AppsPerPage);
            Assert.Equal("c1", again.Apps[0].Fields7.Single().CaptureName);

            // A suite that cannot be written keeps the file saved before under its name.
            again.Apps[0].FriendlyName = "bad\u0001";
            // U+0001 is not a legal XML 1.0 character, so the save throws, and the reload still
            // finds all three apps.
            Assert.ThrowsAny<Exception>(() => again.SaveToFile(copy));
            Assert.Equal(3, DCSuiteXML.LoadFromFile(copy).Apps.Count);
        }

        [Fact]
        public void OldLayoutFieldsDirectlyUnderAppLoad()
        {
            // In the older layout, Field elements sit straight under App with no Fields wrapper.
            string path = Write(DCSuiteXML.FILENAME, "<DCSuite><AppInfo>"
                + App("old", 1, "<Field><CaptureName>x</CaptureName></Field><Field><CaptureName>y</CaptureName></Field>")
                + "</AppInfo></DCSuite>");
            Assert.Equal(new[] { "x", "y" }, DCSuiteXML.LoadFromFile(path).Apps[0].Fields7.Select(f => f.CaptureName));
        }

        [Fact]
        public void MissingSuiteFileIsReplacedByTheFactoryCopy()
        {
            // Only the factory file exists, so loading must read it and write it out under
            // FILENAME.
            Write(DCSuiteXML.FILENAME_FACTORY, "<DCSuite><AppInfo>" + App("f", 3) + "</AppInfo></DCSuite>");
            string msg;
            DCSuiteXML suite = DCSuiteXML.LoadFromPathSorted_(_dir, out msg);
            Assert.Equal("f", suite.Apps.Single().AppName);
            Assert.True(File.Exists(Path.Combine(_dir, DCSuiteXML.FILENAME)));
        }

        [Fact]
        public void DataFileListFindsIgnoringCaseAndSavesRowCounts()
        {
            Write(DataFileXML.FILENAME, "<dfi><dfs><df><f>Inv.App.db</f><r>3</r></df></dfs></dfi>");
            DataFileXML files = DataFileXML.LoadFromPath(_dir);
            // Names match ignoring case; an unknown name gives null.
            Assert.Equal(3, files.getFile("inv.app.DB").Rows);
            Assert.Null(files.getFile("other.db"));

            files.SetRowCount("Inv.App.db", 7);
            // SetRowCount adds an entry for a name not yet listed; DeleteFile on an absent name
            // does nothing.
            files.SetRowCount("new.db", 2);
            files.DeleteFile("missing.db");
            files.Save();

            DataFileXML again = DataFileXML.LoadFromPath(_dir);
            Assert.Equal(7, again.getFile("Inv.App.db").Rows);
            Assert.Equal(2, again.getFile("new.db").Rows);
            again.DeleteFile("new.db");
            Assert.Null(again.getFile("new.db"));
            // A directory without the file gives null rather than throwing.
            Assert.Null(DataFileXML.LoadFromPath(Path.Combine(_dir, "none")));
        }

        [Fact]
        public void DeviceInfoLoadsSerialNumber()
        {
            Write(DeviceInfoXML.FILENAME, "<DeviceInfoXML><SN> 12345 </SN><Lang>en</Lang></DeviceInfoXML>");
            // Spaces around the serial number are trimmed.
            Assert.Equal("12345", DeviceInfoXML.LoadFromPath(_dir).SerialNum);
            Assert.Null(DeviceInfoXML.LoadFromPath(Path.Combine(_dir, "none")));
        }

        [Fact]
        public void ValidateRejectsUserAppWithoutDriverAndTakesTextOnlyFieldsWithoutCaptureName()
        {
            // AppType 4 with no Driver element must fail Validate with a message naming Driver.
            string path = Write(DCSuiteXML.FILENAME, "<DCSuite><AppInfo>" + App("u", 1).Replace("<AppOrder>", "<AppType>4</AppType><AppOrder>") + "</AppInfo></DCSuite>");
            AppInfo app = DCSuiteXML.LoadFromFile(path).Apps[0];
            Exception e = Assert.ThrowsAny<Exception>(() => app.Validate());
            Assert.Contains("Driver", e.Message);

            // Fields with CntrlType 5 and a default value but no CaptureName must pass Validate,
            // even two of them together.
            string text = "<Field><DisplayName>Note</DisplayName><CntrlType>5</CntrlType><DefaultValType>1</DefaultValType><DefaultValue>Scan</DefaultValue></Field>";
            path = Write(DCSuiteXML.FILENAME, "<DCSuite><AppInfo>" + App("s", 1, "<Fields><Field><DisplayName>Item</DisplayName><CaptureName>c1</CaptureName><CaptureOrder>1</CaptureOrder>"
                + "<CntrlType>1</CntrlType><AllowedInput>1</AllowedInput><MaxLength>9</MaxLength></Field>" + text + text.Replace("Note", "Hint") + "</Fields>").Replace("<AppOrder>", "<AppType>1</AppType><AppOrder>") + "</AppInfo></DCSuite>");
            DCSuiteXML.LoadFromFile(path).Apps[0].Validate();
        }

        [Fact]
        public void XmlNodesStopAfterTheFirstBranchAndAllChildrenComeWithoutNames()
        {
            // The first branch holds six b nodes and the second one, so the two lookups differ: 6
            // against 7.
            string path = Write("nodes.xml", "<r><a><c>" + string.Concat(Enumerable.Repeat("<b/>", 6)) + "</c></a><a><c><b/></c></a></r>");
            Assert.Equal(6, VALBERIO.Xml.XmlDocHelp.GetXmlNodes(path, "r/a/c/b").Count);
            Assert.Equal(7, VALBERIO.Xml.XmlDocHelp.GetAllXmlNodes(path, "r/a/c/b").Count);
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<r><x>1</x><y>2</y></r>");
            // Each child element gives one entry: two here.
            Assert.Equal(2, VALBERIO.Xml.XmlDocHelp.ChildNodesToDictionary(doc.DocumentElement).Count);
        }
    }
}
