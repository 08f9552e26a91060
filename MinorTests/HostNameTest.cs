/*
 * Compares Intel(R) AMT's host name with the hosting platform's host name. Two string arguments
 * are filled from scans: UpdateFromAmtScan takes the short name from the AMT scan's "HostName"
 * entry, and UpdateFromHostScan reads the name from the Host scan's XML. RunTest calls CheckArgs
 * first, so the argument XML is rebuilt on every run. It then treats the "NA" sentinel as a pass
 * and otherwise compares the two names without regard to case.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DiagToolPlugIn;

namespace MinorTests
{
    public class HostNameTest : DiagToolPlugIn.IDiagToolTestGuiPlugIn
    {
        public DiagToolPlugIn.DiagToolArgsCollection Args { get; private set; }
        public string Name { get{return "Host Name";}}
        public string Title { get { return "Host Name"; } }
        public string ShortDescription { get { return "This test checks if the Intel(R) AMT's hostname is the same as the hosting Intel(R) vPro(TM) platform's.";} }
        public string HelpString 
        {get
            {
                return "This test checks if the Intel(R) AMT's hostname is the same as its hosting platform's.\n"
        + "They should be the same.\n"
        + "This test relies on LMS. If it is not properly installed a false positive could be indicated.";
            }
        }
        public string GuiHelpString { get { return HelpString; } }
        public string Version { get { return GetType().Assembly.GetName().Version.ToString(); } }
        public string LastArgCheckMessage { get { return null; } }
        public DiagToolPlugIn.DiagToolDetailedTestResults ResultsOfLastRun { get; private set; }
        public DiagToolPlugIn.RunningSite Site { get { return DiagToolPlugIn.RunningSite.vPro; } }
        private StringBuilder ResultsDetail;
        public HostNameTest()
        {
            Args = new DiagToolArgsCollection();
            // The argument names come from resources, and the same resource strings are used later
            // as keys into Args, so they must stay identical.
            DiagToolArgCreationData NewArg = new DiagToolArgCreationData(Properties.Resources.HC_amt_name, "Intel(R) AMT's hostname", typeof(string), DiagToolArgSettingMethod.UserOverride);
            NewArg.TryUpdateFromScans = this.UpdateFromAmtScan;
            NewArg.UpdatingScanName = "AMT";
            Args.AddArg(new DiagToolArg(NewArg));

            NewArg = new DiagToolArgCreationData(Properties.Resources.HC_Host_name, "The hosting Intel(R) vPro(TM) platform's host name", typeof(string), DiagToolArgSettingMethod.UserOverride);
            NewArg.TryUpdateFromScans = this.UpdateFromHostScan;
            NewArg.UpdatingScanName = "Host";
            Args.AddArg(new DiagToolArg(NewArg));
        }       
        /// <summary>
        /// Gives back the AMT host name up to its first dot; "host1.corp.local" becomes "host1".
        /// When no AMT scan is present, or the name has no usable dot, it returns false and leaves
        /// value unchanged.
        /// </summary>
        private bool UpdateFromAmtScan(DiagToolScanResultsCollection ScanResults, ref object value)
        {
            HashScanResults AmtResults=(ScanResults["AMT"]) as HashScanResults;
            bool found = false;
            if (AmtResults != null)
            {
                object fqdn = AmtResults.ResultsHash["HostName"];
                if(fqdn!=null)
                {
                    string fqdnStr = fqdn.ToString();
                    int i = fqdnStr.IndexOf('.');
                    // The dot must be neither the first nor the last character, so ".corp" and
                    // "host1." are both rejected, as is a name with no dot.
                    if (i > 0 && i < fqdnStr.Length - 1)
                    {
                        value = fqdnStr.Substring(0, i);
                        found = true;
                    }
                }
                else // hostName wasn't returned by LMS. this means they are the same
                {
                    // "NA" is a sentinel that RunTest checks for before it compares names, and it
                    // reports a pass when it finds it.
                    value = "NA";
                    found = true;
                }
            }
            return found;
        }
        /// <summary>
        /// Takes the host name from the Host scan's XML; found stays false when that scan or the
        /// node is missing.
        /// </summary>
        private bool UpdateFromHostScan(DiagToolScanResultsCollection ScanResults, ref object value)
        {
            bool found = false;
            XmlElement XmlHost;
            StringScanResults HostResults = (ScanResults["Host"]) as StringScanResults;
            if(HostResults==null) return found;
            XmlHost=(XmlElement)HostResults.XmlRepresentation.SelectSingleNode("//Category[@name='Host Name']/Data[Item='Name']/Value");
            if (XmlHost != null)
            {
                value = XmlHost.InnerText;
                found = true;
            }
            return found;
        }
        /// <summary>
        /// Both names must be non-empty; unlike the other tests, no message explains a DataMissing
        /// result.
        /// </summary>
        public DiagToolTestInputState CheckArgs()
        {
            DiagToolTestInputState state = DiagToolTestInputState.DataMissing;
            // The category element is replaced on every call, so the XML shows only the current
            // pair of names.
            Args.XmlRepresentation = DiagToolPlugIn.DiagToolXmlHelper.CreateCategoryElement("");
            XmlElement TestParms = Args.XmlRepresentation;
            DiagToolXmlHelper.AddData(TestParms, "Intel(R) AMT's hostname", Args[Properties.Resources.HC_amt_name] as string);
            DiagToolXmlHelper.AddData(TestParms, "Host's hostname", Args[Properties.Resources.HC_Host_name] as string);
            // The "NA" sentinel counts as non-empty, so it passes this check and reaches RunTest's
            // sentinel branch.
            if (!string.IsNullOrEmpty(Args[Properties.Resources.HC_amt_name] as string) &&
                !string.IsNullOrEmpty(Args[Properties.Resources.HC_Host_name] as string))
            {
                state = DiagToolTestInputState.OK;
            }
            return state;
        }
        public DiagToolTestResult RunTest()
        {
            DiagToolTestResult result;
            // When CheckArgs fails the result is NA and ResultsOfLastRun keeps whatever an earlier
            // run left in it.
            if (CheckArgs() != DiagToolTestInputState.OK) 
            { result = DiagToolTestResult.NA;
              return result;
            }    
                        
            ResultsDetail = new StringBuilder();
            
            // The sentinel is checked before the names are written out, so this pass reports only
            // the LMS message.
            if(((string)(Args[Properties.Resources.HC_amt_name])) == "NA")
            {
                ResultsDetail.Append("No hostname for Intel(R) AMT's found by LMS, this means it is the same as host's");
                result = DiagToolTestResult.Passed;
                ResultsOfLastRun = new DiagToolPlugIn.DiagToolDetailedTestResults(result, ResultsDetail.ToString());
                return result;
            }

            ResultsDetail.Append("Intel(R) AMT's hostname is " + ((string)(Args[Properties.Resources.HC_amt_name])) + "\n");
            ResultsDetail.Append("The Host's hostname is " + ((string)(Args[Properties.Resources.HC_Host_name])) + "\n");

            string amtHostname = (string)Args[Properties.Resources.HC_amt_name];
            string HostHostname = (string)Args[Properties.Resources.HC_Host_name];

            // The comparison ignores case, so "HOST1" and "host1" match; a full name on one side
            // and a short name on the other does not.
            if ((amtHostname.ToLower()) == (HostHostname.ToLower()))
            {
                result = DiagToolTestResult.Passed;
                ResultsDetail.Append("Hostnames match.");
            }
            else
            {
                result = DiagToolTestResult.Failed;
                ResultsDetail.Append("Hostnames do not match.");
            }
            
            // Only a completed comparison or the sentinel branch updates ResultsOfLastRun.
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
