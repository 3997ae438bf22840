namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using System.Collections.Generic;
    using Sitecore.Diagnostics;

    /// <summary>
    /// TranslateDynamicsToEntityRequest that holds values required for selecting user.
    /// </summary>
    public class TranslateShoppingCartToEntityRequest : TranslateDynamicsToEntityRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslateShoppingCartToEntityRequest"/> class.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="shopName">Name of the shop.</param>
        /// <param name="customerId">The customer id.</param>
        public TranslateShoppingCartToEntityRequest(string userId, string shopName, string customerId)
        {
            // Only null is rejected; empty strings are accepted for all three values.
            Assert.ArgumentNotNull(userId, "userId");
            Assert.ArgumentNotNull(shopName, "shopName");
            Assert.ArgumentNotNull(customerId, "customerId");

            // Values live in the Properties dictionary. Each getter uses an "as" cast, so it
            // yields null if a value of another type was stored under the same key.
            this.UserId = userId;
            this.ShopName = shopName;
            this.CustomerId = customerId;
            // ResponseErrors starts as null rather than an empty list, so readers must allow for
            // null.
            this.ResponseErrors = null;
        }

        /// <summary>
        /// The user id.
        /// </summary>
        public string UserId
        {
            get
            {
                return this.Properties["UserId"] as string;
            }

            set
            {
                this.Properties["UserId"] = value;
            }
        }

        /// <summary>
        /// The shop name.
        /// </summary>
        public string ShopName
        {
            get
            {
                return this.Properties["ShopName"] as string;
            }

            set
            {
                this.Properties["ShopName"] = value;
            }
        }

        /// <summary>
        /// The customer id.
        /// </summary>
        public string CustomerId
        {
            get
            {
                return this.Properties["CustomerId"] as string;
            }

            set
            {
                this.Properties["CustomerId"] = value;
            }
        }

        /// <summary>
        /// Error texts reported by the service, stored under the "ResponseErrors" key.
        /// </summary>
        public IEnumerable<string> ResponseErrors
        {
            get
            {
                return this.Properties["ResponseErrors"] as IEnumerable<string>;
            }

            set
            {
                this.Properties["ResponseErrors"] = value;
            }
        }
    }
}
