namespace Sitecore.Commerce.Connect.DynamicsRetail.WishListService {
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="WishListResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Se" +
		"rvices")]
	public class WishListResponse : ServiceResponse {
		/// <remarks/>
		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private WishList WishListField;
		
		/// <remarks/>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public WishList WishList {
			get {
				return this.WishListField;
			}
			set {
				if ((object.ReferenceEquals(this.WishListField, value) != true)) {
					this.WishListField = value;
					this.RaisePropertyChanged("WishList");
				}
			}
		}
	}
}
