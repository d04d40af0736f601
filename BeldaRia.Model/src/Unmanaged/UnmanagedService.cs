/*
 * Describes a named service at a URL, with a list of its deployments that is created on first
 * read.
 */
using System;
using System.Collections.Generic;

namespace BeldaRia.Model.Unmanaged
{
	public class UnmanagedService
	{
		private List<UnmanagedDeployment> _deployments;

		public String Name { get; set; }
		public Uri Url { get; set; }

		/// <summary>
		/// Has no setter, so callers change the returned list itself, which is never null.
		/// </summary>
		public List<UnmanagedDeployment> Deployments
		{
			get
			{
				if (_deployments == null)
					_deployments = new List<UnmanagedDeployment>();
				return _deployments;
			}
		} 
	}
}
