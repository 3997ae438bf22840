/*
 * Request and result pair for translating Dynamics data into a WishListLine entity. Both rely on
 * their base types.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  using Sitecore.Commerce.Entities.WishLists;

  public class TranslateWishListLineToEntityRequest : TranslateDynamicsToEntityRequest
  {
    #region Constructors

    public TranslateWishListLineToEntityRequest()
    {
    }

    #endregion Constructors
  }

  public class TranslateWishListLineToEntityResult : TranslateDynamicsToEntityResult<WishListLine> { }
}
