namespace Sitecore.Commerce.Connect.DynamicsRetail.PricingService {
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListingPrice", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sd" +
        "k.Core.Models")]
    public class ListingPrice : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ActiveDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal AdjustedPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdjustedPriceWithCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal BasePriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BasePriceWithCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CurrencyCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal DiscountedPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DiscountedPriceWithCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InventoryDimensionIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ItemIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ListingIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TradeAgreementPriceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TradeAgreementPriceWithCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UnitOfMeasureField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedField;
        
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
        public System.DateTime ActiveDate {
            get {
                return this.ActiveDateField;
            }
            set {
                if ((this.ActiveDateField.Equals(value) != true)) {
                    this.ActiveDateField = value;
                    this.RaisePropertyChanged("ActiveDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AdjustedPrice {
            get {
                return this.AdjustedPriceField;
            }
            set {
                if ((this.AdjustedPriceField.Equals(value) != true)) {
                    this.AdjustedPriceField = value;
                    this.RaisePropertyChanged("AdjustedPrice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdjustedPriceWithCurrency {
            get {
                return this.AdjustedPriceWithCurrencyField;
            }
            set {
                if ((object.ReferenceEquals(this.AdjustedPriceWithCurrencyField, value) != true)) {
                    this.AdjustedPriceWithCurrencyField = value;
                    this.RaisePropertyChanged("AdjustedPriceWithCurrency");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal BasePrice {
            get {
                return this.BasePriceField;
            }
            set {
                if ((this.BasePriceField.Equals(value) != true)) {
                    this.BasePriceField = value;
                    this.RaisePropertyChanged("BasePrice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BasePriceWithCurrency {
            get {
                return this.BasePriceWithCurrencyField;
            }
            set {
                if ((object.ReferenceEquals(this.BasePriceWithCurrencyField, value) != true)) {
                    this.BasePriceWithCurrencyField = value;
                    this.RaisePropertyChanged("BasePriceWithCurrency");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrencyCode {
            get {
                return this.CurrencyCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.CurrencyCodeField, value) != true)) {
                    this.CurrencyCodeField = value;
                    this.RaisePropertyChanged("CurrencyCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DiscountedPrice {
            get {
                return this.DiscountedPriceField;
            }
            set {
                if ((this.DiscountedPriceField.Equals(value) != true)) {
                    this.DiscountedPriceField = value;
                    this.RaisePropertyChanged("DiscountedPrice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiscountedPriceWithCurrency {
            get {
                return this.DiscountedPriceWithCurrencyField;
            }
            set {
                if ((object.ReferenceEquals(this.DiscountedPriceWithCurrencyField, value) != true)) {
                    this.DiscountedPriceWithCurrencyField = value;
                    this.RaisePropertyChanged("DiscountedPriceWithCurrency");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InventoryDimensionId {
            get {
                return this.InventoryDimensionIdField;
            }
            set {
                if ((object.ReferenceEquals(this.InventoryDimensionIdField, value) != true)) {
                    this.InventoryDimensionIdField = value;
                    this.RaisePropertyChanged("InventoryDimensionId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemId {
            get {
                return this.ItemIdField;
            }
            set {
                if ((object.ReferenceEquals(this.ItemIdField, value) != true)) {
                    this.ItemIdField = value;
                    this.RaisePropertyChanged("ItemId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ListingId {
            get {
                return this.ListingIdField;
            }
            set {
                if ((this.ListingIdField.Equals(value) != true)) {
                    this.ListingIdField = value;
                    this.RaisePropertyChanged("ListingId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TradeAgreementPrice {
            get {
                return this.TradeAgreementPriceField;
            }
            set {
                if ((this.TradeAgreementPriceField.Equals(value) != true)) {
                    this.TradeAgreementPriceField = value;
                    this.RaisePropertyChanged("TradeAgreementPrice");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TradeAgreementPriceWithCurrency {
            get {
                return this.TradeAgreementPriceWithCurrencyField;
            }
            set {
                if ((object.ReferenceEquals(this.TradeAgreementPriceWithCurrencyField, value) != true)) {
                    this.TradeAgreementPriceWithCurrencyField = value;
                    this.RaisePropertyChanged("TradeAgreementPriceWithCurrency");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UnitOfMeasure {
            get {
                return this.UnitOfMeasureField;
            }
            set {
                if ((object.ReferenceEquals(this.UnitOfMeasureField, value) != true)) {
                    this.UnitOfMeasureField = value;
                    this.RaisePropertyChanged("UnitOfMeasure");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = propertyChangedHandler;
                    System.ComponentModel.PropertyChangedEventHandler handler3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(handler2, value)));
                    propertyChangedHandler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, handler3, handler2);
                }
                while ((propertyChangedHandler != handler2));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = propertyChangedHandler;
                    System.ComponentModel.PropertyChangedEventHandler handler3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(handler2, value)));
                    propertyChangedHandler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedField, handler3, handler2);
                }
                while ((propertyChangedHandler != handler2));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedField;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
