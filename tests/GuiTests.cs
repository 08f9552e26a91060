using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CertificateTests;
using DiagToolGui;
using DiagToolPlugIn;
using DTool;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// DiagToolGui.exe's screens, walked as a user clicks through them.
    /// </summary>
    public class GuiTests
    {
        static bool Searched;

        static void SearchDone(List<string> interfaces, bool sniffer)
        {
            Searched = true;
        }

        /// <summary>
        /// Picks the site and waits for the interface search that loading the scans starts on a
        /// pool thread, which must not outlive the window.
        /// </summary>
        static MainScreen Start(string site)
        {
            TestData.ClearResultFolders();
            MainScreen main = new MainScreen();
            main.Show();
            ScansForm scans = TestData.Field<ScansForm>(main, "ScanF");
            FieldInfo search = typeof(ScansForm).GetField("NetworkSearchDone", BindingFlags.Instance | BindingFlags.NonPublic);
            search.SetValue(scans, Delegate.Combine((Delegate)search.GetValue(scans),
                Delegate.CreateDelegate(search.FieldType, typeof(GuiTests).GetMethod("SearchDone", BindingFlags.Static | BindingFlags.NonPublic))));
            Searched = false;
            // With its window made, the search's result is marshalled to this thread, as it is
            // once a user has looked at the screen; before that it would touch the controls from
            // the pool thread.
            IntPtr handle = scans.Handle;
            TestData.Find<RadioButton>(main, site).Checked = true;
            TestData.Find<Button>(main, "NextBtn").PerformClick();
            TestData.PumpUntil(() => Searched);
            return main;
        }

        static List<SingleTestPanel> Tests(MainScreen main)
        {
            TestData.Find<Button>(main, "ProceedBtn").PerformClick();
            return TestData.Field<List<SingleTestPanel>>(TestData.Field<TestsForm>(main, "TestF"), "Tests");
        }

        [Fact]
        public void SiteChoiceReachesTheScansOfThatSite()
        {
            using (MainScreen main = Start("ConsoleRadio"))
            {
                ScansForm scans = TestData.Field<ScansForm>(main, "ScanF");
                Assert.True(scans.Visible);
                Assert.StartsWith("No scans, appropriate for this site", TestData.Find<Label>(scans, "ScansLabel").Text);
                Assert.True(TestData.Find<Button>(main, "ProceedBtn").Enabled);
                Assert.Equal(RunningSite.ManagementConsole, TestData.Field<DiagnosticsTool>(main, "DTool").Site);
            }
        }

        [Fact]
        public void TestsScreenListsTheSiteTestsWithTheirStates()
        {
            using (MainScreen main = Start("ConsoleRadio"))
            {
                List<SingleTestPanel> tests = Tests(main);
                Assert.Equal(new[] { "MCCertStore", "Server Certificate" }, tests.Select(t => t.test.Name).OrderBy(n => n));
                Assert.Equal(SingleTestPanelState.UserDataMissing, tests.Single(t => t.test.Name == "Server Certificate").State);
                Assert.Equal(SingleTestPanelState.ReadyToRun, tests.Single(t => t.test.Name == "MCCertStore").State);
            }
        }

        [Fact]
        public void EnteredDataMakesATestReadyAndRunAllGivesEachResult()
        {
            using (MainScreen main = Start("ConsoleRadio"))
            {
                List<SingleTestPanel> tests = Tests(main);
                SingleTestPanel cert = tests.Single(t => t.test.Name == "Server Certificate");
                TestData.OnNextDialog<LoadCert>(dialog =>
                {
                    TestData.Find<TextBox>(dialog, "FileNameBox").Text = TestData.File("chain.pem");
                    TestData.Find<Button>(dialog, "OkBtn").PerformClick();
                });
                cert.UserDataBtn.PerformClick();
                Assert.Equal(SingleTestPanelState.ReadyToRun, cert.State);
                Assert.Equal("Edit Data", cert.UserDataBtn.Text);

                Button all = TestData.Find<Button>(main, "AllTestsBtn");
                all.PerformClick();
                TestsForm form = TestData.Field<TestsForm>(main, "TestF");
                System.Threading.Thread run = TestData.Field<System.Threading.Thread>(form, "BackThread");
                all.PerformClick();
                Assert.Same(run, TestData.Field<System.Threading.Thread>(form, "BackThread"));
                TestData.PumpUntil(() => tests.All(t => t.State != SingleTestPanelState.ReadyToRun));
                Assert.All(tests, t => Assert.Equal(SingleTestPanelState.PassedWithWarnings, t.State));
            }
        }

        [Fact]
        public void StartScansRunsTheSiteScansOnTheGuessedInterface()
        {
            TestData.Machine(ScanTests.SmBios(true) + TestData.Adapters(true), ScanTests.Heci, ScanTests.Capture, "127.0.0.1 pc1.corp.com # LMS GENERATED LINE\n");
            using (MainScreen main = Start("VProRadio"))
            {
                ScansForm scans = TestData.Field<ScansForm>(main, "ScanF");
                NetworkAddendum network = TestData.Field<NetworkAddendum>(scans, "NetworkA");
                TestData.PumpUntil(() => !network.Loading);
                Assert.Equal(new[] { "[00000001] Wireless Adapter", "[00000002] Wired Adapter" }, network.Captions);
                Assert.Equal(1, network.InterfaceBox.SelectedIndex);

                TestData.Find<Button>(main, "RunBtn").PerformClick();
                TestData.PumpUntil(() => TestData.Find<Button>(main, "ProceedBtn").Enabled);
                List<SingleScanPanel> panels = TestData.Field<List<SingleScanPanel>>(scans, "scans");
                Assert.Contains(panels, p => p.Scan.Name == "AMT");
                Assert.Equal("Network", panels.Last().Scan.Name);
                Assert.All(panels, p => Assert.Equal(SingleScanPanel.ScanState.Succeeded, p.State));
                Assert.Equal("[00000002] Wired Adapter", panels.Last().Scan.Args["Interface"]);
                Assert.Contains(panels, p => p.Scan.Name == "Host");
                List<SingleTestPanel> tests = Tests(main);
                foreach (string name in new[] { "Host Name", "DHCP", "DNS" })
                    Assert.Equal(SingleTestPanelState.ReadyToRun, tests.Single(t => t.test.Name == name).State);
            }
        }

        [Fact]
        public void NoCheckedScanEndsTheRunAndBackLeadsToAnotherSite()
        {
            using (MainScreen main = Start("VProRadio"))
            {
                ScansForm scans = TestData.Field<ScansForm>(main, "ScanF");
                TestData.PumpUntil(() => !TestData.Field<NetworkAddendum>(scans, "NetworkA").Loading);
                foreach (SingleScanPanel panel in TestData.Field<List<SingleScanPanel>>(scans, "scans"))
                    panel.ScanCheckBox.Checked = false;
                TestData.Find<Button>(main, "RunBtn").PerformClick();
                TestData.PumpUntil(() => TestData.Find<Button>(main, "ProceedBtn").Enabled);
                Assert.Equal("Close", TestData.Find<Button>(main, "CloseBtn").Text);

                int backs = 0;
                scans.Back += () => backs++;
                TestData.Find<Button>(main, "BackBtn").PerformClick();
                Assert.Equal(1, backs);
                Searched = false;
                TestData.Find<RadioButton>(main, "ConsoleRadio").Checked = true;
                TestData.Find<Button>(main, "NextBtn").PerformClick();
                TestData.PumpUntil(() => Searched);
                Assert.Empty(TestData.Field<List<SingleScanPanel>>(scans, "scans"));
                Assert.StartsWith("No scans, appropriate for this site", TestData.Find<Label>(scans, "ScansLabel").Text);
            }
        }

        [Fact]
        public void CancelReturnsEveryScanPanelToItsFirstState()
        {
            TestData.Machine(ScanTests.SmBios(true) + TestData.Adapters(true), ScanTests.Heci, ScanTests.Capture);
            using (MainScreen main = Start("VProRadio"))
            {
                ScansForm scans = TestData.Field<ScansForm>(main, "ScanF");
                Button close = TestData.Find<Button>(main, "CloseBtn");
                TestData.Find<Button>(main, "RunBtn").PerformClick();
                Assert.Equal("Cancel", close.Text);
                close.PerformClick();
                Assert.Equal("Close", close.Text);
                Assert.True(TestData.Find<Button>(main, "RunBtn").Enabled);
                Assert.All(TestData.Field<List<SingleScanPanel>>(scans, "scans"), p => Assert.Equal(SingleScanPanel.ScanState.None, p.State));
                // The scan that was under way goes on by itself; it must end before the next test.
                System.Threading.Thread running = TestData.Field<System.Threading.Thread>(scans, "ScanRunningThread");
                if (running != null)
                    running.Join(60000);
            }
        }

        [Fact]
        public void ReadyTicksTheBoxOnceAndScanOnlyTestsNeverAskTheUser()
        {
            using (MainScreen main = Start("ConsoleRadio"))
            {
                List<SingleTestPanel> tests = Tests(main);
                SingleTestPanel cert = tests.Single(t => t.test.Name == "Server Certificate");
                Assert.False(cert.CheckBox.Checked);
                Assert.Equal("Enter Data", cert.UserDataBtn.Text);
                cert.test.Args["Server Certificate"] = CertAux.LoadCollectionFromFile(TestData.File("chain.pem"));
                cert.RefreshState();
                Assert.True(cert.CheckBox.Checked);
                cert.CheckBox.Checked = false;
                cert.RefreshState();
                Assert.Equal(SingleTestPanelState.ReadyToRun, cert.State);
                Assert.False(cert.CheckBox.Checked);

                SingleTestPanel store = tests.Single(t => t.test.Name == "MCCertStore");
                store.State = SingleTestPanelState.UserDataMissing;
                Assert.Equal(SingleTestPanelState.ScanDataMissing, store.State);
                Assert.False(store.UserDataBtn.Enabled);
            }
        }

        [Fact]
        public void QuestionMarkShowsTheTestHelp()
        {
            using (MainScreen main = Start("ConsoleRadio"))
            {
                SingleTestPanel store = Tests(main).Single(t => t.test.Name == "MCCertStore");
                string shown = null;
                TestData.OnNextDialog<Form>(box =>
                {
                    shown = TestData.Field<string>(box, "msgbox_text");
                    box.Close();
                }, "Test Help");
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(store.QMarkBox, new object[] { EventArgs.Empty });
                Assert.Equal("Help For \"MC Cert Store\" test.\n\n" + store.test.GuiHelpString, shown);
            }
        }

        [Fact]
        public void ResultsShowTheClosedLogRowsAndTotals()
        {
            DiagnosticsTool tool = new DiagnosticsTool();
            string dir = TestData.NewDir();
            tool.InitLog("1", Path.Combine(dir, "Results.nfo"));
            MCCertStore store = new MCCertStore();
            store.RunTest();
            tool.LogTestResult(store, DiagToolTestInputState.OK);
            tool.LogTestResult(new CertTests(), DiagToolTestInputState.DataMissing);
            tool.CloseLog();
            using (ResultsForm results = new ResultsForm(tool))
            {
                results.LoadRes();
                ListView rows = TestData.Find<ListView>(results, "ResultsList");
                Assert.Equal(new[] { "MCCertStore Test PassedWithWarning", "Server Certificate Test DataMissing" },
                    rows.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
                string totals = TestData.Find<Label>(results, "TotalsLabel").Text;
                Assert.Contains("Total Tests: 2", totals);
                Assert.Contains("Passed With Warning: 1", totals);
                Assert.Contains("Insufficient Data to run test: 1", totals);
                Assert.Contains(dir, TestData.Find<Label>(results, "FolderLabel").Text);
            }
        }

        [Fact]
        public void ProvParamTakesOnlyAListedSuffixMethod()
        {
            ProvWiz.ProvWizardGuiPlugIn pki = new ProvWiz.ProvWizardGuiPlugIn();
            Assert.True(pki.Args.TrySetStringValue("DNSSuffix", "corp.com", false));
            Assert.True(pki.Args.TrySetStringValue("CNs", "<p><Value>provserver.corp.com</Value></p>", false));
            using (Form dialog = pki.CreateForm())
            {
                dialog.Show();
                ComboBox method = TestData.Find<ComboBox>(dialog, "DnsOriginBox");
                method.SelectedIndex = 0;
                method.Text = "Mebx, edited";
                bool refused = false;
                TestData.OnNextDialog<Form>(box =>
                {
                    refused = true;
                    box.Close();
                }, "DNS suffix source missing");
                TestData.Find<Button>(dialog, "OkBtn").PerformClick();
                Assert.True(refused);
                Assert.True(dialog.Visible);

                method.Text = "SW Agent";
                TestData.Find<Button>(dialog, "OkBtn").PerformClick();
                Assert.Equal(0, pki.Args["SuffixIsSecure"]);
                Assert.False(dialog.Visible);
            }
        }

        [Fact]
        public void LoadCertLoadsAPemChainAndRefusesAnotherFile()
        {
            LoadCert dialog = new LoadCert();
            dialog.Show();
            TextBox file = TestData.Find<TextBox>(dialog, "FileNameBox");
            file.Text = TestData.File("notacert.pem");
            TestData.Find<Button>(dialog, "OkBtn").PerformClick();
            Assert.True(TestData.Find<Label>(dialog, "ErrorLabel").Visible);
            Assert.True(dialog.Visible);
            Assert.Null(dialog.Collection);

            file.Text = TestData.File("chain.pem");
            TestData.Find<Button>(dialog, "OkBtn").PerformClick();
            Assert.Equal(2, dialog.Collection.Count);
            Assert.Equal(TestData.File("chain.pem"), dialog.FullFileName);
            Assert.False(dialog.Visible);
        }
    }
}
