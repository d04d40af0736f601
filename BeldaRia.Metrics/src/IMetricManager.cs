/*
 * Declares the single query that returns metric readings for a deployment, role, storage account,
 * time window and managed metric.
 */
using System;
using System.Collections.Generic;
using BeldaRia.Model.Metrics;
using BeldaRia.Model;

namespace BeldaRia.Metrics
{
    public interface IMetricManager
    {
        IEnumerable<IMetricData> GetMetrics(string deploymentID, string roleName, string cloudStorageAccountConnectionString, DateTime collectionBeginDateTime, DateTime collectionEndDateTime, ManagedMetric metric);           
    }
}
