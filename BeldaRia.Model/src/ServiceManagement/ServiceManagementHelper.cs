using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Web;
using System.Text;

namespace BeldaRia.WindowsAzure.ServiceManagement
{
	public static class ServiceManagementHelper
	{
		/// <summary>
		/// The endpoint (address and binding) comes from the named client endpoint in the program's
		/// configuration; the certificate authenticates the calls.
		/// </summary>
		public static IServiceManagement CreateServiceManagementChannel(string endpointConfigurationName, X509Certificate2 cert)
		{
			WebChannelFactory<IServiceManagement> factory = new WebChannelFactory<IServiceManagement>(endpointConfigurationName);
			factory.Credentials.ClientCertificate.Certificate = cert;
			return BeldaRia.WcfProxy.CallWithoutSynchronizationContext.Wrap(factory.CreateChannel());
		}

		public static string EncodeToBase64String(string original)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(original));
		}

		/// <summary>
		/// Skips a byte order mark, which service configuration files often start with.
		/// </summary>
		public static string DecodeFromBase64String(string original)
		{
			if (string.IsNullOrEmpty(original))
			{
				return original;
			}
			return Encoding.UTF8.GetString(Convert.FromBase64String(original)).TrimStart('\uFEFF');
		}
	}
}
