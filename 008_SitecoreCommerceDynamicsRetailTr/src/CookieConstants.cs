namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Names of the cookies that carry the session's cart, customer and culture ids.
    /// </summary>
    public static class CookieConstants
    {
        /// <summary>The anonymous shopping cart id cookie.</summary>
        public const string AnonymousShoppingCartToken = "sct";

        /// <summary>The signed-in shopping cart id cookie.</summary>
        public const string SignedInShoppingCartToken = "sisct";

        /// <summary>The anonymous checkout cart id cookie.</summary>
        public const string AnonymousCheckoutCartToken = "cct";

        /// <summary>The signed-in checkout cart id cookie.</summary>
        public const string SignedInCheckoutCartToken = "sicct";

        /// <summary>The customer id cookie.</summary>
        public const string CustomerIdToken = "cid";

        /// <summary>The culture id cookie.</summary>
        public const string CultureIdToken = "cuid";
    }
}
