/*
 * Checks the local settings store and the logger. ModelProvider saves an account to the registry
 * and loads it back, with or without the decrypted password. Logger is observed through appenders
 * added to log4net's root. Each logging fact marks the repository as configured so that events are
 * delivered, and it removes its appender in finally.
 */
using System;
using System.Linq;
using BeldaRia.Model;
using BeldaRia.Model.Local;
using BeldaRia.Model.Logging;
using log4net.Appender;
using Hierarchy = log4net.Repository.Hierarchy.Hierarchy;
using Xunit;

namespace BeldaRia.Tests
{
    public class LocalAndLoggingTests
    {
        [Fact]
        public void SavedSettingsLoadBackWithTheDecryptedPassword()
        {
            var saved = new AccountEx(null) { Username = "demo", Password = "s3cret!", RememberLogin = true, MonitoringFrequency = 120 };
            new ModelProvider().Save(saved);

            // The registry value must not be the plain password.
            Assert.NotEqual("s3cret!", Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Brironia\BeldaRia", "Password", ""));
            var loaded = new ModelProvider().Load(true);
            Assert.Equal("demo", loaded.Username);
            Assert.Equal("s3cret!", loaded.Password);
            Assert.True(loaded.RememberLogin);
            Assert.Equal(120, loaded.MonitoringFrequency);

            saved.RememberLogin = false;
            new ModelProvider().Save(saved);
            // With RememberLogin off, Load() returns no password, while Load(true) still returns
            // it.
            Assert.Null(new ModelProvider().Load().Password);
            Assert.Equal("s3cret!", new ModelProvider().Load(true).Password);

            // A copy carries no user name; it is saved as an empty one.
            new ModelProvider().Save(saved.Clone());
            Assert.Equal("", new ModelProvider().Load().Username);
        }

        private class ListAppender : LogAppender
        {
            /// <summary>
            /// A concurrent queue, because two tasks log into it at once.
            /// </summary>
            internal readonly System.Collections.Concurrent.ConcurrentQueue<Log> Logs = new System.Collections.Concurrent.ConcurrentQueue<Log>();

            protected override void WriteLog(Log log)
            {
                Logs.Enqueue(log);
            }
        }

        [Fact]
        public void EntriesLoggedAtOnceKeepTheirOwnContext()
        {
            var appender = new ListAppender();
            var hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            hierarchy.Root.AddAppender(appender);
            hierarchy.Configured = true;
            try
            {
                // Two tasks log 1000 entries each at the same time, and each tags its context with
                // its own name.
                System.Threading.Tasks.Task.WaitAll(new[] { "first", "second" }.Select(name => System.Threading.Tasks.Task.Run(() =>
                {
                    for (int i = 0; i < 1000; i++) Logger.Instance.WriteInformation<LocalAndLoggingTests>(name, new { Thread = name });
                })).ToArray());
                Assert.Equal(2000, appender.Logs.Count);
                // Every entry's event data must hold its own message between > and <, so no
                // context leaked across threads.
                Assert.All(appender.Logs, log => Assert.Contains(">" + log.Message + "<", log.EventData));
            }
            finally
            {
                hierarchy.Root.RemoveAppender(appender);
            }
        }

        [Fact]
        public void LoggerWritesThroughLog4NetWithContext()
        {
            var appender = new MemoryAppender();
            var hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            hierarchy.Root.AddAppender(appender);
            hierarchy.Configured = true;
            try
            {
                // The common context is merged with the per-call context, so both Version and Role
                // show up as event properties.
                Logger.Instance.GetCommonContext = () => new { Version = "1.2" };
                Logger.Instance.WriteWarning<LocalAndLoggingTests>("disk low", new InvalidOperationException("boom"), new { Role = "Web" });
                var entry = appender.GetEvents().Single(e => e.RenderedMessage == "disk low");
                Assert.Equal(log4net.Core.Level.Warn, entry.Level);
                Assert.Equal(typeof(LocalAndLoggingTests).FullName, entry.LoggerName);
                Assert.Equal("boom", entry.ExceptionObject.Message);
                Assert.Equal("Web", entry.GetProperties()["Role"]);
                Assert.Equal("1.2", entry.GetProperties()["Version"]);
            }
            finally
            {
                // Cleared so that later facts log without the extra context.
                Logger.Instance.GetCommonContext = null;
                hierarchy.Root.RemoveAppender(appender);
            }
        }
    }
}
