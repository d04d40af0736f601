/*
 * Marks objects that expose an ObjectChangeTracker for their change state.
 */
namespace BeldaRia.Model
{
	public interface IObjectWithChangeTracker
	{
		ObjectChangeTracker ChangeTracker { get; }
	}
}
