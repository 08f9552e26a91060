using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using AMTInfoNameSpace;
using DiagToolPlugIn;
using NetworkInfoNameSpace;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The AMT and Network scans on machines that the tests write for the stand-ins.
    /// </summary>
    public class ScanTests
    {
        public const string Heci = "command 0x10000000 EmptyGet AMT_GetAmtStatus\nStatus = 0\n.\n"
            + "command 0x0400001A EmptyGet CFG_GetCodeVersions\nStatus = 0\nVersions:\n\tAMT = 6.0.0\n\tBuild Number = 1000\n.\n"
            + "command 0x04000033 EmptyGet CFG_GetConfigServerFQDN\nStatus = 0\nFQDN = provserver.corp.example.com\n.\n"
            + "command 0x0400002C EmptyGet CFG_GetCertHashEntries\nStatus = 0\nHandles = 1, 2\n.\n"
            + "command 0x0400002D GeneralGet CFG_GetCertHashEntry\n.\n"
            + "param 0x0400002D 01 00 00 00\nStatus = 0\nCertificateHash = AA BB\n.\n"
            + "param 0x0400002D 02 00 00 00\nStatus = 0\nCertificateHash = CC DD\n.\n";

        public const string Capture = "<pdml><packet><proto name='bootp'>"
            + "<field show='Option: (t=53,l=1) DHCP Message Type = DHCP ACK'/>"
            + "<field show='Option: (t=6,l=8) Domain Name Server'><field show='IP Address: 10.0.0.1'/><field show='IP Address: 10.0.0.2'/></field>"
            + "<field show='Option: (t=15,l=8) Domain Name = &quot;corp.com&quot;'/>"
            + "<field show='Option: (t=81,l=12) Client Fully Qualified Domain Name'><field name='bootp.fqdn.name' show='pc1.corp.com'/></field>"
            + "</proto></packet></pdml>";

        /// <summary>
        /// SMBIOS data: an AMT table (type 130) whose byte 9 is the enabled flag, then a version
        /// table (type 131) for 6.1.2.345 with ME enabled and AMT supported.
        /// </summary>
        public static string SmBios(bool amtEnabled)
        {
            byte[] amt = new byte[22];
            amt[0] = 130; amt[1] = 20; amt[4] = (byte)'$'; amt[5] = (byte)'A'; amt[6] = (byte)'M'; amt[7] = (byte)'T';
            amt[9] = (byte)(amtEnabled ? 1 : 0);
            byte[] version = new byte[66];
            version[0] = 131; version[1] = 64; version[24] = 9; version[28] = 1; version[30] = 6; version[32] = 89; version[33] = 1; version[34] = 2;
            version[56] = (byte)'v'; version[57] = (byte)'P'; version[58] = (byte)'r'; version[59] = (byte)'o';
            return "<object class='MSSMBios_RawSMBiosTables' key='1'><property name='SMBiosData' type='byte[]'>"
                + string.Join(" ", amt.Concat(version).Select(b => b.ToString("X2"))) + "</property></object>";
        }

        static string Value(XmlElement xml, string path)
        {
            XmlNode node = xml.SelectSingleNode(path);
            return node == null ? null : node.InnerText;
        }

        [Fact]
        public void AmtScanReportsTablesCommandsHashesAndHostName()
        {
            string dir = TestData.Machine(SmBios(true), Heci, null, "127.0.0.1 pc1.corp.com # LMS GENERATED LINE\n");
            HashScanResults res = (HashScanResults)new AmtInfo().RunScan(dir);
            Assert.Equal(ScanStatus.OK, res.Status);
            Assert.Equal("True", Value(res.XmlRepresentation, "Category[@name='AMT SMBios Table']/Data[Item='AMT Enabled']/Value"));
            Assert.Equal("6.1.2.345", Value(res.XmlRepresentation, "Category[@name='vPro Verification SMBios Table']/Data[Item='FW version']/Value"));
            Assert.Equal("1000", ((Hashtable)res.ResultsHash[0x0400001A])["Versions@Build Number"]);
            Assert.Equal("Success (0)", Value(res.XmlRepresentation, "Category[@name=' Get Code Versions']/Data[Item='Status']/Value"));
            Hashtable hashes = (Hashtable)res.ResultsHash[0x0400002D];
            Assert.Equal("CC DD", ((Hashtable)hashes["2"])["CertificateHash"]);
            Assert.Equal("pc1.corp.com", res.ResultsHash["HostName"].ToString());
            Assert.Equal("pc1.corp.com", Value(res.XmlRepresentation, "Category[@name='Host Name']/Data[Item='FQDN']/Value"));
        }

        [Fact]
        public void NetworkScanTakesTheOptionsFromTheCapture()
        {
            string dir = TestData.Machine(TestData.Adapters(true), null, Capture);
            FileAndHashScanResults res = (FileAndHashScanResults)new NetworkInfo().RunScan(dir);
            Assert.Equal(ScanStatus.OK, res.Status);
            Assert.Equal(true, res.ResultsHash["WS"]);
            Assert.Equal("corp.com", res.ResultsHash[15]);
            Assert.Equal("10.0.0.1 10.0.0.2", res.ResultsHash[6]);
            Assert.Equal("pc1.corp.com", res.ResultsHash[81]);
            Assert.Equal("[00000002] Wired Adapter", Value(res.XmlRepresentation, "Data[Item='Prefered Interface']/Value"));
            Assert.True(File.Exists(res.ResultsFilesList[0].FilePath.Replace('\\', '/')));
        }

        [Fact]
        public void NetworkScanFallsBackToWmiWithoutTshark()
        {
            TestData.Machine(TestData.Adapters(true), null, Capture);
            TestData.SetRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wireshark.exe", "PATH", null);
            FileAndHashScanResults res = (FileAndHashScanResults)new NetworkInfo().RunScan(TestData.NewDir());
            Assert.Equal(ScanStatus.OK, res.Status);
            Assert.Equal(false, res.ResultsHash["WS"]);
            Assert.False(res.ResultsHash.ContainsKey(15));
            Assert.Equal("wired.example.com", res.ResultsHash["DhcpDomain"]);
        }

        [Fact]
        public void HostScanGivesTheTestsTheHostNameAndDhcpDomain()
        {
            TestData.Machine(TestData.Adapter(1, "Static Adapter", "10.0.0.9", false, TestData.WiredId) + TestData.Adapters(true));
            DiagToolScanResultsCollection results = new DiagToolScanResultsCollection();
            results.AddResults(new HostInfo().RunScan(TestData.NewDir()));
            MinorTests.HostNameTest hostName = new MinorTests.HostNameTest();
            hostName.UpdateArgsFromScanResults(results);
            Assert.Equal(Dns.GetHostName(), hostName.Args["Host Name"]);
            MinorTests.ProvServerInDnsGuiTest dns = new MinorTests.ProvServerInDnsGuiTest();
            dns.UpdateArgsFromScanResults(results);
            Assert.Equal("wireless.example.com", dns.Args["Domain Name"]);

            TestData.Machine(TestData.Adapters(false).Replace("'DHCPEnabled' type='bool'>true", "'DHCPEnabled' type='bool'>false"));
            StringScanResults host = (StringScanResults)new HostInfo().RunScan(TestData.NewDir());
            Assert.Equal(ScanStatus.OK, host.Status);
            Assert.Null(host.XmlRepresentation.SelectSingleNode("Category[@name='Dhcp Domain Name']"));
        }

        [Fact]
        public void BeginRunScanRaisesScanCompleted()
        {
            string dir = TestData.Machine(SmBios(true), Heci);
            AmtInfo scan = new AmtInfo();
            DiagToolScanResults completed = null;
            ManualResetEvent done = new ManualResetEvent(false);
            scan.ScanCompleted += r => { completed = r; done.Set(); };
            scan.BeginRunScan(dir);
            Assert.True(done.WaitOne(30000));
            Assert.Equal(ScanStatus.OK, completed.Status);
            Assert.Equal("AMT", completed.ScanName);
        }
    }
}
