/*
 * Flag values are distinct powers of two, so states can be combined bitwise.
 */
using System;

namespace BeldaRia.Model
{
	[Flags]
	public enum ObjectState
	{
		Unchanged = 1,
		Added = 2,
		Modified = 4,
		Deleted = 8
	}
}
