namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Processors
{
    using System.Linq;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;

    /// <summary>
    /// Turns the image names of the extracted products, their variants and the categories into image item ids, looked
    /// up in the endpoint's image folders through the item web service.
    /// </summary>
    public class MapImages : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
            var endpoint = routeContext.ResolveFromEndpoint().AsCrt(routeContext);
            var channel = routeContext.SitecoreContext().SitecoreChannel;
            var dynamicsContext = routeContext.DynamicsContext();
            foreach (var product in channel.Catalogs.SelectMany(c => c.ChildProducts))
            {
                dynamicsContext.MapImages(endpoint, channel, product).Wait();
                var master = product as CommerceProductMaster;
                if (master != null)
                {
                    foreach (var variant in master.Variants)
                    {
                        dynamicsContext.MapVariantsImages(endpoint, channel, variant).Wait();
                    }
                }
            }

            foreach (var category in channel.Categories)
            {
                dynamicsContext.GetCategoryImagesFromSitecoreAsync(endpoint, category).Wait();
            }
        }
    }
}
