/*
 * Writes log messages through log4net at five levels, each logger keyed by the type argument of
 * the call. Every write first runs GetLogger, which clears the calling thread's log4net
 * ThreadContext properties and the per-thread Context dictionary. It then copies public property
 * values into both, first from the object GetCommonContext returns and then from the per-call
 * context object. So no property from one write carries over to the next on the same thread, and a
 * per-call value replaces a common one of the same name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using BeldaRia.Core;
using log4net;
using log4net.Config;
using log4net.Util;

// Each program's configuration file holds the log4net section.
[assembly: XmlConfigurator]

namespace BeldaRia.Model.Logging
{
	public class Logger : ILogger
	{
		public Func<ICommunicationObject> GetDataServiceContext;
		/// <summary>
		/// When set, this is called on every write, and its result must be non-null because GetType
		/// is called on it.
		/// </summary>
		public Func<object> GetCommonContext;

		/// <summary>
		/// Built once at type initialization; Instance always returns this same object.
		/// </summary>
		private static Logger _instance = new Logger();

		public static Logger Instance
		{
			get { return _instance; }
		}

		// One per thread, like ThreadContext: the appenders read it on the thread that logs.
		[ThreadStatic]
		private static Dictionary<string, object> _context;

		/// <summary>
		/// Holds the properties of the last write on this thread, or null when neither source
		/// supplied any.
		/// </summary>
		internal Dictionary<string, object> Context { get { return _context; } private set { _context = value; } }

		private ILog GetLogger<T>(object context = null)
		{
			var logger = LogManager.GetLogger(typeof(T));

			// Reset before filling so values from an earlier write on this thread do not survive
			// into this one.
			Context = null;
			ThreadContext.Properties.Clear();
			
			if (GetCommonContext!=null)
			{
				var commonCtx = GetCommonContext();

				Context = Context ?? new Dictionary<string, object>();

				foreach (var prop in commonCtx.GetType().GetProperties())
				{
					// The chained assignment stores one value in both places; with a common UserId
					// of 5 and a call context of new { UserId = 7 }, the second loop leaves 7.
					ThreadContext.Properties[prop.Name] = Context[prop.Name] = prop.GetValue(commonCtx, null);
				}
			}

			if (context != null)
			{
				Context = Context ?? new Dictionary<string, object>();

				foreach (var prop in context.GetType().GetProperties())
				{
					ThreadContext.Properties[prop.Name] = Context[prop.Name] = prop.GetValue(context, null);
				}
			}

			return logger;
		}

		#region ILogger
		/// <summary>
		/// Critical maps to log4net's Fatal level.
		/// </summary>
		public void WriteCritical<T>(object message, object context = null)
		{
			var logger = GetLogger<T>(context);
			logger.Fatal(message);
		}
		public void WriteCritical<T>(object message, Exception ex, object context = null)
		{
			var logger = GetLogger<T>(context);
			logger.Fatal(message, ex);
		}


		public void WriteError<T>(object message, object context = null)
		{
			var logger = GetLogger<T>(context);

			logger.Error(message);
		}

		public void WriteError<T>(object message, Exception ex, object context = null)
		{
			var logger = GetLogger<T>(context);

			logger.Error(message, ex);
		}


		public void WriteWarning<T>(object message, object context = null)
		{
			var logger = GetLogger<T>(context);

			logger.Warn(message);
		}

		public void WriteWarning<T>(object message, Exception ex, object context = null)
		{
			var logger = GetLogger<T>(context);

			logger.Warn(message, ex);
		}


		public void WriteInformation<T>(object message, object context = null)
		{
			var logger = GetLogger<T>(context);

			logger.Info(message);
		}

		public void WriteInformation<T>(object message, Exception ex, object context = null)
		{
			var logger = GetLogger<T>(context);

			logger.Info(message, ex);
		}


		/// <summary>
		/// Verbose maps to log4net's Debug level.
		/// </summary>
		public void WriteVerbose<T>(object message, object context = null)
		{
			var logger = GetLogger<T>(context);

			logger.Debug(message);
		}

		public void WriteVerbose<T>(object message, Exception ex, object context = null)
		{
			var logger = GetLogger<T>(context);

			logger.Debug(message, ex);
		}
		#endregion
	}
}
