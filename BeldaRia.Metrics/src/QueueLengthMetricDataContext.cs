/*
 * The constructor accepts a table endpoint and credentials but stores neither, and the type holds
 * no state.
 */
using Microsoft.WindowsAzure.StorageClient;

namespace BeldaRia.Metrics
{
    public class QueueLengthMetricDataContext   
    {
        public QueueLengthMetricDataContext(string baseAddress, Microsoft.WindowsAzure.StorageCredentials credentials)       
        {           
           
        }
    }
}
