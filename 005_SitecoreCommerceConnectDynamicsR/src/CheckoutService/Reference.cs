namespace Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.S" +
        "ervices")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ExtendedDeliveryOptionsResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.DeliveryPreferenceResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ShoppingCartResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.PaymentCardTypesResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.CreateSalesOrderResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ExtendedCreateSalesOrderResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.BooleanResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.StringResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.DeliveryOptionsResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.GiftCardResponse))]
    [System.SerializableAttribute()]
    public partial class ServiceResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CanRetryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ResponseError[] ErrorsField;
        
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
        public Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ResponseError[] Errors {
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
            System.ComponentModel.PropertyChangedEventHandler eh = this.PropertyChanged;
            if ((eh != null)) {
                eh(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeliveryPreferenceResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.S" +
        "ervices")]
    [System.SerializableAttribute()]
    public partial class DeliveryPreferenceResponse : Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ServiceResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.CartDeliveryPreferences CartDeliveryPreferencesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.CartDeliveryPreferences CartDeliveryPreferences {
            get {
                return this.CartDeliveryPreferencesField;
            }
            set {
                if ((object.ReferenceEquals(this.CartDeliveryPreferencesField, value) != true)) {
                    this.CartDeliveryPreferencesField = value;
                    this.RaisePropertyChanged("CartDeliveryPreferences");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShoppingCartResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.S" +
        "ervices")]
    [System.SerializableAttribute()]
    public partial class ShoppingCartResponse : Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ServiceResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ShoppingCart ShoppingCartField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ShoppingCart ShoppingCart {
            get {
                return this.ShoppingCartField;
            }
            set {
                if ((object.ReferenceEquals(this.ShoppingCartField, value) != true)) {
                    this.ShoppingCartField = value;
                    this.RaisePropertyChanged("ShoppingCart");
                }
            }
        }
    }
}
