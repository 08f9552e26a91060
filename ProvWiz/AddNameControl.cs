/*
 * A group box where the user types names into a text box and collects them in a list box. Names
 * are added with the Add button or Enter, and the selected one is removed with the Remove button
 * or Delete. Each button's enabled state follows whether there is text to add or items to remove.
 * Callers can seed names with AddNameToList, empty the list with ClearList, and read it back with
 * Count and ToList. ManualNameEntered tells them when a typed name has been added.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ProvWiz
{
    public class AddNameControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private TextBox NameTextBox;
        private AMT_SW_GUI.AMT_InnerButton RemoveBtn;
        private GroupBox MainBox;
        public AMT_SW_GUI.AMT_InnerButton AddBtn;
        public Label NameLabel;
        private ListBox NameList;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNameControl));
            this.NameTextBox = new TextBox();
            this.NameList = new ListBox();
            this.MainBox = new GroupBox();
            this.NameLabel = new Label();
            this.AddBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.RemoveBtn = new AMT_SW_GUI.AMT_InnerButton(this.components);
            this.MainBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // NameTextBox
            // 
            this.NameTextBox.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.NameTextBox.Location = new Point(60, 22);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new Size(100, 23);
            this.NameTextBox.TabIndex = 1;
            this.NameTextBox.TextChanged += new EventHandler(this.NameTextBox_TextChanged);
            this.NameTextBox.KeyPress += new KeyPressEventHandler(this.NameTextBox_KeyPress);
            // 
            // NameList
            // 
            this.NameList.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.NameList.FormattingEnabled = true;
            this.NameList.HorizontalScrollbar = true;
            this.NameList.ItemHeight = 16;
            this.NameList.Location = new Point(271, 22);
            this.NameList.Name = "NameList";
            this.NameList.Size = new Size(138, 68);
            this.NameList.TabIndex = 4;
            this.NameList.KeyDown += new KeyEventHandler(this.NameList_KeyDown);
            // 
            // MainBox
            // 
            this.MainBox.Controls.Add(this.NameLabel);
            this.MainBox.Controls.Add(this.NameList);
            this.MainBox.Controls.Add(this.AddBtn);
            this.MainBox.Controls.Add(this.RemoveBtn);
            this.MainBox.Controls.Add(this.NameTextBox);
            this.MainBox.Dock = DockStyle.Fill;
            this.MainBox.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.MainBox.Location = new Point(0, 0);
            this.MainBox.Name = "MainBox";
            this.MainBox.Size = new Size(415, 98);
            this.MainBox.TabIndex = 5;
            this.MainBox.TabStop = false;
            this.MainBox.Text = "Common Names";
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.NameLabel.Location = new Point(6, 22);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new Size(48, 16);
            this.NameLabel.TabIndex = 5;
            this.NameLabel.Text = "Name:";
            // 
            // AddBtn
            // 
            this.AddBtn.AutoSize = true;
            this.AddBtn.BackColor = Color.Transparent;
            this.AddBtn.BackgroundImage = ((Image)(resources.GetObject("AddBtn.BackgroundImage")));
            this.AddBtn.BackgroundImageLayout = ImageLayout.Stretch;
            this.AddBtn.CanBeWide = false;
            this.AddBtn.FlatAppearance.BorderSize = 0;
            this.AddBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.AddBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.AddBtn.FlatStyle = FlatStyle.Flat;
            this.AddBtn.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.AddBtn.ForeColor = Color.FromArgb(0, 59, 108);
            this.AddBtn.Location = new Point(179, 22);
            this.AddBtn.Name = "AddBtn";
            this.AddBtn.Size = new Size(71, 26);
            this.AddBtn.TabIndex = 3;
            this.AddBtn.Text = "Add";
            this.AddBtn.UseVisualStyleBackColor = false;
            this.AddBtn.Click += new EventHandler(this.AddBtn_Click);
            // 
            // RemoveBtn
            // 
            this.RemoveBtn.AutoSize = true;
            this.RemoveBtn.BackColor = Color.Transparent;
            this.RemoveBtn.BackgroundImage = ((Image)(resources.GetObject("RemoveBtn.BackgroundImage")));
            this.RemoveBtn.BackgroundImageLayout = ImageLayout.Stretch;
            this.RemoveBtn.CanBeWide = false;
            this.RemoveBtn.FlatAppearance.BorderSize = 0;
            this.RemoveBtn.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.RemoveBtn.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.RemoveBtn.FlatStyle = FlatStyle.Flat;
            this.RemoveBtn.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.RemoveBtn.ForeColor = Color.FromArgb(0, 59, 108);
            this.RemoveBtn.Location = new Point(180, 54);
            this.RemoveBtn.Name = "RemoveBtn";
            this.RemoveBtn.Size = new Size(70, 26);
            this.RemoveBtn.TabIndex = 2;
            this.RemoveBtn.Text = "Remove";
            this.RemoveBtn.UseVisualStyleBackColor = false;
            this.RemoveBtn.Click += new EventHandler(this.RemoveBtn_Click);
            // 
            // AddNameControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.MainBox);
            this.Name = "AddNameControl";
            this.Size = new Size(415, 98);
            this.MainBox.ResumeLayout(false);
            this.MainBox.PerformLayout();
            this.ResumeLayout(false);
        }

        public AddNameControl(string title)
        {
            InitializeComponent();
            // This must run after InitializeComponent, because the title replaces the "Common
            // Names" caption set there. Both buttons start disabled because the text box and the
            // list start empty.
            MainBox.Text = title;
            RemoveBtn.Enabled = false;
            AddBtn.Enabled = false;

            NameList.TextChanged += NameList_TextChanged;
        }

        private void NameList_TextChanged(object sender, EventArgs e)
        {
            if (NameList.Items.Count == 0)
                RemoveBtn.Enabled = false;
        }

        private void AddBtn_Click(object sender, EventArgs e)
        {
            // Enter calls this handler directly, even while AddBtn is disabled, so empty text is
            // rejected here as well. Duplicates are not checked, so the same name can be listed
            // twice.
            if (NameTextBox.Text != "")
            {
                AddNameToList(NameTextBox.Text);
                NameTextBox.Clear();

                // This fires for typed names only; names added from outside through AddNameToList
                // raise no event.
                if (ManualNameEntered != null)
                    ManualNameEntered();
            }
        }

        public event Action ManualNameEntered;

        private void RemoveBtn_Click(object sender, EventArgs e)
        {
            if (NameList.SelectedIndex != -1)
                NameList.Items.Remove(NameList.SelectedItem);

            if (NameList.Items.Count == 0)
                RemoveBtn.Enabled = false;

            // Focus goes back to the text box so the next name can be typed right away.
            NameTextBox.Select();
        }

        private void NameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
                AddBtn_Click(sender, null);
        }

        private void NameList_KeyDown(object sender, KeyEventArgs e)
        {
            ListBox TheListBox = (ListBox)sender;
            if (e.KeyValue == (int)Keys.Delete && TheListBox.SelectedIndex != -1)
                RemoveBtn_Click(sender, null);
        }

        private void NameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (NameTextBox.Text == "")
                AddBtn.Enabled = false;
            else
                AddBtn.Enabled = true;
        }

        public void AddNameToList(string name)
        {
            NameList.Items.Add(name);
            RemoveBtn.Enabled = true;
        }

        public void ClearList()
        {
            RemoveBtn.Enabled = false;
            NameList.Items.Clear();
        }

        public int Count
        {
            get { return NameList.Items.Count; }
        }

        public System.Collections.Generic.List<string> ToList()
        {
            string[] allNames = new string[Count];
            // Every item enters through AddNameToList as a string, so an array of Count strings
            // receives all names in list order.
            NameList.Items.CopyTo(allNames, 0);
            return allNames.ToList();
        }
    }
}
