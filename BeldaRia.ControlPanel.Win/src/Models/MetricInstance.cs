/*
 * Holds a metric name, an instance name and a sampling frequency as plain settable properties.
 */
using System.Windows.Forms.DataVisualization.Charting;

namespace BeldaRia.ControlPanel.Win.Models
{
    public class MetricInstance
    {
        public string MetricName { get; set; }
        public string InstanceName { get; set; }
        public int SamplingFrequency { get; set; }
    }
}
