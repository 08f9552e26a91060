/*
 * Shows one scan plug-in as a row with a check box, a status icon that follows the scan's state,
 * and a help icon that opens the plug-in's help text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using DiagToolPlugIn;

namespace DiagToolGui
{
    public partial class SingleScanPanel : UserControl 
    {
        public enum ScanState { None, Running, Failed, Succeeded };

        public IDiagToolScanPlugIn Scan;
        public SingleScanPanel(IDiagToolScanPlugIn Scan)
        {
            InitializeComponent();
            this.Scan = Scan;
        }

        private ScanState _state;
        public ScanState State
        {
            get { return _state; }
            set
            {
                // None hides the icon, Failed and Succeeded show bitmaps made from icon resources,
                // and Running shows the processing image and locks the check box; no other state
                // re-enables the box.
                _state = value;
                Image OldImage = StatusIcon.Image;
                StatusIcon.Visible = true;
                switch (State)
                {
                case ScanState.None: 
                    StatusIcon.Image = null;
                    StatusIcon.Visible = false;
                    break;
                case ScanState.Failed: 
                    StatusIcon.Image = Properties.Resources.defense_inactive.ToBitmap();
                    break;
                case ScanState.Succeeded: 
                    StatusIcon.Image = Properties.Resources.defense_active.ToBitmap();
                    break;
                case ScanState.Running: 
                    StatusIcon.Image = Properties.Resources.processing2;
                    ScanCheckBox.Enabled = false;
                    break;
                }
                // Each state gets a new image, so the one it replaces is released.
                if (OldImage != null)
                    OldImage.Dispose();
            }
        }

        private void QMarkBox_Click(object sender, EventArgs e)
        {
            // The help text is the plug-in's title, then a blank line, then its HelpString.
            string s = "Help For \"" + Scan.Title + "\" scan.\n\n"
                       + Scan.HelpString;
            MessageBox.Show(s, "Scan Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
