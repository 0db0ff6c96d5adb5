/*
 * Builds Chart controls without showing them and checks them through public properties, private
 * fields read by reflection, and rendered bitmaps. Get and Raise reach private fields and
 * protected mouse handlers. Draw renders the plot box. Ink, Count, Red, Blue and Shows then test
 * pixels of the result. Each test creates its own Chart, and coordinates are traced from the
 * margins and plot size stated in the class summary.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Charting.Tests
{
    /// <summary>
    /// One test per feature of the Chart control, then the rules they rest on. The chart's geometry
    /// is LEFT = 40, RIGHT = 10, BOTTOM = 20 and a top margin of 5, on a 366 x 207 plot area.
    /// </summary>
    public class ChartTests
    {
        /// <summary>
        /// Font for the expected labels in Shows; if it differs from the chart's label font, the
        /// glyph pixels will not line up and the label tests fail.
        /// </summary>
        static readonly Font AxisFont = new Font("Arial", 8.0f);

        /// <summary>
        /// Reads a private instance field of Chart by name. A misspelt name makes GetField return
        /// null, so GetValue throws NullReferenceException, and a wrong T makes the cast throw.
        /// </summary>
        static T Get<T>(Chart chart, string name)
        {
            return (T)typeof(Chart).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chart);
        }

        /// <summary>
        /// Invokes a protected Control handler such as OnMouseMove directly, with a left-button
        /// event at (x, y) in that control's own coordinates, so no window or real mouse is needed.
        /// </summary>
        static void Raise(Control control, string method, int x, int y)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>
        /// Renders the plot PictureBox as it paints on screen, so drawing done while painting is
        /// captured, not only pb.Image.
        /// </summary>
        static Bitmap Draw(Chart chart)
        {
            PictureBox pb = Get<PictureBox>(chart, "pb");
            Bitmap image = new Bitmap(pb.Width, pb.Height);
            pb.DrawToBitmap(image, new Rectangle(0, 0, pb.Width, pb.Height));
            return image;
        }

        /// <summary>Whether a pixel within 1 px of (x, y) is darker than the background.</summary>
        static bool Ink(Bitmap image, float x, float y)
        {
            // Scans the 3 by 3 block around the truncated point, where any red value below 200
            // counts as ink. (x, y) must be at least 1 px inside the image, or GetPixel throws.
            for (int i = (int)x - 1; i <= (int)x + 1; i++)
                for (int j = (int)y - 1; j <= (int)y + 1; j++)
                    if (image.GetPixel(i, j).R < 200)
                        return true;
            return false;
        }

        /// <summary>
        /// Counts matching pixels in columns from left up to but excluding right, over the full
        /// height. With right &lt;= left the loop never runs and the result is 0.
        /// </summary>
        static int Count(Bitmap image, Func<Color, bool> tint, int left, int right)
        {
            int n = 0;
            for (int x = left; x < right; x++)
                for (int y = 0; y < image.Height; y++)
                    if (tint(image.GetPixel(x, y)))
                        n++;
            return n;
        }

        /// <summary>
        /// The red channel must beat both others by more than 60. (255, 0, 0) passes, while grey,
        /// black and pale edges such as (200, 150, 150) do not.
        /// </summary>
        static bool Red(Color c) { return c.R - c.B > 60 && c.R - c.G > 60; }
        static bool Blue(Color c) { return c.B - c.R > 60 && c.B - c.G > 60; }

        /// <summary>
        /// Whether the image is dark wherever s, in the axis font with its box placed at
        /// (x - ax * width, y - ay * height) as the chart draws its labels, is dark.
        /// </summary>
        static bool Shows(Bitmap image, string s, float x, float y, float ax, float ay)
        {
            // Draws s alone on a WhiteSmoke copy, then requires every pixel that is dark there (R
            // < 128) to be dark in image too. Pixels dark only in image are ignored, so nearby
            // gridlines or text do not fail the check.
            using (Bitmap expected = new Bitmap(image.Width, image.Height))
            using (Graphics gr = Graphics.FromImage(expected))
            {
                gr.Clear(Color.WhiteSmoke);
                SizeF size = gr.MeasureString(s, AxisFont);
                // ax and ay anchor the text box: ax 0.5 centres it on x, ax 1 puts its right edge
                // at x, and ay 0.5 centres it vertically on y.
                float left = x - ax * size.Width, top = y - ay * size.Height;
                gr.DrawString(s, AxisFont, Brushes.Black, left, top);
                int ink = 0;
                for (int i = (int)Math.Ceiling(left); i < (int)(left + size.Width); i++)
                    for (int j = (int)Math.Ceiling(top); j < (int)(top + size.Height); j++)
                    {
                        if (expected.GetPixel(i, j).R >= 128)
                            continue;
                        if (image.GetPixel(i, j).R >= 128)
                            return false;
                        ink++;
                    }
                // A string that leaves no dark pixel inside its box counts as not shown, rather
                // than matching trivially.
                return ink > 0;
            }
        }

        [Fact]
        public void SetSeriesDrawsOneLinePerSeriesInItsColourWithAGapAtNaN()
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, 10, double.NaN, 30, 40), new Series("b", Color.Blue, 5, 5, 5, 5));
            PointExt[][] points = Get<PointExt[][]>(chart, "points");
            Bitmap image = (Bitmap)chart.Image;

            // The NaN sample yields no point, so its slot is null.
            Assert.Null(points[0][1]);
            // Samples with the same index share an X position across series.
            Assert.Equal(points[1][2].X, points[0][2].X);
            // No red appears between samples 0 and 2, keeping 3 px clear of each end, because
            // index 1 is a gap. The next assertion shows red where both ends exist.
            Assert.Equal(0, Count(image, Red, (int)points[0][0].X + 3, (int)points[0][2].X - 3));
            Assert.True(Count(image, Red, (int)points[0][2].X + 3, (int)points[0][3].X - 3) > 0);
            Assert.True(Count(image, Blue, (int)points[1][0].X + 3, (int)points[1][1].X - 3) > 0);
        }

        /// <summary>
        /// Limits enclose the data and zero. 137 and 68.5 give 0 to 150, and -37 and -18.5 give -40
        /// to 0. An all-zero series still gets the range -1 to 1. The NaN sample is ignored.
        /// </summary>
        [Theory]
        [InlineData(137, 0, 150)]
        [InlineData(-37, -40, 0)]
        [InlineData(0, -1, 1)]
        public void LimitsAreNiceNumbersWithZeroInside(double value, double min, double max)
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, value, value / 2, double.NaN));
            Assert.Equal(min, Get<double>(chart, "min"));
            Assert.Equal(max, Get<double>(chart, "max"));
        }

        [Fact]
        public void PlaceholderDrawsXTicksOneToFourFromXAxisStartAndYTicksMinusFourToThree()
        {
            Chart chart = new Chart();
            chart.XAxisStart = 5;
            Bitmap image = Draw(chart);
            float mid = Get<float>(chart, "MID");
            // Tick spacing comes from the stated geometry: (366 - 40 - 10) / 5 = 63.2 px across,
            // and (207 - 5 - 20) / 8 = 22.75 px per y tick, counted from MID.
            float spaceX = (366 - 40 - 10) / 5f, spaceY = (207 - 5 - 20) / 8f;

            for (int i = 1; i < 5; i++)
                Assert.True(Shows(image, (i + 5).ToString(), 40 + i * spaceX, mid + 3, 0.5f, 0));
            for (int i = -4; i <= 3; i++)
                Assert.True(Shows(image, i.ToString(), 40 - 2, mid - i * spaceY, 1, 0.5f));
        }

        [Fact]
        public void AxisNamesAreDrawnAtTheAxisEndsAndWidenTheMargins()
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, -4, 2, 3, 4));
            // Position of the last point before the names are set, so the margin change can be
            // measured.
            PointF before = Get<PointExt[][]>(chart, "points")[0][3].point;
            chart.XAxisStart = 10;
            chart.XAxisName = "Time";
            chart.YAxisName = "Volts";
            PointF after = Get<PointExt[][]>(chart, "points")[0][3].point;
            Bitmap image = (Bitmap)chart.Image;
            float mid = Get<float>(chart, "MID"), dpiX = Get<float>(chart, "dpiX");
            float width = Get<PictureBox>(chart, "pb").CreateGraphics().MeasureString("Time", AxisFont).Width;

            // Naming the X axis moves the last point left by exactly the name's measured width,
            // and naming the Y axis moves the points down.
            Assert.Equal(before.X - width, after.X, 3);
            Assert.True(after.Y > before.Y);
            // The X name starts 2 px right of the reserved width, centred on the axis. The Y name
            // is centred on x = 40 at the 5 px top margin.
            Assert.True(Shows(image, "Time", 366 - 10 - width + 2, mid, 0, 0.5f));
            Assert.True(Shows(image, "Volts", 40, 5, 0.5f, 0));
            // Tick 1 now reads 10 + 1 = 11, placed dpiX px right of x = 40.
            Assert.True(Shows(image, "11", 40 + dpiX, mid + 3, 0.5f, 0));
        }

        [Fact]
        public void EachChartKeepsItsOwnMargins()
        {
            Chart named = new Chart(), other = new Chart();
            named.XAxisName = "A long name of the X axis";
            named.YAxisName = "Y";
            named.LegendFixedToBottom = true;
            named.SetSeries(new Series("a", Color.Red, 1, 2));

            // Names and a pinned legend on one chart must leave a fresh chart at the default
            // margins, so the margins must be kept per instance.
            Assert.Equal(5f, Get<float>(other, "top"));
            Assert.Equal(10f, Get<float>(other, "right"));
            Assert.Equal(20f, Get<float>(other, "bottom"));
        }

        /// <summary>
        /// The data 137 and -37 give limits of -40 to 150. The wanted pixel distance between marks
        /// then picks the step: 20 px gives 50, 5 px gives 20, and 1000 px gives 100.
        /// </summary>
        [Theory]
        [InlineData(20, 50)]
        [InlineData(5, 20)]
        [InlineData(1000, 100)]
        public void YMarksDistanceSetsTheYStep(float distance, int step)
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, 137, -37));
            chart.YMarksDistance = distance;
            Assert.Equal(step, Get<int>(chart, "YStep"));
        }

        [Fact]
        public void LegendStyleLaysTheSeriesOutInRowsOrInOneRow()
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, 1), new Series("b", Color.Blue, 2), new Series("c", Color.Green, 3));
            PictureBox legend = Get<PictureBox>(chart, "pbLegend");
            Rectangle vertical = legend.Bounds;
            chart.LegendStyle = LegendStyles.Horizontal;
            Rectangle horizontal = legend.Bounds;

            // Switching the style keeps the legend's bottom-right corner in place.
            Assert.Equal(vertical.Right, horizontal.Right);
            Assert.Equal(vertical.Bottom, horizontal.Bottom);
            // Side by side, three entries make the legend about three entry widths wide. Stacked,
            // it is about three rows tall once 4 px are taken off each height. Both checks allow 3
            // px of slack.
            Assert.InRange(horizontal.Width, 3 * vertical.Width - 3, 3 * vertical.Width + 3);
            Assert.InRange(vertical.Height - 4, 3 * (horizontal.Height - 4) - 3, 3 * (horizontal.Height - 4) + 3);
            // The legend image is redrawn at the new size.
            Assert.Equal(horizontal.Size, legend.Image.Size);
        }

        [Fact]
        public void LegendFixedToBottomIsCentredUnderThePlotOnResizeAndCannotBeDragged()
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, -5, 5), new Series("b", Color.Blue, 1, 2));
            chart.LegendFixedToBottom = true;
            PictureBox pb = Get<PictureBox>(chart, "pb"), legend = Get<PictureBox>(chart, "pbLegend");
            Rectangle pinned = legend.Bounds;

            // The same checks run before and after resizing to 500 by 300: the legend is centred,
            // 5 px above the bottom, and the point for -5, the lowest value, stays above the
            // legend.
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal((pb.Width - legend.Width) / 2, legend.Left);
                Assert.Equal(pb.Height - legend.Height - 5, legend.Top);
                Assert.True(Get<PointExt[][]>(chart, "points")[0][0].Y < legend.Top);
                chart.Size = new Size(500, 300);
            }
            // Pinning forces the horizontal style, and the resize keeps the legend's size.
            Assert.Equal(LegendStyles.Horizontal, chart.LegendStyle);
            Assert.Equal(pinned.Size, legend.Size);

            Rectangle moved = legend.Bounds;
            // A drag on a pinned legend leaves its bounds unchanged.
            Raise(legend, "OnMouseDown", 5, 5);
            Raise(legend, "OnMouseMove", -50, -50);
            Raise(legend, "OnMouseUp", -50, -50);
            Assert.Equal(moved, legend.Bounds);
        }

        [Fact]
        public void DraggingTheLegendShowsAnOutlineAndDropsItInsideTheChart()
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, 10, 10, 10));
            PictureBox legend = Get<PictureBox>(chart, "pbLegend");
            Point start = legend.Location;
            // Dragging from (5, 5) to (-95, -45) in legend coordinates should move the legend by
            // (-100, -50).
            Point target = new Point(start.X - 100, start.Y - 50);

            Raise(legend, "OnMouseDown", 5, 5);
            Raise(legend, "OnMouseMove", 5 - 100, 5 - 50);
            // While dragging, an outline is drawn at the target, so the midpoint of its top edge
            // shows ink.
            Assert.True(Ink(Draw(chart), target.X + legend.Width / 2, target.Y));
            // This move would carry the legend outside the chart, so the drop lands at the last
            // inside target and the outline is cleared.
            Raise(legend, "OnMouseMove", -1000, 5);
            Raise(legend, "OnMouseUp", -1000, 5);

            Assert.Equal(target, legend.Location);
            Assert.False(Ink(Draw(chart), target.X + legend.Width / 2, target.Y));
        }

        [Fact]
        public void TooltipListsEverySeriesAtThePointUnderTheMouse()
        {
            // Invariant culture fixes the decimal point in the values shown; it stays set on this
            // thread afterwards.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Chart chart = new Chart();
            chart.XAxisName = "Day";
            chart.YAxisName = "V";
            chart.XAxisStart = 1;
            chart.SetSeries(new Series("a", Color.Red, 1, 2, 3.14159), new Series("bb", Color.Blue, 4, 5, 3.1404));
            PictureBox pb = Get<PictureBox>(chart, "pb");
            ToolTip tip = Get<ToolTip>(chart, "ttInfo");
            PointF p = Get<PointExt[][]>(chart, "points")[0][2].point;

            // The third point of series a titles the tip "Day" plus XAxisStart + index (1 + 2 =
            // 3). The text lists each series at that index, names padded to the longest, values to
            // two decimals plus the Y name, so 3.14159 and 3.1404 both read 3.14.
            Raise(pb, "OnMouseMove", (int)Math.Round(p.X), (int)Math.Round(p.Y));
            Assert.Equal("Day 3", tip.ToolTipTitle);
            Assert.Equal("a  : 3.14 V\nbb : 3.14 V", tip.GetToolTip(pb));
            Assert.Equal(Cursors.Hand, pb.Cursor);

            // Away from any point the tip text is empty and the cursor returns to Default.
            Raise(pb, "OnMouseMove", 100, 5);
            Assert.Equal("", tip.GetToolTip(pb));
            Assert.Equal(Cursors.Default, pb.Cursor);
        }

        [Fact]
        public void ImageHoldsThePlotTheLegendAtItsPlaceAndTheBorder()
        {
            Chart chart = new Chart();
            // Before any series, the image already has the plot area's size.
            Assert.Equal(new Size(366, 207), chart.Image.Size);
            chart.SetSeries(new Series("a", Color.Red, 1, 2, 3));
            PictureBox pb = Get<PictureBox>(chart, "pb"), legend = Get<PictureBox>(chart, "pbLegend");
            Bitmap plain = (Bitmap)chart.Image;
            // A FixedSingle border turns the corner pixel black, which it was not before.
            chart.BorderStyle = BorderStyle.FixedSingle;
            Bitmap image = (Bitmap)chart.Image, legendImage = (Bitmap)legend.Image;

            Assert.NotEqual(Color.Black.ToArgb(), plain.GetPixel(0, 0).ToArgb());
            Assert.Equal(pb.Size, image.Size);
            Assert.Equal(Color.Black.ToArgb(), image.GetPixel(0, 0).ToArgb());
            // The red line appears between x = 45, just past the 40 px left margin, and the middle
            // of the plot.
            Assert.True(Count(image, Red, 45, pb.Width / 2) > 0);
            // Every fully opaque legend pixel must reappear unchanged at the legend's place in the
            // chart image. ++opaque only counts them, so the final check proves something was
            // compared.
            int opaque = 0;
            for (int x = 0; x < legend.Width; x++)
                for (int y = 0; y < legend.Height; y++)
                    if (legendImage.GetPixel(x, y).A == 255 && ++opaque > 0)
                        Assert.Equal(legendImage.GetPixel(x, y), image.GetPixel(legend.Left + x, legend.Top + y));
            Assert.True(opaque > 0);
        }

        [Fact]
        public void ResizeRecalculatesTheYStepAndThePoints()
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, 137, -37, 0));
            // At double size, the same data gives a y step of 10. The last of three samples keeps
            // the same offset from the right edge as at default width: 732 - 10 - 20.
            chart.Size = new Size(732, 414);

            Assert.Equal(10, Get<int>(chart, "YStep"));
            Assert.Equal(732 - 10 - 20, Get<PointExt[][]>(chart, "points")[0][2].X, 3);
        }

        [Fact]
        public void ANewSetSeriesSpacesXByItsOwnLongestSeries()
        {
            Chart chart = new Chart();
            chart.SetSeries(new Series("a", Color.Red, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10));
            // The second call's three samples spread over the full width, so the last lands at 366
            // - 10 - 20, not in the third of the first call's ten slots.
            chart.SetSeries(new Series("a", Color.Red, 1, 2, 3));
            Assert.Equal(366 - 10 - 20, Get<PointExt[][]>(chart, "points")[0][2].X, 3);
        }
    }
}
