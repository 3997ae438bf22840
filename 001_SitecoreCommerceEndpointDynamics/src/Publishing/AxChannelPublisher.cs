/*
 * Receives channel and product-attribute publishing callbacks and only writes a one-line summary
 * of each to the route context's activity tracking, changing no data.
 */
namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Publishing
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Commerce.Routing.Contexts;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    [ExcludeFromCodeCoverage]
    internal class AxChannelPublisher : IChannelPublisher
    {
        /// <summary>
        /// Both callbacks write through this context's Tracking, which is their only output.
        /// </summary>
        private readonly RouteContext _routeContext;

        public AxChannelPublisher(RouteContext routeContext)
        {
            this._routeContext = routeContext;
        }

        public void OnChannelInformationAvailable(PublishingParameters parameters, bool isPublishingRequested)
        {
            // Invariant culture keeps the logged numbers and boolean the same on every server,
            // e.g. 3 categories and 5 attribute entries log as Number of Categories=3, Number of
            // Attributes=5.
            this._routeContext.Tracking.LogActivity(
                string.Format(
                    CultureInfo.InvariantCulture, 
                    "Channel publishing information is available. Publishing requested={0}, DefaultCulture={1}, Number of Categories={2}, Number of Attributes={3}", 
                    isPublishingRequested, 
                    parameters.ChannelDefaultCulture, 
                    parameters.Categories.Count(), 
                    parameters.CategoriesAttributes.Count));
        }

        public void OnValidateProductAttributes(IEnumerable<AttributeProduct> attributes)
        {
            // The attributes are only counted, not inspected, so an empty sequence logs Attribute
            // count: 0.
            this._routeContext.Tracking.LogActivity(
                string.Format(CultureInfo.InvariantCulture, "Product attributes information is available. Attribute count: {0}", attributes.Count()));
        }
    }
}
