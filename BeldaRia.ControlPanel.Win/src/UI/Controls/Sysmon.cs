/*
 * Lists local performance counters with their current values and refreshes them once a second on a
 * Windows Forms timer. TrackCounter parses a path, creates one counter per instance and adds a row
 * at the same index, so counters and list items stay aligned; RefreshValues depends on that
 * alignment. ClearCounters stops the timer and disposes the counters, and Dispose calls it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace BeldaRia.ControlPanel.Win.UI.Controls
{
    /// <summary>
    /// Shows the values of the tracked local performance counters, refreshed every second.
    /// </summary>
    public class Sysmon : UserControl
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        /// <summary>
        /// A Windows Forms timer, so Tick and the list updates run on the UI thread.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 1000 };
        private readonly List<PerformanceCounter> counters = new List<PerformanceCounter>();

        public Sysmon()
        {
            list.Columns.Add("Counter", 500);
            list.Columns.Add("Value", 120);
            Controls.Add(list);
            timer.Tick += (s, e) => RefreshValues();
        }

        public void ClearCounters()
        {
            timer.Stop();
            counters.ForEach(c => c.Dispose());
            counters.Clear();
            list.Items.Clear();
        }

        /// <summary>
        /// Tracks a counter given as \Category(Instance)\Counter, or \Category\Counter; the
        /// instance (*) tracks every instance the category has now.
        /// </summary>
        public void TrackCounter(string path)
        {
            string[] parts = path.TrimStart('\\').Split('\\');
            string category = parts[0], instance = "";
            int open = category.IndexOf('(');
            if (open >= 0)
            {
                // Takes the text between the parenthesis and the last character, so
                // "Processor(_Total)" gives instance "_Total" and category "Processor".
                instance = category.Substring(open + 1, category.Length - open - 2);
                category = category.Substring(0, open);
            }
            // "*" is expanded only here, so instances that appear later are not tracked. A path
            // without parentheses leaves the instance empty.
            var instances = instance == "*" ? new PerformanceCounterCategory(category).GetInstanceNames() : new[] { instance };
            foreach (var name in instances.OrderBy(n => n))
            {
                // The last argument opens the counter read-only.
                var counter = new PerformanceCounter(category, parts[1], name, true);
                counters.Add(counter);
                list.Items.Add(new ListViewItem(new[] { string.Format(@"\{0}({1})\{2}", category, name, parts[1]), "" }));
            }
            RefreshValues();
            timer.Start();
        }

        private void RefreshValues()
        {
            for (int i = 0; i < counters.Count; i++)
            {
                string value;
                try
                {
                    // Any read error is shown in place of the value instead of stopping the
                    // refresh loop.
                    value = counters[i].NextValue().ToString("0.##");
                }
                catch (Exception ex)
                {
                    value = ex.Message;
                }
                list.Items[i].SubItems[1].Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearCounters();
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
