/*
 * Removes wish list lines by id through the Dynamics wish list service, one service call per id.
 * Before removing, it fetches the current list through the getWishList pipeline to capture the
 * lines that will go and the list name. It then reports those captured lines as RemovedLines.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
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
  /// Defines the remove wish list lines processor.
  /// </summary>
  public class RemoveWishListLines : DynamicsWishListProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      RemoveWishListLinesRequest request;
      RemoveWishListLinesResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.WishList, "request.WishList");
        Assert.IsNotNull(request.LineIds, "request.LineIds");

        var wishList = request.WishList;


        using (var client = this.GetClient())
        {
          var removedLines = new List<WishListLine>();
          var getWishListsRequest = new GetWishListRequest(wishList.CustomerId, wishList.ExternalId, wishList.ShopName);
          var getWishListResult = PipelineUtility.RunDynamicsConnectPipeline<GetWishListRequest, GetWishListResult>("commerce.wishLists.getWishList", getWishListsRequest);
          if (getWishListResult.Success)
          {
            // A line counts as removed when its variant id, or its product id if the variant id is
            // empty, appears in LineIds. For example, LineIds ["101"] matches a line with product
            // 100 and variant 101, but not one with product 101 and variant 102.
            removedLines.AddRange(getWishListResult.WishList.Lines.Where(line => request.LineIds.Contains(string.IsNullOrEmpty((line.Product as CommerceCartProduct).ProductVariantId) ? (line.Product as CommerceCartProduct).ProductId : (line.Product as CommerceCartProduct).ProductVariantId)));
            request.WishList.Name = getWishListResult.WishList.Name;
          }

          foreach (var lineId in request.LineIds)
          {
            var response = client.RemoveItemFromWishListExtended(wishList.CustomerId, wishList.ExternalId, lineId);

            // ANDing with the previous value keeps Success false once any call fails, while the
            // loop still tries the remaining ids. With no ids, no call is made and Success is left
            // as it was.
            result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result) && result.Success;
          }

          if (result.Success)
          {
            result.WishList = request.WishList;
            result.RemovedLines = removedLines.AsReadOnly();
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
