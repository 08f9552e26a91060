namespace DiagToolGui
{
    partial class SingleTestPanel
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleTestPanel));
            this.StatusLabel = new System.Windows.Forms.Label();
            this.ProgressPic = new System.Windows.Forms.PictureBox();
            this.UserDataBtn = new AMT_SW_GUI.AMT_OuterButton(this.components);
            this.QMarkBox = new System.Windows.Forms.PictureBox();
            this.CheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QMarkBox)).BeginInit();
            this.SuspendLayout();
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.StatusLabel.Location = new System.Drawing.Point(299, 6);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(50, 18);
            this.StatusLabel.TabIndex = 2;
            this.StatusLabel.Text = "label1";
            // 
            // ProgressPic
            // 
            this.ProgressPic.Image = global::DiagToolGui.Properties.Resources.processing2;
            this.ProgressPic.Location = new System.Drawing.Point(299, 8);
            this.ProgressPic.Name = "ProgressPic";
            this.ProgressPic.Size = new System.Drawing.Size(16, 16);
            this.ProgressPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.ProgressPic.TabIndex = 4;
            this.ProgressPic.TabStop = false;
            this.ProgressPic.Visible = false;
            // 
            // UserDataBtn
            // 
            this.UserDataBtn.BackColor = System.Drawing.Color.Transparent;
            this.UserDataBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("UserDataBtn.BackgroundImage")));
            this.UserDataBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.UserDataBtn.FlatAppearance.BorderSize = 0;
            this.UserDataBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.UserDataBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.UserDataBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UserDataBtn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.UserDataBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.UserDataBtn.Location = new System.Drawing.Point(468, 1);
            this.UserDataBtn.Name = "UserDataBtn";
            this.UserDataBtn.Size = new System.Drawing.Size(100, 31);
            this.UserDataBtn.TabIndex = 3;
            this.UserDataBtn.Text = "User Data";
            this.UserDataBtn.UseVisualStyleBackColor = true;
            this.UserDataBtn.Click += new System.EventHandler(this.UserDataBtn_Click);
            // 
            // QMarkBox
            // 
            this.QMarkBox.Image = global::DiagToolGui.Properties.Resources.q_mark;
            this.QMarkBox.Location = new System.Drawing.Point(240, 9);
            this.QMarkBox.Name = "QMarkBox";
            this.QMarkBox.Size = new System.Drawing.Size(17, 17);
            this.QMarkBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.QMarkBox.TabIndex = 1;
            this.QMarkBox.TabStop = false;
            this.QMarkBox.Click += new System.EventHandler(this.QMarkBox_Click);
            // 
            // CheckBox
            // 
            this.CheckBox.AutoSize = true;
            this.CheckBox.Font = new System.Drawing.Font("Arial", 12F);
            this.CheckBox.Location = new System.Drawing.Point(0, 5);
            this.CheckBox.Name = "CheckBox";
            this.CheckBox.Size = new System.Drawing.Size(104, 22);
            this.CheckBox.TabIndex = 5;
            this.CheckBox.Text = "checkBox1";
            this.CheckBox.UseVisualStyleBackColor = true;
            // 
            // SingleTestPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.CheckBox);
            this.Controls.Add(this.ProgressPic);
            this.Controls.Add(this.UserDataBtn);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.QMarkBox);
            this.Name = "SingleTestPanel";
            this.Size = new System.Drawing.Size(600, 35);
            ((System.ComponentModel.ISupportInitialize)(this.ProgressPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QMarkBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public System.Windows.Forms.PictureBox QMarkBox;
        public System.Windows.Forms.Label StatusLabel;
        public AMT_SW_GUI.AMT_OuterButton UserDataBtn;
        public System.Windows.Forms.PictureBox ProgressPic;
        public System.Windows.Forms.CheckBox CheckBox;

    }
}
