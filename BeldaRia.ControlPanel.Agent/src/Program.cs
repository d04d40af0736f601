/*
 * Keeps a tray icon that shows the state of the Windows service "BeldaRia Monitor Service" and
 * lets the user start or stop it or open the control panel. Main creates AgentMain and then runs a
 * message loop with no form. The constructor builds the context menu first, because both the icon
 * and the timer use it. Every five seconds the timer calls GetServiceStatus on the UI thread,
 * which sets the icon, tooltip and which menu items are enabled. The start and stop items run an
 * elevated `net` command, and the next poll shows the result.
 */
using System;
using System.Windows.Forms;
using BeldaRia.ControlPanel.Agent.Properties;
using System.Diagnostics;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Timers;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;

namespace BeldaRia.ControlPanel.Agent
{
    static class Program
    {
        /// <summary>
        /// Held in a static field so the agent, with its icon and timer, stays referenced while the
        /// form-less message loop runs.
        /// </summary>
        static AgentMain agent;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            agent = new AgentMain();
            // Runs until Application.Exit, which only the Exit menu item calls.
            Application.Run();
        }
    }

    public class AgentMain
    {
        /// <summary>
        /// ShowWindow command that restores a minimized window to its earlier size and position.
        /// </summary>
        const int SW_RESTORE = 9;
        NotifyIcon notifyIcon;
        ContextMenuStrip contextMenuStrip;
        System.Timers.Timer refreshTimer;

        /// <summary>
        /// Null when the controller could not be created. GetServiceStatus treats null as an
        /// unknown state and tries to create it again.
        /// </summary>
        ServiceController beldaRiaMonitor;        

        ToolStripMenuItem menuControlPanel;
        ToolStripMenuItem menuStartService;
        ToolStripMenuItem menuStopService;
        ToolStripMenuItem menuExit;

        [DllImport("User32")]
        private static extern int SetForegroundWindow(IntPtr hwnd);

        [DllImport("User32.DLL")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            menuControlPanel_Click(sender, e);
        }

        /// <summary>
        /// The order matters: the menu must exist before the icon is given it and before SetupTimer
        /// reads its handle. The first status poll comes one interval (five seconds) after
        /// construction.
        /// </summary>
        public AgentMain()
        {
            try
            {
                beldaRiaMonitor = new ServiceController("BeldaRia Monitor Service");
            }
            catch
            {
                beldaRiaMonitor = null;
            }

            CreateMenu();

            notifyIcon = new NotifyIcon()
            {
                Visible = false,
                Text = "BeldaRia Agent",
                ContextMenuStrip = contextMenuStrip
            };
            notifyIcon.DoubleClick += new EventHandler(notifyIcon_DoubleClick);
            
            SetupTimer();
            
            notifyIcon.Visible = true;
        }

        private void SetupTimer()
        {
            refreshTimer = new System.Timers.Timer();
            refreshTimer.Elapsed += new ElapsedEventHandler(refreshTimer_Elapsed);
            refreshTimer.AutoReset = true;
            // With AutoReset on, Elapsed repeats every 5000 ms until the timer is stopped or
            // disabled.
            refreshTimer.Interval = 5000;
            // The timer raises Elapsed through the menu strip, so GetServiceStatus runs on the UI
            // thread, where the icon, balloon and menu items can be changed. The strip's handle is
            // made now, since without one the timer would raise Elapsed on a pool thread.
            IntPtr handle = contextMenuStrip.Handle;
            refreshTimer.SynchronizingObject = contextMenuStrip;
            refreshTimer.Start();
        }

        private void CreateMenu()
        {
            contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Name = "menu";
            menuControlPanel = new ToolStripMenuItem("&Open Control Panel");
            // Bold because double-clicking the icon runs the same handler.
            menuControlPanel.Font = new System.Drawing.Font(menuControlPanel.Font, System.Drawing.FontStyle.Bold);
            menuControlPanel.Click += new System.EventHandler(menuControlPanel_Click);
            menuControlPanel.Visible = true;

            menuStartService = new ToolStripMenuItem("&Start BeldaRia Monitor Service");
            menuStartService.Click += new System.EventHandler(menuStartService_Click);
            menuStartService.Visible = true;

            menuStopService = new ToolStripMenuItem("S&top BeldaRia Monitor Service");
            menuStopService.Click += new System.EventHandler(menuStopService_Click);
            menuStopService.Visible = true;

            ToolStripSeparator serviceSeparator = new ToolStripSeparator();
            ToolStripSeparator exitSeparator = new ToolStripSeparator();

            menuExit = new ToolStripMenuItem("E&xit");
            menuExit.Click += new System.EventHandler(menuExit_Click);
            menuExit.Visible = true;

            contextMenuStrip.Items.Add(menuControlPanel);
            contextMenuStrip.Items.Add(serviceSeparator);
            contextMenuStrip.Items.Add(menuStartService);
            contextMenuStrip.Items.Add(menuStopService);
            contextMenuStrip.Items.Add(exitSeparator);
            contextMenuStrip.Items.Add(menuExit);
        }

        /// <summary>
        /// The timer is off while this runs, so a slow query cannot queue a second Elapsed, and the
        /// finally block turns it back on whatever happens.
        /// </summary>
        void GetServiceStatus()
        {
            refreshTimer.Enabled = false;
            try
            {
                if (beldaRiaMonitor != null)
                {
                    // Status is cached until Refresh, so this read is the state from the previous
                    // poll. For example, Running before and Stopped after changes the tooltip to
                    // "BeldaRia Monitor Service Stopped" and shows a balloon. On the first poll
                    // both reads query the service, so unless it changes in between, the tooltip
                    // keeps its first text.
                    var before = beldaRiaMonitor.Status;
                    beldaRiaMonitor.Refresh();
                    switch (beldaRiaMonitor.Status)
                    {
                        case ServiceControllerStatus.Stopped:
                            notifyIcon.Icon = Resources.Stopped;
                            menuStartService.Enabled = true;
                            menuStopService.Enabled = false;
                            break;
                        case ServiceControllerStatus.Running:
                            notifyIcon.Icon = Resources.Running;
                            menuStartService.Enabled = false;
                            menuStopService.Enabled = true;
                            break;
                        // Pending and paused states land here, and both service items are disabled
                        // until a steady state is seen.
                        default:
                            notifyIcon.Icon = Resources.Paused;
                            menuStartService.Enabled = false;
                            menuStopService.Enabled = false;
                            break;
                    }
                    // A state shown as unknown after a failed poll is replaced as well.
                    if (before != beldaRiaMonitor.Status || notifyIcon.Text == "BeldaRia Monitor Service State Unknown")
                    {
                        notifyIcon.Text = string.Format("{0} {1}", "BeldaRia Monitor Service", beldaRiaMonitor.Status);
                        notifyIcon.ShowBalloonTip(1000, string.Empty, notifyIcon.Text, ToolTipIcon.None);
                    }
                }
                else
                {
                    // Sends a missing controller through the same catch, so it is shown as unknown
                    // and recreated.
                    throw new NullReferenceException();
                }
            }
            catch
            {
                // Any failure, such as the service being absent, shows the unknown icon and text
                // and disables both service items.
                notifyIcon.Icon = Resources.Unknown;
                notifyIcon.Text = "BeldaRia Monitor Service State Unknown";
                menuStartService.Enabled = false;
                menuStopService.Enabled = false;
                try
                {
                    // A new controller is used on the next poll in place of the one that failed.
                    beldaRiaMonitor = new ServiceController("BeldaRia Monitor Service");
                }
                catch
                {
                    beldaRiaMonitor = null;
                }
            }
            finally
            {
                notifyIcon.Visible = true;
                refreshTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Uses the status from the last poll, so it acts only if that poll saw Running. The
        /// "runas" verb asks for elevation, and it needs UseShellExecute. The process is not waited
        /// on.
        /// </summary>
        void StopService()
        {
            if (beldaRiaMonitor.Status == ServiceControllerStatus.Running)
            {
                var psi = new ProcessStartInfo("net", string.Format("stop \"{0}\"", "BeldaRia Monitor Service"));
                psi.UseShellExecute = true;
                psi.Verb = "runas";
                try
                {
                    Process.Start(psi);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // The elevation prompt was declined; the service stays as it is.
                }
            }

        }

        /// <summary>
        /// The start path mirrors StopService and acts only if the last poll saw Stopped.
        /// </summary>
        void StartService()
        {
            if (beldaRiaMonitor.Status == ServiceControllerStatus.Stopped)
            {
                var psi = new ProcessStartInfo("net", string.Format("start \"{0}\"", "BeldaRia Monitor Service"));
                psi.UseShellExecute = true;
                psi.Verb = "runas";
                try
                {
                    Process.Start(psi);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // The elevation prompt was declined; the service stays as it is.
                }
            }

        }

        private void refreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GetServiceStatus();
        }

        /// <summary>
        /// The timer is stopped before the icon is disposed, so no poll touches a disposed icon.
        /// The icon is hidden first so it leaves the tray.
        /// </summary>
        private void menuExit_Click(object sender, EventArgs e)
        {
            refreshTimer.Stop();
            refreshTimer.Dispose();
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
            beldaRiaMonitor.Dispose();
            Application.Exit();
        }

        private void menuStopService_Click(object sender, EventArgs e)
        {
            StopService();
        }

        private void menuStartService_Click(object sender, EventArgs e)
        {
            StartService();
        }

        private void menuControlPanel_Click(object sender, EventArgs e)
        {
            // If the control panel is already running, its first process's main window is restored
            // and brought forward. Otherwise the launcher is started from the agent's own folder.
            var processes = Process.GetProcessesByName("BeldaRia.ControlPanel.Win");
            if (processes.Count() > 0)
            {
                ShowWindow(processes[0].MainWindowHandle, SW_RESTORE);
                SetForegroundWindow(processes[0].MainWindowHandle);
            }
            else
            {
                string controlPanel = Path.Combine(Application.StartupPath, "BeldaRia.ControlPanel.Win.Launcher.exe");
                Process.Start(controlPanel);
            }
            // The Process objects are disposed in both branches, since the array is filled either
            // way.
            foreach (var process in processes)
                process.Dispose();
        }
    }   
}
