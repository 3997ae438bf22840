/*
 * Fetches the product catalogs of the current Dynamics channel and copies each into the Sitecore
 * channel as a CommerceCatalog. The CRT endpoint is resolved from the route context, and catalogs
 * are queried inside a performance telemetry scope. Each catalog's name is stripped of punctuation
 * and the catalog is then stored in two places: the Dynamics context's catalog list and, as a
 * mapped record, the Sitecore channel. Locale, languages and currency come from the Sitecore
 * channel, while dates and language come from the catalog itself.
 */
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Processors
{
  using Microsoft.Dynamics.Commerce.Runtime;
  using Microsoft.Dynamics.Commerce.Runtime.DataModel;
  using Sitecore.Commerce.Common.Telemetry;
  using Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints;
  using Sitecore.Commerce.Routing.Models;
  using Sitecore.Commerce.Routing.Providers.LanvaRa;
  using System;
  using System.Globalization;
  using System.Text.RegularExpressions;
  using Sitecore.Commerce.Routing.Contexts;
  using Sitecore.Commerce.Routing.Processors;

  public class ExtractCatalogs : BaseProcessor
  {
    public override void Process(RouteContext routeContext)
    {
      EndpointDynamicsCrt endpoint = routeContext.ResolveFromEndpoint().AsCrt(routeContext);

 
      // Declared outside the using block so the results stay usable after the telemetry scope is
      // disposed.
      PagedResult<ProductCatalog> productCatalogs;
      using (BaseTelemetry baseTelemetry = new PerformanceTelemetry().Start("GetCatalogsForChannel"))
      {
        QueryResultSettings queryResultSettings = new QueryResultSettings();
        productCatalogs = endpoint.ProductManager.GetProductCatalogs(routeContext.DynamicsContext().Channel.RecordId, queryResultSettings);
      }


      foreach (ProductCatalog catalog in productCatalogs.Results)
      {
        // The pattern removes periods, commas, square brackets, apostrophes, parentheses and '#',
        // so "Men's (Fall)" becomes "Mens Fall".
        Regex rgx = new Regex("[.,\\[\\]\\'()#]");
        catalog.Name = rgx.Replace(catalog.Name, "");
        // The cleaned name is written back into the Dynamics catalog before it is added, so
        // readers of DynamicsContext().Catalogs see the stripped name too.
        routeContext.DynamicsContext().Catalogs.Add(catalog);
        // EndDate is ValidTo in UTC plus 99 days, and weight units are fixed to "lbs"; the
        // ExternalId key is channel record ID, a backslash, then catalog record ID, so channel 5
        // and catalog 12 give "5\12".
        var result = new CommerceCatalog
        {
          Id = catalog.RecordId.ToString(CultureInfo.InvariantCulture),
          Name = catalog.Name,
          LastModified = catalog.ModifiedOn.UtcDateTime,
          Locale = routeContext.SitecoreContext().SitecoreChannel.Languages,
          StartDate = catalog.ValidFrom.UtcDateTime,
          EndDate = catalog.ValidTo.UtcDateTime + new TimeSpan(99, 00, 00, 00),
          Currency = routeContext.SitecoreContext().SitecoreChannel.Currencies,
          WeightMeasuringUnits = "lbs",
          DefaultLanguage = catalog.Language,
          ReportingLanguage = catalog.Language,
          ExternalSettings = "",
          Languages = routeContext.SitecoreContext().SitecoreChannel.Languages,
          DisplayName = new Localized<string>(routeContext.SitecoreContext().SitecoreChannel.DefaultLanguageId, catalog.Name),
          // Return a mapping of Dynamics catalog ID to a Sitecore catalog ID
          ExternalId = routeContext.GetDeterministicGuid(routeContext.DynamicsContext().Channel.RecordId.ToString(CultureInfo.InvariantCulture) + @"\" + catalog.RecordId.ToString(CultureInfo.InvariantCulture))
        };

        routeContext.SitecoreContext().SitecoreChannel.Catalogs.Add(result);
      }
    }
  }
}
