namespace Sitecore.Commerce.Connect.DynamicsRetail.WishListService {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Service response wrapper.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce." +
        "Sdk.Services")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.WishListService.WishListCollectionResponse1))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.WishListService.NullResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.WishListService.WishListCollectionResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.WishListService.WishListResponse))]
    [System.SerializableAttribute()]
    public class ServiceResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CanRetryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Sitecore.Commerce.Connect.DynamicsRetail.WishListService.ResponseError[] ErrorsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RedirectUrlField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanRetry {
            get {
                return this.CanRetryField;
            }
            set {
                if ((this.CanRetryField.Equals(value) != true)) {
                    this.CanRetryField = value;
                    this.RaisePropertyChanged("CanRetry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Sitecore.Commerce.Connect.DynamicsRetail.WishListService.ResponseError[] Errors {
            get {
                return this.ErrorsField;
            }
            set {
                if ((object.ReferenceEquals(this.ErrorsField, value) != true)) {
                    this.ErrorsField = value;
                    this.RaisePropertyChanged("Errors");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RedirectUrl {
            get {
                return this.RedirectUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.RedirectUrlField, value) != true)) {
                    this.RedirectUrlField = value;
                    this.RaisePropertyChanged("RedirectUrl");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// A service response with a retrieved shared shopping lists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WishListCollectionResponse", Namespace="http://schemas.datacontract.org/2004/07/Sitecore.Commerce.DynamicsRetail.TransactionS" +
        "ervice")]
    [System.SerializableAttribute()]
    public class WishListCollectionResponse : Sitecore.Commerce.Connect.DynamicsRetail.WishListService.ServiceResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Sitecore.Commerce.Connect.DynamicsRetail.WishListService.WishList[] WishListsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Sitecore.Commerce.Connect.DynamicsRetail.WishListService.WishList[] WishLists {
            get {
                return this.WishListsField;
            }
            set {
                if ((object.ReferenceEquals(this.WishListsField, value) != true)) {
                    this.WishListsField = value;
                    this.RaisePropertyChanged("WishLists");
                }
            }
        }
    }
    
    /// <summary>
    /// A service response with a retrieved shared shopping lists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WishListCollectionResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce." +
        "Sdk.Services")]
    [System.SerializableAttribute()]
    public class WishListCollectionResponse1 : Sitecore.Commerce.Connect.DynamicsRetail.WishListService.ServiceResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Sitecore.Commerce.Connect.DynamicsRetail.WishListService.WishList[] WishListsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Sitecore.Commerce.Connect.DynamicsRetail.WishListService.WishList[] WishLists {
            get {
                return this.WishListsField;
            }
            set {
                if ((object.ReferenceEquals(this.WishListsField, value) != true)) {
                    this.WishListsField = value;
                    this.RaisePropertyChanged("WishLists");
                }
            }
        }
    }
    
    /// <summary>
    /// A null response.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NullResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk." +
        "Services")]
    [System.SerializableAttribute()]
    public class NullResponse : Sitecore.Commerce.Connect.DynamicsRetail.WishListService.ServiceResponse {
    }
}
