/*
 * Compares two values as byte arrays: true for the same reference (two nulls included) or for
 * equal-length arrays whose bytes all match, false otherwise.
 */
namespace BeldaRia.Model
{
	using System.Collections.Generic;
	using System.ServiceModel;
	using System.Xml.Serialization;

	public static class EqualityComparer
	{
		public static bool BinaryEquals(object binaryValue1, object binaryValue2)
		{
			if (object.ReferenceEquals(binaryValue1, binaryValue2))
			{
				return true;
			}

			byte[] array = binaryValue1 as byte[];
			byte[] array2 = binaryValue2 as byte[];
			// Anything that is not a byte array falls through to false, even two equal strings.
			if ((array != null) && (array2 != null))
			{
				if (array.Length != array2.Length)
				{
					return false;
				}

				for (int i = 0; i < array.Length; i++)
				{
					if (array[i] != array2[i])
					{
						return false;
					}
				}
				return true;
			}

			return false;
		}
	}
}
