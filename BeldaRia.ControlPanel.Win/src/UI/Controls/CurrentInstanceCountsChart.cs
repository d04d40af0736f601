/*
 * Reduces instance-count statistics to the newest count for each role and paints them as labelled
 * horizontal bars. Populate groups, picks the latest entry and sorts by label into Counts, then
 * invalidates so that OnPaint redraws from that list.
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
    /// Bars of each role's latest instance count, drawn with System.Drawing.
    /// </summary>
    public class CurrentInstanceCountsChart : UserControl
    {
        public CurrentInstanceCountsChart()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            Counts = new List<KeyValuePair<string, int>>();
        }

        /// <summary>
        /// Service\deployment\role and the count of its newest entry, by name.
        /// </summary>
        public List<KeyValuePair<string, int>> Counts { get; private set; }

        internal static string RoleLabel(IInstanceCountStatistics item)
        {
            return string.Format("{0}\\{1}\\{2}", item.ServiceName, item.DeploymentName, item.RoleName);
        }

        public void Populate(InstanceCountStatisticsSerializable[] counts)
        {
            // Groups by RoleId, not by label, so two roles with the same label give two rows. In
            // each group the entry with the highest TimestampTicks wins. Null input gives an empty
            // list.
            Counts = (counts ?? new InstanceCountStatisticsSerializable[0])
                .GroupBy(c => c.RoleId)
                .Select(g => g.OrderByDescending(c => c.TimestampTicks).First())
                .Select(c => new KeyValuePair<string, int>(RoleLabel(c), c.InstanceCount))
                .OrderBy(c => c.Key)
                .ToList();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.DrawString("Current instance counts", Font, Brushes.Black, 4, 4);
            if (Counts.Count == 0) return;
            // A floor of 1 keeps the bar-length division defined when every count is zero.
            int max = Math.Max(1, Counts.Max(c => c.Value));
            // Rows are at most 40 px tall and shrink to fit below the 28 px title. For example, a
            // 200 px high control with 6 roles gives (200-28-4)/6 = 28 px rows.
            float top = 28, rowHeight = Math.Min(40, (Height - top - 4) / Counts.Count), labelWidth = Width * 0.45f;
            for (int i = 0; i < Counts.Count; i++)
            {
                float y = top + i * rowHeight;
                // The bar scales to the space right of the label column, less 40 px for the value
                // text. For example, width 400, labelWidth 180 and value 3 of max 6 give
                // (400-180-40)*3/6 = 90 px.
                float length = (Width - labelWidth - 40) * Counts[i].Value / max;
                g.DrawString(Counts[i].Key, Font, Brushes.Black, new RectangleF(4, y, labelWidth - 8, rowHeight));
                g.FillRectangle(Brushes.SteelBlue, labelWidth, y + 2, Math.Max(1, length), rowHeight - 6);
                g.DrawString(Counts[i].Value.ToString(), Font, Brushes.Black, labelWidth + length + 4, y + 2);
            }
        }
    }
}
