/*
 * Opens a 600 by 400 window filled by one chart, names its axes, gives it two seven-sample series
 * (the first with a NaN gap) and runs the window until it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Charting;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "Chart example";
            form.Size = new Size(600, 400);
            Chart chart = new Chart();
            chart.Dock = DockStyle.Fill;
            form.Controls.Add(chart);
            chart.XAxisName = "Day";
            chart.YAxisName = "°C";
            chart.SetSeries(
                new Series("Berlin", Color.Blue, 3, 5, 8, double.NaN, 12, 9, 7),
                new Series("Oslo", Color.Red, -4, -2, 1, 3, 2, -1, -5));
            Application.Run(form);
        }
    }
}
