using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using DTool;
using DiagToolPlugIn;
using System.Threading;



namespace DiagToolGui {


    public class ScansForm: FormWithButtons {

        private List<SingleScanPanel> scans;
        private DiagnosticsTool DTool;
        private delegate void NetworkSearch(List<string> Interfaces, bool Sniffer);

        private enum ScanProgressStages {
            Starting, CompletedSuccessfully, CompletedFailure, CompletedAll
        }

        ScansFormButtons _Btns;

        private SingleScanPanel NetworkPanel;
        private NetworkAddendum NetworkA;

        private event NetworkSearch NetworkSearchDone;

        public event Action Done;
        public event Action Proceed;
        public event Action Started;

        private bool ScanInProgress = false;

        public ScansForm(DiagnosticsTool DTool) {
            InitializeComponent();
            this.DTool = DTool;
            // Add the buttons
            Btns = new ScansFormButtons();
            _Btns = (ScansFormButtons) Btns;
            // Handle single-form events
            _Btns.RunBtn.Click += new EventHandler(RunScans);
            _Btns.CloseBtn.Click += new EventHandler(CloseBtn_Click);
            _Btns.ProceedBtn.Click += new EventHandler(ProceedBtn_Click);
            _Btns.BackBtn.Click += new EventHandler(this.BackBtn_Click);
            NetworkSearchDone += new NetworkSearch(ScansForm_NetworkSearchDone);
            VisibleChanged += new EventHandler(ScansForm_VisibleChanged);
        }

        #region LOAD SCANS

        void ScansForm_VisibleChanged(object sender, EventArgs e) {
            return;
        }

        /// <summary>
        /// Searches for network interfaces and a sniffer; meant to run within a thread.
        /// </summary>
        /// <param name="state">Unused. Async State</param>
        private void LaunchNetworkSearch(Object state) {
            List<string> Interfaces = NetworkAux.FindNetworkInterfaces();
            bool Sniffer = NetworkAux.WiresharkTest();
            NetworkSearchDone(Interfaces, Sniffer);
        }

        /// <summary>
        /// Once the network scan finds interfaces to use, fill in the data accordingly
        /// </summary>
        private void ScansForm_NetworkSearchDone(List<string> Interfaces, bool Sniffer) {

            // Raised from a pool thread, so the handler re-enters itself on the UI thread before
            // touching any control.
            if (this.InvokeRequired) {
                this.Invoke(new NetworkSearch(ScansForm_NetworkSearchDone), Interfaces, Sniffer);
                return;
            }

            if (NetworkPanel != null) {
                // Only the first result for the current NetworkAddendum is applied. A later call
                // finds Loading false and returns.
                if (!NetworkA.Loading) { return; }
                NetworkA.Loading = false;

                NetworkA.SetControls(Interfaces);
                int Count = Interfaces.Count;

                if (Count != 0) {
                    // Assumes GuessedInterface is a valid index in the list that SetControls just
                    // filled.
                    NetworkA.InterfaceBox.SelectedIndex = NetworkAux.GuessedInterface;
                    NetworkA.WiresharkLabel.Text = "It is preferable to install wireshark for this scan to yield more reliable results.";
                    NetworkPanel.ScanCheckBox.Enabled = true;
                    NetworkPanel.ScanCheckBox.Checked = true;
                    NetworkA.BoxPanel.Visible = true;
                    if (Sniffer) {
                        NetworkA.WiresharkLabel.Visible = false;
                        // Moves the box up by the label height to close the gap left by the hidden
                        // label. For example, Y 60 with a label height of 15 gives 45.
                        NetworkA.BoxPanel.Location = new Point(NetworkA.BoxPanel.Location.X,
                        NetworkA.BoxPanel.Location.Y - NetworkA.WiresharkLabel.Height);
                    } else {
                        NetworkA.WiresharkLabel.Visible = true;
                    }
                } else {
                    NetworkA.InterfaceBox.SelectedIndex = -1;
                    NetworkA.WiresharkLabel.Text = "No working interfaces were found.";
                    NetworkA.WiresharkLabel.Visible = true;
                    NetworkPanel.ScanCheckBox.Enabled = false;
                    NetworkPanel.ScanCheckBox.Checked = false;
                }
                // While scans run, the addendum stays hidden so the interface choice cannot change
                // mid-run.
                if (ScanInProgress) { NetworkA.Visible = false; }
                else { NetworkA.Visible = true; }
            }
        }

