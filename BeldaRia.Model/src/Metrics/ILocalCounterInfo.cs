/*
 * Yields the local category, counter and instance names, each through its own method call.
 */
namespace BeldaRia.Model.Metrics
{
	public interface ILocalCounterInfo
	{
		string GetLocalCategoryName();
		string GetLocalCounterName();
		string GetLocalInstanceName();
	}
}
