using System.IO;
using System.Security.Cryptography.X509Certificates;
using CertificateTests;
using DiagToolPlugIn;
using DTool;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Server Certificate's key size, date and store checks, and MC Cert Store's count.
    /// </summary>
    public class CertificateTestsTests
    {
        static string Pem(params string[] names)
        {
            string text = "";
            foreach (string name in names)
                text += File.ReadAllText(TestData.File(name + ".pem"));
            return text;
        }

        static DiagToolTestResult RunServerCert(string pem, out string details)
        {
            CertTests test = new CertTests();
            Assert.True(test.Args.TrySetStringValue("Server Certificate", pem, false));
            Assert.Equal(DiagToolTestInputState.OK, test.CheckArgs());
            DiagToolTestResult res = test.RunTest();
            details = test.ResultsOfLastRun.ResultsDetails;
            return res;
        }

        /// <summary>
        /// Adds the certificates to a current user's store for the action, then takes them out.
        /// </summary>
        static void WithStore(StoreName name, string pem, System.Action action)
        {
            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            X509Certificate2Collection certs = CertAux.LoadCollectionFromString(pem);
            store.AddRange(certs);
            try
            {
                action();
            }
            finally
            {
                store.RemoveRange(certs);
                store.Close();
            }
        }

        [Fact]
        public void KeySizesAndDatesFailTheCertificate()
        {
            string details;
            Assert.Equal(DiagToolTestResult.Failed, RunServerCert(Pem("expired", "root"), out details));
            Assert.Contains("Error: leaf certificate has expired", details);
            Assert.Equal(DiagToolTestResult.Failed, RunServerCert(Pem("leaf512", "root"), out details));
            Assert.Contains("Error: Key size of leaf certificate = 512", details);
            Assert.Equal(DiagToolTestResult.PassedWithWarning, RunServerCert(Pem("leafunder512", "int512", "root"), out details));
            Assert.Contains("Key size of intermediate certificate = 512, Ok.", details);
            Assert.Equal(DiagToolTestResult.Failed, RunServerCert(Pem("leaf", "int512"), out details));
            Assert.Contains("Error: Certificate chain is in invalid format.", details);
        }

        [Fact]
        public void ChainFoundInTheStoreLosesTheStoreWarning()
        {
            string details;
            RunServerCert(Pem("leaf", "root"), out details);
            Assert.Contains("Warning: None of the certificates in chain were found in certificate store.", details);
            WithStore(StoreName.Root, Pem("root"), () =>
            {
                RunServerCert(Pem("leaf", "root"), out details);
                Assert.Contains("Found root or intermediate certificate in store.", details);
            });
        }

        [Fact]
        public void AccumulatedResultOnlyGetsWorse()
        {
            DiagToolAccumulatedResult res = DiagToolTestResult.Passed;
            res += DiagToolTestResult.Failed;
            res += DiagToolTestResult.PassedWithWarning;
            Assert.Equal(DiagToolTestResult.Failed, (DiagToolTestResult)res);
            res = DiagToolTestResult.PassedWithWarning;
            res += DiagToolTestResult.Passed;
            Assert.Equal(DiagToolTestResult.PassedWithWarning, (DiagToolTestResult)res);
        }

        [Fact]
        public void StoreTestCountsProvisioningCertificates()
        {
            MCCertStore test = new MCCertStore();
            WithStore(StoreName.My, Pem("plainleaf", "oidonly"), () =>
            {
                Assert.Equal(DiagToolTestResult.PassedWithWarning, test.RunTest());
                Assert.Contains("does not contain any certificate", test.ResultsOfLastRun.ResultsDetails);
            });
            WithStore(StoreName.My, Pem("leaf", "plainleaf"), () => Assert.Equal(DiagToolTestResult.Passed, test.RunTest()));
            WithStore(StoreName.My, Pem("leaf", "expired"), () =>
            {
                Assert.Equal(DiagToolTestResult.PassedWithWarning, test.RunTest());
                Assert.Contains("more than one", test.ResultsOfLastRun.ResultsDetails);
            });
        }
    }
}
