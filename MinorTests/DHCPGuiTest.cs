/*
 * Checks the DHCP options that the Network scan recorded for Intel(R) AMT. A single "Options List"
 * argument holds a Hashtable keyed by int option code. OptionsFromScanParse fills it from the scan
 * results, and OptionsStringParse fills it from XML text the user types. CheckArgs and RunTest
 * each read that argument again into OptionsList, so neither relies on the other having run first.
 * CheckArgs also writes the options into the argument XML, and RunTest grades options 15, 6, 81
 * and 0 and stores its verdict and text in ResultsOfLastRun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using DiagToolPlugIn;

namespace MinorTests
{
    public class DHCPGuiTest : DiagToolPlugIn.IDiagToolTestGuiPlugIn
    {
        /// <summary>
        /// DHCP option codes used as int keys both in the Network scan's ResultsHash and in
        /// OptionsList, so lookups in either table must use these same int values.
        /// </summary>
        private const int DNS_DomainNameDhcpCode = 15;
        private const int DNS_FqdnDhcpCode = 81;
        private const int DNS_DNSserverDhcpCode = 6;
        private const int DnsHostDhcpCode = 0;
        public DiagToolPlugIn.DiagToolArgsCollection Args { get; set; }
        public string Name { get { return "DHCP"; } }
        public string Title { get { return "DHCP Options"; } }
        public string ShortDescription { get { return "This test checks the DHCP options given to Intel(R) AMT."; } }
        public string HelpString
        {
            get
            {
                return "This test checks the DHCP options given to Intel(R) AMT.\n"
                    + "Specifically it retrieves from network scan the DHCP options gotten by Intel(R) AMT and checks that:\n"
                    + "   A.Option 15 (domain name) is given\n"
                    + "   B.Option 6 (DNS server) is given\n"
                    + "   C.Option 81 (Host FQDN, in this context also Intel(R) AMT's Fqdn) is given\n"
                    + "   D.Option 0 is NOT given\n";
            }
        }
        public string GuiHelpString { get { return HelpString; } }
        public DiagToolPlugIn.RunningSite Site
        {
            get { return DiagToolPlugIn.RunningSite.vPro; }
        }
        public string Version { get { return GetType().Assembly.GetName().Version.ToString(); } }
        public DiagToolPlugIn.DiagToolDetailedTestResults ResultsOfLastRun { get; private set; }
        public string LastArgCheckMessage { get; private set; }
        /// <summary>
        /// Written by OptionsFromScanParse, CheckArgs and RunTest in turn; whichever ran last
        /// decides its contents, and null means no options are known.
        /// </summary>
        private System.Collections.Hashtable OptionsList;
        private StringBuilder ResultsDetail;
        public DHCPGuiTest()
        {
            Args = new DiagToolPlugIn.DiagToolArgsCollection();
            OptionsList = null;

            // The argument's value is a Hashtable rather than a string, so both callbacks set on
            // it must hand back a Hashtable or null through their ref parameter.
            DiagToolArgCreationData ArgCreate = new DiagToolArgCreationData("Options List", "DHCP Options List from DHCP transaction", typeof(System.Collections.Hashtable));
            ArgCreate.SettingMethod = DiagToolArgSettingMethod.UserOverride;
            ArgCreate.TryUpdateFromScans = this.OptionsFromScanParse;
            ArgCreate.TryStringParse = this.OptionsStringParse;
            ArgCreate.UpdatingScanName = "Network";
            DiagToolArg Arg = new DiagToolArg(ArgCreate);
            Arg.Value = null;
            Args.AddArg(Arg);
        }

        /// <summary>
        /// Builds the options table from the Network scan only when that scan exists, finished with
        /// status OK and has a true "WS" entry; the result goes out through value.
        /// </summary>
        private bool OptionsFromScanParse(DiagToolPlugIn.DiagToolScanResultsCollection ScanResults, ref object value)
        {
            FileAndHashScanResults NetResults = (ScanResults["Network"]) as FileAndHashScanResults;
            if ((NetResults != null) && (NetResults.Status == DiagToolPlugIn.ScanStatus.OK) &&
                NetResults.ResultsHash.ContainsKey("WS") && (bool)NetResults.ResultsHash["WS"])
            {
                // Only the four codes this test grades are copied, so any other option in the scan
                // is dropped here.
                OptionsList = new Hashtable();
                if (NetResults.ResultsHash.ContainsKey(DNS_DomainNameDhcpCode))
                {
                    OptionsList[DNS_DomainNameDhcpCode] = NetResults.ResultsHash[DNS_DomainNameDhcpCode];
                }
                if (NetResults.ResultsHash.ContainsKey(DNS_FqdnDhcpCode))
                {
                    OptionsList[DNS_FqdnDhcpCode] = NetResults.ResultsHash[DNS_FqdnDhcpCode];
                }
                if (NetResults.ResultsHash.ContainsKey(DNS_DNSserverDhcpCode))
                {
                    OptionsList[DNS_DNSserverDhcpCode] = NetResults.ResultsHash[DNS_DNSserverDhcpCode];
                }
                if (NetResults.ResultsHash.ContainsKey(DnsHostDhcpCode))
                {
                    OptionsList[DnsHostDhcpCode] = NetResults.ResultsHash[DnsHostDhcpCode];
                }
                value = OptionsList;
                return (true);
            }

           // Still returns true, with a null value, so the argument is cleared and CheckArgs will
           // then report DataMissing rather than keep stale options.
           OptionsList = null;
           value = null;
           return (true);
        }
        /// <summary>
        /// Parses user text such as &lt;Options&gt;&lt;Option
        /// Number="15"&gt;corp.local&lt;/Option&gt;&lt;/Options&gt; into {15: "corp.local"}.
        /// Loading from a file is refused outright, and any malformed input returns false with a
        /// null value.
        /// </summary>
        private bool OptionsStringParse(string s, bool LoadFromFile, ref object value)
        {
            System.Collections.Hashtable table=null;
            value= null;
            if (LoadFromFile)
                return false;
            try
            {
                table = new System.Collections.Hashtable();

                System.Xml.XmlTextReader r = new System.Xml.XmlTextReader(new System.IO.StringReader(s));
                r.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // Only the first node of the text is read, and it has to be an element; its
                // children are the option entries.
                XmlNode node = doc.ReadNode(r);
                if (!(node is XmlElement))
                    return false;
                XmlElement element = (XmlElement)(node);
                foreach (XmlElement child in element.ChildNodes.Cast<XmlElement>())
                {
                    if (child.Name != "Option")
                        return false;
                    string number = child.GetAttribute("Number");
                    int code;
                    bool parsed = int.TryParse(number, out code);
                    if (!parsed)
                       return false;
                    // Hashtable.Add throws on a repeated Number, and the catch below turns that
                    // into a failed parse. Values stay strings, which RunTest's "as string" reads
                    // need.
                    table.Add(code,child.InnerText);
                }
            }
            catch
            {
                // Malformed XML, a child that is not an element, or a duplicate code all end up
                // here.
                value = null; return false;
            }
            value = table;
            return true;
        }

        /// <summary>
        /// Reads the options from the argument, as RunTest does, so a list given as a param counts
        /// as much as one from the Network scan.
        /// </summary>
        public DiagToolTestInputState CheckArgs()
        {
            // A missing argument or a value that is not a Hashtable both leave OptionsList null
            // and give DataMissing.
            OptionsList = (Args == null) ? null : Args["Options List"] as Hashtable;
            if ((Args!=null)&&(OptionsList != null))
            {
                Args.XmlRepresentation = DiagToolPlugIn.DiagToolXmlHelper.CreateCategoryElement("DHCP");
                XmlElement TestParms = Args.XmlRepresentation;
                foreach (object key in OptionsList.Keys)
                {
                    int code; 
                    // Keys are rendered through ToString, so int keys from either parser give
                    // entries such as "Option 15"; a key that does not parse as an int is left out
                    // of the XML.
                    bool parsed = int.TryParse(key.ToString(), out code);
                    if (parsed)
                        DiagToolXmlHelper.AddData(TestParms, "Option " + code, OptionsList[key].ToString());
                }
                LastArgCheckMessage = null;
                return DiagToolTestInputState.OK;
            }
            LastArgCheckMessage = "No DHCP options list provided. Try running network scan again";
            return DiagToolTestInputState.DataMissing;
        }
        public DiagToolPlugIn.DiagToolTestResult RunTest()
        {
            // Reads the argument again on each run instead of relying on the copy CheckArgs made.
            OptionsList = (Hashtable)(Args["Options List"]);


            DiagToolPlugIn.DiagToolTestResult result;
            string DomainName=null;
            string HostFqdn=null;
            string DNSserver=null;
            string DNShost=null;
            // A value that is absent or is not a string comes back null and is treated as the
            // option not being given.
            DomainName = OptionsList[DNS_DomainNameDhcpCode] as string;  // 15
            DNSserver = OptionsList[DNS_DNSserverDhcpCode] as string;    // 6
            HostFqdn = OptionsList[DNS_FqdnDhcpCode] as string;          // 81
            DNShost = OptionsList[DnsHostDhcpCode] as string;             // 0
            ResultsDetail = new StringBuilder();
            result = DiagToolTestResult.Passed;
            if (DNSserver != null) ResultsDetail.Append( "DNS Server (option 6) is at " + DNSserver +"\r\n");
            else
            {
                ResultsDetail.Append("Warning: DNS server is missing\r\n");
                result = DiagToolTestResult.PassedWithWarning;
            }
            if (HostFqdn != null) ResultsDetail.Append("Host FQDN is " + HostFqdn + "\r\n");
            else
            {
                ResultsDetail.Append("Warning: Host FQDN is missing\r\n");
                result = DiagToolTestResult.PassedWithWarning;
            }
            if (DNShost != null)
            {
                ResultsDetail.Append("Warning: There is also an option 0\r\n");
                result = DiagToolTestResult.PassedWithWarning;
            }
            // Checked last so that a missing domain name sets Failed over any earlier warning; the
            // detail text still lists every warning.
            if (DomainName != null) ResultsDetail.Append("Domain Name (option 15) is " + DomainName +"\r\n");
            else
            {
                ResultsDetail.Append("Error: Domain Name is missing\r\n");
                result = DiagToolTestResult.Failed;
            }

            // The text gathered above is kept with the verdict so it can be shown after the run.
            ResultsOfLastRun = new DiagToolPlugIn.DiagToolDetailedTestResults(result, ResultsDetail.ToString());
            return result;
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
