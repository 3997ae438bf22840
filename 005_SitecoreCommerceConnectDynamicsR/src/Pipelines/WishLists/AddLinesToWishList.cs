/*
 * Adds lines to an existing wish list through the Dynamics wish list service and reports which
 * lines were added. The request lines become listings through the inherited
 * TranslateWishListLineListing and are sent in one call. On success, the returned wish list is
 * translated and searched for the added products.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
  using Sitecore.Commerce.Connect.DynamicsRetail.WishListService;
  using Sitecore.Commerce.Entities.WishLists;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.WishLists;
  using Sitecore.Diagnostics;
  using WishListLine = Sitecore.Commerce.Entities.WishLists.WishListLine;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.ServiceModel;

  /// <summary>
  /// Defines the add lines to wish list processor.
  /// </summary>
  public class AddLinesToWishList : DynamicsWishListProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      AddLinesToWishListRequest request;
      AddLinesToWishListResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.WishList, "request.WishList");
        Assert.IsNotNull(request.Lines, "request.Lines");

        var wishList = request.WishList;
        // Lines whose product is not a CommerceCartProduct are dropped here, so they are never
        // sent, yet they still count in the ProductId match below.
        IEnumerable<Listing> lines = TranslateWishListLineListing(request.Lines);
        using (var client = this.GetClient())
        {
          var response = client.AddItemsToWishListExtended(wishList.CustomerId, wishList.ExternalId, lines.ToArray());

          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            result.WishList = this.TranslateWishListToEntity(response.WishList, result);

            // Matching is by ProductId alone. So when product 100 is added as variant 101, any
            // returned line with ProductId 100 lands in AddedLines, even one that was in the list
            // before this call.
            var addedProductIds = request.Lines.Select(line => line.Product.ProductId).ToArray();
            var addedWishListLines = new List<WishListLine>();
            addedWishListLines.AddRange(result.WishList.Lines.Where(line => addedProductIds.Contains(line.Product.ProductId)));
            result.AddedLines = addedWishListLines.AsReadOnly();
          }
        }
      }
      catch (ArgumentException exception)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }

      base.Process(args);
    }
  }
}