        #endregion

        private void ProceedBtn_Click(object sender, EventArgs e) {
            Proceed();
        }

        private void CloseBtn_Click(object sender, EventArgs e) {
            // The same button means Close when idle and Cancel while scans run. Its text is how
            // the two are told apart.
            if (_Btns.CloseBtn.Text == "Close") {
                XButton();
                return;
            }
            // Throws NullReferenceException if nothing has been run yet, because BackThread starts
            // out null.
            if (BackThread.IsAlive) {
                BackThread.Abort();
            }
            foreach (SingleScanPanel SSP in scans) {
                SSP.State = SingleScanPanel.ScanState.None;
            }
            if (NetworkPanel != null) {
                NetworkPanel.Enabled = true;
                NetworkA.Enabled = true;
                NetworkA.Visible = true;
            }
            _Btns.CloseBtn.Text = "Close";
            _Btns.RunBtn.Enabled = true;
            _Btns.BackBtn.Enabled = true;
            ScanInProgress = false;
        }

        private void XButton() {
            // Close the log and terminate the program completely
            DTool.CloseLog();
            Application.Exit();
        }

        #region RUN SCANS
        /// <summary>
        /// Scans found within existing plugins
        /// </summary>
        public void LoadScans() {
            // Destroy existing scans
            if (scans != null) {
                foreach (SingleScanPanel SSP in scans) {
                    ScanPanels.Controls.Remove(SSP);
                }
            }

            scans = new List<SingleScanPanel>();
            // The network panel of an earlier load is found again below if its scan still applies.
            NetworkPanel = null;

            foreach (IDiagToolScanPlugIn sc in DTool.ScanPlugIns) {
                // Make a panel for each scan
                SingleScanPanel current = new SingleScanPanel(sc);
                // Scans for a different site get a panel, but it is never added or listed, so they
                // never run.
                if (sc.Site == RunningSite.Any || sc.Site == DTool.Site) {
                    current.ScanCheckBox.Checked = true;
                    current.Enabled = true;
                    // Site-matching scans are forced on. Only the network checkbox is later
                    // enabled by the search result.
                    current.ScanCheckBox.Enabled = false;
                    if (sc.Name.ToLower() == "network") {
                        NetworkAddendum NA = new NetworkAddendum();
                        NA.Name = "WS";
                        NA.Width = current.Width;
                        int OldHeight = current.Height;
                        current.Height = current.Height + NA.Height;
                        current.Controls.Add(NA);
                        NA.Location = new Point(20, OldHeight);
                        NetworkPanel = current;
                        NetworkA = NA;
                        NA.WiresharkLabel.Text = "Loading scan data...";
                        NA.Loading = true;
                        NA.BoxPanel.Visible = false;
                        current.Enabled = true;
                        current.ScanCheckBox.Enabled = false;
                    }
                    current.ScanCheckBox.Text = sc.Title;
                    current.BorderStyle = BorderStyle.None;
                    current.Visible = true;
                    ScanPanels.Controls.Add(current);
                    scans.Add(current);
                }
            }
            // Moves the network panel to the end, so it is laid out last and runs last.
            if (NetworkPanel != null) {
                scans.Remove(NetworkPanel);
                scans.Add(NetworkPanel);
            }

            // Stacks the panels from 25 px below the label with a 20 px gap. For example, a label
            // ending at 41 puts the first panel at 66, and a 50 px panel puts the next one at 136.
            int StartHeight = ScansLabel.Location.Y + ScansLabel.Height + 25;
            foreach (SingleScanPanel SSP in scans) {
                SSP.Location = new Point(20, StartHeight);
                StartHeight += (SSP.Size.Height + 20);
                SSP.Width = ScanPanels.Width - 20;
                SSP.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }
            _Btns.ProceedBtn.Enabled = false;
            _Btns.RunBtn.Enabled = true;
            _Btns.RunBtn.Select();
            _Btns.Focus();
            // With no scans there is nothing to run, so the log is opened here and Done is raised
            // at once.
            if (scans.Count == 0) {
                ScansLabel.Text = "No scans, appropriate for this site, were found.\nPlease proceed directly to tests";
                _Btns.RunBtn.Enabled = false;
                _Btns.ProceedBtn.Enabled = true;
                _Btns.ProceedBtn.Select();

                DTool.InitLog(GetType().Assembly.GetName().Version.ToString());
                Done();
            } else {
                ScansLabel.Text = "The following scans will be performed:";

            }

            if (scans.Count > 0) {
                SingleScanPanel ssp = scans[0];
                int DottedLineX = (ssp.QMarkBox.Location.X + 20) - 10;
                // Spans all panels less the trailing gap. For example, 3 panels of 50 px give 210,
                // and the line is 190 px tall.
                int PanelsHeight = scans.Count * (ssp.Height + 20);
                FirstDottedLine.Location = new Point (DottedLineX, ScansLabel.Location.Y + ScansLabel.Height + 25);
                FirstDottedLine.Height = PanelsHeight - 20;
                FirstDottedLine.SizeMode = PictureBoxSizeMode.StretchImage;
                SecondDottedLine.Location = new Point (DottedLineX + 36, ScansLabel.Location.Y + ScansLabel.Height + 25);
                SecondDottedLine.Height = PanelsHeight - 20;
                SecondDottedLine.SizeMode = PictureBoxSizeMode.StretchImage;
            } else {
                FirstDottedLine.Visible = false;
                SecondDottedLine.Visible = false;
            }

            // NetworkSearchDone is raised from a pool thread, so InvokeRequired is needed
            // in order to access the form controls.
            // http://msdn.microsoft.com/en-us/library/system.windows.forms.control.invokerequired(v=vs.80).aspx#Y210
            ThreadPool.QueueUserWorkItem(new WaitCallback(LaunchNetworkSearch));

        }

