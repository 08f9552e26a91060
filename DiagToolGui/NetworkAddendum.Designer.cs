namespace DiagToolGui
{
    partial class NetworkAddendum
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.InterfaceBox = new System.Windows.Forms.ComboBox();
            this.BoxPanel = new System.Windows.Forms.Panel();
            this.InterfaceLabel = new System.Windows.Forms.Label();
            this.WiresharkLabel = new System.Windows.Forms.Label();
            this.BoxPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // InterfaceBox
            // 
            this.InterfaceBox.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.InterfaceBox.FormattingEnabled = true;
            this.InterfaceBox.Location = new System.Drawing.Point(139, 19);
            this.InterfaceBox.Name = "InterfaceBox";
            this.InterfaceBox.Size = new System.Drawing.Size(238, 24);
            this.InterfaceBox.TabIndex = 0;
            this.InterfaceBox.SelectedIndexChanged += new System.EventHandler(this.InterfaceBox_SelectedIndexChanged);
            // 
            // BoxPanel
            // 
            this.BoxPanel.Controls.Add(this.InterfaceLabel);
            this.BoxPanel.Controls.Add(this.InterfaceBox);
            this.BoxPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BoxPanel.Location = new System.Drawing.Point(20, 23);
            this.BoxPanel.Name = "BoxPanel";
            this.BoxPanel.Size = new System.Drawing.Size(501, 48);
            this.BoxPanel.TabIndex = 4;
            // 
            // InterfaceLabel
            // 
            this.InterfaceLabel.AutoSize = true;
            this.InterfaceLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.InterfaceLabel.Location = new System.Drawing.Point(0, 0);
            this.InterfaceLabel.Name = "InterfaceLabel";
            this.InterfaceLabel.Size = new System.Drawing.Size(273, 16);
            this.InterfaceLabel.TabIndex = 3;
            this.InterfaceLabel.Text = "Choose Intel® AMT\'s Listening interface:";
            // 
            // WiresharkLabel
            // 
            this.WiresharkLabel.AutoSize = true;
            this.WiresharkLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.WiresharkLabel.Location = new System.Drawing.Point(20, 0);
            this.WiresharkLabel.Name = "WiresharkLabel";
            this.WiresharkLabel.Size = new System.Drawing.Size(296, 16);
            this.WiresharkLabel.TabIndex = 5;
            this.WiresharkLabel.Text = "This scan can only run if wireshark is installed";
            // 
            // NetworkAddendum
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.WiresharkLabel);
            this.Controls.Add(this.BoxPanel);
            this.Name = "NetworkAddendum";
            this.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.Size = new System.Drawing.Size(521, 71);
            this.BoxPanel.ResumeLayout(false);
            this.BoxPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public System.Windows.Forms.ComboBox InterfaceBox;
        public System.Windows.Forms.Panel BoxPanel;
        public System.Windows.Forms.Label InterfaceLabel;
        public System.Windows.Forms.Label WiresharkLabel;
    }

}
