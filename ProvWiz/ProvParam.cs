/*
 * Runs a dialog that gathers the certificate names and the DNS suffix origin a provisioning test
 * needs, reading and writing them through test.Args. The constructor fills two AddNameControl
 * lists from the CN and SAN entries in test.Args. If an RCFG chain is present, it instead rebuilds
 * both lists from that chain's first certificate. Browse swaps in a certificate set loaded from a
 * file, while typing a name by hand discards any loaded set. On Ok, the input is checked, then
 * either the chain or the two name lists is stored back into test.Args, along with a 1/0 flag for
 * the suffix origin.
 */
using DTool;
using DiagToolPlugIn;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Linq;
using Microsoft.Win32;

namespace ProvWiz
{
    public class ProvParam : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel BtnPanel;
        private AMT_SW_GUI.AMT_InnerButton OkBtn;
        private AMT_SW_GUI.AMT_InnerButton CancelBtn;
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Panel CertPanel;
        private System.Windows.Forms.Panel SuffixPanel;
        private System.Windows.Forms.GroupBox RcfgGrpBox;
        private System.Windows.Forms.Panel BrowsePanel;
        private System.Windows.Forms.Panel NameListsPanel;
        private AMT_SW_GUI.AMT_InnerButton BrowseBtn;
        private System.Windows.Forms.ComboBox DnsOriginBox;
        private System.Windows.Forms.Label BrowseLabel;
        private System.Windows.Forms.Label DNSOriginReqLabel;
        private System.Windows.Forms.Label DnsOriginLabel;
        private System.Windows.Forms.GroupBox SuffixGrpBox;
        private System.Windows.Forms.Panel TitlePnl;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.PictureBox QMark;
        private System.Windows.Forms.Label CertName;

