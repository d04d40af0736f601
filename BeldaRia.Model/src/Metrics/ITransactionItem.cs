/*
 * Base record stamped with a transaction Guid and its timestamp, as a date and as ticks.
 */
using System;

namespace BeldaRia.Model.Metrics
{
	public interface ITransactionItem
	{
		Guid TransactionId { get; set; }

		DateTime TimestampDate { get; set; }

		Int64 TimestampTicks { get; set; }
	}
}
