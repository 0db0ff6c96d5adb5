using System.Drawing;

namespace Charting
{
    /// <summary>
    /// One line of the chart: its name for the legend and the tooltip, its colour, and its samples.
    /// A NaN sample leaves a gap in the line.
    /// </summary>
    public class Series
    {
        public string Name;
        public Color color;
        public double[] data;
        public int Count { get { return data.Length; } }
        public Series(string name, Color color, params double[] data)
        {
            this.Name = name;
            this.color = color;
            this.data = data;
        }
    }

    /// <summary>
    /// How the legend lays out its entries: one row per series, or all series in one row.
    /// </summary>
    public enum LegendStyles
    {
        Vertical,
        Horizontal
    }
}
