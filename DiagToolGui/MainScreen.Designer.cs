namespace DiagToolGui
{
    partial class MainScreen
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MainPanel = new AMT_SW_GUI.InnerPane();
            this.WorkPanel = new System.Windows.Forms.Panel();
            this.MainInnerPanel = new AMT_SW_GUI.InnerPane();
            this.ButtonPanel = new System.Windows.Forms.Panel();
            this.SidePanel = new System.Windows.Forms.Panel();
            this.TabPanel = new System.Windows.Forms.Panel();
            this.OrangeRec = new AMT_SW_GUI.InnerPane();
            this.label1 = new System.Windows.Forms.Label();
            this.MainPanel.SuspendLayout();
            this.WorkPanel.SuspendLayout();
            this.SidePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainPanel.BackColor = System.Drawing.Color.Transparent;
            this.MainPanel.BorderColor = System.Drawing.Color.Transparent;
            this.MainPanel.Controls.Add(this.WorkPanel);
            this.MainPanel.Controls.Add(this.SidePanel);
            this.MainPanel.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(219)))), ((int)(((byte)(230)))));
            this.MainPanel.Location = new System.Drawing.Point(25, 60);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.RoundCorners = 5;
            this.MainPanel.Size = new System.Drawing.Size(779, 506);
            this.MainPanel.TabIndex = 0;
            // 
            // WorkPanel
            // 
            this.WorkPanel.Controls.Add(this.MainInnerPanel);
            this.WorkPanel.Controls.Add(this.ButtonPanel);
            this.WorkPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WorkPanel.Location = new System.Drawing.Point(169, 0);
            this.WorkPanel.Name = "WorkPanel";
            this.WorkPanel.Size = new System.Drawing.Size(610, 506);
            this.WorkPanel.TabIndex = 2;
            // 
            // MainInnerPanel
            // 
            this.MainInnerPanel.BackColor = System.Drawing.Color.Transparent;
            this.MainInnerPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(192)))), ((int)(((byte)(223)))));
            this.MainInnerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainInnerPanel.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.MainInnerPanel.Location = new System.Drawing.Point(0, 0);
            this.MainInnerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.MainInnerPanel.Name = "MainInnerPanel";
            this.MainInnerPanel.Padding = new System.Windows.Forms.Padding(0, 13, 10, 0);
            this.MainInnerPanel.RoundCorners = 5;
            this.MainInnerPanel.Size = new System.Drawing.Size(610, 436);
            this.MainInnerPanel.TabIndex = 0;
            // 
            // ButtonPanel
            // 
            this.ButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonPanel.Location = new System.Drawing.Point(0, 436);
            this.ButtonPanel.Name = "ButtonPanel";
            this.ButtonPanel.Size = new System.Drawing.Size(610, 70);
            this.ButtonPanel.TabIndex = 1;
            // 
            // SidePanel
            // 
            this.SidePanel.Controls.Add(this.TabPanel);
            this.SidePanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.SidePanel.Location = new System.Drawing.Point(0, 0);
            this.SidePanel.Name = "SidePanel";
            this.SidePanel.Size = new System.Drawing.Size(169, 506);
            this.SidePanel.TabIndex = 7;
            // 
            // TabPanel
            // 
            this.TabPanel.BackColor = System.Drawing.Color.Transparent;
            this.TabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TabPanel.Location = new System.Drawing.Point(0, 0);
            this.TabPanel.Margin = new System.Windows.Forms.Padding(0);
            this.TabPanel.Name = "TabPanel";
            this.TabPanel.Size = new System.Drawing.Size(169, 506);
            this.TabPanel.TabIndex = 1;
            // 
            // OrangeRec
            // 
            this.OrangeRec.BackColor = System.Drawing.Color.Transparent;
            this.OrangeRec.BorderColor = System.Drawing.Color.Transparent;
            this.OrangeRec.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(99)))), ((int)(((byte)(21)))));
            this.OrangeRec.Location = new System.Drawing.Point(10, 52);
            this.OrangeRec.Name = "OrangeRec";
            this.OrangeRec.RoundCorners = 5;
            this.OrangeRec.Size = new System.Drawing.Size(114, 107);
            this.OrangeRec.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(20, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(477, 22);
            this.label1.TabIndex = 0;
            this.label1.Text = "Intel® Active Management Technology Diagnostics Tool";
            // 
            // MainScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.BackgroundImage = global::DiagToolGui.Properties.Resources.bck;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(815, 590);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.OrangeRec);
            this.Name = "MainScreen";
            this.Text = "Intel® AMT Diagnostics Tool";
            this.TransparencyKey = System.Drawing.Color.Maroon;
            this.MainPanel.ResumeLayout(false);
            this.WorkPanel.ResumeLayout(false);
            this.SidePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private AMT_SW_GUI.InnerPane MainPanel;
        private AMT_SW_GUI.InnerPane OrangeRec;
        private System.Windows.Forms.Panel WorkPanel;
        private AMT_SW_GUI.InnerPane MainInnerPanel;
        private System.Windows.Forms.Panel TabPanel;
        private System.Windows.Forms.Panel SidePanel;
        private System.Windows.Forms.Panel ButtonPanel;
        private System.Windows.Forms.Label label1;
    }
}
