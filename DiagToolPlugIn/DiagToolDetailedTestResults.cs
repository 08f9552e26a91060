/*
 * Pairs a test outcome with its free-text details, both fixed at construction and settable
 * afterwards only by derived classes.
 */
namespace DiagToolPlugIn
{
    public class DiagToolDetailedTestResults
    {
        public DiagToolTestResult TestResult { get; protected set; }
        public string ResultsDetails { get; protected set; }

        public DiagToolDetailedTestResults(DiagToolTestResult TestResult, string ResultsDetails)
        {
            this.TestResult = TestResult;
            this.ResultsDetails = ResultsDetails;
        }
    }
}
