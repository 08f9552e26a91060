/*
 * Fills a combo box with network interface names stripped of a leading bracketed number, keeps the
 * raw captions in Captions at matching indexes, and shows the selected text as a tooltip.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DiagToolGui
{
    public partial class NetworkAddendum: UserControl
    {
        public List<string> Captions;
        private ToolTip TTip;

        public bool Loading = true;

        public NetworkAddendum()
        {
            InitializeComponent();
            TTip = new ToolTip();
            TTip.ShowAlways = false;
        }

        public void SetControls(List<string> l)
        {
            Captions = new List<string>();
            InterfaceBox.Items.Clear();
            int max = 0;
            foreach(string caption in l)
            {
                string displayName = DisplayName(caption);
                Captions.Add(caption);
                InterfaceBox.Items.Add(displayName);
                max = Math.Max(max, displayName.Length);
            }
            // The width is six pixels per character of the longest name, clamped to 120 to 300: 30
            // characters give 180, and an empty list gives 120.
            max = Math.Min(max * 6, 300);
            max = Math.Max(max, 120);
            InterfaceBox.Width = max;
        }

        private string DisplayName(string s)
        {
            // Drops a leading "[n]" or "[0xn]" with decimal digits and keeps any dots that follow
            // it, so "[2]eth0" becomes "eth0".
            return Regex.Replace(s, @"^\[(?:0x)?\d+\](?<name>\.*)", "${name}");
        }

        private void InterfaceBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            TTip.SetToolTip(InterfaceBox, InterfaceBox.Text);
        }
    }
}
