/*
 * Pairs each calculation kind with a display description and offers one shared list of the
 * choices. The list is built on the first read of List, and that same instance is returned from
 * then on, so any change a caller makes to it is seen by every later caller.
 */
namespace BeldaRia.Model
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.ServiceModel;
	using System.Xml.Serialization;

	public class CalculationType
	{
		static private List<CalculationType> _list;

		public enum EnumCalculationType
		{
			DoNothing = 0,
			Total = 1,
			Average = 2,
			Derivative = 3,
			Maximum = 4,
			Minimum = 5,
			Last = 6
		}

		public EnumCalculationType Calculation
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

		public CalculationType(EnumCalculationType type, string desc)
		{
			this.Calculation = type;
			this.Description = desc;
		}

		public static List<CalculationType> List
		{
			get
			{
				// Only five kinds get an entry, in the order Average, Total, Minimum, Maximum,
				// Last; DoNothing and Derivative are not offered.
				if (_list == null)
				{
					_list = new List<CalculationType>();
					_list.Add(new CalculationType(EnumCalculationType.Average, "Calculate an average"));
					_list.Add(new CalculationType(EnumCalculationType.Total, "Calculate a total"));
					_list.Add(new CalculationType(EnumCalculationType.Minimum, "Calculate minimum value"));
					_list.Add(new CalculationType(EnumCalculationType.Maximum, "Calculate maximum value"));
					_list.Add(new CalculationType(EnumCalculationType.Last, "Use latest value"));
				}
				return _list;
			}
		}
	}
}
