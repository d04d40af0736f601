using System.ServiceProcess;


namespace BeldaRia.Monitor
{
	public partial class MonitorService : ServiceBase
	{
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "MonitorService";
        }

        #endregion
    }
}
