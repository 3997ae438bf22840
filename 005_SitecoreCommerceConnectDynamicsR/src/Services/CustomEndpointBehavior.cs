/*
 * A WCF endpoint behavior that acts only on the client side. It adds a
 * CustomClientMessageInspector holding the configured channel id to the client runtime, so
 * requests sent through the endpoint get the channelid header. Its other hooks do nothing.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services
{
    public class CustomEndpointBehavior : IEndpointBehavior
    {
        private string _channelId;

        public CustomEndpointBehavior(string channelId)
        {
            this._channelId = channelId;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            CustomClientMessageInspector inspector = new CustomClientMessageInspector(this._channelId);
            // Each call adds one more inspector to the runtime.
            clientRuntime.MessageInspectors.Add(inspector);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
