using System;

namespace BeldaRia.Core
{
	/// <summary>
	/// Levels from critical to verbose, each with and without an exception; context is an object
	/// whose public properties travel with the entry.
	/// </summary>
	public interface ILogger
	{
		void WriteCritical<T>(object message, object context = null);
		void WriteCritical<T>(object message, Exception ex, object context = null);
		void WriteError<T>(object message, object context = null);
		void WriteError<T>(object message, Exception ex, object context = null);
		void WriteWarning<T>(object message, object context = null);
		void WriteWarning<T>(object message, Exception ex, object context = null);
		void WriteInformation<T>(object message, object context = null);
		void WriteInformation<T>(object message, Exception ex, object context = null);
		void WriteVerbose<T>(object message, object context = null);
		void WriteVerbose<T>(object message, Exception ex, object context = null);
	}
}
