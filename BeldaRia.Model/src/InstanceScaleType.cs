/*
 * Pairs each way of changing an instance count with a display description, and keeps one lazily
 * built static list of all three that every caller shares.
 */
namespace BeldaRia.Model
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ServiceModel;
	using System.Xml.Serialization;

	public class InstanceScaleType
	{
		static private List<InstanceScaleType> _list;

		public enum EnumInstanceScaleType
		{
			IncreaseCount = 0,
			DecreaseCount = 1,
			SetFixedAmount = 2
		}


		public EnumInstanceScaleType InstanceScale
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}


		public InstanceScaleType(EnumInstanceScaleType type, string desc)
		{
			this.InstanceScale = type;
			this.Description = desc;
		}

		public static List<InstanceScaleType> List
		{
			get
			{
				// Built on the first read; entries run decrease, increase, fixed count, which is
				// not the enum's value order.
				if (_list == null)
				{
					_list = new List<InstanceScaleType>();
					_list.Add(new InstanceScaleType(EnumInstanceScaleType.DecreaseCount, "Scale down by"));
					_list.Add(new InstanceScaleType(EnumInstanceScaleType.IncreaseCount, "Scale up by"));
					_list.Add(new InstanceScaleType(EnumInstanceScaleType.SetFixedAmount, "Set to fixed count of"));
				}
				return _list;
			}
		}
	}
}
