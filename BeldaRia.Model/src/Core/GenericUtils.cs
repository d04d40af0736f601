using System;

namespace BeldaRia.Core
{
	public static class GenericUtils
	{
		/// <summary>
		/// The earliest date table storage accepts (1601-01-01 UTC); entities start their dates
		/// here so they can be saved and sorted before they are filled.
		/// </summary>
		public static readonly DateTime SmallestDate = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}
}
