/*
 * A WinForms user control that plots one or more Series as polylines in the pb picture box and
 * shows a legend in a second picture box that the user can drag or pin to the bottom. SetSeries
 * scans the data for its range, rounds the limits outward to round values, then draws the legend
 * bitmap, turns every value into a pixel point and picks the Y label step. Painting, tooltips and
 * resizing all read the same shared state: min, max, maxCount, the margins top, right and bottom,
 * and the scale fields dpiX, dpiY and MID. CalcPoints must run again whenever a margin or the
 * picture size changes, or the stored points no longer match what is drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Charting
{
    public partial class Chart : UserControl
    {
        /// <summary>
        /// Sentinels reset by SetSeries, so the first value seen replaces each one; after SetSeries
        /// they hold the rounded axis limits and the length of the longest series.
        /// </summary>
        double min = double.PositiveInfinity;
        double max = double.NegativeInfinity;
        int maxCount = int.MinValue;
        /// <summary>
        /// Measured sizes of the axis names; they widen the right and top margins and centre the
        /// names beside the axes.
        /// </summary>
        SizeF XAxisNameSize = new SizeF(0.0f, 0.0f);
        SizeF YAxisNameSize = new SizeF(0.0f, 0.0f);
        Font AxisFont = new Font("Arial", 8.0f);
        Font LegendFont = new Font("Arial", 8.0f);

        /// <summary>
        /// Cursor position in pb coordinates while the legend is being dragged; Point.Empty means
        /// no drag is in progress and no outline is painted.
        /// </summary>
        Point DragPoint = Point.Empty;

        /// <summary>
        /// LEFT is a fixed left margin. BOTTOM is used both as the base bottom margin and as extra
        /// space subtracted again when CalcPoints derives the scale.
        /// </summary>
        const float LEFT = 40f;
        const float TOP = 5f;
        const float BOTTOM = 20f;
        const float RIGHT = 10f;
        const float RADIUS = 1.25f;

        /// <summary>
        /// Mantissas used to round axis limits outward; each is multiplied by a power of ten until
        /// it reaches the limit.
        /// </summary>
        static readonly int[] NiceNumbers = { 1, 2, 5, 10, 15, 20, 25, 30, 40, 50, 60, 70, 75, 80, 90 };
        /// <summary>
        /// Static pens are shared by every Chart instance; DrawPoints changes LinePen's colour
        /// before each series, so the colour is only valid during a draw.
        /// </summary>
        static readonly Pen LinePen = new Pen(Color.Black);
        static readonly Pen AxisPen = new Pen(Color.Black);

        /// <summary>
        /// Each Chart keeps its own margins, widened by its axis names and a pinned legend.
        /// </summary>
        float top = TOP;
        /// <summary>
        /// right grows with the X axis name width, and bottom grows with a legend pinned to the
        /// bottom.
        /// </summary>
        float right = RIGHT;
        float bottom = BOTTOM;

        /// <summary>
        /// It is also the pixel row of the value 0, because every point is placed at MID - value *
        /// dpiY.
        /// </summary>
        private float MID; // The vertical position of the X axis

        /// <summary>
        /// Pixels per step of the data index (dpiX) and pixels per unit of value (dpiY).
        /// </summary>
        float dpiX;
        float dpiY;

        /// <summary>
        /// points[i][n] matches series[i].data[n]; a NaN value leaves a null entry, which breaks
        /// the line there.
        /// </summary>
        Series[] series;
        PointExt[][] points;

        /// <summary>
        /// maxYMarks is how many Y labels fit at the chosen spacing; YStep is the value between two
        /// consecutive labels.
        /// </summary>
        float maxYMarks;
        int YStep;

        float _YMarksDistance = 20;
        byte _DecimalPlaces = 2;

        /// <summary>
        /// Position of the mouse inside the legend when the drag began, so DragPoint - Offset is
        /// the legend's top-left corner.
        /// </summary>
        Point Offset = new Point();

        const string category = "Chart Style";
        [Description("Name of the X axis.")]
        [Category(category)]
        public string XAxisName
        {
            get { return _XAxisName; }
            set
            {
                // The name is measured with the current font, and the right margin is widened by
                // its width so the name fits past the arrow of the X axis.
                this._XAxisName = value;
                Graphics gr = pb.CreateGraphics();
                this.XAxisNameSize = gr.MeasureString(value, this.AxisFont);
                gr.Dispose();
                right = RIGHT + this.XAxisNameSize.Width;
                // dpiX depends on right, so existing points must be recomputed before the repaint.
                if (series != null)
                    CalcPoints();
                pb.Refresh();
            }
        }

        string _XAxisName;

        [Description("Name of the Y axis.")]
        [Category(category)]
        public string YAxisName
        {
            get { return _YAxisName; }
            set
            {
                this._YAxisName = value;
                Graphics gr = pb.CreateGraphics();
                this.YAxisNameSize = gr.MeasureString(value, this.AxisFont);
                gr.Dispose();
                // dpiY and MID depend on top, so the points are recomputed as for the X axis name.
                top = TOP + this.YAxisNameSize.Height;
                if (series != null)
                    CalcPoints();
                pb.Refresh();
            }
        }

        string _YAxisName;

        [DefaultValue(20)]
        [Description("Distance in pixels between 2 marks on the Y axis.")]
        [Category(category)]
        public float YMarksDistance
        {
            get { return _YMarksDistance; }
            set
            {
                // Spacing is clamped to at least 10 pixels, which also keeps the divisor in
                // CalcYStep positive.
                if (value < RIGHT)
                    value = RIGHT;
                this._YMarksDistance = value;
                CalcYStep();
                pb.Refresh();
            }
        }

        [DefaultValue(0)]
        [Description("Determines the start of the X axis.")]
        [Category(category)]
        public int XAxisStart
        {
            get { return _XAxisStart; }
            set
            {
                // The start value only shifts the X labels and the tooltip title; point positions
                // are unchanged.
                this._XAxisStart = value;
                pb.Refresh();
            }
        }

        int _XAxisStart = 0;

        [DefaultValue(LegendStyles.Vertical)]
        [Category(category)]
        [Description("Determines the style in which the legend will be drawn.")]
        public LegendStyles LegendStyle
        {
            get { return _LegendStyle; }
            set
            {
                if (_LegendStyle != value)
                {
                    _LegendStyle = value;
                    // The legend bitmap is rebuilt only when data exists, because DrawLegend
                    // enumerates the series.
                    if (series != null)
                    {
                        pbLegend.Image = null;
                        GC.Collect();
                        DrawLegend(pbLegend.CreateGraphics());
                    }
                }
            }
        }

        LegendStyles _LegendStyle = LegendStyles.Vertical;

        [DefaultValue(false)]
        [Description("Determines whether the legend is fixed to the bottom of the chart control.")]
        [Category(category)]
        public bool LegendFixedToBottom
        {
            get { return _LegendFixedToBottom; }
            set
            {
                if (_LegendFixedToBottom != value)
                {
                    this._LegendFixedToBottom = value;
                    // Writes the field directly, so the style becomes horizontal both when pinning
                    // and when unpinning, without triggering the LegendStyle setter's own redraw.
                    this._LegendStyle = LegendStyles.Horizontal;
                    if (series != null)
                    {
                        pbLegend.Image = null;
                        GC.Collect();
                        DrawLegend(pbLegend.CreateGraphics());
                        // DrawLegend sets bottom for a pinned legend, so it must run before
                        // CalcPoints reads that margin.
                        CalcPoints();
                        pb.Refresh();
                    }
                }
            }
        }

        bool _LegendFixedToBottom = false;

        [DefaultValue(2)]
        [Description("Determines the number of decimal places for the tool tip text of the chart control.")]
        [Category(category)]
        public byte DecimalPlaces
        {
            get { return _DecimalPlaces; }
            set
            {
                // Only read when a tooltip is built, so no repaint is needed.
                this._DecimalPlaces = value;
            }
        }

        [Description("Returns an image representing the data drawn in the chart control.")]
        [Category("Appearance")]
        [Browsable(false)]
        public Image Image
        {
            get
            {
                Image image = new Bitmap(pb.Width, pb.Height);
                Graphics gr = Graphics.FromImage(image);
                gr.Clear(this.BackColor);
                // A fresh bitmap's clip bounds cover the whole image, so the chart is painted
                // full-size into it. The legend, once SetSeries has drawn it, is then copied in at
                // its on-screen location.
                pb_Paint(null, new PaintEventArgs(gr, new Rectangle((int)gr.ClipBounds.Left, (int)gr.ClipBounds.Top, (int)gr.ClipBounds.Width, (int)gr.ClipBounds.Height)));
                if (pbLegend.Image != null)
                    gr.DrawImage(pbLegend.Image, pbLegend.Location);
                // The legend frame is drawn even when no legend image exists yet.
                gr.DrawRectangle(Pens.Black, pbLegend.Left - 1, pbLegend.Top - 1, pbLegend.Width + 1, pbLegend.Height + 1);

                if (this.BorderStyle != BorderStyle.None)
                    gr.DrawRectangle(Pens.Black, 0, 0, pb.Width - 1, pb.Height - 1);

                gr.Dispose();
                return image;
            }
        }

        static Chart()
        {
            // Builds a circle of radius RADIUS centred on the origin; as a fill path of the line
            // caps it puts a dot on both ends of every plotted segment.
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(-RADIUS, -RADIUS, 2 * RADIUS, 2 * RADIUS);
            LinePen.CustomStartCap = LinePen.CustomEndCap = new CustomLineCap(path, null);
            // Axes end with an arrowhead instead of dots.
            AxisPen.CustomEndCap = new AdjustableArrowCap(2.5f, 4.5f);
        }

        public Chart()
        {
            InitializeComponent();
            // Runs the resize logic once so YStep and MID have values before any data. With no
            // points, MID is centred between the margins; at the default height of 207 that is
            // (207 + 5 - 20) / 2 = 96.
            pb_Resize(this.pb, EventArgs.Empty);
        }

        /// <summary>
        /// Every call replaces all earlier data and recomputes the range from scratch.
        /// </summary>
        public void SetSeries(params Series[] series)
        {
            this.series = series;

            int i = 0;
            this.points = new PointExt[series.Length][];

            this.min = double.PositiveInfinity;
            this.max = double.NegativeInfinity;
            this.maxCount = int.MinValue;
            foreach (Series serie in series)
            {
                // The X spacing follows the longest series of this call.
                if (serie.Count > maxCount)
                    this.maxCount = serie.Count;
                // One slot per value, including NaN values, so indexes stay aligned with the data.
                this.points[i++] = new PointExt[serie.Count];
                foreach (double value in serie.data)
                {
                    if (value < min)
                        min = value;
                    if (value > max)
                        max = value;
                }
            }

            // The range always includes 0, so the X axis at MID lies inside the plot; data from 3
            // to 8 becomes 0 to 8.
            if (max < 0) max = 0;
            if (min > 0) min = 0;
            // After the two clamps equal limits can only both be 0, which gives a range of -1 to
            // 1.
            if (min == max) { this.max = max + 1; this.min = min - 1; }

            // Rounds max up to the smallest NiceNumbers entry times a power of ten that is not
            // below it. For 137: at exp 1 nothing reaches it, at exp 10 the entry 15 gives 150. A
            // max of 0.3 becomes 1.
            int exp = 1; // We get the exponent for the limits
            while (max != 0)
            {
                i = 0;
                for (; i < NiceNumbers.Length; i++)
                    if (max <= (NiceNumbers[i] * exp))
                    {
                        max = NiceNumbers[i] * exp;
                        break;
                    }
                if (i < NiceNumbers.Length) break;
                exp *= 10;
            }

            // Mirror of the loop above for the negative limit: -137 becomes -150 and -0.3 becomes
            // -1.
            exp = 1;
            while (min != 0)
            {
                i = 0;
                for (; i < NiceNumbers.Length; i++)
                    if (min >= -NiceNumbers[i] * exp)
                    {
                        min = -NiceNumbers[i] * exp;
                        break;
                    }

                if (i < NiceNumbers.Length) break;
                exp *= 10;
            }

            // Order matters: DrawLegend may change bottom, CalcPoints needs the final margins and
            // limits, and CalcYStep needs the limits. DrawLegend disposes the Graphics it
            // receives.
            DrawLegend(pbLegend.CreateGraphics());
            CalcPoints();
            CalcYStep();
            pb.Refresh();
        }

        private void CalcPoints()
        {
            int i = -1;
            // The plot width is shared among maxCount - 1 gaps. With width 366 and right 10: (366
            // - 40 - 10 - 20) / 4 = 74 pixels per index for 5 values.
            this.dpiX = (pb.Width - LEFT - right - BOTTOM) / (maxCount - 1);
            // With height 207, top 5 and bottom 20, limits 0 to 10 give 162 / 10 = 16.2 pixels per
            // unit. MID is then 5 + 20 + 162 = 187, so 10 maps to row 25 and 0 maps to 187, the
            // lowest plot row.
            this.dpiY = (float)((pb.Height - top - bottom - BOTTOM) / (max - min));

            MID = (float)(top + BOTTOM + this.dpiY * max);
            int n;
            foreach (Series serie in series)
            {
                n = 0;
                i++;
                foreach (double value in serie.data)
                {
                    // n advances for NaN too, so later points keep their X column.
                    if (double.IsNaN(value))
                        this.points[i][n++] = null;
                    else
                        this.points[i][n] = new PointExt(LEFT + this.dpiX * n++, (float)(MID - value * this.dpiY), value);
                }
            }
        }

        /// <summary>
        /// Picks the smallest step in the sequence 1, 2, 5, 10, 20, 50, 100, 200 and so on for
        /// which the range divided by the step fits in maxYMarks. Before SetSeries the range is
        /// negative infinity, so the loop is skipped and the step stays 1.
        /// </summary>
        private void CalcYStep()
        {
            float amp = (float)(max - min);
            int raising = 1;
            YStep = 1;
            maxYMarks = (pb.Height - top - bottom) / _YMarksDistance;
            if (maxYMarks <= 2)
                maxYMarks = 2;
            while (amp > maxYMarks)
            {
                // The switch takes the leading digit of YStep at the current power of ten: 0 moves
                // to the next power (10 to 20), 2 becomes 5 and 5 becomes 10. Example: 182 / 20
                // gives 9.1 marks, and a range of 150 steps through 2, 5, 10 to 20, where 150 / 20
                // = 7.5 fits.
                switch ((YStep % raising) / ((raising > 1) ? raising / 10 : 1))
                {
                    case 0:
                        YStep *= 2;
                        raising *= 10;
                        break;
                    case 2:
                        YStep = (int)(YStep * 2.5);
                        break;
                    case 5:
                        YStep *= 2;
                        break;
                    case 1:
                    default:
                        break;
                }
                amp = (float)(max - min) / YStep;
            }
        }

        /// <summary>
        /// Placeholder axes drawn when no series is set: four X ticks at fifths of the width and
        /// eight Y ticks labelled -4 to 3 around MID, independent of any data.
        /// </summary>
        private void DrawSample(Graphics gr)
        {
            float width = pb.Width;
            float height = pb.Height;
            gr.DrawLine(AxisPen, LEFT, MID, width - right, MID);
            gr.DrawLine(AxisPen, LEFT, height - bottom, LEFT, top);
            gr.DrawString(_XAxisName, AxisFont, Brushes.Black, width - right + 2, MID - (XAxisNameSize.Height / 2));
            gr.DrawString(_YAxisName, AxisFont, Brushes.Black, LEFT - (YAxisNameSize.Width / 2), TOP);

            float space = (width - LEFT - right) / 5;
            SizeF sizef;
            string s;
            // A separate pen with the axis colour but no arrow cap, used for the short tick marks.
            Pen p = new Pen(AxisPen.Color);
            int i;
            for (i = 1; i < 5; i++)
            {
                s = (i + _XAxisStart).ToString();
                sizef = gr.MeasureString(s, AxisFont);
                gr.DrawLine(p, LEFT + i * space, MID - 2, LEFT + i * space, MID + 2);
                gr.DrawString(s, AxisFont, Brushes.Black, LEFT + i * space - sizef.Width / 2, MID + 3);
            }

            space = (height - top - bottom) / 8;
            for (i = -4; i <= 3; i++)
            {
                s = i.ToString();
                sizef = gr.MeasureString(s, AxisFont);
                gr.DrawLine(p, LEFT - 2, MID - i * space, LEFT + 2, MID - i * space);
                gr.DrawString(s, AxisFont, Brushes.Black, LEFT - sizef.Width - 2, MID - i * space - sizef.Height / 2);
            }
            p.Dispose();
        }

        /// <summary>
        /// Sizes the legend box from the measured entries, renders the entries into a new bitmap,
        /// and for a pinned legend moves it to the bottom centre and sets bottom. Each row is one
        /// text height plus padding; each entry is the text width plus room for a colour sample.
        /// </summary>
        private void DrawLegend(Graphics gr)
        {
            float blockH = 5;
            float h = 3;
            float padding = 5;
            float width = 0;
            float height, entryWidth, columnWidth;
            SizeF size = gr.MeasureString("W", LegendFont);
            height = size.Height + padding;
            columnWidth = 0;
            foreach (Series serie in series)
            {
                entryWidth = gr.MeasureString(serie.Name, LegendFont).Width + blockH + height;
                if (this._LegendStyle == LegendStyles.Vertical)
                {
                    if (entryWidth > width)
                        width = entryWidth;
                    h += height;
                }
                else
                {
                    if (entryWidth > width)
                        width = entryWidth;
                    // In horizontal style only the first entry adds a row, so the box is one row
                    // high.
                    if (h == 3)
                        h += height;
                }
            }


            // Shifting Top by the height change keeps the box's bottom edge in place, matching its
            // bottom-right anchor; Left is adjusted the same way below.
            pbLegend.Top -= (int)((h += 1) - pbLegend.Height);
            pbLegend.Height = (int)h;

            width += padding * 2;

            // Horizontal columns all take the widest entry's width, so the box is that width times
            // the number of series.
            if (_LegendStyle == LegendStyles.Horizontal)
            {
                columnWidth = width;
                width *= series.Length;
            }

            pbLegend.Left -= (int)(width - pbLegend.Width);
            pbLegend.Width = (int)width;
            pbLegend.Image = new Bitmap(pbLegend.Width, pbLegend.Height);
            gr.Dispose();
            gr = Graphics.FromImage(pbLegend.Image);
            // h and blockH are reused as the drawing position of the next entry inside the bitmap.
            h = padding - 2;
            blockH = 5;
            gr.SmoothingMode = SmoothingMode.HighQuality;
            foreach (Series serie in series)
            {
                using (Pen pen = new Pen(serie.color, 2))
                    gr.DrawLine(pen, blockH + 2, h + 2, blockH + height - padding - 2, h + height - padding - 2);
                gr.DrawString(serie.Name, LegendFont, Brushes.Black, blockH + height, h);
                if (this._LegendStyle == LegendStyles.Vertical)
                    h += height; //otherwise it is horizontal and we have to advance to the right
                else
                    blockH += columnWidth;
            }
            gr.Dispose();

            if (_LegendFixedToBottom)
            {
                // Pinned: centred horizontally, 5 pixels above the bottom, and the bottom margin
                // grows by the legend height plus those 5 pixels.
                pbLegend.Top = pb.Height - pbLegend.Height - (int)padding;
                pbLegend.Left = (pb.Width - pbLegend.Width) / 2;
                bottom = BOTTOM + (pb.Height - pbLegend.Top);
            }
            else
                bottom = BOTTOM;
        }

        /// <summary>
        /// Draws the X axis with one labelled tick per data index, the Y axis, both axis names, and
        /// Y labels every YStep starting at min.
        /// </summary>
        private void DrawRuler(Graphics gr)
        {
            float width = pb.Width;
            float height = pb.Height;

            SizeF sizef;
            string s;
            Pen p = new Pen(AxisPen.Color);

            // The X axis and its labels are skipped when the value 0 would sit within 5 pixels of
            // the top edge.
            if (MID >= 5)
            {
                gr.DrawLine(AxisPen, LEFT, MID, width - right, MID);
                for (int i = 1; i < maxCount; i++)
                {
                    s = (i + _XAxisStart).ToString();
                    sizef = gr.MeasureString(s, AxisFont);
                    gr.DrawLine(p, LEFT + i * dpiX, MID - 2, LEFT + i * dpiX, MID + 2);
                    gr.DrawString(s, AxisFont, Brushes.Black, LEFT + i * dpiX - sizef.Width / 2, MID + 3);
                }
            }

            gr.DrawLine(AxisPen, LEFT, height - bottom, LEFT, top);
            gr.DrawString(_XAxisName, AxisFont, Brushes.Black, width - right + 2, MID - (XAxisNameSize.Height / 2));
            gr.DrawString(_YAxisName, AxisFont, Brushes.Black, LEFT - (YAxisNameSize.Width / 2), TOP);

            float value = (float)min;
            float posy;
            while (value <= max)
            {
                s = value.ToString();
                posy = MID - value * dpiY;
                sizef = gr.MeasureString(s, AxisFont);
                // Labels stop once one would extend above the top margin.
                if (posy - sizef.Height / 2 < top)
                    break;
                gr.DrawLine(p, LEFT - 2, posy, LEFT + 2, posy);
                gr.DrawString(s, AxisFont, Brushes.Black, LEFT - sizef.Width - 2, posy - sizef.Height / 2);
                value += YStep;
            }
            p.Dispose();
        }

        /// <summary>
        /// Each pair of consecutive non-null points gives one segment with a dot cap on both ends,
        /// so a point with null on both sides is not drawn at all.
        /// </summary>
        private void DrawPoints(Graphics gr)
        {
            int i, n;
            for (i = 0; i < points.Length; i++)
            {
                LinePen.Color = series[i].color;
                for (n = 1; n < points[i].Length; n++)
                {
                    if ((points[i][n - 1] == null) || (points[i][n] == null))
                        continue;
                    gr.DrawLine(LinePen, points[i][n - 1].X, points[i][n - 1].Y, points[i][n].X, points[i][n].Y);
                }
            }
        }

        /// <summary>
        /// Also called by the Image getter with a null sender to render into a bitmap.
        /// </summary>
        private void pb_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            if (series == null)
                DrawSample(e.Graphics);
            else
            {
                DrawRuler(e.Graphics);
                DrawPoints(e.Graphics);
            }

            // While dragging, an outline at the legend's would-be position is drawn over the
            // chart; the legend itself moves only on release.
            if (DragPoint != Point.Empty)
            {
                Rectangle r = new Rectangle(DragPoint.X - Offset.X, DragPoint.Y - Offset.Y, pbLegend.Width - 1, pbLegend.Height - 1);
                e.Graphics.DrawRectangle(Pens.Black, r);
            }
        }

        private void pb_Resize(object sender, EventArgs e)
        {
            // The number of Y labels that fit depends on the height, so the step is recomputed
            // first.
            CalcYStep();
            // Re-pins the legend with the same placement as DrawLegend, which updates bottom
            // before the points are recomputed.
            if (_LegendFixedToBottom)
            {
                pbLegend.Top = pb.Height - pbLegend.Height - 5;
                pbLegend.Left = (pb.Width - pbLegend.Width) / 2;
                bottom = BOTTOM + (pb.Height - pbLegend.Top);
            }
            // With no data MID is centred between the top and bottom margins; otherwise CalcPoints
            // derives it from the scale.
            if (points == null)
                MID = (pb.Height + top - bottom) / 2;
            else
                CalcPoints();
            pb.Refresh();
        }

        /// <summary>
        /// Euclidean distance test; a point exactly on the radius counts as inside.
        /// </summary>
        private bool InCircle(PointF p, PointF center, float radius)
        {
            return (Math.Sqrt((p.X - center.X) * (p.X - center.X) + (p.Y - center.Y) * (p.Y - center.Y)) <= radius);
        }

        /// <summary>
        /// Builds a tooltip listing, per series, the value of the first point within 2.25 pixels of
        /// the cursor, one line per series, and shows a hand cursor while any point is hit.
        /// </summary>
        private void pb_MouseMove(object sender, MouseEventArgs e)
        {
            if (points == null) return;

            int i, count;
            int n = -1;
            string text = string.Empty;
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            foreach (PointExt[] pointsRow in points)
            {
                count = pointsRow.Length;
                n++;
                for (i = 0; i < count; i++)
                    if ((pointsRow[i] != null) && InCircle(e.Location, pointsRow[i].point, 2.25f))
                    {
                        pb.Cursor = Cursors.Hand;
                        // The title uses the index of the latest hit, shifted by XAxisStart.
                        ttInfo.ToolTipTitle = this.XAxisName + " " + (i + _XAxisStart).ToString();
                        names.Add(series[n].Name);
                        values.Add(Math.Round(pointsRow[i].value, _DecimalPlaces) + " " + this.YAxisName);
                        // At most one hit per series is listed.
                        break;
                    }
            }

            if (names.Count > 0)
            {
                // Names are padded to the longest name so the colons line up: names "A" and "Long"
                // give "A    : ..." and "Long : ...".
                int longest = 0;
                foreach (string s in names)
                    if (s.Length > longest)
                        longest = s.Length;

                for (i = 0; i < names.Count; i++)
                {
                    if (text != string.Empty)
                        text += '\n';
                    text += names[i].PadRight(longest, ' ') + " : " + values[i];
                }

                ttInfo.SetToolTip(pb, text);
            }
            else
            {
                pb.Cursor = Cursors.Default;
                // Clears the tooltip once the cursor leaves all points.
                ttInfo.RemoveAll();
            }
        }

        private void pbLegend_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && (!_LegendFixedToBottom))
            {
                // e.Location is relative to the legend; adding its position converts it to pb
                // coordinates, since pb fills the control from its origin.
                DragPoint = new Point(pbLegend.Left + e.Location.X, pbLegend.Top + e.Location.Y);
                Offset = e.Location;
                pb.Refresh();
            }
            else
                DragPoint = Point.Empty;
        }

        private void pbLegend_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && (!_LegendFixedToBottom))
            {
                // The legend has not moved yet, so this is the cursor in pb coordinates. A
                // position is accepted only if the whole legend stays strictly inside pb;
                // otherwise the outline stays at the last accepted spot.
                Point cursor = new Point(pbLegend.Left + e.Location.X, pbLegend.Top + e.Location.Y);
                int x = cursor.X - Offset.X;
                int y = cursor.Y - Offset.Y;
                if ((cursor != DragPoint) && (x > 0) && (x + pbLegend.Width < pb.Width) && (y > 0) && (y + pbLegend.Height < pb.Height))
                {
                    DragPoint = cursor;
                    pb.Refresh();
                }
            }
        }

        private void pbLegend_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && (!_LegendFixedToBottom))
            {
                // Places the legend at the outline's last accepted top-left corner and ends the
                // drag.
                pbLegend.Location = new Point(DragPoint.X - Offset.X, DragPoint.Y - Offset.Y);
                DragPoint = Point.Empty;
                pb.Refresh();
            }
        }
    }

    /// <summary>
    /// A plotted point: its pixel position plus the original value shown in the tooltip.
    /// </summary>
    public class PointExt
    {
        public PointF point;
        public float X { get { return point.X; } }
        public float Y { get { return point.Y; } }
        public double value;
        public PointExt(float x, float y, double value)
        {
            this.point = new PointF(x, y);
            this.value = value;
        }
    }
}
