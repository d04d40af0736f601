/*
 * A single sampled metric value from one named instance.
 */
namespace BeldaRia.Model.Metrics
{
	public interface IMetricRaw : IMetricBase, ITransactionItem
	{
		string InstanceName { get; set; }

		double EntityValue { get; set; }
	}
}
