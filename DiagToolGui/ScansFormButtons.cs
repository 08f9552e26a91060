/*
 * Button strip holding Back, Start Scans, Proceed To Tests and Close buttons, all laid out by
 * InitializeComponent. The constructor then lists them in OrderedButtonList from right to left,
 * matching their X positions of 393, 217, 102 and 9.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using AMT_SW_GUI;
using System.ComponentModel;
namespace DiagToolGui {
    public class ScansFormButtons : ButtonSetControl {
        private IContainer components;
        public AMT_InnerButton BackBtn;
        public AMT_InnerButton RunBtn;
        public AMT_InnerButton CloseBtn;
        public AMT_InnerButton ProceedBtn;

        //----------------------constructor
        public ScansFormButtons() {
            this.InitializeComponent();
            // The list is filled only after InitializeComponent, because the button fields are
            // null until it has run.
            this.OrderedButtonList = new List<Button>();
            this.OrderedButtonList.Add(this.CloseBtn);
            this.OrderedButtonList.Add(this.ProceedBtn);
            this.OrderedButtonList.Add(this.RunBtn);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScansFormButtons));
            this.BackBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.RunBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.CloseBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.ProceedBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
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
            // RunBtn
            // 
            this.RunBtn.BackColor = System.Drawing.Color.Transparent;
            this.RunBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("RunBtn.BackgroundImage")));
            this.RunBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.RunBtn.CanBeWide = false;
            this.RunBtn.FlatAppearance.BorderSize = 0;
            this.RunBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.RunBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.RunBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RunBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.RunBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.RunBtn.Location = new System.Drawing.Point(102, 22);
            this.RunBtn.Name = "RunBtn";
            this.RunBtn.Size = new System.Drawing.Size(97, 26);
            this.RunBtn.TabIndex = 1;
            this.RunBtn.Text = "Start Scans";
            this.RunBtn.UseVisualStyleBackColor = false;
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
            this.CloseBtn.Location = new System.Drawing.Point(393, 22);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(75, 26);
            this.CloseBtn.TabIndex = 3;
            this.CloseBtn.Text = "Close";
            this.CloseBtn.UseVisualStyleBackColor = false;
            // 
            // ProceedBtn
            // 
            this.ProceedBtn.BackColor = System.Drawing.Color.Transparent;
            this.ProceedBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ProceedBtn.BackgroundImage")));
            this.ProceedBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ProceedBtn.CanBeWide = false;
            this.ProceedBtn.FlatAppearance.BorderSize = 0;
            this.ProceedBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.ProceedBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.ProceedBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ProceedBtn.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ProceedBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(59)))), ((int)(((byte)(108)))));
            this.ProceedBtn.Location = new System.Drawing.Point(217, 22);
            this.ProceedBtn.Name = "ProceedBtn";
            this.ProceedBtn.Size = new System.Drawing.Size(158, 26);
            this.ProceedBtn.TabIndex = 2;
            this.ProceedBtn.Text = "Proceed To Tests";
            this.ProceedBtn.UseVisualStyleBackColor = false;
            // 
            // ScansFormButtons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ProceedBtn);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.RunBtn);
            this.Controls.Add(this.BackBtn);
            this.Name = "ScansFormButtons";
            this.Size = new System.Drawing.Size(477, 70);
            this.ResumeLayout(false);

        }
    }
}
