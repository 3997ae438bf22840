/*
 * Channel publishing callback used by the Publisher in DynamicsCrtManager.PublishChannel; it
 * changes nothing and only logs the channel details and attribute count it receives.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Repositories;
using DataExchange.Providers.DynamicsRetail.Plugins.Contexts;
using System.Diagnostics.CodeAnalysis;

namespace DataExchange.Providers.DynamicsRetail.Publishing
{
    internal class AxChannelPublisher : IChannelPublisher
    {
        private readonly PipelineContext _pipelineContext;

        public AxChannelPublisher(PipelineContext pipelineContext)
        {
            _pipelineContext = pipelineContext;
        }

        /// <summary>
        /// Logs whether publishing was requested, the default culture, and the number of categories
        /// and category attributes; Count() walks the Categories sequence to count it.
        /// </summary>
        public void OnChannelInformationAvailable(PublishingParameters parameters, bool isPublishingRequested)
        {
            this._pipelineContext.PipelineBatchContext.Logger.Info(
                "Channel publishing information is available. Publishing requested={0}, DefaultCulture={1}," +
                " Number of Categories={2}, Number of Attributes={3}",
                isPublishingRequested,
                parameters.ChannelDefaultCulture,
                parameters.Categories.Count(),
                parameters.CategoriesAttributes.Count);
        }

        /// <summary>
        /// Validation here amounts to logging how many attributes were passed; Count() enumerates
        /// the sequence once.
        /// </summary>
        public void OnValidateProductAttributes(IEnumerable<AttributeProduct> attributes)
        {
            this._pipelineContext.PipelineBatchContext.Logger.Info("Product attributes information is available. Attribute count: {0}", 
                attributes.Count());
        }
    }
}
