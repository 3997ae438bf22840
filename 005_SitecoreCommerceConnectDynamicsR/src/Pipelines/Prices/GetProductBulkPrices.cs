/*
 * Fetches active listing prices for a batch of product ids and adds them to the result, keyed by
 * listing id. Process keeps only the ids that parse as 64-bit integers and sends them in one call.
 * It sets Success from the response errors and translates each price not already keyed in the
 * result. An ArgumentException becomes a failure message before base.Process runs.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Prices
{
  using System;
  using System.Globalization;
  using System.Linq;
  using PricingService;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.Prices;
  using Sitecore.Diagnostics;

  /// <summary>
  /// The GetProductBulkPrices processor class.
  /// </summary>
  public class GetProductBulkPrices : DynamicsPricingProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The product bulk prices pipeline arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetProductBulkPricesRequest request;
      GetProductBulkPricesResult result;

      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.ProductIds, "request.ProductIds");

        // Ids that do not parse are dropped without failing the call; for example, ["12", "abc"]
        // sends only 12.
        long[] productIds = request.ProductIds.Where(productId =>
        {
          long catalogId;
          return long.TryParse(productId, out catalogId);
        })
        .Select(productId => Convert.ToInt64(productId, CultureInfo.InvariantCulture)).ToArray();

        using (IExtendedPricingServiceChannel client = this.GetClient())
        {
          ListingPriceResponse response = client.GetActiveListingPriceFiltered(productIds);

          // check errors
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            var listingPriceTuples = response.ListingPrices.Select(listingPrice => new { listingPrice = listingPrice, key = listingPrice.ListingId.ToString(CultureInfo.InvariantCulture) });

            // The filter is lazy, so ContainsKey is checked as the loop adds entries. An existing
            // key is kept, and when a listing id repeats in the response only its first price is
            // added, so Add never meets a duplicate key.
            var prices = listingPriceTuples.Where(a => !result.Prices.ContainsKey(a.key)).Select(a => a.listingPrice);
            foreach (ListingPrice price in prices)
            {
              result.Prices.Add(price.ListingId.ToString(CultureInfo.InvariantCulture), this.TranslateListingPriceToEntity(price, result));
            }

          }
        }
      }
      catch (ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      base.Process(args);
    }
  }
}
