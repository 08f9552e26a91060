using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using DiagToolCore.IO.Parameters;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// DiagTool.exe's switches, through DToolCli as Program builds it.
    /// </summary>
    public class ConsoleTests
    {
        static string Run(params string[] args)
        {
            StringWriter sw = new StringWriter();
            using (new DToolCli(args, sw))
            {
            }
            return sw.ToString();
        }

        /// <summary>
        /// Writes a run file of the given tests into a new folder and runs it; returns the console
        /// text and the report it wrote.
        /// </summary>
        static string RunFile(string tests, out XmlDocument report)
        {
            string dir = TestData.NewDir();
            string file = Path.Combine(dir, "run.xml");
            File.WriteAllText(file, "<run><input><site>ManagementConsole</site><scans/><tests>" + tests
                + "</tests></input><output><out-directory>" + Path.Combine(dir, "results") + "</out-directory></output></run>");
            string output = Run("/run", file);
            string nfo = output.Trim().Split('\n').Last().Replace("Results written to ", "").Trim();
            report = new XmlDocument();
            report.Load(nfo);
            return output;
        }

        static string Total(XmlDocument report, string item)
        {
            return report.SelectSingleNode("//Category[@name='Tests']/Data[Item='" + item + "']/Value").InnerText;
        }

        [Fact]
        public void HelpPrintsSwitchesAndRunFileAlsoForNoOrUnknownSwitch()
        {
            string help = Run("/help");
            Assert.Contains("DiagTool.exe /run <run file>", help);
            Assert.Contains("<out-directory>", help);
            Assert.Equal(help, Run());
            Assert.Equal(help, Run("/unknown"));
        }

        [Fact]
        public void VersionPrintsToolThenEachPlugin()
        {
            string[] lines = Run("/version").Split('\n');
            Assert.StartsWith("DiagTool 1.0.0.0", lines[0]);
            foreach (string name in new[] { "AMT", "Network", "Server Certificate", "MCCertStore", "DHCP", "DNS", "Host Name", "PKI" })
                Assert.Contains(lines, l => l.Trim() == name + " 1.0.0.0");
        }

        [Fact]
        public void EnumerateListsScansThenTestsWithTheirArguments()
        {
            string text = Run("/enumerate");
            Assert.True(text.IndexOf("Scans:") < text.IndexOf("  AMT (") && text.IndexOf("  AMT (") < text.IndexOf("Tests:"));
            Assert.Contains("  Network (Network), site vPro", text);
            Assert.Contains("Argument \"Interface\" (String, set by User)", text);
            Assert.Contains("Argument \"RCFG Cert\" (X509Chain, set by User)", text);
            Assert.Contains("Argument \"Hashes\" (List`1, set by Scan)", text);
        }

        [Fact]
        public void RunPrintsEachTestAndWritesTheReport()
        {
            XmlDocument report;
            string output = RunFile("<plugin name='MCCertStore'/><plugin name='DNS'><param name='FQDN'>localhost</param></plugin>"
                + "<plugin name='Server Certificate'><param name='Server Certificate' file='true'>" + TestData.File("chain.pem") + "</param></plugin>", out report);
            Assert.Contains("Test MC Cert Store: PassedWithWarning", output);
            Assert.Contains("Test DNS: Passed", output);
            Assert.Contains("    Found host at 127.0.0.1", output);
            Assert.Contains("Test Server Certificate: PassedWithWarning", output);
            Assert.Equal("3", Total(report, "Total Tests"));
            Assert.Equal("1", Total(report, "Passed"));
            Assert.Equal("2", Total(report, "Passed With Warning"));
        }

        [Fact]
        public void RunHandsElementsAsXmlLoadsFilesAndNamesBadParams()
        {
            XmlDocument report;
            string output = RunFile("<plugin name='PKI'><param name='CNs'><Value>pc1.corp.example.com</Value><Value>pc2</Value></param>"
                + "<param name='RCFG Cert' file='true'>" + TestData.File("chain.pem") + "</param>"
                + "<param name='AMT Version'>6.0.0</param><param name='Nope'>1</param></plugin>"
                + "<plugin name='Missing'/><plugin name='DHCP'><param name='Options List'><Option Number='15'>corp.com</Option>"
                + "<Option Number='6'>10.0.0.1</Option><Option Number='81'>pc1.corp.com</Option></param></plugin>", out report);
            // The scans' values come first, so the options list given here is the one that runs.
            Assert.Contains("Test DHCP Options: Passed", output);
            Assert.Contains("PKI: param \"Nope\" was not set", output);
            Assert.Contains("Test \"Missing\" is not loaded; skipped.", output);
            XmlNode args = report.SelectSingleNode("//Category[@name='PKI']/Category[@name='Input Arguments']");
            Assert.Equal("pc2", args.SelectSingleNode("Data[Item='CN 1']/Value").InnerText);
            Assert.NotNull(args.SelectSingleNode("Data[Item='Cert 1']"));
        }

        [Fact]
        public void TestWithoutInputIsLoggedAndCountedAsDataMissing()
        {
            XmlDocument report;
            string output = RunFile("<plugin name='Server Certificate'/>", out report);
            Assert.Contains("Test Server Certificate: DataMissing", output);
            Assert.Equal("DataMissing", report.SelectSingleNode("//Category[@name='Summary']/Data[Name='Server Certificate']/Result").InnerText);
            Assert.Equal("1", Total(report, "Insufficient Data to run test"));
        }

        [Fact]
        public void RunRefusesAFileThatIsNotARunFile()
        {
            Assert.StartsWith("Cannot read the run file", Run("/run", Path.Combine(TestData.NewDir(), "none.xml")));
            Assert.Contains("is not a run file", Run("/run", TestData.File("chain.pfx").Replace("chain.pfx", "../Security.Tests.csproj")));
        }

        [Fact]
        public void NonAdministratorIsRefused()
        {
            ProcessStartInfo start = new ProcessStartInfo("setpriv", "--reuid=65534 --regid=65534 --clear-groups mono \"" + Path.Combine(TestData.Root, "tests", "bin", "DiagTool.exe") + "\" /help");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["HOME"] = Path.GetTempPath();
            Process p = Process.Start(start);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal("Administrator permissions are required to run this tool. Exiting...", output.Trim());
        }
    }
}
