/*
 * Creates a named wish list for a user through the Dynamics wish list service and, when the
 * service reports no errors, puts the translated new list on the result.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
  using Sitecore.Commerce.Connect.DynamicsRetail.WishListService;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.WishLists;
  using Sitecore.Diagnostics;
  using System;
  using System.ServiceModel;

  /// <summary>
  /// Defines the create wish list processor.
  /// </summary>
  public class CreateWishList : DynamicsWishListProcessor
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      CreateWishListRequest request;
      CreateWishListResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNullOrEmpty(request.UserId, "request.UserId");
        Assert.IsNotNullOrEmpty(request.WishListName, "request.WishListName");


        using (var client = this.GetClient())
        {
          var response = client.CreateWishListExtended(request.UserId, request.WishListName);

          // The boolean from HandleResponseErrors decides Success, and WishList stays unset on the
          // result whenever it is false.
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            result.WishList = this.TranslateWishListToEntity(response.WishList, result);
          }
        }
      }
      catch (ArgumentException exception)
      {
        // Only ArgumentException is caught here; it marks the result failed and adds a message,
        // while any other exception leaves Process before base.Process runs.
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }

      base.Process(args);
    }
  }
}
