/*
 * Updates a wish list's header, its name and favourite flag, in the Dynamics wish list service and
 * puts the translated list the service returns on the result.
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
  /// Defines the update wish list header processor.
  /// </summary>
  public class UpdateWishList : DynamicsWishListProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      UpdateWishListRequest request;
      UpdateWishListResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.WishList, "request.WishList");

        var wishList = request.WishList;

        using (var client = this.GetClient())
        {
          // Only CustomerId, ExternalId, Name and IsFavorite of the request's list are sent; any
          // lines on it are ignored by this call.
          var response = client.UpdateWishListPropertiesExtended(wishList.CustomerId, wishList.ExternalId, wishList.Name, wishList.IsFavorite);

          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            // The result carries the service's copy of the list, not the request object, so it
            // reflects whatever the service stored.
            result.WishList = this.TranslateWishListToEntity(response.WishList, result);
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
