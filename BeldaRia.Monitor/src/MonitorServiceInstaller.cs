/*
 * Registers the monitor as a Windows service that runs as LocalSystem and starts automatically,
 * then starts it as soon as installation is committed. InitializeComponent builds the process and
 * service installers and adds both to Installers. The constructor then subscribes a Committed
 * handler, which opens a ServiceController for the installed service name and starts it.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;


namespace BeldaRia.Monitor
{
    [RunInstaller(true)]
    public class MonitorServiceInstaller : Installer
    {
        private System.ComponentModel.IContainer components;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller serviceInstaller;

        public MonitorServiceInstaller()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent so that serviceInstaller already exists when
            // the handler reads its ServiceName.
            this.Committed += new InstallEventHandler(MonitorServiceInstaller_Committed);
        }

        void MonitorServiceInstaller_Committed(object sender, InstallEventArgs e)
        {
            // Uses the name registered by serviceInstaller ("BeldaRia Monitor Service"), which is
            // the name the service control manager knows.
            using (ServiceController controller = new ServiceController(serviceInstaller.ServiceName))
            {
                controller.Start();
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller
            // 
            this.serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;
            // 
            // serviceInstaller
            // 
            this.serviceInstaller.Description = "BeldaRia Monitoring service.  Captures metrics and scales Azure instances";
            this.serviceInstaller.ServiceName = "BeldaRia Monitor Service";
            this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // MonitorServiceInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller,
            this.serviceInstaller});

        }
        #endregion

        public override string HelpText
        {
            get
            {
                // Shown by the installer tool as this installer's help text.
                return "BeldaRia Monitoring service.  Requires priviledges to use certification store, call WCF services, create entries in the EventLog, and publish performance counters";
            }
        }
    }
}