        private IDiagToolTestGuiPlugIn test;
        private AddNameControl CN;
        private AddNameControl SAN;
        /// <summary>
        /// Certificate set behind the name lists, or null when names were typed or none loaded;
        /// when non-null, OkBtn_Click saves it as a chain in place of the lists.
        /// </summary>
        public X509Certificate2Collection Collection;
        private String FullFileName;
        /// <summary>
        /// Maps each DNS suffix origin label to whether that origin counts as secure; its keys are
        /// also the combo box items.
        /// </summary>
        private Dictionary<String, Boolean> Origins;
        /// <summary>
        /// Set once in the constructor and read only by the help text to add the DNS suffix
        /// section.
        /// </summary>
        private Boolean DNSRequired;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; CertName starts with placeholder text that the constructor hides until
        /// a file is loaded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProvParam));
            this.BtnPanel = new System.Windows.Forms.Panel();
            this.OkBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.CancelBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.MainPanel = new System.Windows.Forms.Panel();
            this.CertPanel = new System.Windows.Forms.Panel();
            this.RcfgGrpBox = new System.Windows.Forms.GroupBox();
            this.NameListsPanel = new System.Windows.Forms.Panel();
            this.BrowsePanel = new System.Windows.Forms.Panel();
            this.BrowseLabel = new System.Windows.Forms.Label();
            this.BrowseBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.SuffixPanel = new System.Windows.Forms.Panel();
            this.SuffixGrpBox = new System.Windows.Forms.GroupBox();
            this.DNSOriginReqLabel = new System.Windows.Forms.Label();
            this.DnsOriginLabel = new System.Windows.Forms.Label();
            this.DnsOriginBox = new System.Windows.Forms.ComboBox();
            this.TitlePnl = new System.Windows.Forms.Panel();
            this.QMark = new System.Windows.Forms.PictureBox();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.CertName = new System.Windows.Forms.Label();
            this.BtnPanel.SuspendLayout();
            this.MainPanel.SuspendLayout();
            this.CertPanel.SuspendLayout();
            this.RcfgGrpBox.SuspendLayout();
            this.BrowsePanel.SuspendLayout();
            this.SuffixPanel.SuspendLayout();
            this.SuffixGrpBox.SuspendLayout();
            this.TitlePnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QMark)).BeginInit();
            this.SuspendLayout();
            // 
            // BtnPanel
            // 
            this.BtnPanel.Controls.Add(this.OkBtn);
            this.BtnPanel.Controls.Add(this.CancelBtn);
            this.BtnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BtnPanel.Location = new System.Drawing.Point(10, 487);
            this.BtnPanel.Name = "BtnPanel";
            this.BtnPanel.Size = new System.Drawing.Size(514, 47);
            this.BtnPanel.TabIndex = 0;
            // 
            // OkBtn
            // 
            this.OkBtn.BackColor = System.Drawing.Color.Transparent;
            this.OkBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("OkBtn.BackgroundImage")));
            this.OkBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.OkBtn.CanBeWide = false;
            this.OkBtn.FlatAppearance.BorderSize = 0;
            this.OkBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.OkBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.OkBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OkBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.OkBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.OkBtn.Location = new System.Drawing.Point(278, 12);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(75, 26);
            this.OkBtn.TabIndex = 1;
            this.OkBtn.Text = "Ok";
            this.OkBtn.UseVisualStyleBackColor = false;
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.BackColor = System.Drawing.Color.Transparent;
            this.CancelBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CancelBtn.BackgroundImage")));
            this.CancelBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelBtn.CanBeWide = false;
            this.CancelBtn.FlatAppearance.BorderSize = 0;
            this.CancelBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.CancelBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.CancelBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.CancelBtn.Location = new System.Drawing.Point(387, 12);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 26);
            this.CancelBtn.TabIndex = 0;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = false;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // MainPanel
            // 
            this.MainPanel.Controls.Add(this.CertPanel);
            this.MainPanel.Controls.Add(this.SuffixPanel);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(10, 48);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(514, 439);
            this.MainPanel.TabIndex = 1;
            // 
            // CertPanel
            // 
            this.CertPanel.Controls.Add(this.RcfgGrpBox);
            this.CertPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CertPanel.Location = new System.Drawing.Point(0, 0);
            this.CertPanel.Name = "CertPanel";
            this.CertPanel.Size = new System.Drawing.Size(514, 346);
            this.CertPanel.TabIndex = 0;
            // 
            // RcfgGrpBox
            // 
            this.RcfgGrpBox.Controls.Add(this.NameListsPanel);
            this.RcfgGrpBox.Controls.Add(this.BrowsePanel);
            this.RcfgGrpBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RcfgGrpBox.Font = new System.Drawing.Font("Arial", 10F);
            this.RcfgGrpBox.Location = new System.Drawing.Point(0, 0);
            this.RcfgGrpBox.Name = "RcfgGrpBox";
            this.RcfgGrpBox.Padding = new System.Windows.Forms.Padding(10, 10, 10, 3);
            this.RcfgGrpBox.Size = new System.Drawing.Size(514, 346);
            this.RcfgGrpBox.TabIndex = 0;
            this.RcfgGrpBox.TabStop = false;
            this.RcfgGrpBox.Text = "RCFG certificate";
            // 
            // NameListsPanel
            // 
            this.NameListsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NameListsPanel.Location = new System.Drawing.Point(10, 26);
            this.NameListsPanel.Name = "NameListsPanel";
            this.NameListsPanel.Size = new System.Drawing.Size(494, 266);
            this.NameListsPanel.TabIndex = 3;
            // 
            // BrowsePanel
            // 
            this.BrowsePanel.Controls.Add(this.CertName);
            this.BrowsePanel.Controls.Add(this.BrowseLabel);
            this.BrowsePanel.Controls.Add(this.BrowseBtn);
            this.BrowsePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BrowsePanel.Location = new System.Drawing.Point(10, 292);
            this.BrowsePanel.Name = "BrowsePanel";
            this.BrowsePanel.Size = new System.Drawing.Size(494, 51);
            this.BrowsePanel.TabIndex = 2;
            // 
            // BrowseLabel
            // 
            this.BrowseLabel.AutoSize = true;
            this.BrowseLabel.Location = new System.Drawing.Point(17, 17);
            this.BrowseLabel.Name = "BrowseLabel";
            this.BrowseLabel.Size = new System.Drawing.Size(166, 16);
            this.BrowseLabel.TabIndex = 3;
            this.BrowseLabel.Text = "Load Certificate from file:";
            // 
            // BrowseBtn
            // 
            this.BrowseBtn.BackColor = System.Drawing.Color.Transparent;
            this.BrowseBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BrowseBtn.BackgroundImage")));
            this.BrowseBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BrowseBtn.CanBeWide = false;
            this.BrowseBtn.FlatAppearance.BorderSize = 0;
            this.BrowseBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.BrowseBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.BrowseBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BrowseBtn.Font = new System.Drawing.Font("Arial", 10F);
            this.BrowseBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.BrowseBtn.Location = new System.Drawing.Point(206, 14);
            this.BrowseBtn.Name = "BrowseBtn";
            this.BrowseBtn.Size = new System.Drawing.Size(75, 26);
            this.BrowseBtn.TabIndex = 1;
            this.BrowseBtn.Text = "Browse";
            this.BrowseBtn.UseVisualStyleBackColor = false;
            this.BrowseBtn.Click += new System.EventHandler(this.BrowseBtn_Click);
            // 
            // SuffixPanel
            // 
            this.SuffixPanel.Controls.Add(this.SuffixGrpBox);
            this.SuffixPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SuffixPanel.Location = new System.Drawing.Point(0, 346);
            this.SuffixPanel.Name = "SuffixPanel";
            this.SuffixPanel.Size = new System.Drawing.Size(514, 93);
            this.SuffixPanel.TabIndex = 1;
            // 
            // SuffixGrpBox
            // 
            this.SuffixGrpBox.Controls.Add(this.DNSOriginReqLabel);
            this.SuffixGrpBox.Controls.Add(this.DnsOriginLabel);
            this.SuffixGrpBox.Controls.Add(this.DnsOriginBox);
            this.SuffixGrpBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SuffixGrpBox.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.SuffixGrpBox.Location = new System.Drawing.Point(0, 0);
            this.SuffixGrpBox.Name = "SuffixGrpBox";
            this.SuffixGrpBox.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.SuffixGrpBox.Size = new System.Drawing.Size(514, 93);
            this.SuffixGrpBox.TabIndex = 4;
            this.SuffixGrpBox.TabStop = false;
            this.SuffixGrpBox.Text = "DNS Suffix";
            // 
            // DNSOriginReqLabel
            // 
            this.DNSOriginReqLabel.AutoSize = true;
            this.DNSOriginReqLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.DNSOriginReqLabel.Location = new System.Drawing.Point(13, 56);
            this.DNSOriginReqLabel.Name = "DNSOriginReqLabel";
            this.DNSOriginReqLabel.Size = new System.Drawing.Size(275, 16);
            this.DNSOriginReqLabel.TabIndex = 3;
            this.DNSOriginReqLabel.Text = "Please provide the method it was inserted:";
            // 
            // DnsOriginLabel
            // 
            this.DnsOriginLabel.AutoSize = true;
            this.DnsOriginLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.DnsOriginLabel.Location = new System.Drawing.Point(13, 30);
            this.DnsOriginLabel.Name = "DnsOriginLabel";
            this.DnsOriginLabel.Size = new System.Drawing.Size(219, 16);
            this.DnsOriginLabel.TabIndex = 2;
            this.DnsOriginLabel.Text = "A DNS suffix was supplied to Intel(R) AMT.";
            // 
            // DnsOriginBox
            // 
            this.DnsOriginBox.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DnsOriginBox.ForeColor = System.Drawing.Color.Black;
            this.DnsOriginBox.FormattingEnabled = true;
            this.DnsOriginBox.Location = new System.Drawing.Point(305, 53);
            this.DnsOriginBox.Name = "DnsOriginBox";
            this.DnsOriginBox.Size = new System.Drawing.Size(172, 24);
            this.DnsOriginBox.TabIndex = 1;
            this.DnsOriginBox.SelectedIndexChanged += new System.EventHandler(this.DnsOriginBox_SelectedIndexChanged);
            // 
            // TitlePnl
            // 
            this.TitlePnl.Controls.Add(this.QMark);
            this.TitlePnl.Controls.Add(this.TitleLabel);
            this.TitlePnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePnl.Location = new System.Drawing.Point(10, 10);
            this.TitlePnl.Name = "TitlePnl";
            this.TitlePnl.Size = new System.Drawing.Size(514, 38);
            this.TitlePnl.TabIndex = 0;
            // 
            // QMark
            // 
            this.QMark.Image = global::ProvWiz.Properties.Resources.q_mark;
            this.QMark.Location = new System.Drawing.Point(362, 4);
            this.QMark.Name = "QMark";
            this.QMark.Size = new System.Drawing.Size(17, 17);
            this.QMark.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.QMark.TabIndex = 1;
            this.QMark.TabStop = false;
            this.QMark.MouseClick += new System.Windows.Forms.MouseEventHandler(this.QMark_MouseClick);
            // 
            // TitleLabel
            // 
            this.TitleLabel.AutoSize = true;
            this.TitleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.TitleLabel.Location = new System.Drawing.Point(10, 4);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(346, 19);
            this.TitleLabel.TabIndex = 0;
            this.TitleLabel.Text = "Please provide required data, for help press:";
            // 
            // CertName
            // 
            this.CertName.AutoSize = true;
            this.CertName.Location = new System.Drawing.Point(308, 17);
            this.CertName.Name = "CertName";
            this.CertName.Size = new System.Drawing.Size(46, 16);
            this.CertName.TabIndex = 4;
            this.CertName.Text = "label1";
            // 
            // ProvParam
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 544);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.TitlePnl);
            this.Controls.Add(this.BtnPanel);
            this.Name = "ProvParam";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Text = "ProvParam";
            this.BtnPanel.ResumeLayout(false);
            this.MainPanel.ResumeLayout(false);
            this.CertPanel.ResumeLayout(false);
            this.RcfgGrpBox.ResumeLayout(false);
            this.BrowsePanel.ResumeLayout(false);
            this.BrowsePanel.PerformLayout();
            this.SuffixPanel.ResumeLayout(false);
            this.SuffixGrpBox.ResumeLayout(false);
            this.SuffixGrpBox.PerformLayout();
            this.TitlePnl.ResumeLayout(false);
            this.TitlePnl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QMark)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Expects test.Args to hold the DNSSuffix string, CNs and SANs as List&lt;string&gt;, and
        /// RCFGCert as an X509Chain or null; other types fail the casts here.
        /// </summary>
        public ProvParam(IDiagToolTestGuiPlugIn test)
        {
            InitializeComponent();

            this.test = test;
            CN = new AddNameControl("Common Names");
            SAN = new AddNameControl("Subject Alternate Names");

            NameListsPanel.Controls.Add(CN);
            CN.Location = new System.Drawing.Point(3, 10);
            CN.Width = NameListsPanel.Width - 10;
            NameListsPanel.Controls.Add(SAN);
            // Stacks SAN 3 pixels under CN: with CN 100 pixels tall, SAN starts at y = 10 + 100 +
            // 3 = 113.
            SAN.Location = new System.Drawing.Point(3, 10+CN.Height+3);
            SAN.Width = NameListsPanel.Width - 10;
            // Lines up the Browse button and label with CN's Add button and name label, shifted 3
            // pixels right, keeping their own vertical positions.
            BrowseBtn.Location = new System.Drawing.Point(CN.AddBtn.Location.X + 3, BrowseBtn.Location.Y);
            BrowseLabel.Location = new System.Drawing.Point(CN.NameLabel.Location.X + 3, BrowseLabel.Location.Y);
            CN.ManualNameEntered += ManualNameEntered;
            SAN.ManualNameEntered += ManualNameEntered;

            // initialize Origins DNS Suffix list
            Origins = new Dictionary<String, Boolean>();
            // Mebx and OEM Customization count as secure origins, SW Agent does not; OkBtn_Click
            // stores this value as SuffixIsSecure.
            Origins.Add("Mebx", true);
            Origins.Add("SW Agent", false);
            Origins.Add("OEM Customization", true);
            DnsOriginBox.Items.AddRange(Origins.Keys.ToArray());

            // if no DNS suffix do not ask to chose DNS origin
            if (!String.IsNullOrEmpty((String)test.Args[Properties.Resources.DNSSuffix]))
            {
                DnsOriginBox.Visible = true;
                DnsOriginLabel.Visible = true;
                DNSOriginReqLabel.Visible = true;
                // This placeholder is not one of the items, so OkBtn_Click rejects it until the
                // user picks one.
                DnsOriginBox.Text = "Select method";
                // Only decides whether the help text explains the DNS suffix; OkBtn_Click re-reads
                // test.Args itself.
                DNSRequired = true;
                SuffixPanel.Visible = true;
            }
            else
            {
                DNSOriginReqLabel.Visible = false;
                DnsOriginBox.Visible = false;
                DnsOriginLabel.Visible = false;
                DNSRequired = false;
                SuffixPanel.Visible = false;
            }


            // We may have CNs and SANs, load those
            foreach (String name in (List<string>)test.Args[Properties.Resources.CNs])
            {
                // These entries are replaced if a chain is also present, because
                // LoadListsFromCollection clears both lists before refilling them.
                CN.AddNameToList(name);
            }
            foreach (String name in (List<string>)test.Args[Properties.Resources.SANs])
            {
                SAN.AddNameToList(name);
            }
            // OR
            // We may have the full chain, load from the chain
            if (test.Args[Properties.Resources.RCFGCert] != null)
            {
                Collection = new X509Certificate2Collection();
                X509Chain chain = (X509Chain)test.Args[Properties.Resources.RCFGCert];
                foreach (X509ChainElement el in chain.ChainElements)
                {
                    // Chain element order is kept, so Collection[0] is the chain's end
                    // certificate, which is the one LoadListsFromCollection reads names from.
                    Collection.Add(el.Certificate);
                }
                LoadListsFromCollection();
            }

            // Hidden even after loading a chain from test.Args, since no file name is known for
            // it.
            CertName.Visible = false;
        }

        /// <summary>
        /// Once a name is typed, the loaded certificate set no longer matches the lists, so it is
        /// dropped and OkBtn_Click saves the typed lists instead.
        /// </summary>
        private void ManualNameEntered()
        {
            Collection = null;
            CertName.Text = null;
            CertName.Visible = false;
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BrowseBtn_Click(object sender, EventArgs e)
        {
            LoadCert lc = new LoadCert();
            lc.FormClosed += lc_FormClosed;
            // ShowDialog blocks, and lc_FormClosed runs before Dispose, so the dialog's properties
            // are still readable in the handler.
            lc.ShowDialog();
            lc.Dispose();
        }

        void lc_FormClosed(object sender, FormClosedEventArgs e)
        {
            LoadCert lc = (LoadCert)sender;
            if (String.IsNullOrEmpty(lc.FullFileName))
            {
                return; // no file selected and user closed - nothing changed.
            }
            // If the dialog returns a null or empty collection, LoadListsFromCollection returns
            // early and the old names stay listed.
            Collection = lc.Collection;
            FullFileName = lc.FullFileName;
            // Shows only the text after the last backslash: "C:\certs\rcfg.pfx" gives "rcfg.pfx",
            // and a path without one gives the whole string, since -1 + 1 = 0.
            CertName.Text = FullFileName.Substring(FullFileName.LastIndexOf('\\') + 1);
            CertName.Visible = true;
            LoadListsFromCollection();
        }

        /// <summary>
        /// Reads names only from the first certificate; an empty or null set leaves both lists
        /// untouched, while a null name list from PKIParams leaves that list empty after clearing.
        /// </summary>
        private void LoadListsFromCollection()
        {
            if (Collection == null || Collection.Count == 0)
            {
                return;
            }
            X509Certificate2 cert = Collection[0];
            List<String> cns = PKIParams.GetCNs(cert);
            CN.ClearList();
            if (cns != null)
            {
                foreach (String s in cns)
                {
                    CN.AddNameToList(s);
                }
            }
            List<String> sans = PKIParams.GetSANs(cert);
            SAN.ClearList();
            if (sans != null)
            {
                foreach (String s in sans)
                {
                    SAN.AddNameToList(s);
                }
            }
            CN.Refresh();
            SAN.Refresh();

        }

        private void DnsOriginBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Undoes the red highlight OkBtn_Click sets when no valid origin was chosen.
            DNSOriginReqLabel.ForeColor = System.Drawing.Color.Black;
            DnsOriginBox.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Runs the checks before any write, so an early return leaves both the form and test.Args
        /// unchanged.
        /// </summary>
        private void OkBtn_Click(object sender, EventArgs e)
	    {
            Boolean dns_suffix_provided = false;
            Boolean dns_suffix_from_secure_source = false;

            // validate DNS origin form 
            if (!String.IsNullOrEmpty((String)test.Args[Properties.Resources.DNSSuffix]))
            {
                dns_suffix_provided = true;
                // Text typed into the box is accepted only if it exactly matches a key, since the
                // check is on Text rather than the selected index.
                if (!Origins.ContainsKey(DnsOriginBox.Text))
                {
                    DNSOriginReqLabel.ForeColor = System.Drawing.Color.Red;
                    DnsOriginBox.ForeColor = System.Drawing.Color.Red;
                    MessageBox.Show("Source of DNS suffix not provided, please provide it.", "DNS suffix source missing", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
		        dns_suffix_from_secure_source = Origins[DnsOriginBox.Text];
            }

            // Validate Provision certificate
            if (Collection == null && CN.Count == 0 && SAN.Count == 0)
            {
                // At least one source is required: a loaded certificate set or a name in either
                // list.
                MessageBox.Show("No Common Name (CN), Subject Alternate Name (SAN) or RCFG certificate chain provided.", "Common Name missing", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return; // form not ok, stay open
            }

            // Save DNS suffix origin param
            if (dns_suffix_provided)
            {
                // Stored as int 1 or 0 rather than a Boolean, and only when a suffix exists;
                // otherwise any earlier value is left in place.
                test.Args[Properties.Resources.SuffixIsSecure] = dns_suffix_from_secure_source ? 1 : 0;
            }

            // Save parameters
            if (Collection != null)
            {
                // When a chain is saved, the CNs and SANs entries keep whatever they held before;
                // the lists are written only when no set is loaded.
                X509Chain chain = DTool.CertAux.ChainFromCollection(Collection);
                test.Args[Properties.Resources.RCFGCert] = chain;
            }
            else
            {
                test.Args[Properties.Resources.CNs] = CN.ToList();
                test.Args[Properties.Resources.SANs] = SAN.ToList();
            }
            // Close the form
            Close();
        }

        private void QMark_MouseClick(object sender, MouseEventArgs e)
        {
            string text = "In order to run PKI provisioning test, " +
                            "\r\nthe certificate with which RCFG provisioning was or will be attempted should be provided." +
                            "\r\nYou may provide just the leaf of the chain or the entire chain." +
                            "\r\nPlease use the \"Browse\" button in the box labeled \"RCFG Certificate\" to load a pfx or pem file containing the chain." +
                            "\r\n\r\nAltenatively, you may choose to provide only the Common Names and Subject Alternate Names of this certificate." +
                            "\r\nUse boxes with corresponding names to enter data that way.";
            if (DNSRequired)
            {
                // The DNS origin help is appended only when a suffix was present when the form
                // opened.
                text = text + "\n\nAlso, since a DNS suffix was found in the scan of Intel(R) AMT, the test needs to knwo how it was provided to AMT." +
                    "\nThis is needed in order to determine whether the suffix can be considered from a secure source." +
                    "\nA DNS suffix can be inserted either from a SW agent, Mebx or by OEM in pre production stage." +
                    "\nPlease choose insertion method from drop box under the \"DNS Suffix\" Box.";
            }
            MessageBox.Show(text, "Provisioning parameters", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        

    }
}
