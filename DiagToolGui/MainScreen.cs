using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DiagToolGui.Properties;
using DTool;

namespace DiagToolGui
{
    public partial class MainScreen : Form
    {
        private DiagnosticsTool DTool;
        
        private TestsForm TestF;
        private ScansForm ScanF;
        private WelcomeForm WelcomeF;
        private ResultsForm ResF;

        /// <summary>
        /// Keys must match the literal tab names used by the handlers below; a mismatch throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, OpTab> OpTabs;
        private FormWithButtons CurrForm;
        private OpTab ScanTab, TestTab, ResTab;

        public MainScreen()
        {
            InitializeComponent();
            DTool = new DiagnosticsTool();
            // Closing the main window also closes the log and ends the whole application.
            this.Closing += new System.ComponentModel.CancelEventHandler(MainScreen_Closing);

            TestF = new TestsForm(DTool);
            ScanF = new ScansForm(DTool);
            WelcomeF = new WelcomeForm();
            ResF = new ResultsForm(DTool);

            DisplayWorkPanel(WelcomeF);
            WelcomeF.Focus();

            // Subscriptions are made after the first DisplayWorkPanel call, so no event can fire
            // during that first display.
            WelcomeF.RunningSiteSelected += new Action<DiagToolPlugIn.RunningSite>(SiteSelected);
            WelcomeF.Proceed += new Action(() =>
            {
                OpTabScans_Click();
            });

            ScanF.Done += new Action(ScanF_Done);
            ScanF.Proceed += new Action(ScanF_Proceed);
            ScanF.Back += new Action(ScanF_Back);

            ScanF.Started += new Action(ScanF_Started);

            TestF.Done += new Action(TestF_Done);
            TestF.MoveToResults += new Action(TestF_MoveToResults);
            TestF.Started += new Action(TestF_Started);

            TestF.Back += new Action(TestF_Back);
            ResF.Back += new Action(ResF_Back);

            OpTabs = new Dictionary<string, OpTab>(3);
            ScanTab = new OpTab("Scans", Resources.icon_1, Resources.icon_1_dis);
            OpTabs.Add("Scans", ScanTab);
            TestTab = new OpTab("Tests", Resources.icon_2, Resources.icon_2_dis);
            OpTabs.Add("Tests", TestTab);
            ResTab = new OpTab("Results", Resources.icon_3, Resources.icon_3_dis);
            OpTabs.Add("Results", ResTab);

            ScanTab.TabClicked += new Action(OpTabScans_Click);
            TestTab.TabClicked += new Action(OpTabTests_Click);
            ResTab.TabClicked += new Action(OpTabResults_Click);

            ScanTab.Parent = TabPanel;
            TestTab.Parent = TabPanel;
            ResTab.Parent = TabPanel;

            ScanTab.Location = new System.Drawing.Point(9, 13);
            ScanTab.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // Each tab is stacked 8 pixels below the one above it, so Scans must be placed first.
            TestTab.Location = new System.Drawing.Point(ScanTab.Location.X, ScanTab.Location.Y + ScanTab.Size.Height + 8);
            TestTab.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ResTab.Location = new System.Drawing.Point(TestTab.Location.X, TestTab.Location.Y + TestTab.Size.Height + 8);
            ResTab.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // All tabs start with state None until a site is selected.
            DisableAllTabs();
            CurrForm = null;

            this.Resize += new EventHandler(MainScreen_Resize);
        }

        void MainScreen_Resize(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void ResF_Back()
        {
            DisplayWorkPanel(TestF);
        }

        private void TestF_Back()
        {
            DisplayWorkPanel(ScanF);
        }

        private void ScanF_Back()
        {
            DisplayWorkPanel(WelcomeF);
        }

        private void MainScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing the main window ends Application.Run; calling Application.Exit from here
            // raises this event again under Mono, without end.
            DTool.CloseLog();
        }

        /// <summary>
        /// Starting a new scan makes earlier test results stale, so the later tabs are reset.
        /// </summary>
        private void ScanF_Started()
        {
            OpTabs["Tests"].State = OpTab.OpTabState.None;
            OpTabs["Results"].State = OpTab.OpTabState.None;
        }

        private void ScanF_Done()
        {
            OpTabs["Scans"].State = OpTab.OpTabState.Done;
            OpTabs["Tests"].State = OpTab.OpTabState.Working;
            OpTabs["Results"].State = OpTab.OpTabState.Working;
            TestF.LoadTests();
            // We do not proceed automatically here.
        }

        private void ScanF_Proceed()
        {
            OpTabs["Results"].State = OpTab.OpTabState.Working;
            DisplayWorkPanel(TestF);
        }

