/*
 * Changes existing lines of a wish list, such as quantities, in the Dynamics wish list service.
 * Request lines become listings through the inherited TranslateWishListLineListing and are sent in
 * one call. On success, the returned list is translated and filtered to the lines that were
 * updated.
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
  /// Defines the update wish list lines processor.
  /// </summary>
  public class UpdateWishListLines : DynamicsWishListProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      UpdateWishListLinesRequest request;
      UpdateWishListLinesResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.WishList, "request.WishList");
        Assert.IsNotNull(request.Lines, "request.Lines");

        var wishList = request.WishList;
        // Each listing is keyed by the variant id when present, else by the product id, and
        // carries the line quantity cast to int.
        IEnumerable<Listing> lines = TranslateWishListLineListing(request.Lines);
        using (var client = this.GetClient())
        {
          var response = client.UpdateItemsOnWishListExtended(wishList.CustomerId, wishList.ExternalId, lines.ToArray());

          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            result.WishList = this.TranslateWishListToEntity(response.WishList, result);

            // Filtering is by ProductId only, so updating one variant of product 100 also puts
            // every other returned line with ProductId 100 into UpdatedLines.
            var updatedLineIds = request.Lines.Select(line => line.Product.ProductId).ToArray();
            var updatedLines = new List<WishListLine>();
            updatedLines.AddRange(result.WishList.Lines.Where(line => updatedLineIds.Contains(line.Product.ProductId)));
            result.UpdatedLines = updatedLines.ToList().AsReadOnly();
          }
        }
      }
      catch (ArgumentException exception)
      {
        // An ArgumentException leaves Success false and adds a message; base.Process still runs
        // afterwards.
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }

      base.Process(args);
    }
  }
}
