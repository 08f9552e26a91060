using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using AMT_SW_GUI;
using System.ComponentModel;
namespace DiagToolGui {
    public class TestsFormButtons : ButtonSetControl {
        private IContainer components;
        public AMT_InnerButton BackBtn;
        public AMT_InnerButton RunSelectedBtn;
        public AMT_InnerButton AllTestsBtn;
        public AMT_InnerButton ResBtn;
        public AMT_InnerButton CloseBtn;

        //----------------------constructor
        public TestsFormButtons() {
            this.InitializeComponent();
            // Added right to left to match the screen, as MainScreen lays them out.
            this.OrderedButtonList = new List<Button>();
            this.OrderedButtonList.Add(this.CloseBtn);
            this.OrderedButtonList.Add(this.ResBtn);
            this.OrderedButtonList.Add(this.AllTestsBtn);
            this.OrderedButtonList.Add(this.RunSelectedBtn);
            this.OrderedButtonList.Add(this.BackBtn);
		}
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestsFormButtons));
            this.BackBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.RunSelectedBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.AllTestsBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.ResBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.CloseBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.SuspendLayout();
            // 
            // BackBtn
            // 
            this.BackBtn.BackColor = System.Drawing.Color.Transparent;
            this.BackBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BackBtn.BackgroundImage")));
            this.BackBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BackBtn.CanBeWide = false;
            this.BackBtn.FlatAppearance.BorderSize = 0;
            this.BackBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.BackBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.BackBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BackBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.BackBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.BackBtn.Location = new System.Drawing.Point(9, 22);
            this.BackBtn.Name = "BackBtn";
            this.BackBtn.Size = new System.Drawing.Size(75, 26);
            this.BackBtn.TabIndex = 0;
            this.BackBtn.Text = "Back";
            this.BackBtn.UseVisualStyleBackColor = false;
            // 
            // RunSelectedBtn
            // 
            this.RunSelectedBtn.BackColor = System.Drawing.Color.Transparent;
            this.RunSelectedBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("RunSelectedBtn.BackgroundImage")));
            this.RunSelectedBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.RunSelectedBtn.CanBeWide = false;
            this.RunSelectedBtn.FlatAppearance.BorderSize = 0;
            this.RunSelectedBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.RunSelectedBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.RunSelectedBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RunSelectedBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.RunSelectedBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.RunSelectedBtn.Location = new System.Drawing.Point(93, 22);
            this.RunSelectedBtn.Name = "RunSelectedBtn";
            this.RunSelectedBtn.Size = new System.Drawing.Size(110, 26);
            this.RunSelectedBtn.TabIndex = 1;
            this.RunSelectedBtn.Text = "Run Selected";
            this.RunSelectedBtn.UseVisualStyleBackColor = false;
            // 
            // AllTestsBtn
            // 
            this.AllTestsBtn.BackColor = System.Drawing.Color.Transparent;
            this.AllTestsBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("AllTestsBtn.BackgroundImage")));
            this.AllTestsBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.AllTestsBtn.CanBeWide = false;
            this.AllTestsBtn.FlatAppearance.BorderSize = 0;
            this.AllTestsBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.AllTestsBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.AllTestsBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.AllTestsBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.AllTestsBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.AllTestsBtn.Location = new System.Drawing.Point(212, 22);
            this.AllTestsBtn.Name = "AllTestsBtn";
            this.AllTestsBtn.Size = new System.Drawing.Size(80, 26);
            this.AllTestsBtn.TabIndex = 2;
            this.AllTestsBtn.Text = "Run All";
            this.AllTestsBtn.UseVisualStyleBackColor = false;
            // 
            // ResBtn
            // 
            this.ResBtn.BackColor = System.Drawing.Color.Transparent;
            this.ResBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ResBtn.BackgroundImage")));
            this.ResBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ResBtn.CanBeWide = false;
            this.ResBtn.FlatAppearance.BorderSize = 0;
            this.ResBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.ResBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.ResBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ResBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ResBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.ResBtn.Location = new System.Drawing.Point(301, 22);
            this.ResBtn.Name = "ResBtn";
            this.ResBtn.Size = new System.Drawing.Size(158, 26);
            this.ResBtn.TabIndex = 3;
            this.ResBtn.Text = "Proceed To Results";
            this.ResBtn.UseVisualStyleBackColor = false;
            // 
            // CloseBtn
            // 
            this.CloseBtn.BackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CloseBtn.BackgroundImage")));
            this.CloseBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CloseBtn.CanBeWide = false;
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.CloseBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.CloseBtn.Location = new System.Drawing.Point(468, 22);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(75, 26);
            this.CloseBtn.TabIndex = 4;
            this.CloseBtn.Text = "Close";
            this.CloseBtn.UseVisualStyleBackColor = false;
            // 
            // TestsFormButtons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.ResBtn);
            this.Controls.Add(this.AllTestsBtn);
            this.Controls.Add(this.RunSelectedBtn);
            this.Controls.Add(this.BackBtn);
            this.Name = "TestsFormButtons";
            this.Size = new System.Drawing.Size(552, 70);
            this.ResumeLayout(false);

        }
    }
}
