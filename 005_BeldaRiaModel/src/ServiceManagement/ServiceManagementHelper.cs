using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;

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
			return (IServiceManagement)new CallWithoutSynchronizationContext(factory.CreateChannel()).GetTransparentProxy();
		}

		/// <summary>
		/// Runs each call on the channel with no SynchronizationContext: under Mono a web channel
		/// called on a WinForms thread waits for a reply that is posted back to that same thread.
		/// The proxy casts to every interface of the channel (IContextChannel among them).
		/// </summary>
		private class CallWithoutSynchronizationContext : RealProxy, IRemotingTypeInfo
		{
			private readonly object _channel;

			public CallWithoutSynchronizationContext(IServiceManagement channel) : base(typeof(IServiceManagement))
			{
				_channel = channel;
			}

			public string TypeName { get; set; }

			public bool CanCastTo(Type fromType, object o)
			{
				return fromType.IsInstanceOfType(_channel);
			}

			public override IMessage Invoke(IMessage msg)
			{
				var call = (IMethodCallMessage)msg;
				var context = SynchronizationContext.Current;
				SynchronizationContext.SetSynchronizationContext(null);
				try
				{
					object result = call.MethodBase.Invoke(_channel, call.Args);
					return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
				}
				catch (TargetInvocationException e)
				{
					return new ReturnMessage(e.InnerException, call);
				}
				finally
				{
					SynchronizationContext.SetSynchronizationContext(context);
				}
			}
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
