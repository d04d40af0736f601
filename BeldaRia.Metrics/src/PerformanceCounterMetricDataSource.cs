/*
 * Reads and deletes performance counter rows through the table context. Rows can be fetched all at
 * once, or filtered by time range, deployment, role and counter name, in which case the query is
 * handed back unexecuted. Deletion attaches key-only entities and sends every queued delete in one
 * save call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Diagnostics;
using Microsoft.WindowsAzure.Diagnostics.Management;
using Microsoft.WindowsAzure;
using BeldaRia.Model.Metrics;
using BeldaRia.Model;
using System.Data.Services.Client;
using BeldaRia.Model.Logging;
using System.Collections.Concurrent;




namespace BeldaRia.Metrics
{
    public class PerformanceCounterMetricDataSource : IMetricDataSource
    {

        public PerformanceCounterMetricDataSource(string dataConnectionString)
        {
         
            CloudStorageAccount.TryParse(dataConnectionString, out storageAccount);

            context = new PerformanceCounterMetricDataContext(storageAccount.TableEndpoint.AbsoluteUri, storageAccount.Credentials);
        }

        public PerformanceCounterMetricDataSource(CloudStorageAccount storageAccount)
        {         
            context = new PerformanceCounterMetricDataContext(storageAccount.TableEndpoint.AbsoluteUri, storageAccount.Credentials);
        }

        public IEnumerable<IMetricData> GetData()
        {

            var list = from g in context.PerformanceCounterMetricData select g;

            // ToList runs the query and loads every row of the table into memory before casting
            // each one to IMetricData.
            return (from m in list.ToList() select m as IMetricData).ToList();

        }

        public IEnumerable<IMetricData> GetData(string deploymentID, string roleName , DateTime fromTime, DateTime toTime, ManagedMetric metric)
        {
          
            // The where clause is sent to the table service, and both bounds on Timestamp are
            // inclusive.
            var list = from g in context.PerformanceCounterMetricData  
                          where 
                          g.Timestamp >= fromTime && 
                          g.Timestamp <= toTime &&  
                          g.DeploymentId == deploymentID && 
                          g.Role == roleName && 
                          g.CounterName == metric.Name select g;

            // The query is returned without being run, so each enumeration by the caller issues
            // the table query again.
            return list;
        }

        public void DeleteData(IEnumerable<IMetricData> entries)
        {
            // Entries lacking either key cannot address a row and are skipped.
            var dataList = from entry in entries
                            where (!string.IsNullOrEmpty(entry.RowKey) && !string.IsNullOrEmpty((entry.PartitionKey)))
                            select entry;

           
            foreach (var entry in dataList)
            {

                PerformanceCounterMetricBasic entryToRemove = new PerformanceCounterMetricBasic(entry.PartitionKey, entry.RowKey);
                // The "*" ETag makes the delete unconditional, whatever the row's current version.
                context.AttachTo(PerformanceCounterMetricDataContext.PerformanceCounterTable, entryToRemove, "*");
                context.DeleteObject(entryToRemove);
               
            }
            // ContinueOnError lets the remaining deletes proceed when one of them fails.
            context.SaveChanges(SaveChangesOptions.ContinueOnError);


        }

        Microsoft.WindowsAzure.CloudStorageAccount storageAccount;
        PerformanceCounterMetricDataContext context;
 
    }
}
