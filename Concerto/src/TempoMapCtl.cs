/*
 * Draws a tempo chart on a white, double-buffered control: grid lines every 20 percent, numbered
 * bar lines, and the segments of one chosen curve as thick blue lines. Callers hand over the
 * curves and bar count with passCurves, choose the curve with setActiveCurve and set the view with
 * zoomToAll. Each of these calls only invalidates the control. OnPaint maps bars and percents to
 * pixels through the plot rectangle, which OnResize rebuilds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Concerto
{
    /// <summary>
    /// Draws the active tempo curve: tempo percent, 40 to 160, over the bars in view.
    /// </summary>
    public class TempoMapCtl : UserControl
    {
        private const float MINPERCENT = 40, MAXPERCENT = 160;
        private PercentageCurve[] curves = new PercentageCurve[0];
        private int nBar;
        private int activeCurve = -1;
        /// <summary>
        /// Visible bar range. Until zoomToAll runs, it covers bar 0 to 1.
        /// </summary>
        private float viewStart = 0, viewEnd = 1;
        private Rectangle plot;

        public TempoMapCtl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Slots past the loaded curves may be null.
        /// </summary>
        public void passCurves(int n, PercentageCurve[] pc, int nBar)
        {
            curves = pc;
            this.nBar = nBar;
            Invalidate();
        }

        public bool setActiveCurve(int index)
        {
            if (index == activeCurve)
                return false;
            activeCurve = index;
            Invalidate();
            return true;
        }

        public void zoomToAll()
        {
            viewStart = 0;
            // The view is at least one bar wide, so toX never divides by a zero-width range, even
            // when nBar is 0.
            viewEnd = Math.Max(nBar, 1);
            Invalidate();
        }

        public void prepareLayout()
        {
            // The margins leave 40 px on the left for the percent labels and 20 px below for the
            // bar numbers. The default 600 by 200 size gives a 550 by 170 plot, and the Max calls
            // keep both sides at least 1 px.
            plot = new Rectangle(40, 10, Math.Max(ClientSize.Width - 50, 1), Math.Max(ClientSize.Height - 30, 1));
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            prepareLayout();
        }

        private float toX(float bar)
        {
            // With bars 0 to 8 in a 550 px plot, bar 4 lands at 40 + 275 = 315.
            return plot.Left + (bar - viewStart) / (viewEnd - viewStart) * plot.Width;
        }

        private float toY(float percent)
        {
            // 40 % sits on the bottom edge and 160 % on the top edge, so 100 % lands halfway up.
            return plot.Bottom - (percent - MINPERCENT) / (MAXPERCENT - MINPERCENT) * plot.Height;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            for (int p = (int)MINPERCENT; p <= MAXPERCENT; p += 20)
            {
                g.DrawLine(p == 100 ? Pens.Gray : Pens.Gainsboro, plot.Left, toY(p), plot.Right, toY(p));
                g.DrawString(p + "%", Font, Brushes.Gray, 2, toY(p) - Font.Height / 2);
            }
            // Keeps bar labels at least about 40 px apart: 8 bars over 550 px gives step 1, and
            // 100 bars gives ceil(7.27) = 8.
            int step = Math.Max(1, (int)Math.Ceiling((viewEnd - viewStart) * 40 / plot.Width));
            for (int bar = (int)viewStart; bar <= viewEnd; bar += step)
            {
                g.DrawLine(Pens.Gainsboro, toX(bar), plot.Top, toX(bar), plot.Bottom);
                g.DrawString(bar.ToString(), Font, Brushes.Gray, toX(bar), plot.Bottom + 2);
            }
            // Nothing more is drawn when no curve is active, or when its index is out of range or
            // its slot is null.
            if (activeCurve < 0 || activeCurve >= curves.Length || curves[activeCurve] == null)
                return;
            PercentageCurve pc = curves[activeCurve];
            using (Pen pen = new Pen(Color.RoyalBlue, 2))
            {
                for (int i = 0; i < pc.cnt; i++)
                    g.DrawLine(pen, toX(pc.pCurveSt[i]), toY(pc.pCurveValSt[i]), toX(pc.pCurveEnd[i]), toY(pc.pCurveValEnd[i]));
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TempoMapCtl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = "TempoMapCtl";
            this.Size = new System.Drawing.Size(600, 200);
            this.ResumeLayout(false);
        }
    }
}
