using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DiagToolPlugIn;

namespace DiagToolGui {
    /// <summary>
    /// First screen: the user picks the site the tool runs on. A new site raises
    /// RunningSiteSelected, so the scans are reloaded; the site already chosen raises Proceed.
    /// </summary>
    public class WelcomeForm : FormWithButtons {
        public event Action<RunningSite> RunningSiteSelected;
        public event Action Proceed;

        private bool SiteChosen = false;
        private RunningSite ChosenSite;

        public WelcomeForm() {
            InitializeComponent();
            Btns = new ButtonSetControl();
            Btns.OrderedButtonList = new List<Button>();
            Btns.OrderedButtonList.Add(NextBtn);
            Btns.Controls.Add(NextBtn);
        }

        private RunningSite SelectedSite {
            get {
                if (ConsoleRadio.Checked)
                    return RunningSite.ManagementConsole;
                if (VProRadio.Checked)
                    return RunningSite.vPro;
                return RunningSite.Any;
            }
        }

        private void NextBtn_Click(object sender, EventArgs e) {
            RunningSite site = SelectedSite;
            if (SiteChosen && site == ChosenSite) {
                Proceed();
                return;
            }
            SiteChosen = true;
            ChosenSite = site;
            RunningSiteSelected(site);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.SitePanel = new AMT_SW_GUI.InnerPane();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.ConsoleRadio = new System.Windows.Forms.RadioButton();
            this.VProRadio = new System.Windows.Forms.RadioButton();
            this.AnyRadio = new System.Windows.Forms.RadioButton();
            this.NextBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.SitePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // SitePanel
            // 
            this.SitePanel.BackColor = System.Drawing.Color.Transparent;
            this.SitePanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(192)))), ((int)(((byte)(223)))));
            this.SitePanel.Controls.Add(this.TitleLabel);
            this.SitePanel.Controls.Add(this.ConsoleRadio);
            this.SitePanel.Controls.Add(this.VProRadio);
            this.SitePanel.Controls.Add(this.AnyRadio);
            this.SitePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SitePanel.FillColor = System.Drawing.Color.Transparent;
            this.SitePanel.ForeColor = System.Drawing.Color.Black;
            this.SitePanel.Location = new System.Drawing.Point(0, 0);
            this.SitePanel.Margin = new System.Windows.Forms.Padding(0);
            this.SitePanel.Name = "SitePanel";
            this.SitePanel.RoundCorners = 5;
            this.SitePanel.Size = new System.Drawing.Size(521, 367);
            this.SitePanel.TabIndex = 0;
            // 
            // TitleLabel
            // 
            this.TitleLabel.AutoSize = true;
            this.TitleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.TitleLabel.Location = new System.Drawing.Point(21, 22);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(300, 19);
            this.TitleLabel.TabIndex = 0;
            this.TitleLabel.Text = "Where is this tool running?";
            // 
            // ConsoleRadio
            // 
            this.ConsoleRadio.AutoSize = true;
            this.ConsoleRadio.Font = new System.Drawing.Font("Arial", 12F);
            this.ConsoleRadio.Location = new System.Drawing.Point(40, 66);
            this.ConsoleRadio.Name = "ConsoleRadio";
            this.ConsoleRadio.Size = new System.Drawing.Size(300, 22);
            this.ConsoleRadio.TabIndex = 1;
            this.ConsoleRadio.Text = "On the management console";
            // 
            // VProRadio
            // 
            this.VProRadio.AutoSize = true;
            this.VProRadio.Checked = true;
            this.VProRadio.Font = new System.Drawing.Font("Arial", 12F);
            this.VProRadio.Location = new System.Drawing.Point(40, 106);
            this.VProRadio.Name = "VProRadio";
            this.VProRadio.Size = new System.Drawing.Size(300, 22);
            this.VProRadio.TabIndex = 2;
            this.VProRadio.TabStop = true;
            this.VProRadio.Text = "On the vPro platform";
            // 
            // AnyRadio
            // 
            this.AnyRadio.AutoSize = true;
            this.AnyRadio.Font = new System.Drawing.Font("Arial", 12F);
            this.AnyRadio.Location = new System.Drawing.Point(40, 146);
            this.AnyRadio.Name = "AnyRadio";
            this.AnyRadio.Size = new System.Drawing.Size(300, 22);
            this.AnyRadio.TabIndex = 3;
            this.AnyRadio.Text = "Any site (all tests)";
            // 
            // NextBtn
            // 
            this.NextBtn.BackColor = System.Drawing.Color.Transparent;
            this.NextBtn.CanBeWide = false;
            this.NextBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.NextBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.NextBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.NextBtn.Location = new System.Drawing.Point(9, 22);
            this.NextBtn.Name = "NextBtn";
            this.NextBtn.Size = new System.Drawing.Size(75, 26);
            this.NextBtn.TabIndex = 0;
            this.NextBtn.Text = "Next";
            this.NextBtn.UseVisualStyleBackColor = false;
            this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
            // 
            // WelcomeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(521, 367);
            this.Controls.Add(this.SitePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WelcomeForm";
            this.Text = "WelcomeForm";
            this.SitePanel.ResumeLayout(false);
            this.SitePanel.PerformLayout();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private AMT_SW_GUI.InnerPane SitePanel;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.RadioButton ConsoleRadio;
        private System.Windows.Forms.RadioButton VProRadio;
        private System.Windows.Forms.RadioButton AnyRadio;
        private AMT_SW_GUI.AMT_InnerButton NextBtn;
    }
}
