/*
 * Shows one test plug-in as a row whose status label, check box and data button follow a
 * SingleTestPanelState. RefreshState asks the plug-in to pull its arguments from the tool's scan
 * results, checks them, and picks ReadyToRun or one of the two missing-data states. The State
 * setter then applies that state to the controls. The data button opens the plug-in's own form and
 * refreshes afterwards, so entered data is checked again at once.
 */
using System;
using System.Windows.Forms;

using DTool;
using AMT_SW_GUI;
using DiagToolPlugIn;

namespace DiagToolGui
{
    public enum SingleTestPanelState { Hidden, UserDataMissing, ScanDataMissing, ReadyToRun, Passed, PassedWithWarnings, Failed }

    public partial class SingleTestPanel : UserControl 
    {
        public IDiagToolTestGuiPlugIn test;
        private DiagnosticsTool DTool;

        public SingleTestPanel(IDiagToolTestGuiPlugIn test, DiagnosticsTool DTool)
        {
            InitializeComponent();
            this.test = test;
            this.DTool = DTool;
            StatusLabel.Visible = true;
            UserDataBtn.Visible = true;
        }

        /// <summary>
        /// Starts as UserDataMissing, so the first move to ReadyToRun ticks the check box.
        /// </summary>
        private SingleTestPanelState _state = SingleTestPanelState.UserDataMissing; 

        private void QMarkBox_Click(object sender, EventArgs e)
        {
            string s = "Help For \"" + test.Title + "\" test.\n\n"
                + test.GuiHelpString;
            MessageBox.Show(s, "Test Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Called from the data button and check box handlers; it never sets Passed,
        /// PassedWithWarnings or Failed, which are set by callers of State.
        /// </summary>
        public void RefreshState() 
        {
            // Update the title
            CheckBox.Text = test.Title;

            // have the test update itself based on the DiagTool's Scan Results
            test.UpdateArgsFromScanResults(DTool.ScanResults);

            DiagToolTestInputState state = test.CheckArgs();
            switch (state)
            {
            case DiagToolTestInputState.OK:
                State = SingleTestPanelState.ReadyToRun;
                break;
            default:
                // Any result other than OK means data is missing; whether the user can supply
                // it decides which missing state is shown.
                if (!test.UserInputSupported())
                {
                    State = SingleTestPanelState.ScanDataMissing;
                }
                else
                {
                    State = SingleTestPanelState.UserDataMissing;
                }
                break;
            }
        }

        

        public SingleTestPanelState State
        {
            get { return _state; }
            set
            {
                // The old state is kept because ReadyToRun ticks the box only when it comes from a
                // missing-data state, and otherwise leaves the user's choice alone.
                SingleTestPanelState OldState = _state;
                _state = value;
                switch (_state)
                {
                case SingleTestPanelState.Failed: 
                    StatusLabel.Text = "Failed";
                    // Finished and ready states enable the button only for plug-ins that accept
                    // user input.
                    UserDataBtn.Enabled = test.UserInputSupported();
                    CheckBox.Enabled = true;
                    break;
                case SingleTestPanelState.Passed: 
                    StatusLabel.Text = "Passed";
                    UserDataBtn.Enabled = test.UserInputSupported();
                    CheckBox.Enabled = true;
                    break;
                case SingleTestPanelState.PassedWithWarnings: 
                    StatusLabel.Text = "Passed with warnings";
                    UserDataBtn.Enabled = test.UserInputSupported();
                    CheckBox.Enabled = true;
                    break;
                case SingleTestPanelState.ReadyToRun: 
                    StatusLabel.Text = "Ready To Run";
                    UserDataBtn.Enabled = test.UserInputSupported();
                    CheckBox.Enabled = true;
                    if (OldState == SingleTestPanelState.UserDataMissing || OldState == SingleTestPanelState.ScanDataMissing)
                    {
                        CheckBox.Checked = true;
                    }
                    break;
                case SingleTestPanelState.ScanDataMissing: 
                    StatusLabel.Text = "Scan Data Missing!";
                    UserDataBtn.Enabled = false;
                    CheckBox.Enabled = false;
                    break;
                case SingleTestPanelState.UserDataMissing: 
                    // Without user input support this case re-enters the setter as
                    // ScanDataMissing; the outer call then sees a disabled button and leaves its
                    // text as it is.
                    if (!test.UserInputSupported())
                    {
                        State = SingleTestPanelState.ScanDataMissing;
                    }
                    else
                    {
                        UserDataBtn.Enabled = true;
                        StatusLabel.Text = "User Data Missing";
                        CheckBox.Enabled = false;
                    }
                    break;
                // Hidden reaches here too, so setting it throws.
                default: 
                    throw new Exception("Bad State");
                }
                // The button text changes only while the button is enabled: "Enter Data" while
                // data is still missing, "Edit Data" once the test is ready or has run.
                if (UserDataBtn.Enabled)
                {
                    if (_state == SingleTestPanelState.UserDataMissing)
                    {
                        UserDataBtn.Text = "Enter Data";
                    }
                    else
                    {
                        UserDataBtn.Text = "Edit Data";
                    }
                }
            }
        }

        private void UserDataBtn_Click(Object sender, EventArgs e)
        {
            // CreateForm may return null; then no dialog is shown, but the state is still
            // refreshed.
            Form form = test.CreateForm();
            if (form != null)
            {
                form.ShowDialog();
                form.Dispose();
            }
            RefreshState();
            // Brings the containing top-level window forward after the modal dialog closes.
            this.TopLevelControl.BringToFront();
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checks the inputs again whenever the box is ticked or cleared.
            RefreshState();
        }

    }
}
