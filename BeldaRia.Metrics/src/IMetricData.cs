/*
 * Defines the shape of one collected metric reading, with its deployment, role, instance, counter
 * value, time and table keys, and a source contract that yields such readings without parameters.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.StorageClient;
using Microsoft.WindowsAzure.Diagnostics;
using BeldaRia.Model.Metrics;

namespace BeldaRia.Metrics
{
    public interface IMetricData
    {
       long EventTickCount { get; set; }
       string DeploymentId { get; set; }
       string Role { get; set; }
       string RoleInstance { get; set; }      
       string CounterName { get; set; }
       double CounterValue { get; set; }
       DateTime Timestamp { get; set; }

       string PartitionKey { get; set; }
       string RowKey { get; set; }
       /// <summary>
       /// Builds the raw form, using the deployment history to resolve the internal deployment id.
       /// </summary>
       MetricSerializableRaw CreateSerializableRawMetric(DeploymentHistorySerializable[] deploymentContext);
    }

    public interface IMetricDataSource
    {        
        IEnumerable<IMetricData> GetData();
    }

   

}
