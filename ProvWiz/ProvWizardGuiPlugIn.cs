/*
 * Declares the inputs of a PKI provisioning check, fills them from scan results or user text,
 * validates them in two stages and runs the check. The constructor registers each argument with
 * its type, how it may be set, a text parser and, for scan-fed arguments, a parser for the "AMT",
 * "Network" or "Host" scan results. UpdateArgsFromScanResults hands scan results to the args
 * collection, which holds those parsers. RunTest first calls PreliminaryArgsCheck, then CheckArgs,
 * which also rebuilds the XML view of the args. It then copies every argument into a PKIParams,
 * captures the text that CheckParameters writes, and stores it with the pass or fail verdict in
 * ResultsOfLastRun.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DiagToolPlugIn;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.IO;
using DTool;
using System.Reflection;
using ProvWiz.Properties;


namespace ProvWiz
{
    /// <summary>
    /// Test plug-in whose Args collection is the shared state: the constructor fills it, scans and
    /// the parameter form update it, and RunTest, CheckArgs, PreliminaryArgsCheck and
    /// SetArgsXmlRepresentation read it by resource name.
    /// </summary>
    public class ProvWizardGuiPlugIn : IDiagToolTestGuiPlugIn
    {
        #region PluginInterface

        #region Constructors

        /// <summary>
        /// Registration order is the order of AddArg calls below; later methods look args up by
        /// name, not position.
        /// </summary>
        public ProvWizardGuiPlugIn()
        {
            // Args must exist before any AddArg call, so it is created first.
            Args = new DiagToolArgsCollection();
            DiagToolArgCreationData ArgData;

            // UserOverride lets a user value stand alongside the value read from the "AMT" scan.
            ArgData = new DiagToolArgCreationData(Resources.Fqdn, "The provisioning server Fqdn", typeof(string), DiagToolArgSettingMethod.UserOverride);
            ArgData.TryUpdateFromScans = OptionsFromAmtScanParse;
            ArgData.UpdatingScanName = "AMT";
            Args.AddArg(new DiagToolArg(ArgData));

            // ArgData is reused, so this arg and the next two inherit the string type,
            // UserOverride setting method, AMT scan name and AMT scan parser set for Fqdn above;
            // only name and description change.
            ArgData.Name = Resources.DNSSuffix;
            ArgData.Description = "The provisioning server Dns Suffix";
            Args.AddArg(new DiagToolArg(ArgData));

            ArgData.Name = Resources.AmtVersion;
            ArgData.Description = "Intel(R) AMT's version";
            Args.AddArg(new DiagToolArg(ArgData));

            ArgData.Name = Resources.Op15;
            ArgData.Description = "Intel(R) AMT's domain name";
            // The domain name arg keeps the other settings but reads from the "Network" scan with
            // its own parser instead.
            ArgData.UpdatingScanName = "Network";
            ArgData.TryUpdateFromScans = OptionsFromNetworkScanParse;
            Args.AddArg(new DiagToolArg(ArgData));

            // Fresh creation data, so this int arg has no scan parser; it is set from text only.
            ArgData = new DiagToolArgCreationData(Resources.SuffixIsSecure, "Indicates if DNS suffix is secure (a suffix entered via Mebx or in production stages is secure, a suffix entered via SW agent is not)", typeof(int), DiagToolArgSettingMethod.User);
            ArgData.TryStringParse = SuffixStringParse;
            DiagToolArg Arg = new DiagToolArg(ArgData);
            // -1 marks "not known"; CheckArgs and PreliminaryArgsCheck compare against -1, and
            // RunTest treats any value but 1 as not secure.
            Arg.Value = -1;
            Args.AddArg(Arg);


            // Both check methods cast this value to List<string> and read Count, so it starts as
            // an empty list rather than null.
            ArgData = new DiagToolArgCreationData(Resources.CNs, "List of CNs", typeof(List<string>), DiagToolArgSettingMethod.User);
            ArgData.TryStringParse = ListStringParse;
            Arg = new DiagToolArg(ArgData);
            Arg.Value = new List<string>();
            Args.AddArg(Arg);

            // Reuses the CNs creation data, so SANs gets the same List<string> type, User setting
            // method and ListStringParse parser.
            ArgData.Name = Resources.SANs;
            ArgData.Description = "List of SANs";
            Arg = new DiagToolArg(ArgData);
            Arg.Value = new List<string>();
            Args.AddArg(Arg);

            // No initial value is set; both check methods and RunTest test this arg for null to
            // tell whether a chain was supplied.
            ArgData = new DiagToolArgCreationData(Resources.RCFGCert, "RCFG Certificate chain", typeof(X509Chain), DiagToolArgSettingMethod.User);
            ArgData.TryStringParse = CertStringParse;
            Args.AddArg(new DiagToolArg(ArgData));

            // Hashes is set by Scan only, so its value can only come from the AMT scan through
            // OptionsFromAmtScanParse.
            ArgData = new DiagToolArgCreationData(Resources.Hashes, "The embedded trusted root certifcate hashes", typeof(List<string>), DiagToolArgSettingMethod.Scan);
            ArgData.TryUpdateFromScans = OptionsFromAmtScanParse;
            ArgData.UpdatingScanName = "AMT";
            Args.AddArg(new DiagToolArg(ArgData));

        }

        //cert parse 
        private bool CertStringParse(string s, bool LoadFromFile, ref object value)
        {
            //2 cases:
            //1. load from file, value of parameter is a file
            if (LoadFromFile)
            {
                // With LoadFromFile the text is a file path, read as a certificate collection and
                // turned into a chain.
                value = CertAux.ChainFromCollection(CertAux.LoadCollectionFromFile(s));
            }
            //2. not load from file, value of parameter is encoded Xml
            else
            {
                try
                {
                    // Otherwise the text itself holds the certificates; any exception while
                    // loading or chaining is turned into a null value.
                    value = CertAux.ChainFromCollection(CertAux.LoadCollectionFromString(s));
                }
                catch
                {
                    value = null;
                }
            }
            // The parse counts as successful only when a chain object was produced.
            return (value != null);
        }

        //suffix is secure parse
        private bool SuffixStringParse(string s, bool LoadFromFile, ref object value)
        {
            // Cleared first so every path that does not match leaves null and returns false.
            value = null;
            //load from file is not supported for suffix is secure
            if (LoadFromFile)
            {
                // Only inline text is accepted here; a file path is rejected outright.
                return false;
            }

            // Lower-casing makes the match case-insensitive: "TRUE" gives 1, "0" gives 0, and
            // "yes" matches neither and fails.
            string ss = s.ToLower();
            if (ss == "true" || ss == "1")
            {
                value = 1;
            }
            if (ss == "false" || ss == "0")
            {
                value = 0;
            }
            return (value != null);
        }

        /// <summary>
        /// Reads a list such as
        /// &lt;CNs&gt;&lt;Value&gt;a&lt;/Value&gt;&lt;Value&gt;b&lt;/Value&gt;&lt;/CNs&gt; into
        /// ["a", "b"]; LoadFromFile is not consulted.
        /// </summary>
        private bool ListStringParse(string s, bool LoadFromFile, ref object value)
        {
            try
            {
                XmlTextReader reader = new XmlTextReader(new StringReader(s));
                // With no resolver, external references in the XML are not fetched.
                reader.XmlResolver = null;
                XmlDocument doc = new XmlDocument();
                // ReadNode takes the first node of the text; the outer element's name is not
                // checked.
                XmlNode node = doc.ReadNode(reader);
                // An outer element with no children is rejected, so an empty list cannot be
                // entered this way.
                if (!node.HasChildNodes)
                {
                    throw new Exception("Invalid XML data");
                }
                value = new List<string>();
                
                foreach (XmlNode n in node.ChildNodes)
                {
                    // Any child that is not an element, such as text directly inside the outer
                    // element, fails the whole parse.
                    if (n.NodeType != XmlNodeType.Element)
                    {
                        throw new Exception("Invalid XML data");
                    }
                    // Elements other than <Value> also fail the whole parse rather than being
                    // skipped.
                    if (n.Name != "Value")
                    {
                        throw new Exception("Invalid XML data");
                    }
                    (value as List<string>).Add(n.InnerText);
                }
            }
            catch
            {
                // On any failure the partly built list is discarded and null is returned with
                // false.
                value = null;
                return false;
            }
            return true;
        }


        //AMT results parse
        private bool OptionsFromAmtScanParse(DiagToolScanResultsCollection ScanResults, ref object value)
        {
            // Returns false when there is no "AMT" entry or it is not a HashScanResults.
            HashScanResults AmtScanResults = ScanResults["AMT"] as HashScanResults;
            if (AmtScanResults == null)
            {
                return false;
            }
            // On entry value carries the DiagToolArg being updated; on success it is replaced by
            // the extracted value.
            DiagToolArg arg = value as DiagToolArg;
            if (arg == null)
            {
                return false;
            }
            string name = arg.Name;
            bool ret = false;
            // Chooses which entry of the results hash to read from the arg's name; names not
            // listed below, such as the domain name arg, fall through and return false.
            if (name == Resources.Fqdn)
            {
                // The entry under this key is expected to be a hashtable holding an "FQDN" string.
                Hashtable FQDNmap = AmtScanResults.ResultsHash[67108915] as Hashtable;
                if (FQDNmap != null)
                {
                    if (FQDNmap.Contains("FQDN"))
                    {
                        value = FQDNmap["FQDN"] as string;
                        // An empty or missing FQDN string returns false, though value has already
                        // been overwritten.
                        if (!string.IsNullOrEmpty(value as string))
                            ret = true;
                    }
                }
            }
            else if (name == Resources.DNSSuffix)
            {
                // Same pattern as the FQDN case, reading the "Suffix" string from the entry under
                // this key.
                Hashtable DomainNameMap = AmtScanResults.ResultsHash[67108918] as Hashtable;
                if (DomainNameMap != null)
                {
                    if (DomainNameMap.Contains("Suffix"))
                    {
                        value = DomainNameMap["Suffix"] as string;
                        if (!string.IsNullOrEmpty(value as string))
                            ret = true;
                    }
                }
            }
            else if (name == Resources.AmtVersion)
            {
                Hashtable versionmap = AmtScanResults.ResultsHash[67108890] as Hashtable;
                if (versionmap != null)
                {
                    // The version is built from two fields: "Versions@AMT" of "5.0" and
                    // "Versions@Build Number" of "1029" give "5.0.1029".
                    string version = versionmap["Versions@AMT"].ToString();
                    if (versionmap.Contains("Versions@Build Number"))
                    {
                        // Without a build number field value is left as the arg and the method
                        // returns false.
                        value = version + "." + versionmap["Versions@Build Number"].ToString();
                        ret = true;
                    }
                   
                }
            }
                 
            //take from there hashes
            else if (name == Resources.Hashes)
            {
                // Each value of this hashtable is itself a hashtable whose "CertificateHash"
                // string is collected.
                Hashtable AmtCertificateList = AmtScanResults.ResultsHash[67108909] as Hashtable;
                if (AmtCertificateList != null)
                {
                    value = new List<string>();
                    foreach (object h in AmtCertificateList.Values)
                    {
                        (value as List<string>).Add((h as Hashtable)["CertificateHash"] as string);
                    }
                    // Success is reported whenever the entry exists, even if it holds no
                    // certificates and the list is empty.
                    ret = true;
                }
            }

            // Only branches that found and stored a value set ret to true.
            return ret;
        }

        //DHCP results parse
        private bool OptionsFromNetworkScanParse(DiagToolScanResultsCollection ScanResults, ref object value)
        {
            // Two sources are tried in turn: the "Network" scan when usable, otherwise the DHCP
            // domain name in the "Host" scan.
            bool ret = false;

            FileAndHashScanResults NetScanResults = ScanResults["Network"] as FileAndHashScanResults;
            // The network scan is used only when present, with status OK and a "WS" flag that is
            // true; the flag is cast to bool.
            if (NetScanResults != null && NetScanResults.Status == ScanStatus.OK && NetScanResults.ResultsHash.ContainsKey("WS") && (bool)NetScanResults.ResultsHash["WS"])
            {
                // The option value is stored under the integer key 15, not a string key.
                if (NetScanResults.ResultsHash.ContainsKey(15))
                {
                    // If the network scan qualifies but has no key 15, the method returns false
                    // without trying the host scan.
                    value = NetScanResults.ResultsHash[15] as string;
                    return true;
                }
            }
            else
            {
                // Fallback path, taken whenever the network scan is missing, not OK or lacks a
                // true "WS" flag.
                StringScanResults HostScanResults = ScanResults["Host"] as StringScanResults;
                if (HostScanResults != null)
                {
                    // Picks the Value of the Data item named "Name" inside the "Dhcp Domain Name"
                    // category of the host scan XML.
                    XmlElement domainElement = (XmlElement)HostScanResults.XmlRepresentation.SelectSingleNode("//Category[@name='Dhcp Domain Name']/Data[Item='Name']/Value");
                    if (domainElement != null)
                    {
                        value = domainElement.InnerText;
                        ret = true;
                    }
                }
            }
            return ret;

        }


        #endregion

        #region Properties
        public string HelpString
        {
            get
            {
                // Describes the rules that CheckArgs and PreliminaryArgsCheck enforce and the text
                // formats accepted by the string parsers above.
                string Help = 
                    "1. All parameters which can be extracted by scan will be used if scan results are provided (This includes all parameters except RCFG chain, CN List and SAN list)\r\n" +
                    "2. RCFG chain and CN/SAN list are exchangeable, only one is required. In case both are provided RCFG chain is used.\r\n" +
                    "3. If no RCFG chain is provided, a CN list MUST be provided.\r\n" +
                    "4. If RCFG chain is not provided, chain validation and hash tests are not done.\r\n" +
                    "5. RCFG must be entered either as pem file or as pfx file with empty password and no private key, e.g.:\r\n" +
                    "    <Parameter Name=\"RCFG Cert\" LoadFromFile=\"True\">...\\example.pfx</Parameter>.\r\n" +
                    "6. If a \"DNS suffix\" is provided, the \"SuffixIsSecure\" parameter must also be provided. \r\n" +
                    "7. \"SuffixIsSecure\" can be entered using the either \"False\", \"True\" (case insensitive) or \"0\",\"1\" i.e.:\r\n" +
                    "   <Parameter Name=\"SuffixIsSecure\">true</Parameter>\r\n" +
                    "8. The format to insert a CN or SAN list is:\r\n" +
                    "   <Parameter Name=\"CNs\">\r\n" +
                    "         <Value>Name</Value>\r\n" +
                    "         <Value>Name</Value>\r\n" +
                    "   </Parameter>\r\n";
                return Help;
            }
        }

        public string GuiHelpString
        {
            get
            {
                // Longer description for the GUI of what the check compares.
                string Help = 
                    "This test is meant to find issues in PKI provisioning parameters.\n" +
                    "This means that it checks the ability to complete PKI provisioning on a certain system with a given RCFG certificate chain.\n" +
                    "This is done by cross checking 3 types of parameters:\n" +
                    "1. Intel(R) AMT parameters like configuration server FQDN, DNS suffix and Certificate hashes.\n" +
                    "2. Domain name provided by DHCP server.\n" +
                    "3. A Certificate chain designated for PKI provisioning and supplied by the user.\n" +
                    "The test checks:\n" +
                    "1. Compatibility of the certificate subject name to the domain name and ME's parameters as described here.\n" +
                    "2. That Intel(R) AMT contains a hash of the root certificate.n\n" +
                    "\n" +
                    "For simplicity, the user can enter instead of an RCFG certificate, a list of Common Names and Subject alternate names.\n" +
                    "In this case the hash checking is not done.\n" +
                    "\n" +
                    "Also note that if a DNS suffix is found in Intel(R) AMT, for test to work, it needs to knwo the source of this suffix.\n" +
                    "This should be supplied by user.";
                return Help;
            }
        }


        /// <summary>
        /// The test name comes from resources, the same source used for the argument names.
        /// </summary>
        public string Name
        {
            get { return Resources.TestName; }
        }

        public string Title
        {
            get { return "PKI Provisioning"; }
        }

        public string ShortDescription
        {
            get { return "This test cross checks environment parameters and RCFG certificate to find validity of provisioing parameters"; }
        }

        /// <summary>
        /// Set only in the constructor; callers change argument values but not the collection
        /// itself.
        /// </summary>
        public DiagToolArgsCollection Args
        {
            get;
            private set;
        }

        public string Version
        {
            // Reported as the version of the assembly containing this plug-in.
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }

        public RunningSite Site
        {
            get { return RunningSite.vPro; }
        }

        /// <summary>
        /// Holds the messages from the most recent CheckArgs call, empty when no problem was found.
        /// </summary>
        public string LastArgCheckMessage
        {
            get;
            private set;
        }


        /// <summary>
        /// Set by RunTest when the preliminary check fails or when the check finishes.
        /// </summary>
        public DiagToolDetailedTestResults ResultsOfLastRun
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        public System.Windows.Forms.Form CreateForm()
        {
            // The form receives this plug-in so it can read and set the same Args.
            ProvParam ParamForm = new ProvParam(this);
            return ParamForm;
        }

        public bool UserInputSupported()
        {
            return true;
        }

        //main test function
        public DiagToolTestResult RunTest()
        {
            // The preliminary check runs first and its failure text becomes the stored result, so
            // the user sees every problem it found.
            DiagToolDetailedTestResults PreliminaryCheckResults = PreliminaryArgsCheck();
            if (PreliminaryCheckResults.TestResult != DiagToolTestResult.Passed)
            {
                ResultsOfLastRun = PreliminaryCheckResults;
                return PreliminaryCheckResults.TestResult;
            }

            // CheckArgs also rebuilds Args.XmlRepresentation and sets LastArgCheckMessage before
            // the values are used.
            if (CheckArgs() != DiagToolTestInputState.OK)
                return DiagToolTestResult.NA;
            
            
            PKIParams Params = new PKIParams();
            Params.CNs = Args[Resources.CNs] as List<string>;
            Params.SANs = Args[Resources.SANs] as List<string>;
            // Only 1 counts as secure; 0 and the unknown marker -1 both give false.
            Params.DnsIsSecure = (((int)Args[Resources.SuffixIsSecure]) == 1);
            Params.DnsSuffix = Args[Resources.DNSSuffix] as string;
            Params.FQDN = Args[Resources.Fqdn] as string;
            Params.Option15 = Args[Resources.Op15] as string;
            // The version text, for example "5.0.1029", is handed to ProjectVersionType to parse.
            Params.ProjectVersion = new ProjectVersionType(Args[Resources.AmtVersion] as string);
            if (Args[Resources.RCFGCert] != null)
            {
                Params.RcfgChain = Args[Resources.RCFGCert] as X509Chain;
            }
            Params.Hashes = Args[Resources.Hashes] as List<string>;

            // CheckParameters writes its report to a writer; a memory stream captures it as text
            // for the results.
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms);
            bool ret = Params.CheckParameters(sw);
            // Flush pushes buffered text into the stream before it is rewound, so the reader sees
            // the whole report.
            sw.Flush();
            // Rewinding to the start lets the reader return everything written.
            ms.Position = 0;
            StreamReader sr = new StreamReader(ms);
            string ParamString = sr.ReadToEnd();

            // The verdict follows only the bool from CheckParameters; the captured text is
            // attached either way.
            DiagToolTestResult res = ret ? DiagToolTestResult.Passed : DiagToolTestResult.Failed;
            ResultsOfLastRun = new DiagToolDetailedTestResults(res, ParamString);
            return res;
        }


        /// <summary>
        /// Returns DataMissing when any rule fails and collects one line per failed rule in
        /// LastArgCheckMessage.
        /// </summary>
        public DiagToolTestInputState CheckArgs()
        {
            StringBuilder SB = new StringBuilder();
            DiagToolTestInputState State = DiagToolTestInputState.OK;
            //update xml representation
            SetArgsXmlRepresentation();

            //do we have input at least for one of two types of inputs?
            if (((List<string>)Args[Resources.CNs]).Count == 0 && ((List<string>)Args[Resources.SANs]).Count == 0 && Args[Resources.RCFGCert] == null)
            {
                // Passes if any one of a CN, a SAN or a certificate chain is present.
                SB.AppendLine("Neither an RCFG certificate nor CN or SAN list was provided. One of these must be provided for test to run");
                State = DiagToolTestInputState.DataMissing;
            }

            //is suffix is secure is supplied if configuration server is supplied?
            if (CheckStringArg(Resources.DNSSuffix) && ((int)Args[Resources.SuffixIsSecure]) == -1)
            {
                // A non-empty suffix needs SuffixIsSecure to have been set to 0 or 1.
                SB.AppendLine("A DNS suffix is provided but it is not known if it is secure, please provide the \"SuffixIsSecure\" argument.");
                State = DiagToolTestInputState.DataMissing;
            }
            
            // Overwritten on every call, so an earlier message does not linger after the input is
            // corrected.
            LastArgCheckMessage = SB.ToString();
            return State;
        }

        /// <summary>
        /// Runs every rule and reports them all in one result rather than stopping at the first
        /// failure.
        /// </summary>
        public DiagToolDetailedTestResults PreliminaryArgsCheck()
        {
            StringBuilder SB = new StringBuilder();
            DiagToolTestResult State = DiagToolTestResult.Passed;

            //Amt version must be supplied
            if (!CheckStringArg(Resources.AmtVersion))
            {
                // Unlike CheckArgs, this check also requires a non-empty version.
                SB.AppendLine("Error: Intel(R) AMT's version was not provided provided. Intel(R) AMT version is obligatory");
                State = DiagToolTestResult.Failed;
            }

            //do we have input at least for one of two types of inputs?
            if (((List<string>)Args[Resources.CNs]).Count == 0 && ((List<string>)Args[Resources.SANs]).Count == 0 && Args[Resources.RCFGCert] == null)
            {
                SB.AppendLine("Error: Neither an RCFG certificate nor CN or SAN list was provided. One of these must be provided for test to run");
                State = DiagToolTestResult.Failed;
            }

            //is suffix is secure is supplied if configuration server is supplied?
            if (CheckStringArg(Resources.DNSSuffix) && ((int)Args[Resources.SuffixIsSecure]) == -1)
            {
                SB.AppendLine("Error: A DNS suffix is provided but it is not known if it is secure, please provide the \"SuffixIsSecure\" argument.");
                State = DiagToolTestResult.Failed;
            }
            //if none of DNS suffix, op15 or FQDN is provided we do not have enough info to run test
            if ((!CheckStringArg(Resources.DNSSuffix)) && (!CheckStringArg(Resources.Fqdn) && (!CheckStringArg(Resources.Op15))))
            {
                // Fails only when all three of suffix, FQDN and domain name are null or empty; any
                // one of them is enough.
                SB.AppendLine("Neither one of the parameters \"FQDN\", \"DNSSuffix\" or \"Domain Name\" is provided.");
                SB.AppendLine("Please provide one of them or rerun scans to extract them.");
                SB.AppendLine("Note that if \"DNSSuffix\" is provided, \"SuffixIsSecure\" parameter must also be provided.");
                State = DiagToolTestResult.Failed;

            }

            return new DiagToolDetailedTestResults(State, SB.ToString());
        }

        /// <summary>
        /// True only for a non-empty string value; null or a value of another type counts as
        /// missing.
        /// </summary>
        private bool CheckStringArg(string s)
        {
            if (string.IsNullOrEmpty(Args[s] as string))
            {
                return false;
            }
            return true;
        }

        //format of Args for server data needs to be put here since it is an internal detail
        private void SetArgsXmlRepresentation()
        {
            // Replaces any earlier representation, so repeated calls do not add entries twice.
            Args.XmlRepresentation = DiagToolXmlHelper.CreateCategoryElement("Intel(R) AMT Input Args");
            XmlElement root = Args.XmlRepresentation;
            
            // Scalar args are added even when null; only the lists and chain are checked first.
            DiagToolXmlHelper.AddData(root, "Intel(R) AMT version", (string)Args[Resources.AmtVersion]);

            //cn and sans
            if (Args[Resources.CNs] != null)
            {
                List<string> CNs = (List<string>)Args[Resources.CNs];
                int i = 0;
                foreach (string cn in CNs)
                {
                    // Entries are numbered from zero: two CNs give "CN 0" and "CN 1".
                    DiagToolXmlHelper.AddData(root, "CN " + i, cn);
                    i++;
                }
            }
            if (Args[Resources.SANs] != null)
            {
                List<string> SANs = (List<string>)Args[Resources.SANs];
                int i = 0;
                foreach (string san in SANs)
                {
                    DiagToolXmlHelper.AddData(root, "SAN " + i, san);
                    i++;
                }
            }


            //dns suffix
            DiagToolXmlHelper.AddData(root, "Dns Suffix", (string)Args[Resources.DNSSuffix]);
            // The int is written as text, so an unknown security state appears as "-1".
            DiagToolXmlHelper.AddData(root, "DNS Is Secure", Args[Resources.SuffixIsSecure].ToString());
            //FQDN
            DiagToolXmlHelper.AddData(root, "Domain Name", (string)Args[Resources.Op15]);
            DiagToolXmlHelper.AddData(root, "FQDN", (string)Args[Resources.Fqdn]);
            //cert
            if (Args[Resources.RCFGCert] != null)
            {
                X509Chain certs = (X509Chain)Args[Resources.RCFGCert];

                int i = 0;
                foreach (X509ChainElement cert in certs.ChainElements)
                {
                    // Each element of the chain is written as its raw certificate data string,
                    // numbered from "Cert 0".
                    DiagToolXmlHelper.AddData(root, "Cert " + i, cert.Certificate.GetRawCertDataString());
                    i++;
                }
            }
            else
            {
                // When no chain was supplied an explicit empty "RCFG cert" entry is still written.
                DiagToolXmlHelper.AddData(root, "RCFG cert", (string)null);
            }

            //AmtCert hashes
            if (Args[Resources.Hashes] != null)
            {
                // The hash list is present only once the "AMT" scan parser has set it.
                int i = 0;
                foreach (string hash in (List<string>)Args[Resources.Hashes])
                {
                    DiagToolXmlHelper.AddData(root, "Hash " + i, hash);
                    i++;
                }
            }
        }


        public void UpdateArgsFromScanResults(DiagToolScanResultsCollection results)
        {
            // The scan parsers set in the constructor are attached to each arg's creation data, so
            // they are reached through the collection rather than called directly from this class.
            Args.UpdateValuesFromScans(results);
        }
        #endregion
        #endregion


    }
}
