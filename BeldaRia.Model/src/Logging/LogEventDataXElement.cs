/*
 * Wraps any object in a named XML element that holds its XmlSerializer output and its ToString
 * text. If anything fails, the error is logged and only the ToString text is kept. A null object
 * yields an empty element.
 */
using System;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BeldaRia.Model.Logging
{
	public class LogEventDataXElement : XElement
	{
		public LogEventDataXElement(string name, object obj) : base(LogEventData(name, obj))
		{
		}

		internal static XElement LogEventData(string name, object obj)
		{
			try
			{
				XElement root = new XElement(name);

				if(obj != null)
				{
					XmlSerializer s = new XmlSerializer(obj.GetType());
					XDocument tempDocument = new XDocument();

					using(System.Xml.XmlWriter writer = tempDocument.CreateWriter())
					{
						s.Serialize(writer, obj);
					}

					XElement objectElement = tempDocument.Root;
					// Detaching the root first means Add moves it instead of copying it out of the
					// scratch document.
					objectElement.Remove();
					root.Add(objectElement);
					root.Add(new XElement("ToString", obj));
				}

				return (root);
			}
			catch(Exception ex)
			{
				Logger.Instance.WriteError<LogEventDataXElement>(ex.Message, ex, null);
				return new XElement(name, obj == null ? null : obj.ToString());
			}
		}
	}
}
