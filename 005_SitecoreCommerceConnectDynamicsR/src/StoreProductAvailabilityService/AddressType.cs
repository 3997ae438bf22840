namespace Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService {
    using Runtime = System.Runtime;
    using System.CodeDom.Compiler;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [Runtime.Serialization.DataContractAttribute(Name="AddressType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Co" +
        "re.Models")]
    public enum AddressType {
        
        [Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [Runtime.Serialization.EnumMemberAttribute()]
        Delivery = 2,
        
        [Runtime.Serialization.EnumMemberAttribute()]
        Payment = 5,
    }
}
