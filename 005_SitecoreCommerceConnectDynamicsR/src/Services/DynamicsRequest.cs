/*
 * Base request type for the Dynamics Retail pipelines; adds nothing to CommerceRequest.
 */
using Sitecore.Commerce.Connect.CommerceServer.Pipelines;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services
{
    public class DynamicsRequest : CommerceRequest
    {
        public DynamicsRequest()
        {
        }
    }
}
