/*
 * Samples the approximate message count of one named queue and wraps it as a single queue length
 * reading named after the metric.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Diagnostics.Management;
using Microsoft.WindowsAzure;
using BeldaRia.Model.Metrics;
using BeldaRia.Model;
using System.Data.Services.Client;
using BeldaRia.Model.Logging;
using System.Collections.Concurrent;
using Microsoft.WindowsAzure.StorageClient;




namespace BeldaRia.Metrics
{
    public class QueueLengthMetricDataSource : IMetricDataSource
    {

        public QueueLengthMetricDataSource(string cloudStorageAccountConnectionString, string nameOfQueue, string nameOfMetric)
        {

            // Parse throws on a malformed connection string at construction time.
            this.storageAccount = CloudStorageAccount.Parse(cloudStorageAccountConnectionString);
            this.queueName = nameOfQueue;
            this.metricName = nameOfMetric;
        }

        public IEnumerable<IMetricData> GetData()
        {
            // A new queue client is created from the parsed account on each call.
            context = storageAccount.CreateCloudQueueClient();
            var queue = context.GetQueueReference(queueName);
            // The count is approximate, as reported by the queue service.
            int size = queue.RetrieveApproximateMessageCount();

            return new List<QueueLengthMetricData>() 
            {new QueueLengthMetricData() 
            { EventTickCount = DateTime.UtcNow.Ticks, Timestamp = DateTime.UtcNow, CounterName = metricName, CounterValue = size} 
            };
        }

        Microsoft.WindowsAzure.CloudStorageAccount storageAccount;
        string queueName ;
        string metricName;
        CloudQueueClient context;
 
    }
}
