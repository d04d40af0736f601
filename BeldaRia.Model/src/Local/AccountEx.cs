using System.Security.Cryptography.X509Certificates;
using BeldaRia.Model;

namespace BeldaRia.Model.Local
{
	public class AccountEx
	{
		/// <summary>
		/// Keeps the given user as is. Username and the other settings stay at their defaults until
		/// set or imported.
		/// </summary>
		public AccountEx(AccountUser accountUser)
		{
			this.AccountUser = accountUser;
		}

		internal AccountEx()
		{

		}

		public AccountUser AccountUser { get; set; }

		/// <summary>
		/// Each read opens a new read-only handle on the local machine's personal store, the one
		/// AzureContext looks in. The caller owns it and must close it.
		/// </summary>
		public X509Store CertificateStore
		{
			get
			{
				X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
				store.Open(OpenFlags.ReadOnly);
				return (store);
			}
		}

		public string Username { get; set; }
		public string Password { get; set; }
		public bool RememberLogin { get; set; }

		public int MonitoringFrequency { get; set; }

		public bool DisableErrorReporting { get; set; }

		/// <summary>
		/// Copies only the four settings. AccountUser and Username stay unset on the copy.
		/// </summary>
		public AccountEx Clone()
		{
			return (new AccountEx
					{
						DisableErrorReporting = DisableErrorReporting,
						Password = Password,
						RememberLogin = RememberLogin,
						MonitoringFrequency = MonitoringFrequency
					});
		}

		/// <summary>
		/// Takes the same four settings as Clone and leaves AccountUser and Username unchanged. A
		/// null argument throws.
		/// </summary>
		public void Import(AccountEx aex)
		{
			DisableErrorReporting = aex.DisableErrorReporting;
			Password = aex.Password;
			RememberLogin = aex.RememberLogin;
			MonitoringFrequency = aex.MonitoringFrequency;
		}
	}
}
