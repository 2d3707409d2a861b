// Stand-in for MRG.Controls.UI.LoadingCircle (a spinner control, not served by any registry): the
// properties the designers set, and spokes that turn while Active.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MRG.Controls.UI
{
    /// <summary>
    /// A ring of spokes around the centre; while Active, the highlighted spoke advances every
    /// RotationSpeed milliseconds and the others fade behind it. Nothing is drawn when inactive.
    /// </summary>
    public class LoadingCircle : Control
    {
        public enum StylePresets
        {
            Custom,
            IE7
        }

        private readonly Timer _timer = new Timer();
        private int _spoke;
        private StylePresets _stylePreset = StylePresets.Custom;

        public LoadingCircle()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Color = Color.DarkGray;
            InnerCircleRadius = 8;
            OuterCircleRadius = 10;
            NumberSpoke = 10;
            SpokeThickness = 4;
            RotationSpeed = 100;
            _timer.Tick += (sender, e) =>
            {
                _spoke = (_spoke + 1) % Math.Max(NumberSpoke, 1);
                Invalidate();
            };
        }

        public bool Active
        {
            get { return _timer.Enabled; }
            set
            {
                _timer.Enabled = value;
                Invalidate();
            }
        }

        public Color Color { get; set; }
        public int InnerCircleRadius { get; set; }
        public int OuterCircleRadius { get; set; }
        public int NumberSpoke { get; set; }
        public int SpokeThickness { get; set; }

        /// <summary>
        /// Milliseconds per step.
        /// </summary>
        public int RotationSpeed
        {
            get { return _timer.Interval; }
            set { _timer.Interval = Math.Max(value, 1); }
        }

        /// <summary>
        /// IE7 sets the sizes to inner radius 8, outer radius 9, 24 spokes of thickness 4.
        /// </summary>
        public StylePresets StylePreset
        {
            get { return _stylePreset; }
            set
            {
                _stylePreset = value;
                if (value == StylePresets.IE7)
                {
                    InnerCircleRadius = 8;
                    OuterCircleRadius = 9;
                    NumberSpoke = 24;
                    SpokeThickness = 4;
                }
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Active || NumberSpoke <= 0)
                return;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            var centre = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < NumberSpoke; i++)
            {
                double angle = 2 * Math.PI * ((_spoke + i) % NumberSpoke) / NumberSpoke;
                int alpha = 255 * (i + 1) / NumberSpoke;
                using (var pen = new Pen(Color.FromArgb(alpha, Color), SpokeThickness) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                {
                    e.Graphics.DrawLine(pen, Point(centre, angle, InnerCircleRadius), Point(centre, angle, OuterCircleRadius));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }

        private static PointF Point(PointF centre, double angle, int radius)
        {
            return new PointF(centre.X + radius * (float)Math.Cos(angle), centre.Y + radius * (float)Math.Sin(angle));
        }
    }
}
