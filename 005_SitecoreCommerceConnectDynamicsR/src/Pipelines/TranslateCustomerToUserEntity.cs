namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Entities.Customers;

    /// <summary>
    /// Request for translating a back office customer into the CommerceUser of a user name in a shop.
    /// </summary>
    public class TranslateCustomerToUserEntityRequest : TranslateDynamicsToEntityRequest
    {
        public TranslateCustomerToUserEntityRequest(string userName, string shopName)
        {
            this.UserName = userName;
            this.ShopName = shopName;
        }

        public string UserName
        {
            get
            {
                return this.Properties["UserName"] as string;
            }

            set
            {
                this.Properties["UserName"] = value;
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
    }

    /// <summary>
    /// The result of translating a back office customer into a CommerceUser.
    /// </summary>
    public class TranslateCustomerToUserEntityResult : TranslateDynamicsToEntityResult<CommerceUser>
    {
    }
}
