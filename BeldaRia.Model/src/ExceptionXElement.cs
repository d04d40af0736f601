/*
 * Turns an exception into an XML tree named Exception with its type, message, stack frames, Data
 * entries and, recursively, each inner exception. The tree is built inside a delegate that is
 * invoked within the base constructor call.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net.Sockets;
using System.Security.Permissions;
using System.Xml.Linq;

namespace BeldaRia.Model
{
	public class ExceptionXElement : XElement
	{
		public ExceptionXElement(Exception exception) : this(exception, false)
		{
		}

		/// <summary>
		/// The null check runs inside the delegate because a constructor argument cannot hold
		/// statements. omitStackTrace is passed down to each nested inner exception.
		/// </summary>
		public ExceptionXElement(Exception exception, bool omitStackTrace) : base( new Func<XElement>(
			delegate()
			{
				if(exception == null)
				{
					throw new ArgumentNullException("exception");
				}

				XElement root = new XElement("Exception");
				root.Add(new XElement("Type", exception.GetType().ToString()));

				if(exception.Message != null)
				{
					root.Add(new XElement("Message", exception.Message));
				}

				if(!omitStackTrace && exception.StackTrace != null)
				{
					root.Add(
						new XElement("StackTrace",
							from frame in exception.StackTrace.Split(new[] { '\n' })
							let c = new { frame, prettierFrame = frame.Substring(0).Trim() }
							select new XElement("Frame", c.prettierFrame)));
				}

				if(exception.Data.Count > 0)
				{
					root.Add(
						new XElement("Data",
							from entry in exception.Data.Cast<DictionaryEntry>()
							let c = new { entry, key = entry.Key.ToString() }
							let c2 = new { c, value = (c.entry.Value == null ? "null" : c.entry.Value.ToString()) }
							select new XElement(c2.c.key, c2.value)));
				}

				if(exception.InnerException != null)
				{
					root.Add(new ExceptionXElement(exception.InnerException, omitStackTrace));
				}

				return root;
			}).Invoke())
		{
		}
	}
}
