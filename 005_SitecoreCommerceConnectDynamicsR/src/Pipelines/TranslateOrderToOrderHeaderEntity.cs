/*
 * Request and result pair for translating an order into a CommerceOrderHeader. The request keeps
 * customer id, shop name and response errors in its Properties bag under keys matching the
 * property names.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  using System.Collections.Generic;

  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
  using Sitecore.Diagnostics;

    public class TranslateOrderToOrderHeaderEntityRequest : TranslateDynamicsToEntityRequest
    {
        #region Constructors

        public TranslateOrderToOrderHeaderEntityRequest(string customerId, string shopName)
        {
            // Only null is rejected, so an empty customer id or shop name passes.
            Assert.ArgumentNotNull(customerId, "customerId");
            Assert.ArgumentNotNull(shopName, "shopName");

            this.ShopName = shopName;
            this.CustomerId = customerId;
            // Response errors start as null and are filled in only when a caller sets them.
            this.ResponseErrors = null;
        }
        #endregion Constructors

        public string CustomerId
        {
            get
            {
                // Like every property here, the value is read with an as-cast, so a stored value
                // of the wrong type comes back as null.
                return this.Properties["CustomerId"] as string;
            }

            set
            {
                this.Properties["CustomerId"] = value;
            }
        }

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

        public IEnumerable<string> ResponseErrors
        {
            get
            {
                // Any stored value that is not an IEnumerable<string> reads back as null.
                return this.Properties["ResponseErrors"] as IEnumerable<string>;
            }

            set
            {
                this.Properties["ResponseErrors"] = value;
            }
        }
    }

    public class TranslateOrderToOrderHeaderEntityResult : TranslateDynamicsToEntityResult<CommerceOrderHeader>
    {
        #region Constructors

        public TranslateOrderToOrderHeaderEntityResult()
        {
        }
        #endregion Constructors
    }
}
