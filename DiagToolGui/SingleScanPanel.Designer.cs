namespace DiagToolGui
{
    partial class SingleScanPanel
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
            this.StatusIcon = new System.Windows.Forms.PictureBox();
            this.ScanCheckBox = new System.Windows.Forms.CheckBox();
            this.QMarkBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.StatusIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QMarkBox)).BeginInit();
            this.SuspendLayout();
            // 
            // StatusIcon
            // 
            this.StatusIcon.Image = global::DiagToolGui.Properties.Resources.processing2;
            this.StatusIcon.Location = new System.Drawing.Point(363, 9);
            this.StatusIcon.Name = "StatusIcon";
            this.StatusIcon.Size = new System.Drawing.Size(22, 21);
            this.StatusIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.StatusIcon.TabIndex = 1;
            this.StatusIcon.TabStop = false;
            this.StatusIcon.Visible = false;
            // 
            // ScanCheckBox
            // 
            this.ScanCheckBox.AutoSize = true;
            this.ScanCheckBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ScanCheckBox.Location = new System.Drawing.Point(27, 5);
            this.ScanCheckBox.Name = "ScanCheckBox";
            this.ScanCheckBox.Size = new System.Drawing.Size(104, 22);
            this.ScanCheckBox.TabIndex = 2;
            this.ScanCheckBox.Text = "checkBox1";
            this.ScanCheckBox.UseVisualStyleBackColor = true;
            // 
            // QMarkBox
            // 
            this.QMarkBox.Image = global::DiagToolGui.Properties.Resources.q_mark;
            this.QMarkBox.Location = new System.Drawing.Point(292, 9);
            this.QMarkBox.Name = "QMarkBox";
            this.QMarkBox.Size = new System.Drawing.Size(17, 17);
            this.QMarkBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.QMarkBox.TabIndex = 3;
            this.QMarkBox.TabStop = false;
            this.QMarkBox.Click += new System.EventHandler(this.QMarkBox_Click);
            // 
            // SingleScanPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.QMarkBox);
            this.Controls.Add(this.ScanCheckBox);
            this.Controls.Add(this.StatusIcon);
            this.Name = "SingleScanPanel";
            this.Size = new System.Drawing.Size(600, 34);
            ((System.ComponentModel.ISupportInitialize)(this.StatusIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QMarkBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.PictureBox StatusIcon;
        public System.Windows.Forms.CheckBox ScanCheckBox;
        public System.Windows.Forms.PictureBox QMarkBox;
    }
}
