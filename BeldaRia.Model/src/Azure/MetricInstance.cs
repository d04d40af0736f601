/*
 * Builds a descriptor for a metric instance from a managed metric, copying the metric's name and
 * sampling frequency.
 */
namespace BeldaRia.Model.Azure
{
    public class MetricInstance
    {
        public string MetricName { get; set; }
        public string InstanceName { get; set; }
        public int SamplingFrequency { get; set; }
        public static MetricInstance Create(ManagedMetric managedMetric)
        {
            // InstanceName is not set here and stays null until a caller assigns it.
            return new MetricInstance()
            {
                MetricName = managedMetric.Name,
                SamplingFrequency = managedMetric.SamplingFrequency,
            };
        }
    }
}