        /// <summary>
        /// Can be raised from a worker thread, so it re-dispatches to the UI thread before touching
        /// controls.
        /// </summary>
        private void TestF_Started()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(TestF_Started));
            }
            else
            {
                // Leaving Tests for Scans or Results is blocked while tests run; TestF_Done turns
                // them back on.
                ResTab.Enabled = false;
                ScanTab.Enabled = false;
            }
        }

        /// <summary>
        /// Changes controls without an InvokeRequired check, so Done has to be raised on the UI
        /// thread.
        /// </summary>
        private void TestF_Done()
        {
            ResTab.Enabled = true;
            ScanTab.Enabled = true;
            OpTabs["Tests"].State = OpTab.OpTabState.Done;
            OpTabs["Results"].State = OpTab.OpTabState.Working;
            // no proceed here.
        }

        private void TestF_MoveToResults()
        {
            DisplayWorkPanel(ResF);
        }

        private void OpTabScans_Click()
        {
            foreach (OpTab op in OpTabs.Values)
                op.Bolden(false);

            ScanTab.Bolden(true);
            DisplayWorkPanel(ScanF);
        }

        private void OpTabResults_Click()
        {
            foreach (OpTab op in OpTabs.Values)
                op.Bolden(false);

            ResTab.Bolden(true);
            DisplayWorkPanel(ResF);
        }

        private void OpTabTests_Click()
        {
            foreach (OpTab op in OpTabs.Values)
                op.Bolden(false);

            TestTab.Bolden(true);

            // Visiting Tests lets Results be reached even if no tests are run.
            if (ResTab.State == OpTab.OpTabState.None)
            {
                ResTab.State = OpTab.OpTabState.Working;
            }

            DisplayWorkPanel(TestF);
        }

        private void DisableAllTabs()
        {
            foreach (OpTab op in OpTabs.Values)
                op.State = OpTab.OpTabState.None;
        }

        /// <summary>
        /// A new site resets the Tests and Results progress and reloads the scans for that site.
        /// </summary>
        public void SiteSelected(DiagToolPlugIn.RunningSite site)
        {
            DTool.Site = site;

            OpTabs["Scans"].State = OpTab.OpTabState.Working;
            OpTabs["Tests"].State = OpTab.OpTabState.None;
            OpTabs["Results"].State = OpTab.OpTabState.None;

            ScanF.LoadScans();
            DisplayWorkPanel(ScanF);
        }

        /// <summary>
        /// Hosts the given form inside the main panel and swaps in its button strip. Asking for the
        /// form already shown does nothing, so nothing is reloaded.
        /// </summary>
        private void DisplayWorkPanel(FormWithButtons f)
        {
            if (CurrForm == f)
                return;

            if (CurrForm != null)
            {
                CurrForm.Hide();
            }

            // The results are reloaded on every visit after the log is closed, so they include
            // everything written so far.
            if (f == ResF)
            {
                // Just close the log, just in case it was open (e.g. user skipped tests).
                DTool.CloseLog();
                ResF.LoadRes();
            }



            CurrForm = f;

            MainInnerPanel.Controls.Clear();
            
            // A form must stop being top-level before it can be parented inside a panel.
            f.TopLevel = false;
            f.BackColor = MainPanel.FillColor;
            
            foreach (Control c in f.Controls)
            {
                c.BackColor = System.Drawing.Color.Transparent;
                if (c is AMT_SW_GUI.InnerPane)
                {
                    AMT_SW_GUI.InnerPane t = c as AMT_SW_GUI.InnerPane;
                    t.FillColor = System.Drawing.Color.White;
                }
            }

            f.Dock = DockStyle.Fill;
            f.FormBorderStyle = FormBorderStyle.None;
            f.Parent = MainInnerPanel;
            
            f.Show();

            ButtonPanel.Controls.Clear();
            ButtonPanel.Controls.Add(f.Btns);
            f.Btns.Dock = DockStyle.Fill;

            // We are done, but it's important to put the location of these back to where it belongs!
            int runningX = f.Btns.Size.Width;
            // Buttons are laid out from the right edge leftwards in list order. With a width of
            // 406 and 78-pixel buttons, the first goes to X=314 and the second to 406-92-11-w.
            foreach (Button b in f.Btns.OrderedButtonList)
            {
                // If it is the first button, move in by the closed amount, otherwise, just higher default.
                if (runningX == f.Btns.Size.Width)
                    runningX -= (14 + b.Width);
                else
                    runningX -= (11 + b.Width);
                // The Y position of 21 matches the row that buttons use in the designer layouts.
                b.Location = new System.Drawing.Point(runningX, 21);
                b.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Right;
            }
            f.Btns.Show();
            f.Btns.Focus();
        }
    }
}
