/*
 * Two diagnostic plug-ins that inspect X.509 certificates on the host. CertTests takes a
 * certificate collection as its single argument, either parsed from text or a file by StringParse
 * or picked in the LoadCert form, and RunTest checks it in order: it builds a chain, then runs the
 * AIA/CDP reachability checks, then the key size, validity and certificate store checks. The
 * sub-tests read the fields ResultsDetail, CertColl, MissingRoot and CertCount, which only RunTest
 * sets, so they must not run before it. Each partial outcome is merged through
 * DiagToolAccumulatedResult, and the report text collects in ResultsDetail. MCCertStore needs no
 * arguments; it counts personal-store certificates that fit a provisioning profile and passes only
 * when exactly one is found.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using DiagToolPlugIn;
using DTool;
using System.Net.Sockets;
using System;

namespace CertificateTests
{
    /// <summary>
    /// Wraps a DiagToolTestResult so that outcomes can be combined with + and +=. The implicit
    /// conversions in both directions let callers write result += DiagToolTestResult.Failed and
    /// return the wrapper where a plain result is expected.
    /// </summary>
    public struct DiagToolAccumulatedResult
    {
        DiagToolTestResult res;
        public DiagToolAccumulatedResult(DiagToolTestResult r)
        {
            this.res = r;
        }
        public static implicit operator DiagToolAccumulatedResult(DiagToolTestResult r)
        {
            return new DiagToolAccumulatedResult(r);
        }
        public static implicit operator DiagToolTestResult(DiagToolAccumulatedResult r)
        {
            return r.res;
        }
        public static DiagToolAccumulatedResult operator +(DiagToolAccumulatedResult r1, DiagToolAccumulatedResult r2)
        {
            // Keeps whichever operand has the larger underlying integer value. The order of
            // additions therefore does not matter, adding the same value twice changes nothing,
            // and a run can only ever move toward higher values.
            return new DiagToolAccumulatedResult((DiagToolTestResult)Math.Max((int)r1.res, (int)r2.res));
        }
    }
    public class CertTests : IDiagToolTestGuiPlugIn
    {
        /// <summary>
        /// Report text for the current run. RunTest recreates it, and every helper appends to it.
        /// </summary>
        private StringBuilder ResultsDetail;
        /// <summary>
        /// Chain under test, ordered leaf first and top-most certificate last; the position of each
        /// element decides how it is labelled and checked.
        /// </summary>
        private X509Certificate2Collection CertColl;
        /// <summary>
        /// True when the last certificate is not self-issued, meaning the supplied chain stops
        /// below a root.
        /// </summary>
        private bool MissingRoot = false;
        private int CertCount = 0;
        /// <summary>
        /// Set only on paths that get past the null-argument check, so a run that returns early
        /// leaves the previous run's value in place.
        /// </summary>
        public DiagToolDetailedTestResults ResultsOfLastRun { get; private set; }
        public RunningSite Site
        {
            get { return RunningSite.ManagementConsole; }
        }
        public string LastArgCheckMessage
        {
            get { return null; }
        }
        /// <summary>
        /// Registers the single argument "Server Certificate". The same key string is used for
        /// lookups in RunTest, CheckArgs and lc_FormClosed, so all four must stay in sync.
        /// </summary>
        public CertTests()
        {
            this.Args = new DiagToolArgsCollection();
            DiagToolArg.DiagToolArgTryParseDel sdel = new DiagToolArg.DiagToolArgTryParseDel(StringParse);
            DiagToolArgCreationData argdata = new DiagToolArgCreationData("Server Certificate", "The server certificate supplied to Intel(R) AMT (including leaf, all intermediates and root)", typeof(X509Certificate2Collection));
            argdata.TryStringParse = sdel;
            this.Args.AddArg(new DiagToolArg(argdata));
        }
        /// <summary>
        /// LoadFromFile decides whether s is read as a path or as certificate content. Parsing
        /// counts as successful when CertAux returns a non-null collection.
        /// </summary>
        private bool StringParse(string s, bool LoadFromFile, ref object value)
        {
            if(LoadFromFile)
                value = CertAux.LoadCollectionFromFile(s);
            else
                value = CertAux.LoadCollectionFromString(s);
            return value != null;
        }
        public Form CreateForm()
        {
            LoadCert f = new LoadCert();
            // The closing handler is what moves the user's choice from the form into Args.
            f.FormClosed += new FormClosedEventHandler(lc_FormClosed);
            f.HelpRequest += new EventHandler(f_HelpRequest);
            return f;
        }
        void lc_FormClosed(object sender, FormClosedEventArgs e)
        {
            LoadCert c = (LoadCert)sender;
            // If the form closes with no collection chosen, any earlier argument value is kept.
            if(c.Collection != null)
                this.Args["Server Certificate"] = c.Collection;
        }
        void f_HelpRequest(object sender, EventArgs e)
        {
            string text = "Please locate the file containing either the CA's root certificate or the certificate issued as server certificate for Intel(R) AMT";
            string caption = "Intel(R) AMT server certificate browse";
            MessageBox.Show(text, caption, MessageBoxButtons.OK);
        }
        public bool UserInputSupported()
        {
            return true;
        }
        public string Name
        {
            get { return "Server Certificate"; }
        }
        public string Title
        {
            get { return "Server Certificate"; }
        }
        public string ShortDescription
        {
            get { return "This test checks the certificate designated as Intel(R) AMT's server certificate"; }
        }
        public string HelpString
        {
            get
            {
                return
@"This test checks the certificate designated as Intel(R) AMT's server certificate.
Please note the certificate chain provided as input argument should contain the leaf, all intermediates and the root.
The following checks are performed:
   1. That the chain, if provided is valid.
   2. That key sizes of all certificates in chain is supported by Intel(R) AMT.
   3. That each certificate except root contains an AIA an CDP extension and that the URLs specified in them is accessible.
   4. That either the root is located in the trusted root certificate store of the host OR
      That at least one of the intermediate certificates are
      located in the intermediate certificate store of the host
Further Notes:
   1.This test should be run from management console for it to yield correct results.
   2.Certificate must be entered either in PEM or PFX (without password) format.
   3.Private Keys should not be provided.
";
            }
        }
        public string GuiHelpString
        {
            get
            {
                return
@"This test checks the certificate designated as Intel(R) AMT's server certificate.
Please note the certificate chain provided as input argument should contain the leaf, all intermediates and the root.

The following checks are performed:
   1. That the chain, if provided is valid.
   2. That key sizes of all certificates in chain is supported by Intel(R) AMT.
   3. That each certificate except root contains an AIA an CDP extension and that the URLs specified in them is accessible.
   4. That either the root is located in the trusted root certificate store of the host OR
      That at least one of the intermediate certificates are
      located in the intermediate certificate store of the host

Further Notes:
   1.This test should be run from management console for it to yield correct results.
   2.Certificate must be entered either in PEM or PFX format.
   3.Private Keys should not be provided.
";
            }
        }
        public string Version
        {
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }
        /// <summary>
        /// Resets the per-run state, validates the argument, builds the chain and then combines the
        /// sub-test outcomes. The first failure does not stop the run; every check still adds its
        /// lines to the report.
        /// </summary>
        public DiagToolTestResult RunTest()
        {
            ResultsDetail = new StringBuilder();
            CertColl = Args["Server Certificate"] as X509Certificate2Collection;
            // A missing argument fails at once, without building a report or updating
            // ResultsOfLastRun.
            if (CertColl == null)
                return DiagToolTestResult.Failed;
            DiagToolAccumulatedResult result = DiagToolTestResult.Passed;
            // These fields outlive a run, so they are reset before the sub-tests read them.
            MissingRoot = false;
            CertCount = CertColl.Count;
            // Reads the last element directly. This depends on the collection being non-empty,
            // which CheckArgs checks before a run.
            X509Certificate2 lastCert = CertColl[CertCount - 1];
            X509Chain chain = CertAux.ChainFromCollection(CertColl);
            if (chain == null)
            {
                // A chain that cannot be built fails the run and skips all other checks.
                result += DiagToolTestResult.Failed;
                ResultsDetail.AppendLine("Error: Certificate chain is in invalid format.");
                ResultsOfLastRun = new DiagToolDetailedTestResults(result, ResultsDetail.ToString());
                return result;
            }
            // Subject differing from Issuer means the top certificate is not self-issued, so the
            // chain is treated as missing its root.
            if (lastCert.Subject != lastCert.Issuer)
                MissingRoot = true;
            // The extension checks run before the key size checks, so their lines come first in
            // the report.
            result += RunExtensionTest();
            result += RunChainKeySizeTest();
            ResultsOfLastRun = new DiagToolDetailedTestResults(result, ResultsDetail.ToString());
            return result;
        }
        /// <summary>
        /// Checks the key size and validity period of each certificate, then looks for a chain
        /// member in the current user's certificate stores.
        /// </summary>
        private DiagToolTestResult RunChainKeySizeTest()
        {
            DiagToolAccumulatedResult result = new DiagToolAccumulatedResult(DiagToolTestResult.Passed);
            string CertName = null;
            int count = 0;
            ResultsDetail.AppendLine("Checking key sizes and expiration dates for the certificates.");
            foreach (X509Certificate2 c in CertColl)
            {
                // Labels come from position. With three certificates and a root present they are
                // leaf, intermediate and root. A single self-issued certificate is "self signed",
                // and a single certificate that is not self-issued gets an empty label.
                if (count == 0)
                    CertName = "leaf";
                if (count == 0 && CertCount == 1)
                {
                    CertName = "";
                    if (!MissingRoot)
                        CertName = "self signed";
                }
                if (count != 0 && CertCount == count + 1)
                    CertName = MissingRoot ? "intermediate" : "root";
                if (count != 0 && CertCount != count + 1)
                    CertName = "intermediate";
                // Accepted sizes are 1024, 1536 and 2048 and each of these less one, with 512 also
                // accepted anywhere except the first position. For example, a 4096-bit key fails,
                // and a 512-bit intermediate passes.
                if (c.PublicKey.Key.KeySize != 1024 &&
                    c.PublicKey.Key.KeySize != 1023 &&
                    c.PublicKey.Key.KeySize != 1536 &&
                    c.PublicKey.Key.KeySize != 1535 &&
                    c.PublicKey.Key.KeySize != 2048 &&
                    c.PublicKey.Key.KeySize != 2047 &&
                        //A 512 bit key is accepted for every certificate except the leaf
                    !(c.PublicKey.Key.KeySize == 512 && count != 0)
                    )
                {
                    result += DiagToolTestResult.Failed;
                    ResultsDetail.Append("   Error: Key size of " + CertName + " certificate = " + c.PublicKey.Key.KeySize + "\r\n");
                }
                else
                {
                    ResultsDetail.Append("   Key size of " + CertName + " certificate = " + c.PublicKey.Key.KeySize + ", Ok.\r\n");
                }
                // NotBefore and NotAfter are compared with the local clock, so an expired or
                // not-yet-valid certificate adds a failure even when its key size passes.
                if (DateTime.Now < c.NotBefore)
                {
                    result += DiagToolTestResult.Failed;
                    ResultsDetail.AppendLine("   Error: " + CertName + " certificate's time is invalid (not yet valid).");
                }
                if (DateTime.Now > c.NotAfter)
                {
                    result += DiagToolTestResult.Failed;
                    ResultsDetail.AppendLine("   Error: " + CertName + " certificate has expired");
                }
                count++;
            }
            // Any exception from the store lookup or from Verify is swallowed. The result then
            // reflects only the key and date checks, and the store lines may be missing from the
            // report.
            try
            {
                bool found = false;
                // Both stores use the current user location that this constructor selects.
                X509Store store = new X509Store(StoreName.CertificateAuthority);
                X509Store root_store = new X509Store(StoreName.Root);
                root_store.Open(OpenFlags.ReadOnly);
                store.Open(OpenFlags.ReadOnly);
                int i = 0;
                // The first certificate (the leaf) is skipped. The last one is looked up in the
                // trusted root store and every other one in the intermediate store. With three
                // certificates, the second is searched in the intermediate store and the third in
                // the root store. With a single certificate nothing is searched, so found stays
                // false.
                foreach (X509Certificate2 c in CertColl)
                {
                    i++;
                    if (i == 1)
                        continue;
                    X509Store st = null;
                    if (i == CertColl.Count)
                        st = root_store;
                    else
                        st = store;
                    // The search stops at the first certificate found in its store.
                    if (st.Certificates.Contains(c))
                    {
                        found = true;
                        break;
                    }
                }
                root_store.Close();
                store.Close();
                if (CertCount == 1 && !MissingRoot)
                    ResultsDetail.AppendLine("Checking certificate store for existence of the self signed certificate provided.");
                else
                    ResultsDetail.AppendLine("Checking certificate store for existence of root or intermediate certificate.");
                // When no chain member is in a store, the last certificate is checked with Verify,
                // which runs the platform's basic chain validation against the host's trust
                // configuration.
                if (!found)
                {
                    X509Certificate2 root = CertColl[CertCount - 1];
                    bool verified = root.Verify();
                    if (verified)
                    {
                        ResultsDetail.AppendLine("   Found in certificate store the certificate which signed the input chain.");
                    }
                    else
                    {
                        if (CertCount == 1 && !MissingRoot)
                            ResultsDetail.AppendLine("   Warning: Self signed certificate was not found in certificate store.");
                        else
                            ResultsDetail.AppendLine("   Warning: None of the certificates in chain were found in certificate store.");
                        // Failing to locate the chain in the stores only adds a warning, never a
                        // failure.
                        result += DiagToolTestResult.PassedWithWarning;
                    }
                }
                else
                {
                    ResultsDetail.AppendLine("   Found root or intermediate certificate in store.");
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// For every certificate except the top one, finds the CDP and AIA extensions and probes
        /// their HTTP URLs; any missing extension or unreachable URL is a warning.
        /// </summary>
        private DiagToolTestResult RunExtensionTest()
        {
            DiagToolAccumulatedResult result = DiagToolTestResult.Passed;
            // A lone self-issued certificate has no issuer to point to, so these checks are
            // skipped.
            if (CertCount == 1 && !MissingRoot)
            {
                ResultsDetail.AppendLine("Only a root certificate given, skipping Authority Information Access (AIA) and CRL Distribution Point (CDP) checks.");
                return result;
            }

            ResultsDetail.Append("Checking Authority Information Access (AIA) and CRL Distribution Point (CDP) for certificates\r\n");
            foreach (X509Certificate2 c in CertColl)
            {
                //Last certificate in chain should not be checked 
                //for these extensions
                if (c == CertColl[CertCount - 1] && CertCount != 1)
                    break;
                ResultsDetail.Append("   Checking AIA and CDP for certificate \"" + c.GetNameInfo(X509NameType.SimpleName, false) + "\"\r\n");
                X509Extension cdp = null, aia = null;
                foreach (X509Extension ext in c.Extensions)
                {
                    if (ext.Oid.Value == "2.5.29.31")
                        cdp = ext;
                    if (ext.Oid.Value == "1.3.6.1.5.5.7.1.1")
                        aia = ext;
                }
                if (cdp == null)
                {
                    ResultsDetail.Append("   Warning: CDP extension not found among certificate extensions.\r\n");
                    result = DiagToolTestResult.PassedWithWarning;
                }
                else
                    if (!this.GetAccessibility(cdp))
                        result += DiagToolTestResult.PassedWithWarning;
                if (aia == null)
                {
                    ResultsDetail.Append("   Warning: AIA extension not found among certificate extensions.\r\n");
                    result += DiagToolTestResult.PassedWithWarning;
                }
                else
                    if (!this.GetAccessibility(aia))
                        result += DiagToolTestResult.PassedWithWarning;

            }
            return result;
        }
        /// <summary>
        /// Rejects a missing or empty collection. Otherwise it rebuilds the XML form of the
        /// argument on every call, with one element per certificate named "Cert 0", "Cert 1" and so
        /// on, each holding the raw certificate data as a hex string.
        /// </summary>
        public DiagToolTestInputState CheckArgs()
        {
            CertColl = Args["Server Certificate"] as X509Certificate2Collection;
            if (CertColl == null || CertColl.Count == 0)
                return DiagToolTestInputState.DataMissing;
          
            Args.XmlRepresentation = DiagToolXmlHelper.CreateCategoryElement("Server Cert");
            XmlElement root_elem = Args.XmlRepresentation;
            int i = 0;
            foreach (X509Certificate2 c in CertColl)
            {
                DiagToolXmlHelper.AddData(root_elem, "Cert " + i, c.GetRawCertDataString());
                i++;
            }
            return DiagToolTestInputState.OK;
        }
        public DiagToolArgsCollection Args { get; private set; }
        public void UpdateArgsFromScanResults(DiagToolScanResultsCollection results)
        {
        }
        /// <summary>
        /// Returns false for a critical extension or for the first HTTP URL that cannot be reached;
        /// an extension with no HTTP URLs returns true.
        /// </summary>
        private bool GetAccessibility(X509Extension ext)
        {
            bool retval = true;
            HttpWebResponse wr = null;
            ResultsDetail.AppendLine("   Checking " + ext.Oid.FriendlyName + ".");
            if (ext.Critical)
            {
                ResultsDetail.AppendLine("      Error: Extension is critical, which is invalid.");
                return false;
            }
            // The multi-line formatted extension text is scanned for "URL=" entries. Only HTTP
            // ones are probed; other access methods, such as directory names and ldap URLs, are
            // ignored.
            string raw = ext.Format(true);
            // Splitting on line feeds leaves carriage returns at the line ends; Trim removes them
            // before the prefix test.
            string[] lines = raw.Split(new char[]{'\n'});
            foreach (string line in lines)
            {
                string t = line.Trim();
                if (t.StartsWith("URL=http", StringComparison.OrdinalIgnoreCase))
                {
                    // Drops the four characters of "URL=" and keeps the address that follows.
                    t = t.Substring(4);
                    ResultsDetail.AppendLine("      Trying to access URL:" + t);
                    try
                    {
                        HttpWebRequest wq = (HttpWebRequest)HttpWebRequest.Create(t);
                        wr = (HttpWebResponse)wq.GetResponse();
                        // GetResponse throws for error statuses, so the catch block handles those.
                        // This check only sees non-OK responses that did not throw, and treats
                        // them as failures only when they report no content length.
                        if (wr.StatusCode != HttpStatusCode.OK)
                            if (wr.ContentLength <= 0)
                            {
                                ResultsDetail.AppendLine("      Warning: Failed to access URL.");
                                retval = false;
                            }
                    }
                    catch
                    {
                        ResultsDetail.AppendLine("Warning: Failed to access URL.");
                        retval = false;
                    }
                    finally
                    {
                        // The response is closed on every path, and wr is cleared so that the next
                        // URL does not close it again.
                        if (wr != null)
                            wr.Close();
                        wr = null;
                    }
                    // Stops at the first failing URL, so later URLs are not probed and no success
                    // line is written for this one.
                    if (!retval)
                        break;
                    ResultsDetail.AppendLine("      Successfully accessed URL.");
                }
            }
            return retval;
        }
    }
    public class MCCertStore : IDiagToolTestGuiPlugIn
    {
        private StringBuilder ResultsDetail;
        public MCCertStore()
        {
            this.Args = new DiagToolArgsCollection();
        }

        public Form CreateForm()
        {
            return null;
        }

        public bool UserInputSupported()
        {
            return false;
        }

        public string Name
        {
            get { return "MCCertStore"; }
        }

        public string Title
        {
            get { return "MC Cert Store"; }
        }

        public string ShortDescription
        {
            get { return "This test checks the windows certificate store to see if there are any certificates there which can be used as RCFG certificate."; }
        }

        public string HelpString
        {
            get
            {
                return
@"This test checks the windows certificate store to see if there are any certificates there which can be used as RCFG certificate.
Some configuration servers use windows certificate store to store the certificate designated for RCFG.
This test checks if there is exactly one certificate in the ""Personal"" store which can be used as RCFG certificate.
A certificate for RCFG must have a server OID (1.3.6.1.5.5.7.3.1) and EITHER a specific OID (2.16.840.1.113741.1.2.3) OR a specific OU (Intel(R) Client Setup Certificate)
If there is more than one or zero such certificates in store, the tests returns a warning.";
            }
        }

        public string GuiHelpString
        {
            get { return this.HelpString; }
        }

        public string Version
        {
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }

        public RunningSite Site
        {
            get { return RunningSite.ManagementConsole; }
        }

        public DiagToolDetailedTestResults ResultsOfLastRun
        {
            get; private set;
        }

        public string LastArgCheckMessage
        {
            get { return null; }
        }
        /// <summary>
        /// Starts from a warning and upgrades to Passed only when the personal store of the current
        /// user holds exactly one matching certificate. Zero matches and several matches both end
        /// as warnings, with different report text.
        /// </summary>
        public DiagToolTestResult RunTest()
        {
            DiagToolTestResult result = DiagToolTestResult.PassedWithWarning;
            ResultsDetail = new StringBuilder();
            X509Store personalStore = new X509Store(StoreName.My);
            personalStore.Open(OpenFlags.ReadOnly);
            int count = 0;
              foreach (X509Certificate2 cert in personalStore.Certificates)
            {
                if (this.IsAmtProvCert(cert))
                    count++;
            }
            if (count == 1)
            {
                ResultsDetail.Append("Certificate store contains exactly one certificate that is valid for provisioning Intel(R) AMT");
                result = DiagToolTestResult.Passed;

            }
            else
                if (count == 0)
                {
                    ResultsDetail.Append("Certificate store does not contain any certificate that is valid for provisioning Intel(R) AMT\r\n");
                    ResultsDetail.Append("This may or may not be a problem depending on type of configuration server");
                    result = DiagToolTestResult.PassedWithWarning;
                }
                else
                {
                    result = DiagToolTestResult.PassedWithWarning;
                    ResultsDetail.Append("Certificate contains more than one certificate that is valid for provisioning Intel(R) AMT\r\n");
                    ResultsDetail.Append("This may or may not be a problem depending on type of configuration server\r\n");
                }
              ResultsOfLastRun = new DiagToolDetailedTestResults(result, ResultsDetail.ToString());
            return result;
        }
        /// <summary>
        /// Requires the server authentication EKU (1.3.6.1.5.5.7.3.1), plus either the other listed
        /// EKU OID or the organizational unit marker in the subject. A certificate without any EKU
        /// extension never matches.
        /// </summary>
        private bool IsAmtProvCert(X509Certificate2 cert)
        {
            bool HasServerEku = false;
            bool HasClientRoleValue = false;
            bool HasClientOu = false;
            foreach (X509Extension ext in cert.Extensions)
            {
                if (ext is X509EnhancedKeyUsageExtension)
                {
                    X509EnhancedKeyUsageExtension eku = ext as X509EnhancedKeyUsageExtension;
                    foreach (System.Security.Cryptography.Oid o in eku.EnhancedKeyUsages)
                    {
                        if (o.Value == "2.16.840.1.113741.1.2.3")
                            HasClientRoleValue = true;
                        if (o.Value == "1.3.6.1.5.5.7.3.1")
                            HasServerEku = true;
                    }
                }

            }
            X500DistinguishedName dname = cert.SubjectName;
            // This is a plain substring test on the formatted subject, so it needs a space before
            // and a comma after the OU. "CN=x, OU=Intel(R) Client Setup Certificate, O=y" matches,
            // but an OU placed first or last in the name does not.
            if (dname.Name.Contains(" OU=Intel(R) Client Setup Certificate,"))
                HasClientOu = true;
            if (!HasServerEku)
                return false;
            if (HasClientOu || HasClientRoleValue)
                return true;
            return false;
        }
        /// <summary>
        /// No arguments are needed, so input is always reported as complete.
        /// </summary>
        public DiagToolTestInputState CheckArgs()
        {
            return DiagToolTestInputState.OK;
        }

        public DiagToolArgsCollection Args { get; private set; }

        public void UpdateArgsFromScanResults(DiagToolScanResultsCollection results)
        {
        }
    }
}
