/*
 * Lists all wish lists of a user as lightweight headers. It makes one call to the Dynamics wish
 * list service and projects each returned list to a WishListHeader, without translating any lines.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
  using Sitecore.Commerce.Connect.DynamicsRetail.WishListService;
  using Sitecore.Commerce.Entities.WishLists;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.WishLists;
  using Sitecore.Diagnostics;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.ServiceModel;

  /// <summary>
  /// Defines the get wish list processor.
  /// </summary>
  public class GetWishLists : DynamicsWishListProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetWishListsRequest request;
      GetWishListsResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNullOrEmpty(request.UserId, "request.UserId");

        using (var client = this.GetClient())
        {
          var response = client.GetWishListsForCurrentCustomerExtended(request.UserId);

          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            // Each header keeps the service id as ExternalId. A null or empty name becomes
            // string.Empty, and a null IsFavorite counts as false, so an unset flag reads as not
            // favourite.
            var wishListHeaders = response.WishLists.Select(wishList => new WishListHeader()
            {
              ExternalId = wishList.Id,
              CustomerId = wishList.CustomerId,
              Name = string.IsNullOrEmpty(wishList.Name) ? string.Empty : wishList.Name,
              IsFavorite = wishList.IsFavorite.HasValue && wishList.IsFavorite.Value
            }).ToList();

            result.WishLists = wishListHeaders.AsReadOnly();
          }
        }
      }
      catch (ArgumentException exception)
      {
        // This also catches the ArgumentNullException that Select throws when the response holds a
        // null WishLists array, turning it into a failed result with a message.
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }

      base.Process(args);
    }
  }
}
