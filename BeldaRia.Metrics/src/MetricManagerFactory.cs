/*
 * Maps a metric type to the manager that reads it: performance counters go to the table-backed
 * manager and queue lengths to the queue-backed one.
 */
using BeldaRia.Model.Metrics;
using BeldaRia.Model;

namespace BeldaRia.Metrics
{
    public class MetricManagerFactory
    {
        public static IMetricManager CreateMetricManager(ManagedMetric.EnumMetricType metricType)
        {
            switch (metricType)
            {       
                case ManagedMetric.EnumMetricType.PerformanceCounter :
                    {
                        return new PerformanceCounterMetricsManager();
                    }
                case ManagedMetric.EnumMetricType.QueueLength :
                    {
                        return new QueueLengthMetricsManager();
                    }
            }
            // Any other type value falls back to the performance counter manager instead of
            // failing.
            return new PerformanceCounterMetricsManager();
        }
          
       
    }
}
