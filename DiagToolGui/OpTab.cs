using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AMT_SW_GUI;

namespace DiagToolGui {
    /// <summary>
    /// Tab representing one operation and its state.
    /// </summary>
    public class OpTab : UserControl {
        /// <summary>
        /// Defines the state of a tab: not available yet, in progress, or completed.
        /// </summary>
        public enum OpTabState {
            None, Working, Done
        }

        public Bitmap IconDisabledBitmap;
        public Bitmap IconEnabledBitmap;
        public event Action TabClicked;

        /// <summary>
        /// Internal variable containing the state of the current tab.
        /// </summary>
        private OpTab.OpTabState _state;

        /// <summary>
        /// Sets State last so the initial None appearance uses the bitmaps that were just assigned.
        /// Child controls forward clicks, because clicks on them never reach the panel.
        /// </summary>
        public OpTab(string label, Bitmap ieb, Bitmap idb) {
            InitializeComponent();
            OpLabel.Text = label;
            IconDisabledBitmap = idb;
            IconEnabledBitmap = ieb;
            State = OpTab.OpTabState.None;

            foreach (Control c in OpTabPnl.Controls) {
                c.MouseClick += new MouseEventHandler(OpTabPnl_MouseClick);
            }
        }

        public bool TabEnabled {
            get {
                return OpTabPnl.Enabled;
            }
            set {
                // The UserControl, the panel and the label are all toggled together, so the tab
                // looks and acts disabled as a single unit.
                Enabled = value;
                OpTabPnl.Enabled = value;
                OpLabel.Enabled = value;
                if (value) {
                    OpTabPnl.BackgroundImage = global::DiagToolGui.Properties.Resources.tab;
                    OpIcon.Image = IconEnabledBitmap;
                } else {
                    OpTabPnl.BackgroundImage = global::DiagToolGui.Properties.Resources.tab_dis;
                    OpIcon.Image = IconDisabledBitmap;
                }
                OpLabel.Refresh();
            }
        }

        /// <summary>
        /// Indicates the state of this tab. Every change also changes the appearance of this tab.
        /// </summary>
        public OpTab.OpTabState State {
            get {
                return _state;
            }
            // None disables the tab, while Working and Done enable it. Setting State always
            // overrides an earlier TabEnabled value.
            set {
                _state = value;
                Image newImage = null;
                switch (_state) {
                    case OpTab.OpTabState.None:
                        newImage = global::DiagToolGui.Properties.Resources.Untitled_7;
                        TabEnabled = false;
                        break;
                    case OpTab.OpTabState.Working:
                        newImage = global::DiagToolGui.Properties.Resources.Untitled_5;
                        TabEnabled = true;
                        break;
                    case OpTab.OpTabState.Done:
                        newImage = global::DiagToolGui.Properties.Resources.Untitled_6;
                        TabEnabled = true;
                        break;
                }
                OpStateIcon.Image = newImage;
            }
        }

        private void OpTabPnl_MouseClick(object sender, MouseEventArgs e) {
            // Only left clicks on an enabled tab count. TabClicked is raised with no subscriber
            // check, so a click throws if nothing is subscribed.
            if (OpTabPnl.Enabled && e.Button == MouseButtons.Left) {
                TabClicked();
            }
        }

        /// <summary>
        /// Bold or no bold.
        /// </summary>
        public void Bolden(bool bold) {
            Font OldFont = OpLabel.Font;
            if (bold) {
                // Builds a new Font from the current one, so the family and size are kept and only
                // the style changes.
                OpLabel.Font = new Font(OpLabel.Font, FontStyle.Bold);
            } else {
                OpLabel.Font = new Font(OpLabel.Font, FontStyle.Regular);
            }
            // The label owns its font, so the one replaced is released.
            OldFont.Dispose();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.OpTabPnl = new AMT_SW_GUI.InnerPane();
            this.OpStateIcon = new System.Windows.Forms.PictureBox();
            this.OpLabel = new System.Windows.Forms.Label();
            this.OpIcon = new System.Windows.Forms.PictureBox();
            this.OpTabPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OpStateIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OpIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // OpTabPnl
            // 
            this.OpTabPnl.BackColor = System.Drawing.Color.Transparent;
            this.OpTabPnl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.OpTabPnl.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(192)))), ((int)(((byte)(223)))));
            this.OpTabPnl.Controls.Add(this.OpStateIcon);
            this.OpTabPnl.Controls.Add(this.OpLabel);
            this.OpTabPnl.Controls.Add(this.OpIcon);
            this.OpTabPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OpTabPnl.FillColor = System.Drawing.Color.Transparent;
            this.OpTabPnl.Location = new System.Drawing.Point(0, 0);
            this.OpTabPnl.Name = "OpTabPnl";
            this.OpTabPnl.RoundCorners = 5;
            this.OpTabPnl.Size = new System.Drawing.Size(149, 76);
            this.OpTabPnl.TabIndex = 1;
            this.OpTabPnl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OpTabPnl_MouseClick);
            // 
            // OpStateIcon
            // 
            this.OpStateIcon.Image = global::DiagToolGui.Properties.Resources.Untitled_7;
            this.OpStateIcon.Location = new System.Drawing.Point(125, 58);
            this.OpStateIcon.Name = "OpStateIcon";
            this.OpStateIcon.Size = new System.Drawing.Size(14, 14);
            this.OpStateIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.OpStateIcon.TabIndex = 2;
            this.OpStateIcon.TabStop = false;
            // 
            // OpLabel
            // 
            this.OpLabel.AutoSize = true;
            this.OpLabel.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.OpLabel.Location = new System.Drawing.Point(57, 25);
            this.OpLabel.Name = "OpLabel";
            this.OpLabel.Size = new System.Drawing.Size(53, 24);
            this.OpLabel.TabIndex = 1;
            this.OpLabel.Text = "Scan";
            // 
            // OpIcon
            // 
            this.OpIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OpIcon.Location = new System.Drawing.Point(15, 20);
            this.OpIcon.Margin = new System.Windows.Forms.Padding(0);
            this.OpIcon.Name = "OpIcon";
            this.OpIcon.Size = new System.Drawing.Size(39, 38);
            this.OpIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.OpIcon.TabIndex = 0;
            this.OpIcon.TabStop = false;
            // 
            // OpTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.OpTabPnl);
            this.Name = "OpTab";
            this.Size = new System.Drawing.Size(149, 76);
            this.OpTabPnl.ResumeLayout(false);
            this.OpTabPnl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OpStateIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OpIcon)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private AMT_SW_GUI.InnerPane OpTabPnl;
        private System.Windows.Forms.PictureBox OpStateIcon;
        private System.Windows.Forms.Label OpLabel;
        private System.Windows.Forms.PictureBox OpIcon;

    }
}
