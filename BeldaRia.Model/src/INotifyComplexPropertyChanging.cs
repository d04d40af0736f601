/*
 * Lets an object announce that a complex property is about to change.
 */
using System;

namespace BeldaRia.Model
{
	public interface INotifyComplexPropertyChanging
	{
		event EventHandler ComplexPropertyChanging;
	}
}
