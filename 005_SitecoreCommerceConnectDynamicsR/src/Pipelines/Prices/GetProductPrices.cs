/*
 * Fetches the active listing price of a single product for a given user and moment and adds it to
 * the result, keyed by listing id. Process converts the product id to a 64-bit listing id,
 * defaults the price time, and calls the pricing service once. It sets Success from the response
 * errors and translates each returned price not already keyed. ArgumentException, FormatException
 * and OverflowException each become a failure message, and base.Process runs after them.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Prices
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using PricingService;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.Prices;
  using Sitecore.Diagnostics;

  /// <summary>
  /// The GetProductPrices processor class.
  /// </summary>
  public class GetProductPrices : DynamicsPricingProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The product prices pipeline arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetProductPricesRequest request;
      GetProductPricesResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNullOrEmpty(request.ProductId, "request.ProductId");
        // The product id must be a whole number in Int64 range; a non-numeric or out-of-range value
        // is recorded as a failure message below.
        List<long> listingIds = new List<long> { Convert.ToInt64(request.ProductId, CultureInfo.InvariantCulture) };

        // An unset DateTime (MinValue) means pricing at the current moment in UTC; any other value
        // is passed on as given.
        DateTime priceDateTime = (request.DateTime == DateTime.MinValue) ? DateTime.UtcNow : request.DateTime;

        using (IExtendedPricingServiceChannel client = this.GetClient())
        {
          ListingPriceResponse response = client.GetActiveListingPriceExtended(listingIds.ToArray(), request.UserId, priceDateTime);

          // check errors
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            foreach (ListingPrice listingPrice in response.ListingPrices)
            {
              string listingId = listingPrice.ListingId.ToString(CultureInfo.InvariantCulture);
              // Keys already present, whether from earlier in the result or from a listing id
              // repeated in this response, are skipped so Add cannot throw on a duplicate.
              if (!result.Prices.ContainsKey(listingId))
              {
                result.Prices.Add(listingId, this.TranslateListingPriceToEntity(listingPrice, result));
              }
            }
          }
        }
      }
      catch (ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }
      catch (FormatException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }
      catch (OverflowException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      base.Process(args);
    }
  }
}
