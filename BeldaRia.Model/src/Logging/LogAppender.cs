/*
 * Turns each log4net event into a Log record and passes it to a subclass for storage. The base
 * appender collects the exception and the entries of Logger.Instance.Context into an XML EventData
 * element, takes a Username entry out separately, and calls WriteLog once per event. The WCF
 * subclass sends the record through a service client's SaveLog method and shuts that client down
 * afterwards.
 */
using log4net.Appender;
using log4net.Core;
using System;
using System.Xml.Linq;
using System.Reflection;
using System.ServiceModel;

namespace BeldaRia.Model.Logging
{
    public abstract class LogAppender : AppenderSkeleton
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            var eventData = new XElement("EventData");
            if (loggingEvent.ExceptionObject != null)
                eventData.Add(new ExceptionXElement(loggingEvent.ExceptionObject));

            string username = null;            
            var context = Logger.Instance.Context;
            if (context != null)
            {
                foreach (var entry in context)
                {
                    // Keys matching "Username" in any letter case feed the Log's Username column
                    // instead of EventData; if several keys match, the last one wins.
                    if (entry.Key.Equals("Username", StringComparison.OrdinalIgnoreCase))
                        username = entry.Value.ToString();
                    else
                        eventData.Add(new LogEventDataXElement(entry.Key, entry.Value));
                }
            }

            // EventData is stored only when at least one child element was added, so an event with
            // no exception and no context entries gets null rather than an empty element.
            var log = new Log()
                      {
                          LogID = Guid.NewGuid(), 
                          Timestamp = DateTime.UtcNow, 
                          Username = username, 
                          Level = loggingEvent.Level.ToString(), 
                          Message = loggingEvent.RenderedMessage, 
                          Source = loggingEvent.LoggerName,
                          Data = loggingEvent.ExceptionObject != null ? loggingEvent.ExceptionObject.ToString() : null,
                          EventData = eventData.HasElements ? eventData.ToString() : null
                      };

            WriteLog(log);
        }

        protected abstract void WriteLog(Log log);
    }

    public class WcfLogAppender : LogAppender
    {
        protected override void WriteLog(Log log)
        {
            ICommunicationObject client = null;
            try
            {
                // A new client is obtained for each log write and is closed in the finally block
                // whether or not SaveLog throws.
                client = Logger.Instance.GetDataServiceContext();

                // The client is only typed as ICommunicationObject, so SaveLog is found by name
                // through reflection and called with the record as its single argument.
                var method = client.GetType().GetMethod("SaveLog");
                method.Invoke(client, new object[] { log });
            }
            finally
            {
                if (client != null)
                {
                    // A faulted channel cannot be closed cleanly, so it is aborted; otherwise
                    // Close shuts it down gracefully before disposal.
                    if (client.State == CommunicationState.Faulted)
                        client.Abort();
                    else
                        client.Close();
                    (client as IDisposable).Dispose();
                }
            }
        }
    }
}
