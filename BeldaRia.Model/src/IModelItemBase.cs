/*
 * Shared model-item contract: name, deletion, enabled and Azure connection flags, and dirty-change
 * acceptance.
 */
namespace BeldaRia.Model
{
	public interface IModelItemBase
	{
		bool IsDirty { get; }

		string Name { get; set; }

		void Delete();

		bool IsAzureConnectionSupported { get; }
		bool IsAzureConnected { get; }

		bool IsEnabled { get; }

		void AcceptAllChanges();
	}
}
