/*
 * Table service context bound to the diagnostics performance counter table, which retries failed
 * requests and exposes the table as a LINQ query.
 */
using System;
using System.Linq;
using Microsoft.WindowsAzure.Diagnostics;
using Microsoft.WindowsAzure.StorageClient;

namespace BeldaRia.Metrics
{
    public class PerformanceCounterMetricDataContext : TableServiceContext
    {
        public const string PerformanceCounterTable = "WADPerformanceCountersTable";

        public PerformanceCounterMetricDataContext(string baseAddress, Microsoft.WindowsAzure.StorageCredentials credentials)
            : base(baseAddress, credentials)
        {           
            // Retries a failed request up to three times, one second apart.
            RetryPolicy = RetryPolicies.Retry(3, TimeSpan.FromSeconds(1));
        }

   #region PerformanceCounterData

        public IQueryable<PerformanceCounterMetricData> PerformanceCounterMetricData
        {
            get
            {
                // Each access builds a new deferred query, and nothing is fetched until it is
                // enumerated.
                return this.CreateQuery<PerformanceCounterMetricData>(PerformanceCounterTable);                             
                
            }
            
        }

        #endregion

  
    }
}
