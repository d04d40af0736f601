/*
 * Serves performance counter readings by parsing the storage connection string into an account and
 * handing the query to a table data source built on that account.
 */
using System;
using System.Collections.Generic;
using BeldaRia.Model.Metrics;
using Microsoft.WindowsAzure.Diagnostics;
using Microsoft.WindowsAzure.Diagnostics.Management;
using Microsoft.WindowsAzure;
using BeldaRia.Model;
using BeldaRia.Model.Logging;


namespace BeldaRia.Metrics
{
    public class PerformanceCounterMetricsManager : IMetricManager
    {    
    
        public IEnumerable<IMetricData> GetMetrics(string deploymentId, string roleName, string cloudStorageAccountConnectionString, DateTime collectionBeginDateTime, DateTime collectionEndDateTime, ManagedMetric metric)
        {
            // Parse throws on a malformed connection string, so a bad string fails here before any
            // table access.
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(cloudStorageAccountConnectionString);
            return LoadAccountMetrics( deploymentId, storageAccount, roleName, collectionBeginDateTime, collectionEndDateTime, metric);               

        }

         /// <summary>
         /// Loads the WAD metrics for the specified account. 
         /// </summary>
         /// <param name="storageAccount">Storage account to use.</param>
        static IEnumerable<IMetricData> LoadAccountMetrics(string deploymentID, CloudStorageAccount storageAccount, string roleName, DateTime fromTime,
            DateTime toTime, ManagedMetric metric)
        {    
            PerformanceCounterMetricDataSource metricSource = new PerformanceCounterMetricDataSource(storageAccount);            
            // The result is the source's deferred query, so the table is read only when the caller
            // enumerates it.
            return metricSource.GetData(deploymentID, roleName, fromTime, toTime, metric);
        }

        

    }
}
