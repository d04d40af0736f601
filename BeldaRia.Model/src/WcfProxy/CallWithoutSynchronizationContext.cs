using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;

namespace BeldaRia.WcfProxy
{
    /// <summary>
    /// Runs each call on a WCF channel with no SynchronizationContext: under Mono a channel called
    /// on a WinForms thread can wait for a reply that is posted back to that same, waiting thread.
    /// The proxy casts to every interface of the channel (IContextChannel among them).
    /// </summary>
    internal class CallWithoutSynchronizationContext : RealProxy, IRemotingTypeInfo
    {
        private readonly object _channel;

        private CallWithoutSynchronizationContext(object channel, Type contract) : base(contract)
        {
            _channel = channel;
        }

        public static T Wrap<T>(T channel)
        {
            return (T)new CallWithoutSynchronizationContext(channel, typeof(T)).GetTransparentProxy();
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
}
