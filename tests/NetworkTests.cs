using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DiagToolGui;
using DiagToolPlugIn;
using NetworkInfoNameSpace;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The DHCP dissection and the order in which the Network scan and the Scans screen rank
    /// adapters.
    /// </summary>
    public class NetworkTests
    {
        [Fact]
        public void DhcpOptionsComeFromTheAckThenTheRequest()
        {
            string pdml = "<pdml><packet><proto name='bootp'>"
                + "<field show='Option: (t=53,l=1) DHCP Message Type = DHCP Request'/>"
                + "<field show='Option: (t=81,l=3) Client Fully Qualified Domain Name'><field name='bootp.fqdn.flags' show='0'/></field>"
                + "<field show='Option: (t=12,l=3) Host Name = &quot;pc1&quot;'/>"
                + "</proto></packet><packet><proto name='bootp'>"
                + "<field show='Option: (t=53,l=1) DHCP Message Type = DHCP ACK'/>"
                + "<field show='Option: (t=6,l=4) Domain Name Server = 10.1.1.1' value='0a010101'/>"
                + "<field show='Option: (t=81,l=12) Client Fully Qualified Domain Name'><field name='bootp.fqdn.name' show='pc1.corp.com'/></field>"
                + "<field show='Option: (t=44,l=8) NetBIOS over TCP/IP Name Server'><field show='IP Address: 10.2.2.2'/><field show='IP Address: 10.3.3.3'/></field>"
                + "<field show='Option: (t=51,l=4) IP Address Lease Time' value='00093a80'/>"
                + "</proto></packet></pdml>";
            List<DhcpOption> options = new DHCPParser().parse(pdml);
            Assert.Equal("6 81 44 51 12", string.Join(" ", options.Select(o => o.number)));
            Assert.Equal("10.1.1.1", options[0].value);
            Assert.Equal("Client Fully Qualified Domain Name", options[1].name);
            Assert.Equal("pc1.corp.com", options[1].value);
            Assert.Equal("10.2.2.2 10.3.3.3", options[2].value);
            Assert.Equal("00093a80", options[3].value);
            Assert.Equal("pc1", options[4].value);
            Assert.Empty(new DHCPParser().parse("<pdml/>"));
        }

        [Fact]
        public void ScanPrefersAddressedThenWiredDhcpAdapters()
        {
            string third = TestData.Adapter(3, "Second Wired", "10.0.0.7", true, TestData.WiredId);
            TestData.Machine(TestData.Adapter(1, "Wireless Adapter", "10.0.0.6", true, TestData.WirelessId)
                + TestData.Adapter(2, "Wired Adapter", "0.0.0.0", true, TestData.WiredId)
                + TestData.Adapter(4, "Static Adapter", "10.0.0.8", false, TestData.WiredId));
            TestData.SetRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wireshark.exe", "PATH", null);
            FileAndHashScanResults res = (FileAndHashScanResults)new NetworkInfo().RunScan(TestData.NewDir());
            Assert.Equal("[00000001] Wireless Adapter", res.XmlRepresentation.SelectSingleNode("Data[Item='Prefered Interface']/Value").InnerText);

            TestData.Machine(TestData.Adapter(1, "Wireless Adapter", "10.0.0.6", true, TestData.WirelessId) + third);
            TestData.SetRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wireshark.exe", "PATH", null);
            res = (FileAndHashScanResults)new NetworkInfo().RunScan(TestData.NewDir());
            Assert.Equal("[00000003] Second Wired", res.XmlRepresentation.SelectSingleNode("Data[Item='Prefered Interface']/Value").InnerText);
        }

        [Fact]
        public void ScreenGuessesTheBestRankedInterface()
        {
            TestData.Machine(TestData.Adapter(1, "Wireless Adapter", "0.0.0.0", true, TestData.WirelessId)
                + TestData.Adapter(2, "Wired Adapter", "0.0.0.0", false, TestData.WiredId)
                + TestData.Adapter(3, "Wireless Two", "10.0.0.6", true, TestData.WirelessId)
                + TestData.Adapter(4, "Wired Two", "10.0.0.7", true, TestData.WirelessId));
            List<string> names = NetworkAux.FindNetworkInterfaces();
            Assert.Equal(4, names.Count);
            Assert.Equal(2, NetworkAux.GuessedInterface);
            Assert.Equal("{0000000A-0000-0000-0000-000000000001}", NetworkAux.GetSettingId("[00000002] Wired Adapter"));
            Assert.Equal("", NetworkAux.GetSettingId("No \"such\" \\ adapter"));
        }
    }
}
