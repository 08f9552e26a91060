using System.Collections;
using System.Linq;
using System.Reflection;
using System.Xml;
using AMTInfoNameSpace;
using DiagToolPlugIn;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The AMT scan's reply parsing, command names, status codes and SMBIOS table walk.
    /// </summary>
    public class AmtTests
    {
        static object Parse(params object[] args)
        {
            return typeof(AmtInfo).Assembly.GetType("AMTInfoNameSpace.HeciDllImport")
                .GetMethods(BindingFlags.Static | BindingFlags.Public).Single(m => m.Name == "ParseReply" && m.GetParameters().Length == args.Length)
                .Invoke(null, args);
        }

        static HashScanResults Scan(string smbios, string heci)
        {
            return (HashScanResults)new AmtInfo().RunScan(TestData.Machine(smbios, heci));
        }

        static string Value(XmlNode xml, string path)
        {
            XmlNode node = xml.SelectSingleNode(path);
            return node == null ? null : node.InnerText;
        }

        [Fact]
        public void RepliesParseIntoNestedKeysOrNothing()
        {
            Hashtable table = (Hashtable)Parse("Status = 0\nOuter:\n\tInner:\n\t\tKey = a b\n\tNext = 2\nLast = 3");
            Assert.Equal("a b", table["Outer@Inner@Key"]);
            Assert.Equal("2", table["Outer@Next"]);
            Assert.Equal("3", table["Last"]);
            Assert.Null(Parse("Status = 0\nnot a key value line"));
            Assert.Null(Parse("Status = 0\n\tKey = 1"));
            Assert.Empty((Hashtable)Parse(""));

            Assert.Equal("x", Parse("Status = 0\nField = x", "Field"));
            Assert.Null(Parse("Status = 2\nField = x", "Field"));
            Assert.Null(Parse("Field = x", "Field"));
        }

        [Fact]
        public void CommandsShowDisplayNamesAndStatusTexts()
        {
            HashScanResults res = Scan("", "command 0x10 EmptyGet CFG_GetUUIDValue\nStatus = 2\n.\n"
                + "command 0x11 EmptyGet AMT_GetOdd\nStatus = 999\n.\ncommand 0x12 EmptyGet GetText\nStatus = busy\n.\n"
                + "command 0x13 EmptyGet GetNothing\n.\ncommand 0x14 EmptyGet GetBroken\nno format\n.\ncommand 0x15 Set SetSomething\nStatus = 0\n.\n");
            XmlElement xml = res.XmlRepresentation;
            Assert.Equal("Not Ready (2)", Value(xml, "Category[@name=' Get UUID Value']/Data[Item='Status']/Value"));
            Assert.Equal("999", Value(xml, "Category[@name=' Get Odd']/Data[Item='Status']/Value"));
            Assert.Equal("busy", Value(xml, "Category[@name=' Get Text']/Data[Item='Status']/Value"));
            Assert.Equal("Command not supported in current FW version", Value(xml, "Category[@name=' Get Nothing']/Data/Value"));
            Assert.False(res.ResultsHash.ContainsKey(0x13));
            Assert.True(res.ResultsHash.ContainsKey(0x14));
            Assert.Null(res.ResultsHash[0x14]);
            Assert.Null(xml.SelectSingleNode("Category[@name=' Set Something']"));
        }

        [Fact]
        public void SmBiosTablesGiveTheEnabledFlagAndVersion()
        {
            HashScanResults disabled = Scan(ScanTests.SmBios(false), ScanTests.Heci);
            Assert.Equal(ScanStatus.OK, disabled.Status);
            Assert.Equal("False", Value(disabled.XmlRepresentation, "Data[Item='AmtEnabled in SMBios Table']/Value"));
            Assert.NotNull(disabled.XmlRepresentation.SelectSingleNode("Category[@name='Attempted HECI commands']/Category[@name=' Get Code Versions']"));
            Assert.Equal("True", Value(disabled.XmlRepresentation, "Category[@name='vPro Verification SMBios Table']/Data[Item='ME Enabled']/Value"));

            HashScanResults enabled = Scan(ScanTests.SmBios(true), ScanTests.Heci);
            Assert.Null(enabled.XmlRepresentation.SelectSingleNode("Category[@name='Attempted HECI commands']"));
            Assert.NotNull(enabled.XmlRepresentation.SelectSingleNode("Category[@name=' Get Code Versions']"));

            // The version table cut short loses its terminator, so the walk ends without it.
            string cut = ScanTests.SmBios(true);
            cut = cut.Substring(0, cut.LastIndexOf("</property>") - 6) + "</property></object>";
            HashScanResults shortened = Scan(cut, ScanTests.Heci);
            Assert.NotNull(shortened.XmlRepresentation.SelectSingleNode("Category[@name='AMT SMBios Table']"));
            Assert.Null(shortened.XmlRepresentation.SelectSingleNode("Category[@name='vPro Verification SMBios Table']"));
        }

        [Fact]
        public void NoDriverDataSkipsTheCommandsAndNotesIt()
        {
            HashScanResults res = Scan(ScanTests.SmBios(true), null);
            Assert.Equal(ScanStatus.OK, res.Status);
            Assert.Equal("Heci Driver not responding.", Value(res.XmlRepresentation, "Data[Item='NOTE:']/Value"));
            Assert.DoesNotContain(res.ResultsHash.Keys.Cast<object>(), k => k is int);
        }
    }
}
