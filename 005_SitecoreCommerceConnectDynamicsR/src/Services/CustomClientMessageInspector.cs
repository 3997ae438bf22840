/*
 * A WCF client message inspector that makes every outgoing request carry a channelid HTTP header
 * holding the channel id given to the constructor.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services
{
    public class CustomClientMessageInspector : IClientMessageInspector
    {
        /// <summary>
        /// Channel ID http header added to outgoing service requests.
        /// </summary>
        private const string ChannelIdHttpHeader = "channelid";

        private string _channelId;

        public CustomClientMessageInspector(string channelId)
        {
            this._channelId = channelId;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            HttpRequestMessageProperty httpRequestMessage;
            object httpRequestMessageObject;
            // A request that already has HTTP properties keeps any non-empty channelid header;
            // only a missing or empty one is filled in.
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out httpRequestMessageObject))
            {
                httpRequestMessage = httpRequestMessageObject as HttpRequestMessageProperty;
                if (string.IsNullOrEmpty(httpRequestMessage.Headers[ChannelIdHttpHeader]))
                {
                    httpRequestMessage.Headers[ChannelIdHttpHeader] = this._channelId;
                }
            }
            else
            {
                // Otherwise a new HTTP property holding just this header is created and attached
                // to the message.
                httpRequestMessage = new HttpRequestMessageProperty();
                httpRequestMessage.Headers.Add(ChannelIdHttpHeader, this._channelId);
                request.Properties.Add(HttpRequestMessageProperty.Name, httpRequestMessage);
            }

            // No correlation state is needed, since AfterReceiveReply does nothing with the reply.
            return null;
        }
    }
}
