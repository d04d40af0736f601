using System.Linq;

namespace BeldaRia.Core
{
	public static class AzureUtilities
	{
		/// <summary>
		/// Replaces the characters table storage refuses in a PartitionKey or RowKey ('/', '\', '#',
		/// '?' and control characters) with '_'.
		/// </summary>
		public static string CleanupKey(string key)
		{
			return new string(key.Select(c => (c == '/' || c == '\\' || c == '#' || c == '?' || char.IsControl(c)) ? '_' : c).ToArray());
		}
	}
}
