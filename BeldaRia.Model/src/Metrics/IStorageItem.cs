/*
 * Storage row with a partition key, a row key and a timestamp, plus methods that return each key.
 */
using System;

namespace BeldaRia.Model.Metrics
{
	public interface IStorageItem : ITransactionItem
	{
		string PartitionKey { get; set; }
		string RowKey { get; set; }
		DateTime Timestamp { get; set; }

		string GetPartitionKey();
		string GetRowKey();
	}
}
