/*
 * Empty class with only a public parameterless constructor.
 */
namespace BeldaRia.Model.Unmanaged
{
	public class UnmanagedInstance
	{
		public UnmanagedInstance()
		{
		}
	}
}
