namespace Sitecore.Commerce.Connect.DynamicsRetail.WishListService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedWishListServiceChannel : IExtendedWishListService, System.ServiceModel.IClientChannel {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="WishList", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class WishList {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool? IsFavorite { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public WishListLine[] WishListLines { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WishListLine", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class WishListLine {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ImageInfo Image { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LineId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PriceWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ProductId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Quantity { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Listing", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class Listing {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ListingId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductDetails { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Quantity { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImageInfo", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class ImageInfo {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AltText { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Url { get; set; }
    }
}
