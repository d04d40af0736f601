// Stands in for the Windows service control manager (System.ServiceProcess' ServiceController) over
// mono-service, with only the members the agent and the control panel call. The service list is
// kept as Windows keeps it, under HKLM\SYSTEM\CurrentControlSet\Services\<name> in Mono's registry:
// ImagePath, the mono-service command line with its -l: lock file, and Start (2 automatic, 3 manual,
// 4 disabled). A service runs while the process named in its lock file lives.
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController : Component
    {
        readonly string name;
        ServiceControllerStatus? status;

        public ServiceController(string name)
        {
            this.name = name;
        }

        internal static RegistryKey Open(string name, bool writable)
        {
            return Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + name, writable);
        }

        string ImagePath
        {
            get
            {
                using (var key = Open(name, false))
                {
                    if (key == null) throw new InvalidOperationException("Service " + name + " was not found on computer '.'.");
                    return (string)key.GetValue("ImagePath");
                }
            }
        }

        /// <summary>
        /// The lock file named by ImagePath's -l: option, in which mono-service keeps its process id.
        /// </summary>
        string LockFile
        {
            get { return Regex.Match(ImagePath, @"-l:(\S+)").Groups[1].Value; }
        }

        /// <summary>
        /// The id of the service's live process, or null.
        /// </summary>
        string ProcessId()
        {
            // mono-service removes the file as the service stops, maybe while it is being read.
            string pid;
            try { pid = File.ReadAllText(LockFile).Trim(); }
            catch (FileNotFoundException) { pid = ""; }
            return pid != "" && Directory.Exists("/proc/" + pid) ? pid : null;
        }

        /// <summary>
        /// Read once, then kept until Refresh.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (status == null) status = ProcessId() != null ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
                return status.Value;
            }
        }

        public void Refresh()
        {
            status = null;
        }

        /// <summary>
        /// Runs the ImagePath command; mono-service puts the service in the background and returns.
        /// </summary>
        public void Start()
        {
            string imagePath = ImagePath;
            using (var key = Open(name, false))
            {
                if ((int)key.GetValue("Start", 4) == 4) throw new InvalidOperationException("Cannot start service " + name + " on computer '.': the service is disabled.");
            }
            if (ProcessId() != null) throw new InvalidOperationException("An instance of the service " + name + " is already running.");
            // A process that was killed before it could clean up leaves its lock file, and
            // mono-service refuses to start while one exists.
            File.Delete(LockFile);
            Process.Start(new ProcessStartInfo("/bin/sh", "-c \"exec " + imagePath.Replace("\"", "\\\"") + "\"") { UseShellExecute = false }).WaitForExit();
        }

        /// <summary>
        /// Sends SIGTERM, on which mono-service runs the service's OnStop.
        /// </summary>
        public void Stop()
        {
            string pid = ProcessId();
            if (pid == null) throw new InvalidOperationException("Cannot stop service " + name + " on computer '.': the service has not been started.");
            Process.Start("kill", pid).WaitForExit();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime until = DateTime.UtcNow + timeout;
            for (Refresh(); Status != desiredStatus; Refresh())
            {
                if (DateTime.UtcNow > until) throw new TimeoutException("Time out has expired and the operation has not been completed.");
                System.Threading.Thread.Sleep(250);
            }
        }
    }
}
