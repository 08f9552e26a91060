using System;
using System.Windows.Forms;

namespace DiagToolPlugIn {
    public enum RunningSite { ManagementConsole, vPro, Any };
    public delegate void ScanCompletedDelegate(DiagToolScanResults Results);
    public enum DiagToolTestInputState { OK, DataMissing };
    public enum DiagToolTestResult { Passed, PassedWithWarning, Failed, NA }

    public enum ScanStatus { OK, ScanError }
    /// <summary>
    /// Scan: filled only from scans. User: set only by the user. UserOverride: filled from scans
    /// and can be changed by the user.
    /// </summary>
    public enum DiagToolArgSettingMethod { Scan, User, UserOverride}


    /// <summary>
    /// Members shared by scan and test plugins; Name identifies the plugin and must not collide.
    /// </summary>
    public interface IDiagToolPlugin
    {
        /// <summary>
        /// Plugin Internal Name
        /// must be unique for each plugin
        /// </summary>
        String Name { get; }
        /// <summary>
        /// Display Name
        /// </summary>
        String Title { get; }
        /// <summary>
        /// Short Description to be displayed in the main window
        /// recommended 1-2 lines
        /// </summary>
        String ShortDescription { get; }
        /// <summary>
        /// Help Text to be displayed when asking for help
        /// </summary>
        String HelpString { get; }
        /// <summary>
        /// CUrrent Arguments List
        /// </summary>
        DiagToolArgsCollection Args { get; }
        /// <summary>
        /// Plugin Version
        /// </summary>
        String Version { get; }
        /// <summary>
        /// Running sites required for this test to run
        /// </summary>
        RunningSite Site { get; }
    }

    /// <summary>
    /// an interface for Test plugins
    /// </summary>
    public interface IDiagToolTestPlugIn : IDiagToolPlugin
    {

        /// <summary>
        /// runs the test
        /// </summary>
        /// <returns>Test result</returns>
        DiagToolTestResult RunTest();

        /// <summary>
        /// returns the results of the last run
        /// </summary>
        DiagToolDetailedTestResults ResultsOfLastRun
        {
            get;
        }

        /// <summary>
        /// updates test arguments from the scan results
        /// called just before RunTest, except for UserGui enabled plugins.
        /// </summary>
        /// <param name="results">Scan results to be used to update the test arguments</param>
        void UpdateArgsFromScanResults(DiagToolScanResultsCollection results);

        /// <summary>
        /// Check the current Arguments Values. When returns OK can be safely called by RunTest()
        /// </summary>
        /// <returns>Test Input State or Error Information</returns>
        DiagToolTestInputState CheckArgs();

        /// <summary>
        /// message for the cause of the last CheckArgs failure
        /// </summary>
        string LastArgCheckMessage
        {
            get;
        }
    }

    /// <summary>
    /// an interface for scanning plugins
    /// </summary>
    public interface IDiagToolScanPlugIn : IDiagToolPlugin
    {
        /// <summary>
        /// start a scan.
        /// </summary>
        void BeginRunScan(string OutputPath);

        /// <summary>
        /// event indicating the last scan has completed
        /// </summary>
        event ScanCompletedDelegate ScanCompleted;

        /// <summary>
        /// runs the scan and returns the scan results
        /// </summary>
        /// <returns>scan results</returns>
        DiagToolScanResults RunScan(string OutputPath);

        /// <summary>
        /// Type of the output of the run
        /// </summary>
        Type OutputDataType { get; }
        /// <summary>
        /// Stops a scan started with BeginRunScan.
        /// </summary>
        void CancelScan();
    }

    /// <summary>
    /// An Interface for Test plugins having user gui
    /// </summary>
    public interface IDiagToolTestGuiPlugIn : IDiagToolTestPlugIn, IDiagToolPlugin
    {

        /// <summary>
        /// Form for collecting user input. Args for these plugins are not refreshed from scans
        /// before RunTest.
        /// </summary>
        Form CreateForm();
        bool UserInputSupported();
        string GuiHelpString { get; }
    }

}
