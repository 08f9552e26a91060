/*
 * Shows the GUI test plug-ins for the current site as checkable panels and runs either all of them
 * or only the checked ones. LoadTests builds the panels after construction, and the run buttons'
 * handlers read the Tests list it fills. RunTests starts ProceedWithTests on a background thread.
 * That thread runs each test on its own thread with a 60-second limit. Every panel and button
 * change goes to the UI thread through GuiOperations, and the Started, Done and MoveToResults
 * events report progress to the owner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DTool;
using DiagToolPlugIn;
using System.Threading;
using System.ComponentModel;
using System;

namespace DiagToolGui {
	public class TestsForm: FormWithButtons {
        private IContainer components;
        private AMT_SW_GUI.InnerPane TestPanels;
        private PictureBox FirstDottedLine;
        private PictureBox SecondDottedLine;
        private Label TitleLabel;
        private Panel TPanel;
		/// <summary>
		/// Visible test panels in stacking order; rebuilt by LoadTests and read by the run,
		/// checkbox and completion handlers.
		/// </summary>
		private List<SingleTestPanel> Tests;
		/// <summary>
		/// Same object as Btns, held with its concrete type so the handlers can reach the named
		/// buttons.
		/// </summary>
		private TestsFormButtons _btns;
		private DiagnosticsTool DTool = null;

		///<summary>
		///This event will be triggered when the user presses the first button (RunSelected or AllTests).
		///At this point the tests form will control the operation of the tests (on a seperate thread) and communicate back with the main form using delegates.
		///</summary>
		public event Action Started;
		///<summary> This event will be triggered when the test run has ended </summary>
		public event Action Done;
		///<summary>
		///This event will be triggered after a run is finished and the user pressed the "Proceed to Results" button.
		///</summary>
		public event Action MoveToResults;
        /// <summary>
        /// Thread running ProceedWithTests; RunTests checks it so that a new run cannot start
        /// beside a live one.
        /// </summary>
        Thread BackThread;
		/// <summary>
		/// Thread running the current single test, which ProceedWithTests joins with a time limit.
		/// </summary>
		Thread TestRunningThread;
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the bordered pane with the title and two dotted separator lines; LoadTests later
        /// moves and resizes the lines to fit the panels.
        /// </summary>
        private void InitializeComponent() {
            this.TestPanels = new AMT_SW_GUI.InnerPane();
            this.SecondDottedLine = new System.Windows.Forms.PictureBox();
            this.FirstDottedLine = new System.Windows.Forms.PictureBox();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.TestPanels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SecondDottedLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FirstDottedLine)).BeginInit();
            this.SuspendLayout();
            // 
            // TestPanels
            // 
            this.TestPanels.BackColor = System.Drawing.Color.Transparent;
            this.TestPanels.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(192)))), ((int)(((byte)(223)))));
            this.TestPanels.Controls.Add(this.TitleLabel);
            this.TestPanels.Controls.Add(this.SecondDottedLine);
            this.TestPanels.Controls.Add(this.FirstDottedLine);
            this.TestPanels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TestPanels.FillColor = System.Drawing.Color.Transparent;
            this.TestPanels.ForeColor = System.Drawing.Color.Black;
            this.TestPanels.Location = new System.Drawing.Point(0, 0);
            this.TestPanels.Margin = new System.Windows.Forms.Padding(0);
            this.TestPanels.Name = "TestPanels";
            this.TestPanels.RoundCorners = 5;
            this.TestPanels.Size = new System.Drawing.Size(521, 367);
            this.TestPanels.TabIndex = 1;
            // 
            // SecondDottedLine
            // 
            this.SecondDottedLine.Image = global::DiagToolGui.Properties.Resources.dotted_stroke;
            this.SecondDottedLine.Location = new System.Drawing.Point(260, 98);
            this.SecondDottedLine.Name = "SecondDottedLine";
            this.SecondDottedLine.Size = new System.Drawing.Size(1, 171);
            this.SecondDottedLine.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.SecondDottedLine.TabIndex = 2;
            this.SecondDottedLine.TabStop = false;
            // 
            // FirstDottedLine
            // 
            this.FirstDottedLine.Image = global::DiagToolGui.Properties.Resources.dotted_stroke;
            this.FirstDottedLine.Location = new System.Drawing.Point(124, 124);
            this.FirstDottedLine.Name = "FirstDottedLine";
            this.FirstDottedLine.Size = new System.Drawing.Size(1, 171);
            this.FirstDottedLine.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.FirstDottedLine.TabIndex = 1;
            this.FirstDottedLine.TabStop = false;
            // 
            // TitleLabel
            // 
            this.TitleLabel.AutoSize = true;
            this.TitleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.TitleLabel.Location = new System.Drawing.Point(21, 22);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(307, 19);
            this.TitleLabel.TabIndex = 3;
            this.TitleLabel.Text = "Choose the tests you would like to run:";
            // 
            // TestsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(521, 367);
            this.Controls.Add(this.TestPanels);
            this.ForeColor = System.Drawing.Color.Transparent;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TestsForm";
            this.Text = "TestsForm";
            this.TestPanels.ResumeLayout(false);
            this.TestPanels.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SecondDottedLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FirstDottedLine)).EndInit();
            this.ResumeLayout(false);

        }


        public TestsForm(DiagnosticsTool DTool) {
            this.InitializeComponent();
            // TPanel and TestPanels are the same pane, so panels added through one are removed
            // through the other.
            AMT_SW_GUI.InnerPane Panel = this.TestPanels;
            this.TPanel = Panel;
			this.Btns = new TestsFormButtons();
			this._btns = (TestsFormButtons)this.Btns;
			this.DTool = DTool;
			this._btns.ResBtn.Enabled = true;
			this._btns.CloseBtn.Click += new EventHandler(this.XButton);
			this._btns.RunSelectedBtn.Click += new EventHandler(this.RunSelectedBtn_Click);
			this._btns.AllTestsBtn.Click += new EventHandler(this.AllTestsBtn_Click);
			this._btns.ResBtn.Click += new EventHandler(this.ResBtn_Click);
            this._btns.BackBtn.Click += delegate(object sender, EventArgs e) {
                this.InvokeBack();
            };
            this.VisibleChanged += new EventHandler(this.TestsForm_VisibleChanged);
		}
		private void TestsForm_VisibleChanged(object sender, EventArgs e) {
			//if we just made visible we need to Select the button
			if (this.Visible) {
                this._btns.AllTestsBtn.Select();
            }
        }
        private void ResBtn_Click(object sender, EventArgs e) {
			this.MoveToResults();
		}
		private void AllTestsBtn_Click(object sender, EventArgs e) {
			RunTests(this.Tests);
		}
		private void RunSelectedBtn_Click(object sender, EventArgs e) {
			// Only ticked panels run, in their order within Tests.
			RunTests(this.Tests.FindAll(delegate(SingleTestPanel stp) { return stp.CheckBox.Checked; }));
		}
		private void RunTests(List<SingleTestPanel> TestsToRun) {
			// A click while a run is under way starts no second run beside it.
			if ((this.BackThread != null) && this.BackThread.IsAlive) {
				return;
			}
			// An empty selection only logs a message and returns, leaving checkboxes and buttons
			// as they were.
			if ((TestsToRun == null) || (TestsToRun.Count == 0)) {
				this.DTool.LogEvent("No Tests to run");
				return;
			}
			this.DTool.LogEvent("Running Tests...");
			// Every checkbox is locked, not just the ones being run, so the selection cannot
			// change during a run; AllComplete unlocks them again.
			foreach (SingleTestPanel stp in this.Tests) {
				stp.CheckBox.Enabled = false;
			}
            // The run happens off the UI thread so the form keeps responding while each test takes
            // up to a minute; IsBackground lets the process exit without waiting for it.
            this.BackThread = new Thread(delegate() {
                this.ProceedWithTests(TestsToRun);
            });
            this.BackThread.IsBackground = true;
            this.BackThread.Start();
		}
		/// <summary>
		/// Steps of a run that ProceedWithTests asks GuiOperations to show.
		/// </summary>
		internal enum GuiOps {
			Start, 
			StartOne, 
			Failed, 
			PassedWithWarning, 
			Passed, 
			TimedOut, 
			AllComplete
		}
		/// <summary>
		/// Called on the UI thread through BeginInvoke; stp is null for Start and AllComplete,
		/// which touch only the form's buttons.
		/// </summary>
		private void GuiOperations(GuiOps op, SingleTestPanel stp) {
			switch (op) {
				case GuiOps.Start: 
                    // Started is raised before Results and Back are disabled, so they stay off
                    // until AllComplete.
                    this.Started();
					this._btns.ResBtn.Enabled = false;
					this._btns.BackBtn.Enabled = false;
					break;
				case GuiOps.StartOne: 
					stp.StatusLabel.Visible = false;
					stp.ProgressPic.Visible = true;
					break;
				case GuiOps.Failed: 
					stp.ProgressPic.Visible = false;
					stp.StatusLabel.Visible = true;
					stp.State = SingleTestPanelState.Failed;
					break;
				case GuiOps.PassedWithWarning: 
					stp.ProgressPic.Visible = false;
					stp.StatusLabel.Visible = true;
					stp.State = SingleTestPanelState.PassedWithWarnings;
					break;
				case GuiOps.Passed: 
					stp.ProgressPic.Visible = false;
					stp.StatusLabel.Visible = true;
					stp.State = SingleTestPanelState.Passed;
					break;
				// A timed-out test is shown with the same Failed state as a failure.
				case GuiOps.TimedOut: 
					stp.ProgressPic.Visible = false;
					stp.StatusLabel.Visible = true;
					stp.State = SingleTestPanelState.Failed;
					break;
				case GuiOps.AllComplete: 
					this._btns.ResBtn.Enabled = true;
					this._btns.BackBtn.Enabled = true;
					// Reapplying each panel's state unlocks the checkboxes that state allows.
					foreach (SingleTestPanel panel in this.Tests) {
						panel.State = panel.State;
					}
					this._btns.ResBtn.Select();
					this.Done();
					break;
			}
		}
		/// <summary>
		/// Runs on BackThread. Each BeginInvoke is followed by EndInvoke, so this thread waits for
		/// every UI update to finish before going on, keeping the panel updates in test order.
		/// </summary>
		private void ProceedWithTests(List<SingleTestPanel> TestsToRun) {
			//the tests form controls the operation of the tests, therefore we will do it from here instead of the main form.
			IAsyncResult iar = null;
			Action<GuiOps, SingleTestPanel> guiops = new Action<GuiOps, SingleTestPanel>(this.GuiOperations);
			iar = this.BeginInvoke(guiops, GuiOps.Start, null);
			this.EndInvoke(iar);
            foreach (SingleTestPanel stp in TestsToRun) {
				IDiagToolTestGuiPlugIn t = stp.test;
				// A test whose arguments are not OK is not run; it is only logged as DataMissing,
				// and its panel is left unchanged.
				if (t.CheckArgs() == DiagToolTestInputState.OK) {
					// guires starts as Failed, so a result outside the three handled values is
					// shown as a failure.
					GuiOps guires = GuiOps.Failed;
					iar = this.BeginInvoke(guiops, GuiOps.StartOne, stp);
					this.EndInvoke(iar);
					// TestRes starts as Failed, and an exception from RunTest also gives Failed.
					DiagToolTestResult TestRes = DiagToolTestResult.Failed;
                    this.TestRunningThread = new Thread(delegate() {
						try {
                            TestRes = stp.test.RunTest();
						} catch {
							TestRes = DiagToolTestResult.Failed;
						}
					});
                    this.TestRunningThread.IsBackground = true;
                    this.TestRunningThread.Start();
					// Join waits at most 60000 ms (60 s); a false return means the test was still
					// running at that point.
					bool timedout = !this.TestRunningThread.Join(60000);
					if (this.TestRunningThread.IsAlive) {
						this.TestRunningThread.Abort();
					}
					if (timedout) {
						guires = GuiOps.TimedOut;
                        this.DTool.LogEvent("Test \"" + t.Name + "\" timed out");
                        this.DTool.LogTestResult(t, DiagToolTestInputState.OK, true);
					} else {
						this.DTool.LogTestResult(t, DiagToolTestInputState.OK);
						if (TestRes == DiagToolTestResult.Failed) {
							guires = GuiOps.Failed;
						} else if (TestRes == DiagToolTestResult.Passed) {
							guires = GuiOps.Passed;
						} else if (TestRes == DiagToolTestResult.PassedWithWarning) {
							guires = GuiOps.PassedWithWarning;
						}
					}
					iar = this.BeginInvoke(guiops, guires, stp);
					this.EndInvoke(iar);
				} else {
					this.DTool.LogTestResult(t, DiagToolTestInputState.DataMissing);
				}
			}
			// AllComplete is sent even when no test ran because all of them lacked data, so the
			// buttons and checkboxes are always restored.
			iar = this.BeginInvoke(guiops, GuiOps.AllComplete, null);
			this.EndInvoke(iar);
		}
		private void XButton(object sender, System.EventArgs e) {
			// The tool's log is closed before the application exits.
			this.DTool.CloseLog();
			Application.Exit();
		}
        /// <summary>
        ///	This functions builds the test list from the DTool (should be done after the plugin-in files are loaded) 
        ///	When the GUI is loaded.
        /// <remarks> it's nessecary to do it outside the constructor so the GUI wont be created while the main program is initializing</remarks>
        /// </summary>
        public void LoadTests() {
            //if the function gets called twice by accident
            if (this.Tests != null) {
                // Old panels are taken out of the pane before the list is replaced, so a second
                // call leaves no duplicates.
                foreach (SingleTestPanel stp in this.Tests) {
                    this.TestPanels.Controls.Remove(stp);
                }
            }
            this.Tests = new List<SingleTestPanel>();
            //show only test that appear on the current site
            foreach (IDiagToolTestGuiPlugIn t in this.DTool.GuiTestPlugIns) {
                // A test is shown when the test or the tool accepts any site, or when both name
                // the same site.
                if ((t.Site == RunningSite.Any) || (this.DTool.Site == RunningSite.Any) || (t.Site == this.DTool.Site)) {
                    SingleTestPanel stp = new SingleTestPanel(t, this.DTool);
                    stp.RefreshState();
                    // RefreshState sets each panel's state; Hidden panels go neither into the pane
                    // nor into Tests, and get no checkbox handler.
                    if (stp.State != SingleTestPanelState.Hidden) {
                        this.TPanel.Controls.Add(stp);
                        stp.CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
                        this.Tests.Add(stp);
                    }
                }
            }
            this.TPanel.AutoScroll = true;
            // Panels stack below the title with a 25 px gap before the first and 20 px between
            // panels. With the designer values (Y 22, height 19), the first panel sits at Y 66.
            var panelY = this.TitleLabel.Location.Y + this.TitleLabel.Height + 25;
            foreach (SingleTestPanel stp in this.Tests) {
                stp.Location = new Point(20, panelY);
                panelY += stp.Size.Height + 20;
                // Width is at least the pane width minus 20, and the right anchor keeps the panel
                // stretching with the pane.
                stp.Width = Math.Max(this.TestPanels.Width - 20, stp.Width);
                stp.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }
            if (this.Tests.Count > 0) {
                // Both lines take their X from the first panel's question-mark box plus 10 px; the
                // second line sits 36 px to the right of the first.
                var x = this.Tests[0].QMarkBox.Location.X + 20 - 10;
                // For 3 panels of 30 px: panelsHeight = 3 * 50 = 150, and each line is 130 px
                // long, ending at the bottom of the last panel.
                var panelsHeight = this.Tests.Count * (this.Tests[0].Height + 20);
                // The lines start at the first panel's Y and stretch to the computed height, which
                // takes every panel to be as tall as the first.
                this.FirstDottedLine.Location = new Point(x, this.TitleLabel.Location.Y + this.TitleLabel.Height + 25);
                this.FirstDottedLine.Height = panelsHeight - 20;
                this.FirstDottedLine.SizeMode = PictureBoxSizeMode.StretchImage;
                this.SecondDottedLine.Location = new Point(x + 36, this.TitleLabel.Location.Y + this.TitleLabel.Height + 25);
                this.SecondDottedLine.Height = panelsHeight - 20;
                this.SecondDottedLine.SizeMode = PictureBoxSizeMode.StretchImage;
            } else {
                // With no panels shown, the lines are hidden instead of sized.
                this.FirstDottedLine.Visible = false;
                this.SecondDottedLine.Visible = false;
            }
            // Called with null arguments to set the initial state of Run Selected from the new
            // panels' checkboxes.
            this.CheckBox_CheckedChanged(null, null);
        }
		private void CheckBox_CheckedChanged(object sender, EventArgs e) {
			// Run Selected is enabled only while at least one checkbox is ticked; Any returns
			// false on an empty list, so it stays disabled.
			bool anyChecked=this.Tests.Any(stp=>stp.CheckBox.Checked);
			if(!anyChecked) {
				this._btns.RunSelectedBtn.Enabled = false;
				return;
			}
			this._btns.RunSelectedBtn.Enabled = true;
		}
	}
}
