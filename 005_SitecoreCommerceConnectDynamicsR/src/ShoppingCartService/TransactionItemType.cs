namespace Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService {
    using Runtime = System.Runtime;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [Runtime.Serialization.DataContractAttribute(Name="TransactionItemType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Co" +
        "re.Models")]
    public enum TransactionItemType {
        
        [Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [Runtime.Serialization.EnumMemberAttribute()]
        Kit = 1,
        
        [Runtime.Serialization.EnumMemberAttribute()]
        KitComponent = 2,
    }
}