        /// <summary>
        /// Runs on the UI thread and does the work on BackThread, so the form stays responsive and
        /// Cancel can abort the worker.
        /// </summary>
        private void RunScans(object sender, EventArgs e) {
            ScanInProgress = true;
            if (NetworkPanel != null) { NetworkA.Visible = false; }
            DTool.InitLog(GetType().Assembly.GetName().Version.ToString());
            Started();

            foreach (SingleScanPanel SSP in scans) {
                SSP.State = SingleScanPanel.ScanState.None;
                SSP.Enabled = false;
            }
            _Btns.RunBtn.Enabled = false;
            _Btns.BackBtn.Enabled = false;
            _Btns.CloseBtn.Text = "Cancel";
            _Btns.ProceedBtn.Enabled = false;
            ThreadStart BackInv = delegate {
                // Checked states are read on the worker thread at the time it starts, not when Run
                // was clicked.
                List<SingleScanPanel> ssps = scans.FindAll(ssp => ssp.ScanCheckBox.Checked);
                RunScans(ssps);
            };
            BackThread = new Thread(BackInv);
            BackThread.IsBackground = true;
            // Close button is now Cancel and functional
            BackThread.Start();
        }

        /// <summary>
        /// Always runs on the UI thread through BeginInvoke from the worker. Starting also
        /// re-enables the panel that RunScans disabled.
        /// </summary>
        private void Progress(ScanProgressStages stage, SingleScanPanel ssp) {
            switch (stage) {
                case ScanProgressStages.Starting:
                    ssp.State = SingleScanPanel.ScanState.Running;
                    ssp.Enabled = true;
                    break;
                case ScanProgressStages.CompletedSuccessfully:
                    ssp.State = SingleScanPanel.ScanState.Succeeded;
                    break;
                case ScanProgressStages.CompletedFailure:
                    ssp.State = SingleScanPanel.ScanState.Failed;
                    break;
                case ScanProgressStages.CompletedAll:
                    ScanInProgress = false;
                    _Btns.CloseBtn.Text = "Close";
                    _Btns.ProceedBtn.Enabled = true;
                    _Btns.RunBtn.Enabled = true;
                    // Removed before it is added, so Back stays subscribed once however many runs
                    // complete.
                    _Btns.BackBtn.Click -= new EventHandler(this.BackBtn_Click);
                    _Btns.BackBtn.Click += new EventHandler(this.BackBtn_Click);
                    _Btns.BackBtn.Enabled = true;

                    _Btns.ProceedBtn.Select();

                    if (NetworkPanel != null) {
                        NetworkPanel.Enabled = true;
                        NetworkA.Enabled = true;
                        NetworkA.Visible = true;
                        // The label is hidden only when a sniffer was found and interfaces exist,
                        // so the checkbox turns back on only in that case.
                        if (NetworkA.WiresharkLabel.Visible) {
                            NetworkPanel.ScanCheckBox.Enabled = false;
                        } else {
                            NetworkPanel.ScanCheckBox.Enabled = true;
                        }
                    }
                    Done();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs on the background thread started by RunScans(object, EventArgs). Every control
        /// access goes through BeginInvoke/EndInvoke to the UI thread, so each progress update
        /// finishes before the next scan starts. Unchecked entries are skipped, and CompletedAll is
        /// raised even when the list is empty, so the buttons leave their running state.
        /// </summary>
        private void RunScans(List<SingleScanPanel> ScansToRun) {
            if (ScansToRun == null || ScansToRun.Count == 0) {
                DTool.LogEvent("No scans to run.");
                EndInvoke(BeginInvoke(new Action<ScanProgressStages, SingleScanPanel>(Progress), ScanProgressStages.CompletedAll, null));
                return;
            }

            DTool.LogEvent("Running scans...");

            IAsyncResult Status = null;
            Action<ScanProgressStages, SingleScanPanel> ProgressInv = Progress;

            foreach (SingleScanPanel ssp in ScansToRun) {
                if (ssp.ScanCheckBox.Checked) {
                    if (ssp.Scan.Name == "Network") {
                        // The network plugin needs to get certain variables from the form control somehow.
                        // Wrap it in an action, invoke, and wait...
                        // If you don't know what's going on, consult:
                        // http://msdn.microsoft.com/en-us/library/dd997365.aspx#cs_topic3
                        Action FormToVariable = delegate {
                            // Captions is only read on the UI thread. When it is set,
                            // SelectedIndex has to point into it, and an index of -1 would throw
                            // here.
                            if (NetworkA.Captions != null) {
                                ssp.Scan.Args["Interface"] = NetworkA.Captions[NetworkA.InterfaceBox.SelectedIndex];
                            }
                        };
                        // Blocks until the interface is copied into Args, so RunScan never starts
                        // without its Interface argument.
                        Status = BeginInvoke(FormToVariable);
                        EndInvoke(Status);
                    }
                    // Starting scan, so we update the progress status
                    Status = BeginInvoke(ProgressInv, ScanProgressStages.Starting, ssp);
                    EndInvoke(Status);

                    // When scans end, scan results will get filled in here
                    DiagToolScanResults ScanRes = null;

                    // Spawn a thread to run the scans. It spawns other threads requiring Network, but requiring this thread,
                    // which can't abort them because if they wait on IO, we do not want our main thread affected.
                    // Also joinin async network threads can hang forever.
                    // However, if the entire thing gets aborted, we're probably better off not generating a broken report.
                    ThreadStart ThreadInv = delegate {
                        // Any exception from the plug-in becomes a ScanError result, so ScanRes is
                        // never null after a normal finish.
                        try {
                            ScanRes = ssp.Scan.RunScan(DTool.LogPath);
                        } catch {
                            ScanRes = new DiagToolScanResults();
                            ScanRes.Status = ScanStatus.ScanError;
                            ScanRes.ScanName = ssp.Scan.Name;
                            ScanRes.ErrorMessage = "Internal Error";
                        }
                    };
                    // Launch scan in a separate thread (within a thread, because of network), so that if it
                    // fails we are not affected. 
                    ScanRunningThread = new Thread(ThreadInv);
                    ScanRunningThread.IsBackground = true;
                    DTool.LogEvent("Running scan: " + ssp.Scan.Title);
                    ScanRunningThread.Start();
                    // Waits up to 60000 ms, one minute per scan. A scan that hangs costs at most
                    // that long before the next one begins.
                    bool TimedOut = !ScanRunningThread.Join(60000);
                    // If it timed out, or something went wrong, we kill it.
                    // After a join, if it finished, it should not be alive.
                    if (ScanRunningThread.IsAlive) { ScanRunningThread.Abort(); }

                    // On a timeout any result the thread wrote is replaced. ScanRes is read below,
                    // so this keeps it from being null.
                    if (TimedOut) {
                        ScanRes = new DiagToolScanResults();
                        ScanRes.ScanName = ssp.Scan.Name;
                        ScanRes.Status = ScanStatus.ScanError;
                        ScanRes.ErrorMessage = "Scan timed out";
                    }

                    // Every result is logged, whether it failed or not. Only OK results go into
                    // DTool.ScanResults.
                    DTool.LogScanResult(ScanRes);
                    if (ScanRes.Status == ScanStatus.OK) {
                        // After the scan is completed, update the progress for this form
                        // Async, because we want the scan to be done in 1 thread, and not the GUI thread.
                        Status = BeginInvoke(ProgressInv, ScanProgressStages.CompletedSuccessfully, ssp);
                        // Log scan results
                        DTool.ScanResults.AddResults(ScanRes);
                    } else {
                        DTool.LogEvent("Scan: " + ssp.Scan.Title + " failed to complete", false,
                                    "Scan failed internally ", ScanRes.ErrorMessage);
                        Status = BeginInvoke(ProgressInv, ScanProgressStages.CompletedFailure, ssp);
                    }
                    // Not necessary, but to ensure syncronicity
                    EndInvoke(Status);
                }
            }
            // Scan done, call function
            Status = BeginInvoke(ProgressInv, ScanProgressStages.CompletedAll, null);
            EndInvoke(Status);
        }

        #endregion

        #region INCLUDES

        private void BackBtn_Click(object sender, EventArgs e) {
            InvokeBack();
        }

        #endregion

        private void InitializeComponent() {
            this.ScanPanels = new AMT_SW_GUI.InnerPane();
            this.FirstDottedLine = new System.Windows.Forms.PictureBox();
            this.SecondDottedLine = new System.Windows.Forms.PictureBox();
            this.ScansLabel = new System.Windows.Forms.Label();
            this.ScanPanels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SecondDottedLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FirstDottedLine)).BeginInit();
            this.SuspendLayout();
            // 
            // ScanPanels
            // 
            this.ScanPanels.BackColor = System.Drawing.Color.White;
            this.ScanPanels.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(192)))), ((int)(((byte)(223)))));
            this.ScanPanels.Controls.Add(this.FirstDottedLine);
            this.ScanPanels.Controls.Add(this.SecondDottedLine);
            this.ScanPanels.Controls.Add(this.ScansLabel);
            this.ScanPanels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ScanPanels.FillColor = System.Drawing.Color.Transparent;
            this.ScanPanels.ForeColor = System.Drawing.Color.Black;
            this.ScanPanels.Location = new System.Drawing.Point(0, 0);
            this.ScanPanels.Margin = new System.Windows.Forms.Padding(0);
            this.ScanPanels.Name = "ScanPanels";
            this.ScanPanels.RoundCorners = 5;
            this.ScanPanels.Size = new System.Drawing.Size(521, 367);
            this.ScanPanels.TabIndex = 2;
            // 
            // FirstDottedLine
            // 
            this.FirstDottedLine.Image = global::DiagToolGui.Properties.Resources.dotted_stroke;
            this.FirstDottedLine.Location = new System.Drawing.Point(268, 106);
            this.FirstDottedLine.Name = "FirstDottedLine";
            this.FirstDottedLine.Size = new System.Drawing.Size(1, 171);
            this.FirstDottedLine.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.FirstDottedLine.TabIndex = 4;
            this.FirstDottedLine.TabStop = false;
            // 
            // SecondDottedLine
            // 
            this.SecondDottedLine.Image = global::DiagToolGui.Properties.Resources.dotted_stroke;
            this.SecondDottedLine.Location = new System.Drawing.Point(260, 98);
            this.SecondDottedLine.Name = "SecondDottedLine";
            this.SecondDottedLine.Size = new System.Drawing.Size(1, 171);
            this.SecondDottedLine.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.SecondDottedLine.TabIndex = 3;
            this.SecondDottedLine.TabStop = false;
            // 
            // ScansLabel
            // 
            this.ScansLabel.AutoSize = true;
            this.ScansLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.ScansLabel.Location = new System.Drawing.Point(21, 22);
            this.ScansLabel.Name = "ScansLabel";
            this.ScansLabel.Size = new System.Drawing.Size(279, 19);
            this.ScansLabel.TabIndex = 1;
            this.ScansLabel.Text = "Choose the scans you\'d like to run:";
            // 
            // ScansForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(219)))), ((int)(((byte)(230)))));
            this.ClientSize = new System.Drawing.Size(521, 367);
            this.Controls.Add(this.ScanPanels);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ScansForm";
            this.Text = "ScansForm";
            this.ScanPanels.ResumeLayout(false);
            this.ScanPanels.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SecondDottedLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FirstDottedLine)).EndInit();
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private AMT_SW_GUI.InnerPane ScanPanels;
        private System.Windows.Forms.Label ScansLabel;
        private PictureBox FirstDottedLine;
        private PictureBox SecondDottedLine;
        private Thread BackThread = null;
        private Thread ScanRunningThread = null;
    }
}
