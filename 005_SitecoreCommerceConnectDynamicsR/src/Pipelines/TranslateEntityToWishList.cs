namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Entities.WishLists;

    /// <summary>
    /// Request for translating a WishList into a back office wish list.
    /// </summary>
    public class TranslateEntityToWishListRequest : TranslateEntityToDynamicsRequest<WishList>
    {
    }

    /// <summary>
    /// The result of translating a WishList into a back office wish list.
    /// </summary>
    public class TranslateEntityToWishListResult : TranslateEntityToDynamicsResult
    {
    }
}
