/*
 * Loads diagnostic plug-ins from DLLs and records their results in an XML log laid out as an
 * MsInfo document. The DiagnosticsTool constructor loads scan, test and GUI test plug-ins into
 * PluginLists. InitLog then writes a skeleton file with Log, Summary, Scans and Tests categories
 * and loads it into memory. LogEvent, LogScanResult and LogTestResult add rows to that in-memory
 * document, and CloseLog adds test totals and saves it. InitLog must run before any logging call,
 * since every one of them reads the document it loads. DiagToolPaths picks a fresh timestamped
 * output folder, and CertAux loads certificate files and checks that they form a single ordered
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using DiagToolPlugIn;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Security;
namespace DTool {
    public class DiagnosticsTool {

        public DiagToolScanResultsCollection ScanResults { get; private set; }
        public PluginList<IDiagToolTestGuiPlugIn> GuiTestPlugIns { get; private set; }
        public PluginList<IDiagToolTestPlugIn> TestPlugIns { get; private set; }
        public PluginList<IDiagToolScanPlugIn> ScanPlugIns { get; private set; }
        public RunningSite Site;
        
        /// <summary>
        /// Reports the version of the assembly that holds this class, not that of the calling
        /// application, which InitLog takes separately.
        /// </summary>
        public String Version {
            get {
                return GetType().Assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// The live log document. It stays null until InitLog runs, so LogEvent and the other
        /// logging methods fail if called before it.
        /// </summary>
        XmlDocument xmlDoc;
        /// <summary>
        /// Path of the log file. CloseLog skips saving while this is still null.
        /// </summary>
        String xmlFileName;
        /// <summary>
        /// Hands out a deep copy, so a caller cannot change the live log, and each call costs a
        /// full clone.
        /// </summary>
        public XmlDocument XmlResults {
            get {
                if(xmlDoc != null)
                    return (XmlDocument)(xmlDoc.Clone());
                return null;
            }
        }
        /// <summary>
        /// Plug-ins are loaded once here. Each of the three loads scans every DLL again, so a class
        /// that implements two plug-in interfaces gets a separate instance in each list.
        /// </summary>
        public DiagnosticsTool() {
            ScanResults = new DiagToolScanResultsCollection();
            LoadScanPlugIns();
            LoadTestPlugIns();
            LoadGuiTestPlugIns();
        }

        public string InitLog(String ApplicationVersion) {
            return InitLog(ApplicationVersion,null);
        }
        public string LogPath { get; private set; }

        /// <summary>
        /// Returns the folder that holds the log. A null FileName puts Results.nfo in a new
        /// timestamped folder from DiagToolPaths. Calling it again discards the earlier in-memory
        /// log and scan results.
        /// </summary>
        public string InitLog(String ApplicationVersion, String FileName) {
            String path;
            if (FileName == null) {
                path = DiagToolPaths.GetOutputPath();
                xmlFileName = path + "Results.nfo";
            } else {
                // Everything up to and including the last separator is the folder. A bare file
                // name gives an empty folder, which falls back to the startup path, while
                // xmlFileName keeps the bare name and so resolves against the current directory.
                path = FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                if(String.IsNullOrEmpty(path))
                    path = Application.StartupPath;
                xmlFileName = FileName;
            }

            // The folder must exist before XmlTextWriter can create the file in it.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // A log left over at the same path is deleted, so each InitLog starts from an empty
            // skeleton.
            if (File.Exists(xmlFileName))
                File.Delete(xmlFileName);
            xmlDoc = new XmlDocument();
            
            XmlTextWriter xmlTWriter = new XmlTextWriter(xmlFileName, System.Text.Encoding.UTF8);
            xmlTWriter.Formatting = Formatting.Indented;
            xmlTWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
            xmlTWriter.WriteStartElement("MsInfo");
            // The DiagTool category and its four named subcategories form the skeleton that the
            // logging and closing methods find by their name attribute. Creation time uses the
            // invariant culture, so month names do not change with the machine's locale.
            xmlTWriter.WriteRaw("<Category name=\"DiagTool\"><Data><Item>Creation Time</Item><Value>" + DateTime.Now.ToString("HH:mm:ss on MMM dd yyyy",CultureInfo.InvariantCulture) + "</Value></Data><Data><Item>Framework Version</Item><Value>" + Version + "</Value></Data><Data><Item>Application Version</Item><Value>" + ApplicationVersion + "</Value></Data><Category name=\"Log\"/><Category name=\"Summary\"/><Category name=\"Scans\"></Category><Category name=\"Tests\"></Category></Category>");
            // The writer must be closed, which flushes the file, before Load reads it back on the
            // next line.
            xmlTWriter.Close();

            xmlDoc.Load(xmlFileName);
            LogPath = path;
            // Scan results are reset so they match the fresh log.
            ScanResults = new DiagToolScanResultsCollection();
            return path;
        }

        /// <summary>
        /// Adds a bare event row whose Success, Description and Details elements are empty.
        /// </summary>
        public void LogEvent(String Title) {
            XmlElement xRoot = xmlDoc.DocumentElement;
            XmlElement xLog = (XmlElement)xRoot.SelectSingleNode("//Category[@name='Log']");
            XmlElement xData = xmlDoc.CreateElement("Data");
            // Title is escaped, so a title containing '<' or '&' is kept as text.
            xData.InnerXml = "<Title>" + SecurityElement.Escape(Title) + "</Title><Success/><Description/><Details/>";
            xLog.AppendChild(xData);
        }

        public void LogEvent(String Title, bool Success, String Description, String Details) {
            XmlElement xRoot = xmlDoc.DocumentElement;
            XmlElement xLog = (XmlElement)xRoot.SelectSingleNode("//Category[@name='Log']");
            XmlElement xData = xmlDoc.CreateElement("Data");
            // Success is written with bool.ToString, giving "True" or "False". The texts are
            // escaped, and a null Description or Details yields an empty element.
            xData.InnerXml = "<Title>" + SecurityElement.Escape(Title) + "</Title><Success>" + Success + "</Success><Description>" + SecurityElement.Escape(Description) + "</Description><Details>" + SecurityElement.Escape(Details) + "</Details>";
            xLog.AppendChild(xData);
        }

        /// <summary>
        /// Adds a Summary row for every scan. Details is filled only when the status is not OK,
        /// falling back to "Internal Error" when no message is given. The scan's full XML is copied
        /// into Scans only when the status is OK and a representation exists. Scan Summary rows are
        /// appended without removing an earlier row for the same name.
        /// </summary>
        public void LogScanResult(DiagToolScanResults res) {
            try {
                XmlElement xRoot = xmlDoc.DocumentElement;
                XmlNode xSummary = xRoot.SelectSingleNode("//Category[@name='Summary']");
                // With no Summary category the call quietly does nothing.
                if(xSummary == null) return;
                XmlNode xNext = xmlDoc.CreateElement("Data");
                xNext.InnerXml = "<Name/><Type/><Result/><Details/>";
                xNext.ChildNodes[0].InnerText = res.ScanName;
                xNext.ChildNodes[1].InnerText = "Scan";
                xNext.ChildNodes[2].InnerText = res.Status.ToString();
                if(res.Status != ScanStatus.OK) {
                    string err = "Internal Error";
                    if(!String.IsNullOrEmpty(res.ErrorMessage))
                        err = res.ErrorMessage;
                    xNext.ChildNodes[3].InnerText = err;
                }
                xSummary.AppendChild(xNext);
                if (res.XmlRepresentation != null && res.Status == ScanStatus.OK) {
                    XmlNode xScans = xRoot.SelectSingleNode("//Category[@name='Scans']");
                    // Only a category directly under Scans is replaced. A scan name containing a
                    // quote breaks the expression, which the catch below turns into a failure
                    // event.
                    XmlNode xOldScan = xScans.SelectSingleNode("./Category[@name='" + res.ScanName + "']");
                    if(xOldScan != null) {
                        xOldScan.ParentNode.RemoveChild(xOldScan);
                    }
                    // ImportNode copies the scan's XML into this document; a node from another
                    // document cannot be appended directly.
                    XmlNode xScan = xmlDoc.ImportNode(res.XmlRepresentation, true);
                    xScans.AppendChild(xScan);
                    LogEvent("Adding Scan results to log", true, "Added results of scan \"" + res.ScanName + "\"", null);
                }
            } catch(Exception err) {
                LogEvent("Adding Scan results to log", false, "An error occurred when trying to add results of scan \"" + res.ScanName + "\"", err.Message);
            }
        }

        public void LogTestResult(IDiagToolTestPlugIn test, DiagToolTestInputState state) {
            LogTestResult(test, state, false);
        }
        
        public void LogTestResult(IDiagToolTestPlugIn test, DiagToolTestInputState state, bool timedout) {
            try {
                DiagToolDetailedTestResults testRes;
                if(timedout)
                    testRes = new DiagToolDetailedTestResults(DiagToolTestResult.NA, "Test timed out");
                else
                    testRes = test.ResultsOfLastRun;
                XmlElement xRoot = xmlDoc.DocumentElement;
                XmlNode xSummary = xRoot.SelectSingleNode("//Category[@name='Summary']");
                if(xSummary == null) return;

                // An earlier Summary row for the same name is removed, so running a test again
                // leaves one row for it.
                XmlNode xExistingSummary = xSummary.SelectSingleNode("./Data[Name='" + test.Name + "']");
                if(xExistingSummary != null) {
                    xExistingSummary.ParentNode.RemoveChild(xExistingSummary);
                }

                XmlNode xNext = xmlDoc.CreateElement("Data");
                xNext.InnerXml = "<Name/><Type/><Result/>";
                xNext.ChildNodes[0].InnerText = test.Name;
                xNext.ChildNodes[1].InnerText = "Test";
                // Precedence for the Result text: timeout first, then any input state other than
                // OK, then the plug-in's own result. CloseLog counts these strings, and
                // "Timed out" or an unmatched state name falls into Aborted.
                if(timedout)
                    xNext.ChildNodes[2].InnerText = "Timed out";
                else if(state != DiagToolTestInputState.OK)
                    xNext.ChildNodes[2].InnerText = state.ToString();
                else
                    xNext.ChildNodes[2].InnerText = testRes.TestResult.ToString();
                xSummary.AppendChild(xNext);
                // This path is absolute and requires Tests to sit two levels below the MsInfo
                // root, which InitLog's skeleton ensures.
                XmlNode xTests = xRoot.SelectSingleNode("/MsInfo/Category/Category[@name='Tests']");
                // As with scans, only a category directly under Tests is replaced.
                XmlNode xOldTest = xTests.SelectSingleNode("./Category[@name='" + test.Name + "']");
                if(xOldTest != null) {
                    xOldTest.ParentNode.RemoveChild(xOldTest);
                }
                xNext = xmlDoc.CreateElement("Category");

                XmlAttribute catName = xmlDoc.CreateAttribute("name");
                catName.Value = test.Name;
                xNext.Attributes.Append(catName);

                // Two empty Data rows are created first so the Name and Result rows can be filled
                // by position.
                xNext.InnerXml = "<Data/><Data/>";
                xNext.ChildNodes[0].InnerXml = "<Item>Name</Item><Value>" + SecurityElement.Escape(test.Name) + "</Value>";
                string[] details = null;
                string title = "Details";
                // When the input state is OK, the detail rows come from the plug-in's result text,
                // split into lines. Otherwise they come from its last argument-check message, and
                // the Result reads "Insufficient Data to run test".
                if(state == DiagToolTestInputState.OK){                    
                    xNext.ChildNodes[1].InnerXml = "<Item>Result</Item><Value>" + testRes.TestResult.ToString() + "</Value>";
                    if(String.IsNullOrEmpty(testRes.ResultsDetails))
                        details = new string[] { "Internal Error" };
                    else
                        details = testRes.ResultsDetails.Split("\n\r".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                } else {
                    xNext.ChildNodes[1].InnerXml = "<Item>Result</Item><Value>Insufficient Data to run test</Value>";
                    if(!String.IsNullOrEmpty(test.LastArgCheckMessage))
                        details = test.LastArgCheckMessage.Split("\n\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                }

                StringBuilder sb = new StringBuilder();
                if(details != null && details.Length > 0) {
                    bool first = true;
                    foreach(string s in details) {
                        if(!String.IsNullOrEmpty(s)) {
                            // Only the first non-empty line carries the "Details" label; later
                            // lines get an empty Item so they read as continuation rows. With no
                            // arguments to check, the not-OK branch adds no detail rows.
                            if(first)
                                first = false;
                            else
                                title = null;
                            sb.Append("<Data><Item>" + title + "</Item><Value>" + SecurityElement.Escape(s) + "</Value></Data>");
                        }
                    }
                    // Appending through InnerXml reparses the whole category. Detail text is
                    // escaped, so markup characters in results stay text.
                    xNext.InnerXml += sb.ToString();
                }

                xTests.AppendChild(xNext);

                // An Input Arguments subcategory is added only when the test has arguments whose
                // XML has content. Only the inner XML is copied, so the arguments' own outer
                // element does not appear in the log.
                if(!test.Args.IsEmpty() && test.Args.XmlRepresentation != null
                    && !String.IsNullOrEmpty(test.Args.XmlRepresentation.InnerXml)) {
                    XmlElement subCat = DiagToolXmlHelper.AddSubCategory((XmlElement)xNext, "Input Arguments");
                    XmlElement importedNode = (XmlElement)subCat.OwnerDocument.ImportNode(test.Args.XmlRepresentation, true);
                    subCat.InnerXml = importedNode.InnerXml;
                }
                LogEvent("Added Test results to log", true, "Added results of test \"" + test.Name + "\"", null);
            } catch(Exception err) {
                LogEvent("Adding Test results to log", false, "An error occurred when trying to add results of test \"" + test.Name + "\"", err.Message);
            }
        }

        /// <summary>
        /// Builds test totals from the Summary rows and saves the file. It can be called more than
        /// once, since earlier totals are removed first. Any exception is discarded and the method
        /// returns normally.
        /// </summary>
        public void CloseLog() {
            try {
                if(xmlFileName != null) {
                    XmlElement xRoot = xmlDoc.DocumentElement;
                    XmlNode xSummary = xRoot.SelectSingleNode("//Category[@name='Summary']");
                    XmlNode xTests = xRoot.SelectSingleNode("/MsInfo/Category/Category[@name='Tests']");
                    // Total rows are Data elements placed straight under Tests, while per-test
                    // results are Category elements, so removing ./Data drops only the previous
                    // totals.
                    XmlNodeList xRemData = xTests.SelectNodes("./Data");
                    foreach(XmlNode x in xRemData) {
                        x.ParentNode.RemoveChild(x);
                    }
                    // The expression starts with // and so searches the whole document, not just
                    // Summary. In the shown code, only Summary rows carry a Type element.
                    XmlNodeList xTestRows = xSummary.SelectNodes("//Data[Type='Test']");
                    int tests = 0, passed = 0, passedWarning = 0, failed = 0, dataMissing = 0, abort = 0;
                    foreach(XmlNode xTest in xTestRows) {
                        tests++;
                        // Matches the Result strings that LogTestResult writes. For example,
                        // results Passed, Failed and "Timed out" give one passed, one failed and
                        // one aborted.
                        switch(xTest["Result"].InnerText) {
                            case "Passed":
                                passed++;
                                break;
                            case "PassedWithWarning":
                                passedWarning++;
                                break;
                            case "Failed":
                                failed++;
                                break;
                            case "DataMissing":
                                dataMissing++;
                                break;
                            default:
                                abort++;
                                break;
                        }
                    }
                    DiagToolXmlHelper.AddData((XmlElement)xTests, "Total Tests", tests.ToString());
                    DiagToolXmlHelper.AddData((XmlElement)xTests, "Passed", passed.ToString());
                    DiagToolXmlHelper.AddData((XmlElement)xTests, "Passed With Warning", passedWarning.ToString());
                    DiagToolXmlHelper.AddData((XmlElement)xTests, "Failed", failed.ToString());
                    DiagToolXmlHelper.AddData((XmlElement)xTests, "Insufficient Data to run test", dataMissing.ToString());
                    // An Aborted row is written only when at least one result matched none of the
                    // known names.
                    if(abort != 0)
                        DiagToolXmlHelper.AddData((XmlElement)xTests, "Aborted", abort.ToString());
                    xmlDoc.Save(xmlFileName);
                }
            } catch {
            }
        }

        /// <summary>
        /// Removes every child of Tests, including per-test categories and totals, so later results
        /// can be added again. Summary rows and scan results are kept.
        /// </summary>
        public void ReopenLog() {
            XmlNode xTests = xmlDoc.SelectSingleNode("/MsInfo/Category/Category[@name='Tests']");
            while(xTests.HasChildNodes) {
                xTests.RemoveChild(xTests.FirstChild);
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing is found, and PluginList treats null as
        /// empty. Under a debugger, DLLs are read from the DiagTool\Outputs folder inside
        /// External_Tools instead of the startup folder.
        /// </summary>
        private List<object> LoadPlugins(Type type) {
            string pluginPath;
            if (System.Diagnostics.Debugger.IsAttached) {
                string toolsFolder = "External_Tools";
                string toolsPath = Application.StartupPath.Substring(0, Application.StartupPath.IndexOf(toolsFolder) + toolsFolder.Length + 1);
                pluginPath = toolsPath + "DiagTool\\Outputs\\";
            } else {
                pluginPath = Application.StartupPath;
            }
            if (type == null)
            {
                return null;
            }
            List<object> plugins = new List<object>();
            string[] files = Directory.GetFiles(pluginPath, "*.dll", SearchOption.TopDirectoryOnly);
            foreach(string path in files) {
                try {
                    Assembly DLL = Assembly.LoadFrom(path);
                    if(DLL != null) {
                        Type[] types = DLL.GetTypes();
                        foreach(Type dllType in types) {// go through each type to check if the interface is implemented somewhere
                            // Interfaces are matched by full name, and each matching type is
                            // created through its parameterless constructor.
                            if(dllType.GetInterface(type.FullName) != null) {
                                
                                object plugin = Activator.CreateInstance(dllType);
                                plugins.Add(plugin );
                            }
                        }
                    }
                } catch(Exception) { }
            }
            if(plugins.Count == 0)
                return null;
            return plugins;
        }

        private void LoadScanPlugIns() {            
            List<object> scans = LoadPlugins(typeof(IDiagToolScanPlugIn));
            ScanPlugIns = new PluginList<IDiagToolScanPlugIn>(scans);
        }

        private void LoadGuiTestPlugIns() {
            List<object> guiTests = LoadPlugins(typeof(IDiagToolTestGuiPlugIn));
            GuiTestPlugIns = new PluginList<IDiagToolTestGuiPlugIn>(guiTests);
        }

        private void LoadTestPlugIns() {
            List<object> tests = LoadPlugins(typeof(IDiagToolTestPlugIn));
            TestPlugIns = new PluginList<IDiagToolTestPlugIn>(tests);
        }
    }

    /// <summary>
    /// A read-only set of plug-ins of one interface type, looked up by their Name.
    /// </summary>
    public class PluginList<T> : IEnumerable where T : class,IDiagToolPlugin {
        private List<T> list;
        /// <summary>
        /// Throws when any item is not a T, so a list is never partly filled. A null source gives
        /// an empty list.
        /// </summary>
        public PluginList(IEnumerable OtherList) {
            list = new List<T>();
            if(OtherList == null)
                return;
            foreach(object item in OtherList) {
                T other = item as T;
                if(other == null)
                    throw new Exception("Invalid Attempt to set Plugin List");
                list.Add(other);
            }
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator() {
            return list.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// The match is exact and case-sensitive, unlike Contains. Returns null when no plug-in has
        /// the name.
        /// </summary>
        public T this[String name] { get { 
            if(list == null)
                return null;
            foreach(T item in list) {
                if(item.Name == name)
                    return item;
            }
            return null;
        } }

        /// <summary>
        /// Names are compared after ToLower, so "Disk" and "disk" count as the same plug-in.
        /// </summary>
        public bool Contains(IDiagToolPlugin other) {
            foreach(T item in list) {
                if(item.Name.ToLower() == other.Name.ToLower()) {
                    return true;
                }
            }
            return false;
        }

        public bool Contains(String name) {
            foreach(T item in list) {
                if(item.Name.ToLower() == name.ToLower()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null, not an empty list, when no plug-in meets the criteria, so callers must
        /// check before enumerating the result.
        /// </summary>
        public PluginList<T> Find(Func<T, bool> Criteria) {
            PluginList<T> ans = null;
            List<object> matches = new List<object>();
            foreach(T item in list) {
                if(Criteria.Invoke(item))
                    matches.Add(item);
            }
            if(matches.Count > 0)
                ans = new PluginList<T>(matches);
            return ans;
        }

        public int Count { get { return list.Count; } }

        /// <summary>
        /// Keeps only the plug-ins that are also a T1 and drops the rest, so the result can be
        /// shorter than Count.
        /// </summary>
        public List<T1> ToList<T1>() where T1 : class, IDiagToolPlugin {
            List<T1> ans = new List<T1>();
            foreach(T T1Item in list) {
                if(T1Item as T1 != null)
                    ans.Add(T1Item as T1);
            }
            return ans;
        }
    }

    public class DiagToolPaths {
        /// <summary>
        /// Builds a folder path named by month, day, hour and minute under root, such as
        /// root\Mar_05_14_30\. It only returns the path and does not create the folder. Under a
        /// debugger, root is replaced by the DiagTool\Outputs folder inside External_Tools.
        /// </summary>
        public static string GetOutputPath(string root=null) {
            string path; 
            DateTime CurrTime = DateTime.Now;
                string date = CurrTime.ToString("MMM_dd_HH_mm",CultureInfo.InvariantCulture);
            if (root == null)
            {
                root = Application.StartupPath;
            }
            if (System.Diagnostics.Debugger.IsAttached)
            {
                string toolsFolder = "External_Tools";
                string toolsPath = Application.StartupPath.Substring(0, Application.StartupPath.IndexOf(toolsFolder) + toolsFolder.Length + 1);
                root = toolsPath + "DiagTool\\Outputs\\";
            }

            // A trailing separator is added so the folder name joins cleanly onto root.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                root += Path.DirectorySeparatorChar;
            }
            path = root + date + Path.DirectorySeparatorChar;
            int i = 0;
            // While the name is taken, suffixes _v0, _v1 and so on are tried. When the base name
            // and _v0 to _v18 all exist, i reaches 20 and the method throws.
            while (Directory.Exists(path)) {
                path = root + date + "_v" + i + Path.DirectorySeparatorChar;
                i++;
                if (i == 20) {
                    throw new Exception("Unable to run scan");
                }
            }

            return path;
        }
    }

    public class CertAux {
        /// <summary>
        /// Returns null on an empty path, a read failure or a parse failure. A .pem file is always
        /// parsed as text. A .cer file is parsed as text only when every character is below 127.
        /// Any other file is imported as binary using the password.
        /// </summary>
        public static System.Security.Cryptography.X509Certificates.X509Certificate2Collection LoadCollectionFromFile(string path,string password) {
            if (String.IsNullOrEmpty(path)) {
                return null;
            }
            bool pem = path.ToLower().EndsWith(".pem");
            bool cer = path.ToLower().EndsWith(".cer");
            string cert = null;
            try {
                cert = File.ReadAllText(path);
            } catch {
                return null;
            }
            if (cer) {
                // Binary DER bytes read as text almost always yield characters of 127 or above,
                // which sends the file to Import instead.
                pem = cert.ToCharArray().All(c => c < 127);
            }
            try {
                if (pem) {
                    return LoadCollectionFromString(cert);
                } else {
                    System.Security.Cryptography.X509Certificates.X509Certificate2Collection col = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
                    col.Import(path, password, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.DefaultKeySet);
                    return col;
                }
            } catch {
                return null;
            }
        }

        public static System.Security.Cryptography.X509Certificates.X509Certificate2Collection LoadCollectionFromFile(string path) {
            // Passes an empty password for files that have none.
            return LoadCollectionFromFile(path, "");
        }

        /// <summary>
        /// Returns the certificates in the order their blocks appear, or null when no BEGIN/END
        /// CERTIFICATE block is found. Unlike the file loader, it does not catch errors, so bad
        /// base64 throws to the caller.
        /// </summary>
        public static System.Security.Cryptography.X509Certificates.X509Certificate2Collection LoadCollectionFromString(string certs) {
            var ans = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
            byte[] contents = null;
            // The cert group captures the base64 body with its line breaks.
            // Convert.FromBase64String ignores that whitespace.
            var r = new Regex("(-+)BEGIN CERTIFICATE(-+)\\s*(?<cert>[A-Za-z0-9+/=\\s]+)(-+)END CERTIFICATE(-+)\\s*");
            var matches = r.Matches(certs);
            if (matches.Count == 0) {
                return null;
            }
            foreach (Match m in matches) {
                contents = Convert.FromBase64String(m.Groups["cert"].Value);
                var x = new System.Security.Cryptography.X509Certificates.X509Certificate2(contents);
                ans.Add(x);
            }
            return ans;
        }

        /// <summary>
        /// Builds a chain from the first certificate with revocation checks off and with expired or
        /// unknown-root certificates allowed. It returns the chain only when its elements match the
        /// collection one for one, in order; otherwise it returns null. An empty collection throws
        /// at collection[0].
        /// </summary>
        public static System.Security.Cryptography.X509Certificates.X509Chain ChainFromCollection(System.Security.Cryptography.X509Certificates.X509Certificate2Collection collection) {
            var ans = new System.Security.Cryptography.X509Certificates.X509Chain();
            ans.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
            ans.ChainPolicy.VerificationFlags = System.Security.Cryptography.X509Certificates.X509VerificationFlags.IgnoreNotTimeValid |
                System.Security.Cryptography.X509Certificates.X509VerificationFlags.AllowUnknownCertificateAuthority |
                System.Security.Cryptography.X509Certificates.X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown |
                System.Security.Cryptography.X509Certificates.X509VerificationFlags.IgnoreRootRevocationUnknown;
            ans.ChainPolicy.RevocationFlag = System.Security.Cryptography.X509Certificates.X509RevocationFlag.EntireChain;
            ans.ChainPolicy.ExtraStore.AddRange(collection);
            // When the first certificate was not issued by the second, the collection is taken to
            // be root first and is reversed. For example, root, intermediate, leaf becomes leaf,
            // intermediate, root.
            if ((collection.Count > 1) && (collection[0].Issuer != collection[1].Subject)) {
                var newCollection = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
                // Added from the end: Mono's Insert refuses index 0 on an empty collection.
                for (int j = collection.Count - 1; j >= 0; j--) {
                    newCollection.Add(collection[j]);
                }
                collection = newCollection;
            }
            // The result of Build is not used; acceptance rests only on the element comparison
            // below.
            ans.Build(collection[0]);
            int i = 0;
            // With a chain shorter than the collection, some certificates are left out, so the
            // collection is rejected.
            if (ans.ChainElements.Count < collection.Count) {
                ans = null;
            }else {
                foreach (var c in collection) {
                    if (!c.Equals(ans.ChainElements[i].Certificate)) {
                        ans = null;
                        break;
                    }
                    i++;
                }
            }
            return ans;
        }
    }
}
