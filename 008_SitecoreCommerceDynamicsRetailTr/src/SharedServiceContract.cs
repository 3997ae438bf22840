namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using DynamicsRetailEntities = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The base service response for create sales order method.
    /// </summary>
    [DataContract]
    public class ExtendedCreateSalesOrderResponse : CreateSalesOrderResponse
    {

        /// <summary>
        /// Gets or sets the sales order created.
        /// </summary>
        [DataMember]
        public SalesOrder SalesOrder { get; set; }
    }
}

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using DynamicsRetailEntities = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The address collection response object.
    /// </summary>
    [DataContract]
    public class AddressCollectionResponse : ServiceResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddressCollectionResponse" /> class.
        /// </summary>
        public AddressCollectionResponse()
        {
            // The empty collection lets server code add addresses without a null check.
            // DataContractSerializer does not run constructors when it deserializes, so on a
            // client the property is null if the payload omits it, not empty. An empty list and a
            // missing one therefore look different on the receiving side.
            this.Addresses = new Collection<Address>();
        }

        /// <summary>
        /// Gets or sets the address collection.
        /// </summary>
        [DataMember]
        public Collection<Address> Addresses { get; set; }

    }
}

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using DynamicsRetailEntities = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The service response object for create user request.
    /// </summary>
    [DataContract]
    public class CreateUserResponse : ServiceResponse
    {

        /// <summary>
        /// Gets or sets the account number.
        /// </summary>
        [DataMember]
        public string AccountNumber { get; set; }
    }
}

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using DynamicsRetailEntities = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The service response object for get customer loyalty cards request.
    /// </summary>
    [DataContract]
    public class LoyaltyCardsResponse : ServiceResponse
    {
        /// <summary>
        /// Gets or sets the loyalty cards.
        /// </summary>
        [DataMember]
        public IEnumerable<LoyaltyCard> LoyaltyCards { get; set; }
    }
}

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using DynamicsRetailEntities = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The wish list collection object.
    /// </summary>
    [DataContract]
    public class WishListCollectionResponse : ServiceResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WishListCollectionResponse" /> class.
        /// </summary>
        public WishListCollectionResponse()
        {
            // As with Addresses, this initialisation only applies to instances created with new. A
            // deserialized response with no WishLists member has a null collection, so client code
            // should test for null as well as for zero items.
            this.WishLists = new Collection<WishList>();
        }

        /// <summary>
        /// Gets or sets the wish list collection.
        /// </summary>
        [DataMember]
        public Collection<WishList> WishLists { get; set; }
    }
}
