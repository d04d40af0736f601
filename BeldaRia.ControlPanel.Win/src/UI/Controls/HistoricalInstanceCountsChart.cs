/*
 * Turns instance-count statistics into one time series per role label and plots them as coloured
 * lines on a shared time axis and count axis. Populate builds Series and invalidates. OnPaint
 * scales every series to the overall earliest and latest timestamps and the overall highest count,
 * then writes one legend line per series below the plot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model.Metrics;

namespace BeldaRia.ControlPanel.Win.UI.Controls
{
    /// <summary>
    /// A line of each role's instance count over the period it is given (the dashboard gives the
    /// last 24 hours), drawn with System.Drawing.
    /// </summary>
    public class HistoricalInstanceCountsChart : UserControl
    {
        /// <summary>
        /// Series past the sixth reuse these colours, by index modulo the array length.
        /// </summary>
        private static readonly Color[] Colors = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Firebrick, Color.MediumPurple, Color.Goldenrod };

        public HistoricalInstanceCountsChart()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            Series = new Dictionary<string, List<KeyValuePair<DateTime, int>>>();
        }

        /// <summary>
        /// For each service\deployment\role, its counts in time order.
        /// </summary>
        public Dictionary<string, List<KeyValuePair<DateTime, int>>> Series { get; private set; }

        public void Populate(InstanceCountStatisticsSerializable[] counts)
        {
            // Grouping is by label, so roles with the same service, deployment and role names
            // merge into one line. Each line's points are sorted by ticks.
            Series = (counts ?? new InstanceCountStatisticsSerializable[0])
                .GroupBy(CurrentInstanceCountsChart.RoleLabel)
                .OrderBy(g => g.Key)
                .ToDictionary(g => g.Key, g => g.OrderBy(c => c.TimestampTicks).Select(c => new KeyValuePair<DateTime, int>(c.TimestampDate, c.InstanceCount)).ToList());
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.DrawString("Instance counts over time", Font, Brushes.Black, 4, 4);
            var points = Series.Values.SelectMany(s => s).ToList();
            if (points.Count == 0) return;
            DateTime start = points.Min(p => p.Key), end = points.Max(p => p.Key);
            // A floor of one second keeps the x division defined when all points share one
            // timestamp; such points then sit at the left edge.
            double span = Math.Max(1, (end - start).TotalSeconds);
            int max = Math.Max(1, points.Max(p => p.Value));
            // The plot height leaves 28 px for the title, 20 px for the date range and 16 px per
            // legend line. For example, height 300 with 3 series gives 300-28-20-48 = 204 px.
            RectangleF area = new RectangleF(30, 28, Width - 40, Height - 28 - 20 - Series.Count * 16);
            g.DrawRectangle(Pens.Gray, area.X, area.Y, area.Width, area.Height);
            g.DrawString(max.ToString(), Font, Brushes.Black, 2, area.Y);
            g.DrawString(start.ToString("g") + " - " + end.ToString("g"), Font, Brushes.Black, area.X, area.Bottom + 2);
            int index = 0;
            foreach (var series in Series)
            {
                var color = Colors[index % Colors.Length];
                // x is the fraction of the time span elapsed, and y rises from the bottom by
                // value/max. For example, value 2 of max 4 in a 204 px area sits 102 px above the
                // bottom.
                var line = series.Value.Select(p => new PointF(area.X + (float)((p.Key - start).TotalSeconds / span) * area.Width, area.Bottom - area.Height * p.Value / max)).ToArray();
                using (var pen = new Pen(color, 2))
                {
                    // DrawLines needs at least two points, so a single sample shows only its dot.
                    if (line.Length > 1) g.DrawLines(pen, line);
                    foreach (var point in line) g.DrawEllipse(pen, point.X - 2, point.Y - 2, 4, 4);
                }
                using (var brush = new SolidBrush(color))
                {
                    g.DrawString(series.Key, Font, brush, area.X, area.Bottom + 18 + index * 16);
                }
                index++;
            }
        }
    }
}
