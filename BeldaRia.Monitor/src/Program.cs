/*
 * Runs the monitor under the service control manager, or in a console by calling OnStart directly
 * and sleeping forever. OnStart connects the logger's context delegates and removes the "BeldaRia"
 * performance counter category if it exists. It then reads the polling period in seconds from the
 * registry, clamps it to 60–3000 seconds and starts the timer. Each tick stops the timer, checks
 * for and installs an update of the monitor library, and runs BeldaRia.Monitor.Sub in a fresh
 * AppDomain. It passes in the state returned by the previous run, then unloads the domain and
 * restarts the timer.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Reflection;
using Microsoft.Win32;
using BeldaRia.Model;
using BeldaRia.Model.Logging;
using BeldaRia.LiveUpdate;
using PerformanceCounterCategory = System.Diagnostics.PerformanceCounterCategory;


namespace BeldaRia.Monitor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // UserInteractive is false when the process is started by the service control manager.
            if (!System.Environment.UserInteractive)
            {
                ServiceBase[] servicesToRun = new ServiceBase[] { new MonitorService() };

                ServiceBase.Run(servicesToRun);
            }
            else
            {
                var service = new MonitorService();
                service.StartInteractive();
                // The timer runs on background threads, so the process is kept alive until it is
                // ended.
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

    }

    public partial class MonitorService : ServiceBase
    {
        private System.Timers.Timer heartBeatTimer;
        /// <summary>
        /// Result of the last Start call, fed into the next one so state survives across cycles;
        /// null on the first.
        /// </summary>
        private object _state;
        private const string RegistryKey = @"HKEY_LOCAL_MACHINE\Software\Brironia\BeldaRia";

        public MonitorService()
        {
            InitializeComponent();
            heartBeatTimer = new System.Timers.Timer();
            heartBeatTimer.Elapsed += new System.Timers.ElapsedEventHandler(HeartBeatTimerElapsed);
        }

        /// <summary>
        /// Named apart from OnStart: mono-service looks OnStart up by name alone.
        /// </summary>
        public void StartInteractive()
        {
            OnStart(null);
        }

        protected override void OnStart(string[] args)
        {
            // Set first so that errors logged later in OnStart already carry the version context.
            Logger.Instance.GetDataServiceContext = UpdateService.GetDataServiceContext;
            Logger.Instance.GetCommonContext = GetCommonContext;
            // Default set before the try, so a failing registry read still leaves a one-minute
            // period.
            heartBeatTimer.Interval = 60000;
            try
            {
                if (PerformanceCounterCategory.Exists("BeldaRia"))
                    PerformanceCounterCategory.Delete("BeldaRia");
                // Registry.GetValue returns null when the key is missing and the default "60" when
                // only the value is missing. For example, "30" gives 30000 ms, which is raised to
                // 60000; "5000" gives 5000000, which is capped at 3000000 (50 minutes); "0" makes
                // the Interval setter throw, and the period stays at 60000.
                if (Registry.GetValue(RegistryKey, "MonitoringFrequency", "60") != null)
                    heartBeatTimer.Interval = 1000 * int.Parse((string)Registry.GetValue(RegistryKey, "MonitoringFrequency", "60"));
                else
                    heartBeatTimer.Interval = 60000;
                if (heartBeatTimer.Interval > 3000000)
                    heartBeatTimer.Interval = 3000000;
                else if (heartBeatTimer.Interval < 60000)
                    heartBeatTimer.Interval = 60000;
            }
            catch (Exception ex) { Logger.Instance.WriteError<MonitorService>(ex.Message, ex); }
            finally
            {
                // Started in finally so monitoring runs even if the category removal or the
                // registry read fails.
                heartBeatTimer.Start();
            }
        }

        private void HeartBeatTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            AppDomain newDomain = null;
            // Stopped so that a slow cycle cannot overlap the next Elapsed; it is restarted only
            // in the finally block at the end.
            heartBeatTimer.Stop();

            try
            {
                Logger.Instance.WriteVerbose<MonitorService>("BeldaRia.Monitor.Dll update check");
                // A null or empty result means no update is available.
                String updateLocation = UpdateService.FindUpdates("BeldaRia.Monitor.Dll");
                Logger.Instance.WriteVerbose<MonitorService>("BeldaRia.Monitor.Dll update url", new { updateLocation });
                if (!String.IsNullOrEmpty(updateLocation))
                {
                    Logger.Instance.WriteInformation<MonitorService>("BeldaRia.Monitor.Dll update found", new { updateLocation });
                    UpdateService.DownloadUpdates(updateLocation, "BeldaRia.Monitor", true);
                    Logger.Instance.WriteInformation<MonitorService>("BeldaRia.Monitor.Dll update installed", new { updateLocation });
                }
            }
            catch (Exception ex) { Logger.Instance.WriteError<MonitorService>(ex.Message, ex); }

            // Runs even when the update check failed, so monitoring continues on the current
            // library.
            try
            {
                AppDomainSetup domainSetup = new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    DisallowBindingRedirects = false,
                    DisallowCodeDownload = false,
                    ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
                };
                // A fresh domain each cycle shares the service's base directory and config file.
                // It is unloaded afterwards; the library that Load hands back is loaded into the
                // service's domain as well, where it stays until the service restarts.
                newDomain = AppDomain.CreateDomain("BeldaRiaMonitorSub", null, domainSetup);
                Assembly monitorSub = newDomain.Load("BeldaRia.Monitor.Sub");
                _state = UpdateService.CallFunctionInAssembly(
                    monitorSub,
                    "BeldaRia.Monitor.Sub.MonitorServiceFunctions",
                    "Start",
                    new object[] { _state });
            }
            catch (Exception ex) { Logger.Instance.WriteError<MonitorService>(ex.Message, ex); }
            finally
            {
                // Null when CreateDomain threw, so there is nothing to unload.
                if (newDomain != null)
                    AppDomain.Unload(newDomain);
                heartBeatTimer.Start();
            }
        }

        /// <summary>
        /// Supplies the assembly version that the logger attaches to entries.
        /// </summary>
        public object GetCommonContext()
        {
            return new { version = Assembly.GetExecutingAssembly().GetName().Version };
        }
    }
}
