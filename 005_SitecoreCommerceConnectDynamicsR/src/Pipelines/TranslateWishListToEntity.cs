namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Entities.WishLists;

    /// <summary>
    /// Request for translating a back office wish list into a WishList.
    /// </summary>
    public class TranslateWishListToEntityRequest : TranslateDynamicsToEntityRequest
    {
    }

    /// <summary>
    /// The result of translating a back office wish list into a WishList.
    /// </summary>
    public class TranslateWishListToEntityResult : TranslateDynamicsToEntityResult<WishList>
    {
    }
}
