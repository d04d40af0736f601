/*
 * Current and previous instance counts, with a flag for whether the previous count is known.
 */
namespace BeldaRia.Model.Metrics
{
	public interface IInstanceCountStatistics : IModelInformation, ITransactionItem
	{
		int InstanceCount { get; set; }

		int PreviousInstanceCount { get; set; }
		bool PreviousInstanceCountKnown { get; set; }
	}
}
