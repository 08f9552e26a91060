using System.Collections;
using DiagToolPlugIn;
using MinorTests;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The DHCP, DNS and Host Name tests: where their input comes from and their verdicts.
    /// </summary>
    public class MinorTestsTests
    {
        static DiagToolScanResultsCollection Amt(object fqdnTable, object hostName)
        {
            HashScanResults amt = new HashScanResults();
            amt.ScanName = "AMT";
            amt.Status = ScanStatus.OK;
            if (fqdnTable != null)
                amt.ResultsHash[67108915] = fqdnTable;
            if (hostName != null)
                amt.ResultsHash["HostName"] = hostName;
            DiagToolScanResultsCollection results = new DiagToolScanResultsCollection();
            results.AddResults(amt);
            return results;
        }

        [Fact]
        public void DnsTestLooksUpTheFqdnOfTheAmtScan()
        {
            Hashtable table = new Hashtable();
            table["FQDN"] = "localhost";
            ProvServerInDnsGuiTest dns = new ProvServerInDnsGuiTest();
            dns.UpdateArgsFromScanResults(Amt(table, null));
            Assert.Equal(DiagToolTestInputState.OK, dns.CheckArgs());
            Assert.Equal(DiagToolTestResult.Passed, dns.RunTest());
            Assert.StartsWith("Looked for host \"localhost\"", dns.ResultsOfLastRun.ResultsDetails);
        }

        [Fact]
        public void DhcpTestRunsFromAnOptionsParam()
        {
            DHCPGuiTest dhcp = new DHCPGuiTest();
            dhcp.UpdateArgsFromScanResults(new DiagToolScanResultsCollection());
            Assert.Equal(DiagToolTestInputState.DataMissing, dhcp.CheckArgs());
            Assert.True(dhcp.Args.TrySetStringValue("options list", "<p><Option Number='15'>corp.com</Option><Option Number='6'>10.0.0.1</Option><Option Number='81'>pc1.corp.com</Option></p>", false));
            Assert.Equal(DiagToolTestInputState.OK, dhcp.CheckArgs());
            Assert.Equal(DiagToolTestResult.Passed, dhcp.RunTest());
            Assert.False(dhcp.Args.TrySetStringValue("Options List", "<p><Value>15</Value></p>", false));
        }
    }
}
