/*
 * Names a deployment and holds its list of roles.
 */
using System.Collections.Generic;

namespace BeldaRia.Model.Unmanaged
{
	public class UnmanagedDeployment
	{
		public string Name { get; set; }
		
		private List<UnmanagedRole> _roles;
		public List<UnmanagedRole> Roles
		{
			get
			{
				// The list is created on first read, so Roles never returns null.
				if (_roles == null)
				{
					_roles = new List<UnmanagedRole>();
				}
				return _roles;
			}
		}
	}
}
