namespace Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService {
        [System.Runtime.Serialization.DataContractAttribute(Name="AddressType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sd" +
        "k.Core.Models")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum AddressType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delivery = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Payment = 5,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="CartType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sd" +
        "k.Core.Models")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum CartType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shopping = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Checkout = 2,
    }
}
