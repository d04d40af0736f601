/*
 * Produces queue length readings for a managed metric by sampling its queue once and stamping each
 * reading with the requested deployment and role.
 */
using System;
using System.Collections.Generic;
using BeldaRia.Model.Metrics;
using BeldaRia.Model;

namespace BeldaRia.Metrics
{
    public class QueueLengthMetricsManager : IMetricManager
    {
         
     
        
        /// <summary>
        /// The collection time window is ignored, and the result is always a single current sample.
        /// </summary>
        public IEnumerable<IMetricData> GetMetrics(string deploymentID, string roleName, string cloudStorageAccountConnectionString, DateTime collectionBeginDateTime, DateTime collectionEndDateTime, ManagedMetric metric)
        {
            List<IMetricData> retValue = new List<IMetricData>();

            var queueLengthValue = GetQueueLengthFromAccount(metric.QueueName, deploymentID, roleName, cloudStorageAccountConnectionString, metric.Name);
            retValue.AddRange(queueLengthValue);

            foreach (var entry in retValue)
            {
                // The data source leaves these unset, so they are filled here from the request
                // arguments.
                entry.DeploymentId = deploymentID;
                entry.Role = roleName;
            }            
            return retValue;

        }

        private IEnumerable<IMetricData> GetQueueLengthFromAccount(string queueName, string deploymentID, string roleName, string cloudStorageAccountConnectionString, string metricName)  
        {
            QueueLengthMetricDataSource metricSource = new QueueLengthMetricDataSource(cloudStorageAccountConnectionString, queueName, metricName);
            return metricSource.GetData();
        }  
        private List<string> QueueNames{get;set;}
    }
}
