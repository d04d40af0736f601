/*
 * A table entity carrying only partition and row keys, which is enough to identify a row for
 * deletion.
 */
using BeldaRia.Model.Metrics;
using Microsoft.WindowsAzure.StorageClient;


namespace BeldaRia.Metrics
{
    public class PerformanceCounterMetricBasic : TableServiceEntity
    {
        public PerformanceCounterMetricBasic(string partitionKey, string rowKey)
            : base(partitionKey, rowKey)
        {
        }


    }
}
