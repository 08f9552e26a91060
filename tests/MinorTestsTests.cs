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
    
        static DiagToolTestResult Dhcp(string options, out string details)
        {
            DHCPGuiTest dhcp = new DHCPGuiTest();
            Assert.True(dhcp.Args.TrySetStringValue("Options List", "<p>" + options + "</p>", false));
            DiagToolTestResult res = dhcp.RunTest();
            details = dhcp.ResultsOfLastRun.ResultsDetails;
            return res;
        }

        [Fact]
        public void DhcpVerdictsFailWithoutDomainAndWarnOnGapsOrOptionZero()
        {
            string details;
            string full = "<Option Number='15'>corp.com</Option><Option Number='6'>10.0.0.1</Option><Option Number='81'>pc.corp.com</Option>";
            Assert.Equal(DiagToolTestResult.Passed, Dhcp(full, out details));
            Assert.Equal(DiagToolTestResult.PassedWithWarning, Dhcp(full + "<Option Number='0'>x</Option>", out details));
            Assert.Contains("Warning: There is also an option 0", details);
            Assert.Equal(DiagToolTestResult.PassedWithWarning, Dhcp(full.Replace("Number='6'", "Number='7'"), out details));
            Assert.Contains("Warning: DNS server is missing", details);
            Assert.Equal(DiagToolTestResult.Failed, Dhcp(full.Replace("Number='15'", "Number='16'"), out details));
            Assert.Contains("Error: Domain Name is missing", details);
        }

        [Fact]
        public void DnsTestWalksUpTheDomainForTheDefaultServer()
        {
            ProvServerInDnsGuiTest dns = new ProvServerInDnsGuiTest();
            Assert.Equal(DiagToolTestInputState.DataMissing, dns.CheckArgs());
            Assert.True(dns.Args.TrySetStringValue("Domain Name", "a.b.invalid", false));
            Assert.Equal(DiagToolTestInputState.OK, dns.CheckArgs());
            Assert.Equal(DiagToolTestResult.Failed, dns.RunTest());
            string details = dns.ResultsOfLastRun.ResultsDetails;
            Assert.True(details.IndexOf("Looked for provisionserver.a.b.invalid") < details.IndexOf("Looked for provisionserver.b.invalid"));
            Assert.Contains("Looked for provisionserver.invalid", details);
        }

        [Fact]
        public void HostNamesCompareIgnoringCaseAndNaMeansTheSame()
        {
            HostNameTest test = new HostNameTest();
            test.UpdateArgsFromScanResults(Amt(null, "PC1.corp.com"));
            Assert.Equal("PC1", test.Args["AMT Host Name"]);
            Assert.Equal(DiagToolTestResult.NA, test.RunTest());
            Assert.True(test.Args.TrySetStringValue("Host Name", "pc1", false));
            Assert.Equal(DiagToolTestResult.Passed, test.RunTest());
            Assert.True(test.Args.TrySetStringValue("Host Name", "pc2", false));
            Assert.Equal(DiagToolTestResult.Failed, test.RunTest());

            test.UpdateArgsFromScanResults(Amt(null, null));
            Assert.Equal("NA", test.Args["AMT Host Name"]);
            Assert.Equal(DiagToolTestResult.Passed, test.RunTest());
            Assert.StartsWith("No hostname for ", test.ResultsOfLastRun.ResultsDetails);
        }
    }
}
