using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BeldaRia.ControlPanel.Agent;
using Xunit;

namespace BeldaRia.Tests
{
    /// <summary>
    /// The tray agent and the launcher start the other programs from their own folder, as
    /// processes under Mono (which Process.GetProcessesByName does not see, so /proc is read).
    /// </summary>
    public class ProgramsTests : IDisposable
    {
        private static int[] Running(string program)
        {
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(n => n.All(char.IsDigit))
                .Where(n => { try { return File.ReadAllText("/proc/" + n + "/cmdline").Contains(program); } catch (IOException) { return false; } })
                .Select(int.Parse).Where(pid => pid != Process.GetCurrentProcess().Id).ToArray();
        }

        private static bool WaitFor(string program)
        {
            for (int i = 0; i < 300; i++)
            {
                if (Running(program).Any()) return true;
                System.Threading.Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Ends what a test started.
        /// </summary>
        public void Dispose()
        {
            System.Threading.Thread.Sleep(500);
            foreach (int pid in Running("BeldaRia.ControlPanel.").Concat(Running("BeldaRia.Monitor.exe")))
            {
                try { Process.GetProcessById(pid).Kill(); } catch (Exception) { }
            }
        }

        private static ToolStripMenuItem Item(AgentMain agent, string menu)
        {
            return (ToolStripMenuItem)typeof(AgentMain).GetField(menu, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(agent);
        }

        private static void Click(AgentMain agent, string menu)
        {
            Item(agent, menu).PerformClick();
        }

        /// <summary>
        /// Exit calls Application.Exit, whose quit message, under Mono, would end the next modal
        /// dialog shown on this thread (by a later test); it is taken off the queue here.
        /// </summary>
        private static void Exit(AgentMain agent)
        {
            Click(agent, "menuExit");
            Application.DoEvents();
        }

        /// <summary>
        /// Polls the service's state as the agent's timer does, until the menu item is enabled.
        /// </summary>
        private static bool PollUntilEnabled(AgentMain agent, string menu)
        {
            for (int i = 0; i < 120; i++)
            {
                typeof(AgentMain).GetMethod("GetServiceStatus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(agent, null);
                if (Item(agent, menu).Enabled) return true;
                System.Threading.Thread.Sleep(250);
            }
            return false;
        }

        [Fact]
        public void AgentOpensTheControlPanelThroughTheLauncherAndExits()
        {
            MonitorTests.SaveLogin(MonitorTests.User, MonitorTests.Password);
            var agent = new AgentMain();
            Click(agent, "menuControlPanel");
            Assert.True(WaitFor("BeldaRia.ControlPanel.Win.Launcher.exe"));

            Exit(agent);
            Assert.False(((NotifyIcon)typeof(AgentMain).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(agent)).Visible);
        }

        [Fact]
        public void AgentStartsAndStopsTheMonitorServiceThroughNet()
        {
            var agent = new AgentMain();
            Assert.True(PollUntilEnabled(agent, "menuStartService"));
            // Without net at hand (as when the elevation prompt is declined) the click changes nothing.
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", "/usr/bin:/bin");
            try
            {
                Click(agent, "menuStartService");
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            Assert.True(Item(agent, "menuStartService").Enabled);
            Click(agent, "menuStartService");
            Assert.True(PollUntilEnabled(agent, "menuStopService"));
            Assert.True(Running("BeldaRia.Monitor.exe").Any());

            Click(agent, "menuStopService");
            Assert.True(PollUntilEnabled(agent, "menuStartService"));
            Assert.False(Running("BeldaRia.Monitor.exe").Any());
            Exit(agent);
        }

        [Fact]
        public void LauncherStartsTheAgentAndTheControlPanel()
        {
            MonitorTests.SaveLogin(MonitorTests.User, MonitorTests.Password);
            Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeldaRia.ControlPanel.Win.Launcher.exe"));
            Assert.True(WaitFor("BeldaRia.ControlPanel.Agent.Exe"));
            Assert.True(WaitFor("BeldaRia.ControlPanel.Win.Exe"));
            Dispose();

            // An update that cannot be installed (a broken archive) closes its window and starts them too.
            string folder = Path.Combine(MonitorTests.HostsFolder, "ControlPanel", "updates", "BeldaRia.ControlPanel.Win.Exe");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "99.0.0.0.zip"), "not an archive");
            try
            {
                var launcher = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeldaRia.ControlPanel.Win.Launcher.exe"));
                Assert.True(WaitFor("BeldaRia.ControlPanel.Win.Exe"));
                Assert.True(launcher.WaitForExit(10000));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
