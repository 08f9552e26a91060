using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AMT_SW_GUI {
    /// <summary>
    /// Panel that paints a rounded fill and a rounded border behind its controls.
    /// </summary>
    public class InnerPane : Panel {
        private Color _borderColor = Color.Transparent;
        private Color _fillColor = Color.Transparent;
        private int _roundCorners = 0;

        public Color BorderColor {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        public Color FillColor {
            get { return _fillColor; }
            set { _fillColor = value; Invalidate(); }
        }

        /// <summary>
        /// Radius of the corners in pixels; 0 paints square corners.
        /// </summary>
        public int RoundCorners {
            get { return _roundCorners; }
            set { _roundCorners = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (Width < 2 || Height < 2)
                return;
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            int d = System.Math.Min(2 * _roundCorners, System.Math.Min(r.Width, r.Height));
            GraphicsPath path = new GraphicsPath();
            if (d > 0) {
                path.AddArc(r.Left, r.Top, d, d, 180, 90);
                path.AddArc(r.Right - d, r.Top, d, d, 270, 90);
                path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
                path.AddArc(r.Left, r.Bottom - d, d, d, 90, 90);
                path.CloseFigure();
            } else {
                path.AddRectangle(r);
            }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush b = new SolidBrush(_fillColor)) {
                e.Graphics.FillPath(b, path);
            }
            using (Pen p = new Pen(_borderColor)) {
                e.Graphics.DrawPath(p, path);
            }
            path.Dispose();
        }
    }

    /// <summary>
    /// Button of the screens' button strips and dialogs.
    /// </summary>
    public class AMT_InnerButton : Button {
        public bool CanBeWide { get; set; }

        public AMT_InnerButton(IContainer container) {
            container.Add(this);
        }
    }

    /// <summary>
    /// Button placed on a screen's panels, outside the button strips.
    /// </summary>
    public class AMT_OuterButton : Button {
        public AMT_OuterButton(IContainer container) {
            container.Add(this);
        }
    }
}
