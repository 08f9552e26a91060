/*
 * Checks that DNS can resolve a provisioning server name. Two string arguments are filled from
 * scans: an FQDN taken from the AMT scan, and a domain name taken from DHCP option 15 in the
 * Network scan or, failing that, from the Host scan's XML. RunTest resolves the FQDN when it has
 * one. Otherwise LookForDefaultServerName tries "provisionserver." under the domain and then under
 * each shorter parent domain. The outcome and a log of each lookup are kept in ResultsOfLastRun.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DiagToolPlugIn;
using System.Text.RegularExpressions;


namespace MinorTests
{
    public class ProvServerInDnsGuiTest : DiagToolPlugIn.IDiagToolTestGuiPlugIn
    {
        /// <summary>
        /// DHCP option 15, the domain name, used as an int key into the Network scan's ResultsHash.
        /// </summary>
        private const int DNS_DomainNameDhcpCode = 15;
        public DiagToolPlugIn.DiagToolArgsCollection Args { get; private set; }
        public string Name { get {return "DNS";} }
        public string Title { get { return "DNS"; } }
        public string ShortDescription { get { return "This test queries the DNS server to see if it is accessible and if an entry for the provisioning server exists."; } }
        public string HelpString
        {
            get
            {
                return "This test queries the DNS server to see if it is accessible and if an entry for provisioning server exists.\n"
                + "The provisioning server's name is either:\n"
                + "   1.An Fqdn, obtained from Intel(R) AMT scan.\n"
                + "   2.The hard coded hostname \"provisionserver\" + domain name as obtained from Intel(R) AMT scan.\n"
                + "The latter option is the deafult of Intel(R) AMT.\n"
                + "Note that this name is probably the name Intel(R) AMT uses to find the provisioning server but not necessarily.\n"
                + "If Intel(R) AMT is customized by provisioning server IP, it will not query DNS server at all.";

            }
        }
        public string GuiHelpString { get { return HelpString; } }
        public string Version { get { return GetType().Assembly.GetName().Version.ToString(); } }
        public DiagToolPlugIn.RunningSite Site { get { return DiagToolPlugIn.RunningSite.vPro; } }
        public string LastArgCheckMessage {get; private set;}
        public DiagToolPlugIn.DiagToolDetailedTestResults ResultsOfLastRun { get; private set; }
        private StringBuilder ResultsDetail;

        public ProvServerInDnsGuiTest()
        {
            Args = new DiagToolArgsCollection();
            DiagToolArgCreationData ArgFqdn = new DiagToolArgCreationData(Properties.Resources.Dns_Fqdn, Properties.Resources.Dns_Fqdn_desc, typeof(string), DiagToolArgSettingMethod.UserOverride);
            ArgFqdn.TryUpdateFromScans = UpdateFromAmtScan;
            ArgFqdn.UpdatingScanName = "AMT";
            Args.AddArg(new DiagToolArg(ArgFqdn));
            // The same creation data is changed and passed to a second DiagToolArg, giving a
            // domain argument that the Network scan updates.
            ArgFqdn.Name = Properties.Resources.Dns_Domain;
            ArgFqdn.Description = Properties.Resources.Dns_Domain_desc;
            ArgFqdn.TryUpdateFromScans = UpdateFromNetworkScan;
            ArgFqdn.UpdatingScanName = "Network";
            Args.AddArg(new DiagToolArg(ArgFqdn));
        }
        public DiagToolTestInputState CheckArgs()
        {
            DiagToolTestInputState state = DiagToolTestInputState.DataMissing;
            Args.XmlRepresentation = DiagToolPlugIn.DiagToolXmlHelper.CreateCategoryElement("");
            XmlElement TestParms = Args.XmlRepresentation;
            DiagToolXmlHelper.AddData(TestParms, "Fqdn", Args[Properties.Resources.Dns_Fqdn] as string);
            DiagToolXmlHelper.AddData(TestParms, "Domain Name", Args[Properties.Resources.Dns_Domain] as string);
            // The message is set before the check and cleared only when it passes, so a
            // DataMissing result always comes with it.
            LastArgCheckMessage = "Neither an FQDN for provision server nor a domain name was provided.\n" +
                    "One of them is required.";
            if (!string.IsNullOrEmpty(Args[Properties.Resources.Dns_Fqdn] as string) ||
                !string.IsNullOrEmpty(Args[Properties.Resources.Dns_Domain] as string))
            {
                LastArgCheckMessage = null;
                state = DiagToolTestInputState.OK;
            }
            return state;
        }
        public DiagToolTestResult RunTest()
        {
            DiagToolTestResult result;
            IPHostEntry entry;
            string ServerName=null;
            // A non-empty FQDN takes precedence; the domain name is used only when the FQDN is
            // absent or empty.
            if (!string.IsNullOrEmpty(Args[Properties.Resources.Dns_Fqdn] as string))
            {
                ServerName = Args[Properties.Resources.Dns_Fqdn] as string;
            }
            else
            {
                result = LookForDefaultServerName();
                ResultsOfLastRun = new DiagToolDetailedTestResults(result, ResultsDetail.ToString());
                return result;
            }
            ResultsDetail = new StringBuilder("Looked for host \"" + ServerName + "\"\r\n");
            try
            {
                // Any address found counts as a pass; only the first address is written to the
                // log.
                entry = Dns.GetHostEntry(ServerName);
                ResultsDetail.AppendLine("Found host at " + entry.AddressList[0].ToString());
                result = DiagToolTestResult.Passed;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                ResultsDetail.AppendLine("Failed: " + ex.Message + "\r\n");
                result = DiagToolTestResult.Failed;
            }
            catch (Exception)
            {
                // Covers failures other than socket errors, such as a host entry with an empty
                // AddressList, whose first-address read throws.
                ResultsDetail.AppendLine("Failed to find prov server");
                result = DiagToolTestResult.Failed;
            }
            ResultsOfLastRun = new DiagToolDetailedTestResults(result, ResultsDetail.ToString());
            return result;
        }
        /// <summary>
        /// Walks up the domain until a lookup succeeds or no labels remain. Tracing "a.corp.com":
        /// provisionserver.a.corp.com fails, then provisionserver.corp.com fails, then "com"
        /// matches the regex and provisionserver.com is looked up. A hit there gives Failed; a miss
        /// leaves an empty domain and also gives Failed.
        /// </summary>
        private DiagToolTestResult LookForDefaultServerName()
        {
            DiagToolTestResult result=DiagToolTestResult.Passed;
            ResultsDetail = new StringBuilder();
            IPHostEntry entry;
            string DomainForTries = Args[Properties.Resources.Dns_Domain] as string;
            // Once it is set to false it is never set back, so any later lookup can no longer
            // pass.
            bool checkForOutsidePrinciple = true;
            // Matches a domain whose first labels are "com" or "co." plus two word characters, such
            // as "com", "com.au" or "co.uk", which marks a lookup that has reached a public
            // suffix; "company.local" does not match.
            Regex OutsideDomainRegex = new Regex(@"^co(m|\.\w{2})(\.|$)");
 
            while (true)
            {
                string ProvServerTry = "provisionserver." + DomainForTries;
                try
                {
                    // The regex is tested before the lookup, so a hit on a public-suffix name is
                    // already reported as outside the enterprise.
                    if (OutsideDomainRegex.IsMatch(DomainForTries))
                        checkForOutsidePrinciple = false;
                    ResultsDetail.AppendLine("Looked for " + ProvServerTry);
                    entry = Dns.GetHostEntry(ProvServerTry);
                    ResultsDetail.AppendLine("Found host at " + entry.AddressList[0].ToString());
                    if (checkForOutsidePrinciple)
                    {
                        result = DiagToolTestResult.Passed;
                    }
                    else
                    {
                        ResultsDetail.AppendLine("Host seems outside enterprise, test failed!");
                        result = DiagToolTestResult.Failed;
                    }
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    ResultsDetail.AppendLine("Failed to find host: " + ex.Message + "\r\n");
                    int dotIndex = DomainForTries.IndexOf('.');
                    // Drops the leftmost label, so "corp.com" becomes "com"; a name without a dot
                    // becomes empty, and an empty name ends the loop as Failed.
                    DomainForTries = dotIndex < 0 ? string.Empty : DomainForTries.Remove(0, (dotIndex + 1));
                    if (String.IsNullOrEmpty(DomainForTries))
                    {
                        result = DiagToolTestResult.Failed;
                        break;
                    }
                    continue; 
                }
                catch (Exception)
                {
                    // Non-socket errors, including a null domain name reaching the regex, fail at
                    // once without trying shorter domains.
                    ResultsDetail.AppendLine("Failed due to internal error.");
                    result = DiagToolTestResult.Failed;
                }
                // Reached after a successful lookup or an internal error; only the socket-error
                // path continues the loop.
                break;
            }
            return result;
        }
 

        /// <summary>
        /// Reports found whenever an AMT scan exists, even when no FQDN is present, in which case
        /// the argument is set to null.
        /// </summary>
        private bool UpdateFromAmtScan(DiagToolPlugIn.DiagToolScanResultsCollection results, ref object value)
        {
            HashScanResults AmtResults;
            AmtResults = (results["AMT"]) as HashScanResults;
            if (AmtResults != null)
            {
                // The AMT scan keeps each command's reply table under its command id; the FQDN is
                // in the table of 67108915, as ProvWizardGuiPlugIn reads it.
                Hashtable FQDNmap = AmtResults.ResultsHash[67108915] as Hashtable;
                value = FQDNmap == null ? null : FQDNmap["FQDN"];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prefers option 15 from the Network scan, and reads the Host scan's "Dhcp Domain Name"
        /// XML entry only when the Network scan lacks it.
        /// </summary>
        private bool UpdateFromNetworkScan(DiagToolPlugIn.DiagToolScanResultsCollection results, ref object value)
        {
            bool found = false;
            FileAndHashScanResults NetworkResults;

            NetworkResults = (results["Network"]) as FileAndHashScanResults;
            if ((NetworkResults != null) && (NetworkResults.ResultsHash != null) && NetworkResults.ResultsHash.ContainsKey(DNS_DomainNameDhcpCode))
            {
                // The value is passed on as stored in the scan; CheckArgs and RunTest read it with
                // "as string", so a non-string value counts as missing.
                value=NetworkResults.ResultsHash[DNS_DomainNameDhcpCode];
                found = true;
            }
            else
            {
                StringScanResults HostResults;
                HostResults = (results["Host"]) as StringScanResults;
                if (HostResults != null)
                {
                    XmlElement DomainForTry;
                    DomainForTry = (XmlElement)HostResults.XmlRepresentation.SelectSingleNode("//Category[@name='Dhcp Domain Name']/Data[Item='Name']/Value");
                    if (DomainForTry != null)
                    {
                        value = DomainForTry.InnerText;
                        found = true;
                    }
                }
            }
            return found;
        }

        public void UpdateArgsFromScanResults(DiagToolScanResultsCollection results)
        {
            Args.UpdateValuesFromScans(results);
        }

        public Form CreateForm()
        {
            return null;
        }

        public bool UserInputSupported()
        {
            return false;
        }
    }
}
