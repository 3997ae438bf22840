/*
 * Registers CommerceParty as a model extension with the shared MongoDB object mapper each time
 * this processor runs.
 */
using Sitecore.Analytics.Data.DataAccess.MongoDb;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Pipelines;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class RegisterDataModelExtensions
    {
        public virtual void Process(PipelineArgs args)
        {
            MongoDbObjectMapper.Instance.RegisterModelExtension<CommerceParty>();
        }
    }
}
