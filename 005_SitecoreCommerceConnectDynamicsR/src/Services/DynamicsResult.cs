/*
 * Base result type for the Dynamics Retail pipelines; adds nothing to CommerceResult.
 */
using Sitecore.Commerce.Connect.CommerceServer.Pipelines;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services
{
    public class DynamicsResult : CommerceResult
    {
        public DynamicsResult()
        {
        }
    }
}
