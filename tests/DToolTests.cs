using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using CertificateTests;
using DiagToolPlugIn;
using DTool;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// DiagnosticsTool's report, plug-in lists, result folders and certificate loading.
    /// </summary>
    public class DToolTests
    {
        static string Totals(DiagnosticsTool tool)
        {
            return string.Join(",", tool.XmlResults.SelectNodes("//Category[@name='Tests']/Data").Cast<XmlNode>()
                .Select(d => d["Item"].InnerText + "=" + d["Value"].InnerText));
        }

        [Fact]
        public void ReportLogsScansAndTestsAndCountsTheTotals()
        {
            DiagnosticsTool tool = new DiagnosticsTool();
            string file = Path.Combine(TestData.NewDir(), "Results.nfo");
            tool.InitLog("1.2", file);
            DiagToolScanResults failed = new DiagToolScanResults();
            failed.ScanName = "AMT";
            failed.Status = ScanStatus.ScanError;
            tool.LogScanResult(failed);
            StringScanResults ok = new StringScanResults();
            ok.ScanName = "Host";
            ok.Status = ScanStatus.OK;
            ok.XmlRepresentation = DiagToolXmlHelper.CreateCategoryElement("Host");
            tool.LogScanResult(ok);

            MCCertStore store = new MCCertStore();
            store.RunTest();
            tool.LogTestResult(store, DiagToolTestInputState.DataMissing);
            tool.LogTestResult(store, DiagToolTestInputState.OK);
            tool.CloseLog();
            XmlDocument report = tool.XmlResults;
            Assert.Equal("Internal Error", report.SelectSingleNode("//Category[@name='Summary']/Data[Name='AMT']/Details").InnerText);
            Assert.NotNull(report.SelectSingleNode("//Category[@name='Scans']/Category[@name='Host']"));
            Assert.Null(report.SelectSingleNode("//Category[@name='Scans']/Category[@name='AMT']"));
            Assert.Equal("PassedWithWarning", report.SelectSingleNode("//Category[@name='Summary']/Data[Name='MCCertStore']/Result").InnerText);
            Assert.Equal("Total Tests=1,Passed=0,Passed With Warning=1,Failed=0,Insufficient Data to run test=0", Totals(tool));
            tool.CloseLog();
            Assert.Equal("Total Tests=1,Passed=0,Passed With Warning=1,Failed=0,Insufficient Data to run test=0", Totals(tool));

            tool.LogTestResult(new CertTests(), DiagToolTestInputState.OK, true);
            tool.CloseLog();
            Assert.Equal("Total Tests=2,Passed=0,Passed With Warning=1,Failed=0,Insufficient Data to run test=0,Aborted=1", Totals(tool));
            XmlDocument saved = new XmlDocument();
            saved.Load(file);
            Assert.Equal("1.2", saved.SelectSingleNode("//Category[@name='DiagTool']/Data[Item='Application Version']/Value").InnerText);

            tool.ReopenLog();
            Assert.Empty(tool.XmlResults.SelectNodes("//Category[@name='Tests']/*").Cast<XmlNode>());
        }

        [Fact]
        public void ReportKeepsMarkupAsTextAndReplacesOnlyItsOwnCategories()
        {
            DiagnosticsTool tool = new DiagnosticsTool();
            tool.InitLog("1", Path.Combine(TestData.NewDir(), "Results.nfo"));
            foreach (string name in new[] { "R&D <lab>", "Tests", "MCCertStore" })
            {
                DiagToolScanResults scan = new DiagToolScanResults();
                scan.ScanName = name;
                scan.Status = ScanStatus.OK;
                scan.XmlRepresentation = DiagToolXmlHelper.CreateCategoryElement(name);
                tool.LogScanResult(scan);
            }
            MCCertStore store = new MCCertStore();
            store.RunTest();
            tool.LogTestResult(store, DiagToolTestInputState.OK);
            CertTests cert = new CertTests();
            Assert.True(cert.Args.TrySetStringValue("Server Certificate", File.ReadAllText(TestData.File("ampersand.pem")), false));
            Assert.Equal(DiagToolTestInputState.OK, cert.CheckArgs());
            cert.RunTest();
            tool.LogTestResult(cert, DiagToolTestInputState.OK);

            XmlDocument report = tool.XmlResults;
            Assert.Equal(new[] { "R&D <lab>", "Tests", "MCCertStore" },
                report.SelectNodes("//Category[@name='Scans']/Category").Cast<XmlElement>().Select(c => c.GetAttribute("name")));
            Assert.Equal("Added results of scan \"R&D <lab>\"", report.SelectSingleNode("//Category[@name='Log']/Data/Description").InnerText);
            XmlNode tests = report.SelectSingleNode("/MsInfo/Category/Category[@name='Tests']");
            Assert.NotNull(tests.SelectSingleNode("Category[@name='MCCertStore']"));
            Assert.Contains(tests.SelectNodes("Category[@name='Server Certificate']/Data/Value").Cast<XmlNode>(), v => v.InnerText.Contains("\"R&D provisioning server\""));
        }

        [Fact]
        public void PluginListsFindByName()
        {
            DiagnosticsTool tool = new DiagnosticsTool();
            Assert.NotNull(tool.TestPlugIns["DNS"]);
            Assert.Null(tool.TestPlugIns["dns"]);
            Assert.True(tool.TestPlugIns.Contains("dns"));
            Assert.False(tool.TestPlugIns.Contains("Nope"));
            Assert.Equal(new[] { "MCCertStore", "Server Certificate" },
                tool.GuiTestPlugIns.Find(t => t.Site == RunningSite.ManagementConsole).ToList<IDiagToolTestGuiPlugIn>().Select(t => t.Name).OrderBy(n => n));
            Assert.Null(tool.ScanPlugIns.Find(s => s.Site == RunningSite.ManagementConsole));
        }

        [Fact]
        public void OutputFoldersAreNamedByTheMinuteAndNumberedWhenTaken()
        {
            string root = TestData.NewDir();
            string first = DiagToolPaths.GetOutputPath(root);
            Assert.Equal(Path.Combine(root, DateTime.Now.ToString("MMM_dd_HH_mm", CultureInfo.InvariantCulture)) + Path.DirectorySeparatorChar, first);
            Directory.CreateDirectory(first);
            string second = DiagToolPaths.GetOutputPath(root);
            Assert.Equal(first.TrimEnd(Path.DirectorySeparatorChar) + "_v0" + Path.DirectorySeparatorChar, second);
            Directory.CreateDirectory(second);
            Assert.EndsWith("_v1" + Path.DirectorySeparatorChar, DiagToolPaths.GetOutputPath(root));
        }

        [Fact]
        public void CertificatesLoadFromPemDerAndPfx()
        {
            Assert.Equal(2, CertAux.LoadCollectionFromFile(TestData.File("chain.pem")).Count);
            Assert.Equal("CN=provserver.corp.example.com", CertAux.LoadCollectionFromFile(TestData.File("leaf.cer"))[0].Subject);
            Assert.Contains(CertAux.LoadCollectionFromFile(TestData.File("chain.pfx")).Cast<X509Certificate2>(), c => c.Subject == "CN=provserver.corp.example.com");
            Assert.Null(CertAux.LoadCollectionFromFile(TestData.File("notacert.pem")));
            Assert.Null(CertAux.LoadCollectionFromFile(TestData.File("missing.pem")));
        }

        [Fact]
        public void ChainsBuildLeafFirstFromEitherOrderAndNotWhenBroken()
        {
            X509Certificate2Collection chain = CertAux.LoadCollectionFromFile(TestData.File("chain.pem"));
            X509Certificate2Collection rootFirst = new X509Certificate2Collection(new[] { chain[1], chain[0] });
            X509Chain built = CertAux.ChainFromCollection(rootFirst);
            Assert.Equal(chain[0], built.ChainElements[0].Certificate);
            Assert.Equal(chain[1], built.ChainElements[1].Certificate);
            X509Certificate2Collection broken = CertAux.LoadCollectionFromString(File.ReadAllText(TestData.File("leaf.pem")) + File.ReadAllText(TestData.File("int512.pem")));
            Assert.Null(CertAux.ChainFromCollection(broken));
        }
    }
}
