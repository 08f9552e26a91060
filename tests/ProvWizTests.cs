using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using DiagToolPlugIn;
using DTool;
using ProvWiz;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// PKI Provisioning: the certificate name checks, the version table, versions and the plug-in's
    /// own checks and parsers.
    /// </summary>
    public class ProvWizTests
    {
        /// <summary>
        /// 6.0.0's row allows FQDNs, SANs, several CNs, the TLD table, the reverse check and
        /// wildcards; 4.0.0's has the short TLD table and no reverse check; 3.2.30.1054's no reverse
        /// check; 3.2.20.1049's neither FQDN nor reverse; 3.0.8.1132's no wildcard.
        /// </summary>
        static PKIParams Params(string version, params string[] cns)
        {
            PKIParams p = new PKIParams();
            p.ProjectVersion = new ProjectVersionType(version);
            p.CNs = new List<string>(cns);
            return p;
        }

        static bool Check(PKIParams p, out string log)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms);
            bool ok = p.CheckParameters(sw);
            log = new StreamReader(ms).ReadToEnd();
            return ok;
        }

        static bool Check(PKIParams p)
        {
            string log;
            return Check(p, out log);
        }

        [Fact]
        public void CheckParametersChoosesTheComparisonFromTheGivenNames()
        {
            string log;
            PKIParams fqdn = Params("6.0.0", "pc.corp.com");
            fqdn.FQDN = "PC.corp.com";
            fqdn.DnsSuffix = "other.com";
            Assert.True(Check(fqdn, out log));
            Assert.Contains("Checking certificate against FQDN.", log);
            Assert.Contains("\n   Matching Common Name: \"pc.corp.com\" with FQDN: \"PC.corp.com\"", log);

            PKIParams secure = Params("6.0.0", "pc.corp.com");
            secure.DnsSuffix = "corp.com";
            secure.DnsIsSecure = true;
            secure.Option15 = "other.com";
            Assert.True(Check(secure, out log));
            Assert.Contains("Checking certificate against DNS suffix.", log);

            PKIParams threeWay = Params("6.0.0", "pc.corp.com");
            threeWay.DnsSuffix = "corp.com";
            threeWay.Option15 = "corp.com";
            Assert.True(Check(threeWay, out log));
            Assert.Contains("Finally checking Domain name against DNS suffix.", log);
            threeWay.Option15 = "";
            Assert.False(Check(threeWay, out log));
            Assert.Contains("Error: No domain name or secure parameter provided", log);

            PKIParams domain = Params("6.0.0", "pc.corp.com");
            domain.Option15 = "corp.com";
            Assert.True(Check(domain, out log));
            Assert.Contains("Checking certificate against Domain name only.", log);
            domain.Option15 = "xcorp.com";
            Assert.False(Check(domain));

            Assert.False(Check(Params("6.0.0", "pc.corp.com"), out log));
            Assert.Contains("Insufficient environment parameters provided.", log);
        }

        [Fact]
        public void WildcardTldAndReverseChecksFollowTheVersionRow()
        {
            PKIParams wild = Params("6.0.0", "*.corp.com");
            wild.FQDN = "pc.corp.com";
            Assert.True(Check(wild));
            wild.FQDN = "pc.evilcorp.com";
            Assert.False(Check(wild));
            wild.FQDN = "a.pc.corp.com";
            Assert.False(Check(wild));
            PKIParams literal = Params("3.0.8", "*.corp.com");
            literal.FQDN = "pc.corp.com";
            Assert.False(Check(literal));

            // co.uk keeps the last three labels with the full TLD table only.
            PKIParams tld = Params("6.0.0", "pc.corp.co.uk");
            tld.Option15 = "x.corp.co.uk";
            string log;
            Assert.True(Check(tld, out log));
            Assert.Contains("Domain Name has special TLD, matching only last 3 labels", log);
            PKIParams shortTable = Params("4.0.0", "pc.corp.co.uk");
            shortTable.Option15 = "x.corp.co.uk";
            Assert.False(Check(shortTable));

            PKIParams reverse = Params("6.0.0", "pc.a.corp.test");
            reverse.DnsSuffix = "a.corp.test";
            reverse.Option15 = "corp.test";
            Assert.True(Check(reverse, out log));
            Assert.Contains("Checking the other way around.", log);
            PKIParams noReverse = Params("3.2.30.1054", "pc.a.corp.test");
            noReverse.DnsSuffix = "a.corp.test";
            noReverse.Option15 = "corp.test";
            Assert.False(Check(noReverse, out log));
            Assert.Contains("does not support reverse check", log);
        }

        [Fact]
        public void TheChainsLeafNeedsTheOidsAndTheRootAConfiguredHash()
        {
            X509Certificate2Collection chain = CertAux.LoadCollectionFromFile(TestData.File("chain.pem"));
            string rootHash = chain[1].Thumbprint.ToLower();
            PKIParams p = Params("6.0.0");
            p.RcfgChain = CertAux.ChainFromCollection(chain);
            p.FQDN = "alt.corp.com";
            Assert.Equal(new[] { "provserver.corp.example.com" }, p.CNs);
            p.FQDN = "alt.corp.example.com";
            p.Hashes = new List<string> { "00 11", rootHash.Insert(2, " ") };
            string log;
            Assert.True(Check(p, out log));
            Assert.Contains("Leaf certificate appropriate", log);
            Assert.Contains("Found corresponsing hash", log);
            p.Hashes = new List<string> { "00 11" };
            Assert.False(Check(p));

            X509Certificate2Collection plain = CertAux.LoadCollectionFromString(File.ReadAllText(TestData.File("plainleaf.pem")) + File.ReadAllText(TestData.File("root.pem")));
            PKIParams q = Params("6.0.0");
            q.RcfgChain = CertAux.ChainFromCollection(plain);
            q.FQDN = "pc9.corp.example.com";
            Assert.False(Check(q, out log));
            Assert.Contains("Leaf certificate not appropriate", log);
        }

        [Fact]
        public void VersionRowIsTheHighestNotAboveTheVersion()
        {
            string log;
            PKIParams between = Params("3.2.25", "pc.corp.com");
            between.FQDN = "pc.corp.com";
            Assert.False(Check(between, out log));
            Assert.Contains("NOTE: FQDN provided although version does not support this option", log);
            PKIParams exact = Params("3.2.30.1054", "pc.corp.com");
            exact.FQDN = "pc.corp.com";
            Assert.True(Check(exact));
            PKIParams below = Params("2.1.0", "pc.corp.com");
            below.FQDN = "pc.corp.com";
            Assert.False(Check(below));
            Assert.False(Check(Params("no version", "pc.corp.com"), out log));
            Assert.Contains("Invalid project version!", log);
            Assert.False(Check(Params("6.0.0"), out log));
            Assert.Contains("No common names provided!", log);
        }

        [Fact]
        public void ProjectVersionParsesAndOrdersFieldByField()
        {
            ProjectVersionType v = new ProjectVersionType("6.0.3.1234");
            Assert.Equal("6.0.3.1234", v.ToString());
            Assert.Equal("6.0.3.0", new ProjectVersionType("6.0.3").ToString());
            Assert.Equal("0.0.0.0", new ProjectVersionType("6.0").ToString());
            List<ProjectVersionType> list = new List<ProjectVersionType> { new ProjectVersionType("6.1.0"), v, new ProjectVersionType("5.9.9.9"), new ProjectVersionType("6.0.3.99") };
            list.Sort();
            Assert.Equal("5.9.9.9 6.0.3.99 6.0.3.1234 6.1.0.0", string.Join(" ", list));
            Assert.True(new ProjectVersionType("6.0.3.1234") == v);
            Assert.True(v.Equals(new ProjectVersionType("6.0.3.1234")));
            Assert.False(v.Equals("6.0.3.1234"));
            Assert.True(new ProjectVersionType("6.0.3") < v && v > new ProjectVersionType("6.0.2.9999"));
            Assert.True(new ProjectVersionType("6.0.9.9") < new ProjectVersionType("6.1.0") && !(new ProjectVersionType("6.1.0") < v));
        }

        [Fact]
        public void PreliminaryCheckNeedsVersionNamesAndSuffixSecurity()
        {
            ProvWizardGuiPlugIn pki = new ProvWizardGuiPlugIn();
            DiagToolDetailedTestResults res = pki.PreliminaryArgsCheck();
            Assert.Equal(DiagToolTestResult.Failed, res.TestResult);
            Assert.Contains("version was not provided", res.ResultsDetails);
            Assert.Contains("Neither an RCFG certificate nor CN or SAN list", res.ResultsDetails);
            Assert.Contains("Neither one of the parameters", res.ResultsDetails);

            Assert.True(pki.Args.TrySetStringValue("AMT Version", "6.0.0", false));
            Assert.True(pki.Args.TrySetStringValue("CNs", "<p><Value>pc.corp.com</Value></p>", false));
            Assert.True(pki.Args.TrySetStringValue("DNSSuffix", "corp.com", false));
            res = pki.PreliminaryArgsCheck();
            Assert.Equal(DiagToolTestResult.Failed, res.TestResult);
            Assert.Contains("it is not known if it is secure", res.ResultsDetails);
            Assert.Equal(DiagToolTestInputState.DataMissing, pki.CheckArgs());

            Assert.True(pki.Args.TrySetStringValue("SuffixIsSecure", "TRUE", false));
            Assert.Equal(DiagToolTestResult.Passed, pki.PreliminaryArgsCheck().TestResult);
            Assert.Equal(DiagToolTestInputState.OK, pki.CheckArgs());
            Assert.Equal(DiagToolTestResult.Passed, pki.RunTest());
        }

        [Fact]
        public void ParsersAcceptOnlyTheirFormats()
        {
            ProvWizardGuiPlugIn pki = new ProvWizardGuiPlugIn();
            Assert.True(pki.Args.TrySetStringValue("SuffixIsSecure", "0", false));
            Assert.Equal(0, pki.Args["SuffixIsSecure"]);
            Assert.False(pki.Args.TrySetStringValue("SuffixIsSecure", "yes", false));
            Assert.False(pki.Args.TrySetStringValue("SuffixIsSecure", "true", true));

            Assert.True(pki.Args.TrySetStringValue("CNs", "<p><Value>a</Value><Value>b</Value></p>", false));
            Assert.Equal(new List<string> { "a", "b" }, pki.Args["CNs"]);
            Assert.False(pki.Args.TrySetStringValue("CNs", "<p><Name>a</Name></p>", false));
            Assert.False(pki.Args.TrySetStringValue("CNs", "<p/>", false));

            Assert.True(pki.Args.TrySetStringValue("RCFG Cert", TestData.File("chain.pem"), true));
            Assert.Equal(2, ((X509Chain)pki.Args["RCFG Cert"]).ChainElements.Count);
            Assert.False(pki.Args.TrySetStringValue("RCFG Cert", TestData.File("notacert.pem"), true));
            Assert.False(pki.Args.TrySetStringValue("RCFG Cert", "no pem here", false));
        }
    }
}
