/*
 * Request and result pair for translating a WishListLine entity toward Dynamics. Both rely
 * entirely on their base types.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  using Sitecore.Commerce.Entities.WishLists;

  public class TranslateEntityToWishListLineRequest : TranslateEntityToDynamicsRequest<WishListLine> { }

  public class TranslateEntityToWishListLineResult : TranslateEntityToDynamicsResult
  {
    #region Constructors

    public TranslateEntityToWishListLineResult()
    {
    }

    #endregion Constructors
  }
}
