using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace BeldaRia.WcfProxy
{
    public static class ControlPanelModelRepository
    {
        /// <summary>
        /// Namespace of the UserName and Password headers that carry the credentials on every call.
        /// </summary>
        public const string CredentialsNamespace = "urn:beldaria:credentials";

        public static ServiceModelRepository.ControlPanelRepositoryClient GetClient(string username, string password)
        {
            var client = new ServiceModelRepository.ControlPanelRepositoryClient();
            client.ClientCredentials.UserName.UserName = username;
            client.ClientCredentials.UserName.Password = password;
            client.Endpoint.Behaviors.Add(new CredentialsHeaders(client.ClientCredentials));
            return client;
        }

        /// <summary>
        /// Accepts null; a faulted channel cannot be closed, so it is aborted.
        /// </summary>
        public static void CloseClient(ICommunicationObject client)
        {
            if (client == null)
            {
                return;
            }
            try
            {
                if (client.State == CommunicationState.Faulted)
                    client.Abort();
                else
                    client.Close();
            }
            catch (Exception)
            {
                client.Abort();
            }
        }

        /// <summary>
        /// Writes the client's user name and password into the headers of each request.
        /// </summary>
        private class CredentialsHeaders : IEndpointBehavior, IClientMessageInspector
        {
            private readonly ClientCredentials _credentials;

            public CredentialsHeaders(ClientCredentials credentials)
            {
                _credentials = credentials;
            }

            /// <summary>
            /// A missing user name or password goes out empty, which the service refuses.
            /// </summary>
            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                request.Headers.Add(MessageHeader.CreateHeader("UserName", CredentialsNamespace, _credentials.UserName.UserName ?? string.Empty));
                request.Headers.Add(MessageHeader.CreateHeader("Password", CredentialsNamespace, _credentials.UserName.Password ?? string.Empty));
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                clientRuntime.MessageInspectors.Add(this);
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }
    }
}
