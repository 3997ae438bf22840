// Stand-in for the commerce framework's constants: the ids of its page events (goals) and outcome definitions.
using Sitecore.Data;

namespace Sitecore.Commerce
{
    /// <summary>
    /// Partial, so that other parts' stand-ins can add their groups of ids in files of their own.
    /// </summary>
    public static partial class Constants
    {
        public static class KnownPageEventIds
        {
            public static readonly ID VisitorOrderCreated = new ID("{12C39E35-B2EC-4C67-92B2-A5C8725857C4}");
            public static readonly ID VisitedProductDetailPage = new ID("{3F112CFE-B0E8-4587-9A1C-DFC46134A179}");
            public static readonly ID VisitedCategoryPage = new ID("{D92FEF4F-ABF7-4781-A89A-0F99202A1B21}");
            public static readonly ID LinesAddedToCart = new ID("{6DEB62DF-E0CB-4BA3-A78A-491FA4EABB72}");
            public static readonly ID LinesRemovedFromCart = new ID("{C1312135-8797-44E7-9253-E4877BD4F87E}");
            public static readonly ID LinesUpdatedFromCart = new ID("{68F8EC21-FB59-427B-818A-823409D3205A}");
            public static readonly ID LinesAddedToWishList = new ID("{0323F29B-C55F-4775-BB8D-3E999A571C54}");
            public static readonly ID LinesRemovedFromWishList = new ID("{9A5F6CC9-843E-4B0F-A9F3-493E0C09F095}");
            public static readonly ID LinesUpdatedFromWishList = new ID("{B063D03A-8010-48C8-B0BE-287787D04BE7}");
            public static readonly ID Search = new ID("{9146AF76-15F9-43EF-9778-F247E52D49B0}");
            public static readonly ID ProductSorting = new ID("{C03DF35D-A75B-4892-A7BC-F447A70F7AD7}");
            public static readonly ID FacetsApplied = new ID("{80D0AB52-028C-40ED-800F-6DE4815A60F2}");
            public static readonly ID CultureChosen = new ID("{A1D35323-3E17-40CD-9548-299D7DC616FF}");
            public static readonly ID UserAccountCreated = new ID("{8FAC2DF1-6C60-4FCB-BA8B-7BA20C2CD350}");
            public static readonly ID LoyaltyProgramJoined = new ID("{B460A5FC-98C0-4BB3-A4CA-00D269F80EE1}");
            public static readonly ID GiftCardPurchase = new ID("{DCE7F020-AD21-46CF-A54E-39AA2C8E1618}");
            public static readonly ID LoyaltyCardPurchase = new ID("{C0EF7EF8-EFDC-455C-8D1F-A9AF7701138B}");
        }

        public static class KnownItemIds
        {
            public static readonly ID ProductPurchaseOutcome = new ID("{496BDEE2-9996-43BA-B6F6-22EA072DB761}");
            public static readonly ID AbandonedCartOutcome = new ID("{F88CA6EA-6CAC-40CB-8873-1C2E9C299B3B}");
        }
    }
}

namespace Sitecore.Commerce
{
    public static partial class Constants
    {
        /// <summary>
        /// The template ids the connector knows, as text.
        /// </summary>
        public static class KnownTemplateIds
        {
            public static readonly string CommerceProductVariantTemplate = Connect.CommerceServer.CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate.ToString();
        }
    }
}
