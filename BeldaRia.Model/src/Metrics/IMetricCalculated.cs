/*
 * Aggregate of a metric's samples: minimum, maximum, total and last value, plus the sample count.
 */
namespace BeldaRia.Model.Metrics
{
	public interface IMetricCalculated : IMetricBase, ITransactionItem
	{
		double MinimumEntityValue { get; set; }
		double MaximumEntityValue { get; set; }
		double TotalEntityValue { get; set; }
		double LastEntityValue { get; set; }

		int EntityCount { get; set; }
	}
}
