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

        /// <summary>
        /// An ACK whose options are in number order, then a Request that repeats options 81 and 54:
        /// seventeen options, more than a sort handles by plain insertion.
        /// </summary>
        const string LongCapture = "<pdml><packet><proto name='bootp'>"
            + "<field show='Option: (t=53,l=1) DHCP Message Type = DHCP ACK'/>"
            + "<field show='Option: (t=1,l=4) Subnet Mask = 255.255.255.0'/>"
            + "<field show='Option: (t=3,l=4) Router = 10.0.0.1'/>"
            + "<field show='Option: (t=6,l=4) Domain Name Server = 10.0.0.1'/>"
            + "<field show='Option: (t=15,l=8) Domain Name = &quot;corp.com&quot;'/>"
            + "<field show='Option: (t=51,l=4) IP Address Lease Time = 8 days'/>"
            + "<field show='Option: (t=54,l=4) DHCP Server Identifier = 10.0.0.1'/>"
            + "<field show='Option: (t=58,l=4) Renewal Time Value = 4 days'/>"
            + "<field show='Option: (t=59,l=4) Rebinding Time Value = 7 days'/>"
            + "<field show='Option: (t=81,l=15) Client Fully Qualified Domain Name'><field name='bootp.fqdn.name' show='pc1.corp.com'/></field>"
            + "</proto></packet><packet><proto name='bootp'>"
            + "<field show='Option: (t=53,l=1) DHCP Message Type = DHCP Request'/>"
            + "<field show='Option: (t=60,l=8) Vendor class identifier = &quot;MSFT 5.0&quot;'/>"
            + "<field show='Option: (t=12,l=3) Host Name = &quot;pc1&quot;'/>"
            + "<field show='Option: (t=55,l=4) Parameter Request List'/>"
            + "<field show='Option: (t=61,l=7) Client identifier'/>"
            + "<field show='Option: (t=81,l=6) Client Fully Qualified Domain Name'><field name='bootp.fqdn.name' show='pc1'/></field>"
            + "<field show='Option: (t=50,l=4) Requested IP Address = 10.0.0.5'/>"
            + "<field show='Option: (t=54,l=4) DHCP Server Identifier = 10.0.0.9'/>"
            + "<field show='Option: (t=57,l=2) Maximum DHCP Message Size = 1500'/>"
            + "</proto></packet></pdml>";

        /// <summary>
        /// Puts an ipconfig first on PATH that appends its switch to the file returned, for the
        /// action.
        /// </summary>
        static string RecordIpconfig(System.Action action)
        {
            string dir = TestData.NewDir();
            string log = Path.Combine(dir, "ipconfig.log");
            File.WriteAllText(Path.Combine(dir, "ipconfig"), "#!/bin/sh\necho \"$1\" >> '" + log + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "ipconfig")).WaitForExit();
            string path = System.Environment.GetEnvironmentVariable("PATH");
            System.Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                action();
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PATH", path);
            }
            return log;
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

            dir = TestData.Machine(TestData.Adapters(true), null, LongCapture);
            res = (FileAndHashScanResults)new NetworkInfo().RunScan(dir);
            Assert.Equal("pc1.corp.com", res.ResultsHash[81]);
            Assert.Equal("10.0.0.1", res.ResultsHash[54]);
        }

        [Fact]
        public void NetworkScanRenewsTheReleasedLeasesWhenTheCaptureFailsOrIsCancelled()
        {
            string dir = TestData.Machine(TestData.Adapters(true));
            // No adapter has a recording, so every capture ends at once.
            string log = RecordIpconfig(() => new NetworkInfo().RunScan(dir));
            Assert.Equal("/renew\n", File.ReadAllText(log));

            dir = TestData.Machine(TestData.Adapters(true), null, Capture);
            log = RecordIpconfig(() =>
            {
                NetworkInfo scan = new NetworkInfo();
                scan.BeginRunScan(dir);
                TestData.PumpUntil(() => File.Exists(Path.Combine(dir, "DHCP_0.pcap")));
                // The leases are released now, and the scan waits a second for the captures.
                Thread.Sleep(300);
                scan.CancelScan();
            });
            TestData.PumpUntil(() => File.Exists(log));
            Assert.Equal("/renew\n", File.ReadAllText(log));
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
