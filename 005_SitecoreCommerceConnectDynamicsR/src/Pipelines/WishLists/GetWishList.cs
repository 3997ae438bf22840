/*
 * Fetches one wish list by user id and wish list id from the Dynamics wish list service and
 * translates it into the commerce wish list entity placed on the result.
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
  /// Defines the get wish list by id processor.
  /// </summary>
  public class GetWishList : DynamicsWishListProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetWishListRequest request;
      GetWishListResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        // Both ids must be non-empty before any service client is opened.
        Assert.IsNotNullOrEmpty(request.UserId, "request.UserId");
        Assert.IsNotNullOrEmpty(request.WishListId, "request.WishListId");
        
        using (var client = this.GetClient())
        {
          var response = client.GetWishListExtended(request.UserId, request.WishListId);

          // Success comes from HandleResponseErrors, and only a successful response is translated,
          // so a failed lookup leaves result.WishList unset.
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            result.WishList = this.TranslateWishListToEntity(response.WishList, result);
          }
        }
      }
      catch (ArgumentException exception)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }

      // base.Process runs after both the success path and the caught ArgumentException path.
      base.Process(args);
    }
  }
}
