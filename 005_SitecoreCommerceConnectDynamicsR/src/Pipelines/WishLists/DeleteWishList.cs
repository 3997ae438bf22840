/*
 * Deletes a customer's wish list through the Dynamics wish list service. Unlike the other wish
 * list processors, it derives directly from DynamicsPipelineServiceProcessor, since it needs no
 * listing or entity translation.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
  using Sitecore.Commerce.Connect.DynamicsRetail.WishListService;
  using Sitecore.Commerce.Entities.WishLists;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.WishLists;
  using Sitecore.Diagnostics;
  using System;
  using System.ServiceModel;

  /// <summary>
  /// Defines the delete wish list processor.
  /// </summary>
  public class DeleteWishList : DynamicsPipelineServiceProcessor<IExtendedWishListServiceChannel>
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      DeleteWishListRequest request;
      DeleteWishListResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.WishList, "request.WishList");

        var wishList = request.WishList;

        using (var client = this.GetClient())
        {
          // To get the wish list name.
          var getWishListsRequest = new GetWishListRequest(wishList.CustomerId, wishList.ExternalId, wishList.ShopName);
          // The name is read through the getWishList pipeline before the delete call, because
          // afterwards there is no list left to read it from.
          var getWishListResult = PipelineUtility.RunDynamicsConnectPipeline<GetWishListRequest, GetWishListResult>("commerce.wishLists.getWishList", getWishListsRequest);
          if (getWishListResult.Success)
          {
            // wishList and request.WishList are the same object, so the name lands on the
            // request's list. A failed lookup leaves the name unchanged and does not stop the
            // delete.
            request.WishList.Name = getWishListResult.WishList.Name;
          }

          var response = client.DeleteWishListExtended(wishList.CustomerId, wishList.ExternalId);

          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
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
