using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace DTool {
    /// <summary>
    /// Dialog that loads a certificate chain from a PEM, CER or PFX file. Collection and
    /// FullFileName stay null when the user cancels; a file that does not load is reported and the
    /// dialog stays open.
    /// </summary>
    public class LoadCert : Form {
        public X509Certificate2Collection Collection;
        public string FullFileName;
        public event EventHandler HelpRequest;

        public LoadCert() {
            InitializeComponent();
        }

        private void BrowseBtn_Click(object sender, EventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Certificate files (*.pem;*.cer;*.pfx)|*.pem;*.cer;*.pfx|All files (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK) {
                FileNameBox.Text = dialog.FileName;
            }
        }

        private void OkBtn_Click(object sender, EventArgs e) {
            X509Certificate2Collection col = CertAux.LoadCollectionFromFile(FileNameBox.Text);
            if (col == null || col.Count == 0) {
                ErrorLabel.Text = "\"" + FileNameBox.Text + "\" could not be loaded as a PEM, CER or PFX certificate file.";
                ErrorLabel.Visible = true;
                return;
            }
            Collection = col;
            FullFileName = FileNameBox.Text;
            Close();
        }

        private void CancelBtn_Click(object sender, EventArgs e) {
            Collection = null;
            FullFileName = null;
            Close();
        }

        private void HelpBtn_Click(object sender, EventArgs e) {
            if (HelpRequest != null) {
                HelpRequest(this, e);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.FileLabel = new System.Windows.Forms.Label();
            this.FileNameBox = new System.Windows.Forms.TextBox();
            this.BrowseBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.HelpBtn = new System.Windows.Forms.Button();
            this.ErrorLabel = new System.Windows.Forms.Label();
            this.OkBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.CancelBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.SuspendLayout();
            // 
            // FileLabel
            // 
            this.FileLabel.AutoSize = true;
            this.FileLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.FileLabel.Location = new System.Drawing.Point(12, 15);
            this.FileLabel.Name = "FileLabel";
            this.FileLabel.Size = new System.Drawing.Size(220, 16);
            this.FileLabel.TabIndex = 0;
            this.FileLabel.Text = "Certificate file (PEM, CER or PFX):";
            // 
            // FileNameBox
            // 
            this.FileNameBox.Font = new System.Drawing.Font("Arial", 10F);
            this.FileNameBox.Location = new System.Drawing.Point(15, 40);
            this.FileNameBox.Name = "FileNameBox";
            this.FileNameBox.Size = new System.Drawing.Size(330, 23);
            this.FileNameBox.TabIndex = 1;
            // 
            // BrowseBtn
            // 
            this.BrowseBtn.CanBeWide = false;
            this.BrowseBtn.Font = new System.Drawing.Font("Arial", 10F);
            this.BrowseBtn.Location = new System.Drawing.Point(355, 38);
            this.BrowseBtn.Name = "BrowseBtn";
            this.BrowseBtn.Size = new System.Drawing.Size(75, 26);
            this.BrowseBtn.TabIndex = 2;
            this.BrowseBtn.Text = "Browse";
            this.BrowseBtn.Click += new System.EventHandler(this.BrowseBtn_Click);
            // 
            // HelpBtn
            // 
            this.HelpBtn.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.HelpBtn.Location = new System.Drawing.Point(405, 8);
            this.HelpBtn.Name = "HelpBtn";
            this.HelpBtn.Size = new System.Drawing.Size(25, 25);
            this.HelpBtn.TabIndex = 3;
            this.HelpBtn.Text = "?";
            this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
            // 
            // ErrorLabel
            // 
            this.ErrorLabel.Font = new System.Drawing.Font("Arial", 9F);
            this.ErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.ErrorLabel.Location = new System.Drawing.Point(12, 72);
            this.ErrorLabel.Name = "ErrorLabel";
            this.ErrorLabel.Size = new System.Drawing.Size(418, 32);
            this.ErrorLabel.TabIndex = 4;
            this.ErrorLabel.Visible = false;
            // 
            // OkBtn
            // 
            this.OkBtn.CanBeWide = false;
            this.OkBtn.Font = new System.Drawing.Font("Arial", 11F);
            this.OkBtn.Location = new System.Drawing.Point(274, 110);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(75, 26);
            this.OkBtn.TabIndex = 5;
            this.OkBtn.Text = "Ok";
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.CanBeWide = false;
            this.CancelBtn.Font = new System.Drawing.Font("Arial", 11F);
            this.CancelBtn.Location = new System.Drawing.Point(355, 110);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 26);
            this.CancelBtn.TabIndex = 6;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // LoadCert
            // 
            this.AcceptButton = this.OkBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(445, 148);
            this.Controls.Add(this.FileLabel);
            this.Controls.Add(this.FileNameBox);
            this.Controls.Add(this.BrowseBtn);
            this.Controls.Add(this.HelpBtn);
            this.Controls.Add(this.ErrorLabel);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.CancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadCert";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Load Certificate";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label FileLabel;
        private System.Windows.Forms.TextBox FileNameBox;
        private AMT_SW_GUI.AMT_InnerButton BrowseBtn;
        private System.Windows.Forms.Button HelpBtn;
        private System.Windows.Forms.Label ErrorLabel;
        private AMT_SW_GUI.AMT_InnerButton OkBtn;
        private AMT_SW_GUI.AMT_InnerButton CancelBtn;
    }
}
