/*
 * Static hub for the Windows Forms control panel. It loads account data from a remote WCF
 * repository and local settings from disk, caches both, opens views and wizards through the main
 * window, controls the local Windows monitor service, creates certificates and keeps the Windows
 * Azure state in step. Start runs first: it wires the logger, loops until login succeeds, checks
 * the Azure connection and rescans before it assigns and runs MainScreen, which most view-opening
 * methods need. Each remote call opens a repository client with the locally stored credentials and
 * closes it afterwards. The cached objects are shared and edited in place, and SaveData writes
 * both stores before resyncing with Azure.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.ServiceProcess;
using BeldaRia.Model;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Security.Principal;
using System.Security;
using BeldaRia.Model.Metrics;
using BeldaRia.Model.Logging;
using System.ServiceModel;
using System.ServiceModel.Security;
using BeldaRia.Model.Azure;
using BeldaRia.WindowsAzure.ServiceManagement;
using Role = BeldaRia.Model.Role;
using BeldaRia.ControlPanel.Win.UI;
using BeldaRia.Model.Local;
using BeldaRia.WcfProxy;
using BeldaRia.ControlPanel.Win.UI.WizardCore;
using BeldaRia.ControlPanel.Win.UI.SettingsWizard;
using BeldaRia.ControlPanel.Win.UI.ServiceWizard;

namespace BeldaRia.ControlPanel.Win
{
    /// <summary>
    /// All state is static, so every form sees the same cached account objects and the same event
    /// subscribers.
    /// </summary>
    public static class Controller
    {
        /// <summary>
        /// Raised only by ActiveDocumentChanged, with MainScreen as the sender and null event
        /// arguments.
        /// </summary>
        public static event EventHandler OnActiveDocumentChanged;
        /// <summary>
        /// Raised at the end of SaveData, after both stores are written and the Azure rescan has
        /// run, with null sender and arguments.
        /// </summary>
        public static event EventHandler OnModelSaved;
        public static event EventHandler OnAzureSyncCompleted;

        /// <summary>
        /// Remote account data, filled on the first read of ClientData. Nothing in this class
        /// resets it, so it lives for the rest of the process.
        /// </summary>
        static AccountUser _clientData = null;
        public static AccountUser ClientData
        {
            get
            {
                // The first read makes a remote call with the credentials from LocalClientData, so
                // it needs working stored credentials. Later reads return the same object without
                // contacting the server.
                if(_clientData == null)
                {
                    var client = GetDataServiceContext();
                    _clientData = client.GetClientData();
                    ControlPanelModelRepository.CloseClient(client);
                }

                return _clientData;
            }
        }

        /// <summary>
        /// Local settings loaded from disk on first use. DoLogin, ShowMonitorService and SaveData
        /// write this same instance back through ModelProvider.
        /// </summary>
        static AccountEx _localClientData = null;
        public static AccountEx LocalClientData
        {
            get
            {
                if(_localClientData == null)
                {
                    ModelProvider provider = new ModelProvider();
                    _localClientData = provider.Load(false);
                }

                return _localClientData;
            }
        }

        /// <summary>
        /// One Azure context is kept for the whole process. Every read copies the certificate
        /// serial and subscription from the account, so edits made by the connection wizard take
        /// effect without building a new context.
        /// </summary>
        static AzureContext _defaultAzureContext = null;
        public static AzureContext DefaultAzureContext
        {
            get
            {
                // The first read also reads ClientData, which triggers its remote load if that has
                // not happened yet.
                if(_defaultAzureContext == null)
                {
                    _defaultAzureContext = new AzureContext();
                    _defaultAzureContext.CertificateSerialNumber = ClientData.Account.CertificateSerialNumber;
                    _defaultAzureContext.SubscriptionId = ClientData.Account.SubscriptionId;
                }
                else 
                {
                    if(_defaultAzureContext.CertificateSerialNumber != ClientData.Account.CertificateSerialNumber)
                    {
                        _defaultAzureContext.CertificateSerialNumber = ClientData.Account.CertificateSerialNumber;
                    }
                    if (_defaultAzureContext.SubscriptionId != ClientData.Account.SubscriptionId)
                    {
                        _defaultAzureContext.SubscriptionId = ClientData.Account.SubscriptionId;
                    }
                }

                return _defaultAzureContext;
            }
        }

        /// <summary>
        /// Categories are fetched once and cached. The counters of a category, fetched below, are
        /// not cached.
        /// </summary>
        static PerformanceCounterCategory[] _performanceCounterCategories = null;
        public static PerformanceCounterCategory[] PerformanceCounterCategories
        {
            get
            {
                if(_performanceCounterCategories == null)
                {
                    var client = GetDataServiceContext();
                    _performanceCounterCategories = client.GetPerformanceCounterCategories();
                    ControlPanelModelRepository.CloseClient(client);
                }

                return _performanceCounterCategories;
            }
        }
        /// <summary>
        /// Makes one remote round trip per call with a fresh client, closed before the result is
        /// returned.
        /// </summary>
        public static PerformanceCounter[] GetPerformanceCounters(string categoryName)
        {
            var client = GetDataServiceContext();
            var performanceCounters = client.GetPerformanceCounters(categoryName);
            ControlPanelModelRepository.CloseClient(client);

            return performanceCounters;
        }

        /// <summary>
        /// Uses the username and password held in LocalClientData, so a change to those values
        /// affects the next client created.
        /// </summary>
        public static WcfProxy.ServiceModelRepository.ControlPanelRepositoryClient GetDataServiceContext()
        {
            return GetDataServiceContext(LocalClientData.Username, LocalClientData.Password);
        }
        /// <summary>
        /// Handed to the logger in Start, so log entries can carry the running assembly's version.
        /// </summary>
        public static object GetCommonContext()
        {
            return new Common<Version>(Assembly.GetExecutingAssembly().GetName().Version);
        }
        public static WcfProxy.ServiceModelRepository.ControlPanelRepositoryClient GetDataServiceContext(string username, string password)
        {
            return ControlPanelModelRepository.GetClient(username, password);
        }

        /// <summary>
        /// Assigned in Start just before the message loop runs; the Show* methods that go through
        /// it fail before then.
        /// </summary>
        public static MainView MainScreen { get; set; }
        public static ExplorerView Explorer { get; set; }

        /// <summary>
        /// Each of these view methods forwards to MainScreen and returns the view that the main
        /// window shows.
        /// </summary>
        internal static BaseView ShowRole(Role role)
        {
            return MainScreen.ShowRole(role);
        }
        internal static BaseView ShowRoleMetrics(Role role)
        {
            return MainScreen.ShowRoleMetrics(role);
        }
        internal static BaseView ShowRules(Role role)
        {
            return MainScreen.ShowRules(role);
        }

        internal static void ShowAbout()
        {
            AboutView view = new AboutView();
            view.ShowDialog();
        }

        internal static BaseView ShowDashboardSystemSettings()
        {
            return MainScreen.ShowSystemSettings();
        }

        internal static BaseView ShowDashboardPerfmon()
        {
            return MainScreen.ShowDashboardPerfmon();
        }

        internal static BaseView ShowSystemDashboard()
        {
            return MainScreen.ShowSystemDashboard();
        }

        internal static BaseView ShowMetricManagement(Role role)
        {
            return MainScreen.ShowMetricManagement(role);
        }

        internal static BaseView ShowFeedbackView()
        {
            return MainScreen.ShowFeedback();
        }

        internal static BaseView ShowInstructionsView()
        {
            return MainScreen.ShowInstructions();
        }

        /// <summary>
        /// Tabs open in the order they are added. The model is a separate object imported from the
        /// account, so a cancelled wizard leaves the account unchanged. On OK the values are
        /// exported back in memory only; SaveData sends them to the server.
        /// </summary>
        internal static bool ShowConnectionWizard()
        {
            WizardContainerView wizard = new WizardContainerView();
            wizard.IndividualTabs.Add(typeof(SettingsConnectionDefinition));
            wizard.IndividualTabs.Add(typeof(SettingsConnectionSystem));
            wizard.IndividualTabs.Add(typeof(SettingsConnectionVerification));

            var model = new SettingsWizardModel();
            model.Import(Controller.ClientData.Account);

            wizard.Populate(model);
            var result = wizard.ShowDialog();

            if (result == DialogResult.OK)
            {
                model.Export(Controller.ClientData.Account);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opened once for each Azure service that RescanAzure reports as new.
        /// </summary>
        internal static void ShowNewServiceWizard(BeldaRia.WindowsAzure.ServiceManagement.HostedService service)
        {
            WizardContainerView wizard = new WizardContainerView();
            wizard.IndividualTabs.Add(typeof(ServiceCreateNewWizard));
            wizard.IndividualTabs.Add(typeof(ServiceDefineRulesWizard));

            var model = new ServiceWizardModel();
            model.AzureService = service;

            wizard.Populate(model);
            var result = wizard.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The result is read from the wizard's own Context, not the local model variable.
                // The AccountID is set before the service is added to the cached account's
                // HostedServices, and it is not saved here.
                ServiceWizardModel newModel = wizard.Context as ServiceWizardModel;
                var newService = newModel.GetNewService();
                newService.AccountID = ClientData.AccountID;
                ClientData.Account.HostedServices.Add(newService);
            }
        }

        /// <summary>
        /// The dialog edits a clone, so Cancel discards every change. On OK the copy is imported
        /// into the shared settings, written to disk, and the explorer tree is rebuilt.
        /// </summary>
        internal static void ShowMonitorService()
        {
            SystemWideSettingsView view = new SystemWideSettingsView();

            //Make copy of Client Data...
            AccountEx accountCopy = LocalClientData.Clone();

            view.Populate(accountCopy);
            view.ShowDialog();
            if (view.DialogResult == DialogResult.OK)
            {
                LocalClientData.Import(accountCopy);
                var provider = new ModelProvider();
                provider.Save(LocalClientData);

                Explorer.Populate();
            }
        }
        internal static BaseView ShowSystemErrors()
        {
            return MainScreen.ShowSystemErrorsView();
        }
        internal static void PopulateExplorer()
        {
            Explorer.Populate();
        }
        
        internal static void SetStatus(string status)
        {
        }

        /// <summary>
        /// Any status other than Running, including paused and pending states, leads to a Start
        /// call. The wait is 1000 * 60 ms, which is 60 seconds. A timeout or any other failure is
        /// logged and shown to the user, not thrown.
        /// </summary>
        internal static void StartBeldaRiaMonitor()
        {
            try
            {
                ServiceController service = new ServiceController("BeldaRia Monitor Service");

                if (service.Status != ServiceControllerStatus.Running)
                {
                    TimeSpan timeout = TimeSpan.FromMilliseconds(1000 * 60);
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                }
            }
            catch (Exception exc)
            {
                DisplayError(exc);
            }
        }

        /// <summary>
        /// Mirrors StartBeldaRiaMonitor: it stops unless the service already reports Stopped, waits
        /// up to 60 seconds and shows any failure instead of throwing.
        /// </summary>
        internal static void StopBeldaRiaMonitor()
        {
            try
            {
                ServiceController service = new ServiceController("BeldaRia Monitor Service");

                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    TimeSpan timeout = TimeSpan.FromMilliseconds(1000 * 60);
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                }
            }
            catch (Exception exc)
            {
                DisplayError(exc);
            }
        }

        /// <summary>
        /// Returns the ServiceControllerStatus name, such as "Running" or "StopPending". Any
        /// exception, for example when the service is not installed, gives "Unknown".
        /// </summary>
        internal static string GetBeldaRiaMonitorStatus()
        {
            try
            {
                ServiceController service = new ServiceController("BeldaRia Monitor Service");
                return service.Status.ToString();
            }
            catch (Exception)
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Both steps catch their own errors, so a failed stop still goes on to the start attempt.
        /// </summary>
        internal static void RestartBeldaRiaMonitor()
        {
            StopBeldaRiaMonitor();
            StartBeldaRiaMonitor();
        }

        /// <summary>
        /// The startup string is passed unchanged to the helper. Any non-empty output from it
        /// counts as failure and is shown as an error.
        /// </summary>
        internal static void SetStatusBeldaRiaMonitor(string startup)
        {
            try
            {
                string output;
                BeldaRia.ControlPanel.Win.Shared.Utils.ServiceStartModeUpdate("BeldaRia Monitor Service", startup, out output);

                if (!string.IsNullOrEmpty(output))
                {
                    throw new ApplicationException(output);
                }
            }
            catch (Exception exc)
            {
                DisplayError(exc);
            }
        }

        internal static string GetBeldaRiaMonitorStartupType()
        {
            return BeldaRia.ControlPanel.Win.Shared.Utils.ServiceGetStartMode("BeldaRia Monitor Service");
        }

        /// <summary>
        /// A missing tool throws to the caller, unlike the service methods, which display their
        /// errors.
        /// </summary>
        internal static string CreateCertificate(string fileName)
        {
            var makeCertPath = Path.Combine(Application.StartupPath, "makecert.exe");

            if (!File.Exists(makeCertPath))
            {
                throw new ApplicationException("Can not find 'makecert.exe' in your BeldaRia application folder");
            }

            string serialNumber;
            Random random = new Random();
            // The serial is a random value from 0 up to but not including Int32.MaxValue, so it
            // always fits in four bytes.
            int iSerialNumber = random.Next(Int32.MaxValue);
            serialNumber = iSerialNumber.ToString();

            // Double quotes are removed so the path cannot close the quoted argument at the end of
            // the command line. A null name is formatted as an empty quoted argument.
            string safeFileName = fileName == null ? null : fileName.Replace("\"", string.Empty);

            System.Diagnostics.Process makeCert = new System.Diagnostics.Process();
            makeCert.StartInfo.FileName = makeCertPath;
            // The arguments request a self-signed certificate with an exportable private key and a
            // 2048-bit key, stored in the LocalMachine personal store under the random serial and
            // also written to the given file.
            makeCert.StartInfo.Arguments = string.Format(@"-pe -n ""CN=BeldaRia Authentication Certificate - {1}"" -sy 24 -sr LocalMachine -ss My -# {0} -a sha1 -r -len 2048 -sp ""Microsoft Enhanced RSA and AES Cryptographic Provider"" ""{2}""",
                serialNumber, DateTime.Now.ToString(), safeFileName);
            makeCert.StartInfo.UseShellExecute = false;
            makeCert.StartInfo.RedirectStandardOutput = true;
            makeCert.Start();
            // Standard output is read to the end before WaitForExit, so the process cannot block
            // on a full output pipe.
            Console.WriteLine("Result: " + makeCert.StandardOutput.ReadToEnd());
            makeCert.WaitForExit();

            if(makeCert.ExitCode == 0)
            {
                // The serial is returned in hex in whole bytes, as the certificate's SerialNumber
                // shows it and the store finds it: a serial of 1234 comes back as "04D2". A non-zero
                // exit code gives an empty string, not an exception.
                string hex = iSerialNumber.ToString("X");
                return hex.Length % 2 == 0 ? hex : "0" + hex;
            }

            return string.Empty;
        }

        /// <summary>
        /// Lets the user pick one certificate from the store held in the local settings. Cancelling
        /// returns an empty collection, which gives null here.
        /// </summary>
        internal static X509Certificate2 PickCertificate()
        {
            try
            {
                X509Certificate2Collection collection = X509Certificate2UI.SelectFromCollection(LocalClientData.CertificateStore.Certificates,
                    "Pick Certificate",
                    "Please find certificate authorized for your Azure account in LocalMachine\\Personal store.  This certificate must contain a private key.",
                    X509SelectionFlag.SingleSelection);

                if (collection.Count == 1)
                {
                    return collection[0];
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return null;
        }

        /// <summary>
        /// Authenticates with the credentials currently in LocalClientData and writes the settings
        /// to disk only after success. A MessageSecurityException counts as a failed login. Other
        /// exceptions reach the caller, and the client is closed in every case.
        /// </summary>
        internal static bool DoLogin()
        {
            bool authenticated = false;

            WcfProxy.ServiceModelRepository.ControlPanelRepositoryClient client = null;
            try
            {
                client = GetDataServiceContext();

                if (client.Authenticate())
                {
                    var provider = new ModelProvider();
                    provider.Save(LocalClientData);

                    authenticated = true;
                }
            }
            catch (MessageSecurityException)
            {
                authenticated = false;
            }
            finally
            {
                ControlPanelModelRepository.CloseClient(client);
            }

            return authenticated;
        }

        /// <summary>
        /// The order matters. Local settings are written first, then metrics are pushed to Azure at
        /// the configured monitoring frequency, then the account goes to the server. Changes are
        /// accepted only after SaveClientData returns, so a failed save leaves them pending. The
        /// rescan and OnModelSaved come last.
        /// </summary>
        internal static void SaveData()
        {
            // The disk write is skipped when local settings were never loaded. The
            // MonitoringFrequency read below loads them anyway.
            if (_localClientData != null)
            {
                var provider = new ModelProvider();
                provider.Save(LocalClientData);
            }

            DefaultAzureContext.AzurePushMetrics(ClientData, LocalClientData.MonitoringFrequency);

            
            var client = GetDataServiceContext();
            client.SaveClientData(ClientData);
            WcfProxy.ControlPanelModelRepository.CloseClient(client);

            ClientData.Account.AcceptAllChanges();

            RescanAzure();

            if (OnModelSaved != null)
            {
                OnModelSaved(null, null);
            }
        }
        internal static void SubmitFeedback(string title, string text)
        {
            var client = GetDataServiceContext();
            client.SendEmailToBeldaRia(title, text);
            WcfProxy.ControlPanelModelRepository.CloseClient(client);
        }
        
        /// <summary>
        /// These three queries convert the returned timestamps to local time in place before
        /// handing the arrays to views.
        /// </summary>
        internal static InstanceCountStatisticsSerializable[] GetAzureCurrentInstanceCounts()
        {
            var client = GetDataServiceContext();
            var list = client.GetCurrentInstanceCounts();
            WcfProxy.ControlPanelModelRepository.CloseClient(client);
            ConvertFromUTC(list);
            return list;
        }
        internal static InstanceCountStatisticsSerializable[] GetAzureInstanceCountHistory(DateTime dateTime)
        {
            var client = GetDataServiceContext();
            var list = client.GetInstanceCountsByRange(dateTime);
            WcfProxy.ControlPanelModelRepository.CloseClient(client);
            ConvertFromUTC(list);
            return list;
        }
        internal static RuleExecutionHistorySerializable[] GetAzureRuleExecutionHistory(DateTime dateTime)
        {
            var client = GetDataServiceContext();
            var list = client.GetExecutionHistoryByRange(dateTime);
            WcfProxy.ControlPanelModelRepository.CloseClient(client);
            ConvertFromUTC(list);
            return list;
        }

        /// <summary>
        /// The logger delegates are set before anything else, so errors during startup can already
        /// be reported through the repository.
        /// </summary>
        public static void Start()
        {
            Logger.Instance.GetDataServiceContext = GetDataServiceContext;
            Logger.Instance.GetCommonContext = GetCommonContext;

            SplashView splash = new SplashView();
            splash.Show();
            splash.Refresh();
            try
            {
                splash.SetStatus("Loading local settings...");

                bool loggedIn = false;
                // Saved credentials are tried without a prompt only when Remember Login is set and
                // both fields are non-empty. After a failed attempt, useSavedLogin turns false and
                // every later pass shows the login dialog.
                bool useSavedLogin = (LocalClientData.RememberLogin && !string.IsNullOrEmpty(LocalClientData.Username) && !string.IsNullOrEmpty(LocalClientData.Password));
                while (!loggedIn)
                {
                    if (!useSavedLogin)
                    {
                        splash.SetStatus("Prompting for credentials...");
                        LoginView loginScreen = new LoginView();
                        loginScreen.ShowDialog();
                        if (loginScreen.DialogResult != DialogResult.OK)
                        {
                            // Cancelling the login dialog ends the application without showing the
                            // main window.
                            Application.Exit();
                            return;
                        }
                    }

                    splash.SetStatus("Validating credentials...");

                    if (DoLogin())
                    {
                        loggedIn = true;
                    }
                    else
                    {
                        useSavedLogin = false;
                        MessageBox.Show("Invalid Login", "Login", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }

                splash.SetStatus("Connecting to Windows Azure...");

                // An invalid context and any exception from the check both open the connection
                // wizard. Its result is ignored and startup goes on to the rescan.
                try
                {
                    if (!DefaultAzureContext.IsValid)
                    {
                        throw new ApplicationException("Connection to Azure is not valid");
                    }
                }
                catch
                {
                    ShowConnectionWizard();
                }
                
                splash.SetStatus("Comparing information with BeldaRia...");
                RescanAzure();
            }
            catch (Exception exc)
            {
                DisplayError(exc);
                Application.Exit();
                return;
            }

            splash.Close();

            MainScreen = new MainView();
            Application.Run(MainScreen);

            Application.Exit();
        }

        /// <summary>
        /// Does nothing while the Azure context is invalid. Otherwise it opens a modal wizard for
        /// each new service, one after another, then syncs the account with Azure and raises
        /// OnAzureSyncCompleted.
        /// </summary>
        public static void RescanAzure()
        {
            if(Controller.DefaultAzureContext.IsValid)
            {
                var newServices = Controller.DefaultAzureContext.GetNewAzureServices(ClientData);

                if(newServices != null && newServices.Count() > 0)
                {
                    foreach (var newService in newServices)
                    {
                        Controller.ShowNewServiceWizard(newService);
                    }
                }

                Controller.DefaultAzureContext.AzureSync(ClientData, false);

                if (OnAzureSyncCompleted != null)
                {
                    OnAzureSyncCompleted(null, null);
                }
            }
        }

        /// <summary>
        /// Logs the exception as critical through the shared logger before showing its message in a
        /// modal box.
        /// </summary>
        internal static void DisplayError(Exception ex)
        {
            Logger.Instance.WriteCritical<Application>(ex.Message, ex);

            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Items are changed in place, and TimestampTicks is recomputed so both fields stay in
        /// agreement. A second call on the same array would shift the times again: a UTC 12:00 item
        /// becomes 14:00 in a UTC+2 zone, and 16:00 after a second call.
        /// </summary>
        static void ConvertFromUTC(ITransactionItem[] list)
        {
            foreach (var item in list)
            {
                item.TimestampDate = item.TimestampDate.ToLocalTime();
                item.TimestampTicks = item.TimestampDate.Ticks;
            }
        }

        /// <summary>
        /// Opens the URL with the shell's default handler. A failure is shown to the user instead
        /// of thrown.
        /// </summary>
        internal static void OpenHyperlink(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception exc)
            {
                DisplayError(exc);
            }
        }


        internal static void ActiveDocumentChanged()
        {
            if (OnActiveDocumentChanged != null)
            {
                OnActiveDocumentChanged(MainScreen, null);
            }
        }

        /// <summary>
        /// Forwards to MainScreen, so it can be used only after Start has created the main window.
        /// </summary>
        internal static BaseView GetActiveDocument()
        {
            return MainScreen.GetActiveDocument();
        }
    }
}
