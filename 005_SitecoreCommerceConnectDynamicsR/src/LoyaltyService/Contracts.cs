namespace Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedLoyaltyServiceChannel : IExtendedLoyaltyService, System.ServiceModel.IClientChannel {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ILoyaltyServiceChannel : ILoyaltyService, System.ServiceModel.IClientChannel {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseError", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class ResponseError {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorMessage { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ShoppingCartResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LoyaltyCardResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LoyaltyCardsResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LoyaltyCardsResponse1))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LoyaltyCardTransactionsResponse))]
    public partial class ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanRetry { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseError[] Errors { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RedirectUrl { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShoppingCartResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class ShoppingCartResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ShoppingCart ShoppingCart { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyCardResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class LoyaltyCardResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyCard LoyaltyCard { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyCardsResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class LoyaltyCardsResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyCard[] LoyaltyCards { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyCardsResponse", Namespace="http://schemas.datacontract.org/2004/07/Sitecore.Commerce.DynamicsRetail.TransactionService")]
    public partial class LoyaltyCardsResponse1 : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyCard[] LoyaltyCards { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyCardTransactionsResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class LoyaltyCardTransactionsResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyCardTransaction[] LoyaltyCardTransactions { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShoppingCart", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class ShoppingCart {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoyaltyCardId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyCard", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class LoyaltyCard {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardNumber { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyCardTenderType CardTenderType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerAccount { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyGroup[] LoyaltyGroups { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyRewardPoint[] RewardPoints { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyGroup", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class LoyaltyGroup {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyCardTier[] LoyaltyCardTiers { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoyaltyTier[] LoyaltyTiers { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long RecordId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyTier", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class LoyaltyTier {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long RecordId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TierId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TierLevel { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyCardTier", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class LoyaltyCardTier {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TierId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ValidFrom { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidFromFriendly { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ValidTo { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ValidToFriendly { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyRewardPoint", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class LoyaltyRewardPoint {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ActivePoints { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ExpiredPoints { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRedeemable { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal IssuedPoints { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RewardPointCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RewardPointId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal UsedPoints { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyCardTransaction", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class LoyaltyCardTransaction {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChannelName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntryDate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntryTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntryTypeFriendly { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExpirationDateFriendly { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal RewardPointAmountQuantity { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransactionId { get; set; }
    }
}
