using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DTool;

namespace DiagToolGui {
    /// <summary>
    /// Last screen: shows the closed log's summary rows, the test totals and the results folder.
    /// </summary>
    public class ResultsForm : FormWithButtons {
        private DiagnosticsTool DTool;
        private ResultsFormButton _Btns;

        public ResultsForm(DiagnosticsTool DTool) {
            InitializeComponent();
            this.DTool = DTool;
            Btns = new ResultsFormButton();
            _Btns = (ResultsFormButton)Btns;
            _Btns.BackBtn.Click += delegate {
                InvokeBack();
            };
            _Btns.OpenBtn.Click += new EventHandler(OpenBtn_Click);
            _Btns.CloseBtn.Click += new EventHandler(CloseBtn_Click);
        }

        /// <summary>
        /// Reads the log as DiagnosticsTool last saved it, so CloseLog should run first.
        /// </summary>
        public void LoadRes() {
            ResultsList.Items.Clear();
            TotalsLabel.Text = "";
            XmlDocument doc = DTool.XmlResults;
            if (doc == null) {
                FolderLabel.Text = "Nothing has been logged yet.";
                return;
            }
            foreach (XmlNode row in doc.SelectNodes("/MsInfo/Category/Category[@name='Summary']/Data")) {
                ListViewItem item = new ListViewItem(row["Name"].InnerText);
                item.SubItems.Add(row["Type"].InnerText);
                item.SubItems.Add(row["Result"].InnerText);
                ResultsList.Items.Add(item);
            }
            StringBuilder totals = new StringBuilder();
            foreach (XmlNode total in doc.SelectNodes("/MsInfo/Category/Category[@name='Tests']/Data")) {
                totals.AppendLine(total["Item"].InnerText + ": " + total["Value"].InnerText);
            }
            TotalsLabel.Text = totals.ToString();
            FolderLabel.Text = "Results folder: " + DTool.LogPath;
        }

        private void OpenBtn_Click(object sender, EventArgs e) {
            try {
                Process.Start("explorer.exe", "\"" + DTool.LogPath + "\"");
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "Open Results Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CloseBtn_Click(object sender, EventArgs e) {
            DTool.CloseLog();
            Application.Exit();
        }

        private void InitializeComponent() {
            this.ResultsPanel = new AMT_SW_GUI.InnerPane();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.ResultsList = new System.Windows.Forms.ListView();
            this.NameColumn = new System.Windows.Forms.ColumnHeader();
            this.TypeColumn = new System.Windows.Forms.ColumnHeader();
            this.ResultColumn = new System.Windows.Forms.ColumnHeader();
            this.TotalsLabel = new System.Windows.Forms.Label();
            this.FolderLabel = new System.Windows.Forms.Label();
            this.ResultsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ResultsPanel
            // 
            this.ResultsPanel.BackColor = System.Drawing.Color.Transparent;
            this.ResultsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(192)))), ((int)(((byte)(223)))));
            this.ResultsPanel.Controls.Add(this.TitleLabel);
            this.ResultsPanel.Controls.Add(this.ResultsList);
            this.ResultsPanel.Controls.Add(this.TotalsLabel);
            this.ResultsPanel.Controls.Add(this.FolderLabel);
            this.ResultsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResultsPanel.FillColor = System.Drawing.Color.Transparent;
            this.ResultsPanel.ForeColor = System.Drawing.Color.Black;
            this.ResultsPanel.Location = new System.Drawing.Point(0, 0);
            this.ResultsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.ResultsPanel.Name = "ResultsPanel";
            this.ResultsPanel.RoundCorners = 5;
            this.ResultsPanel.Size = new System.Drawing.Size(521, 367);
            this.ResultsPanel.TabIndex = 0;
            // 
            // TitleLabel
            // 
            this.TitleLabel.AutoSize = true;
            this.TitleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.TitleLabel.Location = new System.Drawing.Point(21, 22);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(200, 19);
            this.TitleLabel.TabIndex = 0;
            this.TitleLabel.Text = "Results:";
            // 
            // ResultsList
            // 
            this.ResultsList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ResultsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumn,
            this.TypeColumn,
            this.ResultColumn});
            this.ResultsList.Font = new System.Drawing.Font("Arial", 10F);
            this.ResultsList.FullRowSelect = true;
            this.ResultsList.Location = new System.Drawing.Point(20, 55);
            this.ResultsList.Name = "ResultsList";
            this.ResultsList.Size = new System.Drawing.Size(480, 170);
            this.ResultsList.TabIndex = 1;
            this.ResultsList.View = System.Windows.Forms.View.Details;
            // 
            // NameColumn
            // 
            this.NameColumn.Text = "Name";
            this.NameColumn.Width = 200;
            // 
            // TypeColumn
            // 
            this.TypeColumn.Text = "Type";
            this.TypeColumn.Width = 80;
            // 
            // ResultColumn
            // 
            this.ResultColumn.Text = "Result";
            this.ResultColumn.Width = 180;
            // 
            // TotalsLabel
            // 
            this.TotalsLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.TotalsLabel.Location = new System.Drawing.Point(20, 235);
            this.TotalsLabel.Name = "TotalsLabel";
            this.TotalsLabel.Size = new System.Drawing.Size(480, 100);
            this.TotalsLabel.TabIndex = 2;
            // 
            // FolderLabel
            // 
            this.FolderLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.FolderLabel.Location = new System.Drawing.Point(20, 340);
            this.FolderLabel.Name = "FolderLabel";
            this.FolderLabel.Size = new System.Drawing.Size(480, 20);
            this.FolderLabel.TabIndex = 3;
            // 
            // ResultsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(521, 367);
            this.Controls.Add(this.ResultsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultsForm";
            this.Text = "ResultsForm";
            this.ResultsPanel.ResumeLayout(false);
            this.ResultsPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private AMT_SW_GUI.InnerPane ResultsPanel;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.ListView ResultsList;
        private System.Windows.Forms.ColumnHeader NameColumn;
        private System.Windows.Forms.ColumnHeader TypeColumn;
        private System.Windows.Forms.ColumnHeader ResultColumn;
        private System.Windows.Forms.Label TotalsLabel;
        private System.Windows.Forms.Label FolderLabel;
    }
}
