namespace Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Class represents inventory details.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Listing", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk." +
        "Core.Models")]
    [System.SerializableAttribute()]
    public class Listing : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal GiftCardAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsKitVariantField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private KitComponentInfo[] KitComponentDetailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ListingIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductDetailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int QuantityField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// User comments for this specific item.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comment {
            get {
                return this.CommentField;
            }
            set {
                if ((object.ReferenceEquals(this.CommentField, value) != true)) {
                    this.CommentField = value;
                    this.RaisePropertyChanged("Comment");
                }
            }
        }
        
        /// <summary>
        /// Amount to initialize gift card to.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal GiftCardAmount {
            get {
                return this.GiftCardAmountField;
            }
            set {
                if ((this.GiftCardAmountField.Equals(value) != true)) {
                    this.GiftCardAmountField = value;
                    this.RaisePropertyChanged("GiftCardAmount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsKitVariant {
            get {
                return this.IsKitVariantField;
            }
            set {
                if ((this.IsKitVariantField.Equals(value) != true)) {
                    this.IsKitVariantField = value;
                    this.RaisePropertyChanged("IsKitVariant");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public KitComponentInfo[] KitComponentDetails {
            get {
                return this.KitComponentDetailsField;
            }
            set {
                if ((object.ReferenceEquals(this.KitComponentDetailsField, value) != true)) {
                    this.KitComponentDetailsField = value;
                    this.RaisePropertyChanged("KitComponentDetails");
                }
            }
        }
        
        /// <summary>
        /// Unique identifier for the listing.
        /// </summary>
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
        
        /// <summary>
        /// Overridden product details.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductDetails {
            get {
                return this.ProductDetailsField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductDetailsField, value) != true)) {
                    this.ProductDetailsField = value;
                    this.RaisePropertyChanged("ProductDetails");
                }
            }
        }
        
        /// <summary>
        /// Quantity of item.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Quantity {
            get {
                return this.QuantityField;
            }
            set {
                if ((this.QuantityField.Equals(value) != true)) {
                    this.QuantityField = value;
                    this.RaisePropertyChanged("Quantity");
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
    /// KitComponentInfo represents components of a kit.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="KitComponentInfo", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk." +
        "Core.Models")]
    [System.SerializableAttribute()]
    public class KitComponentInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDefaultComponentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long KitLineIdentifierField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long KitLineProductIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long KitProductMasterIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal QuantityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UnitField;
        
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
        public bool IsDefaultComponent {
            get {
                return this.IsDefaultComponentField;
            }
            set {
                if ((this.IsDefaultComponentField.Equals(value) != true)) {
                    this.IsDefaultComponentField = value;
                    this.RaisePropertyChanged("IsDefaultComponent");
                }
            }
        }
        
        /// <summary>
        /// Unique identifier for this component within a workspace.
        /// Based on component id.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long KitLineIdentifier {
            get {
                return this.KitLineIdentifierField;
            }
            set {
                if ((this.KitLineIdentifierField.Equals(value) != true)) {
                    this.KitLineIdentifierField = value;
                    this.RaisePropertyChanged("KitLineIdentifier");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long KitLineProductId {
            get {
                return this.KitLineProductIdField;
            }
            set {
                if ((this.KitLineProductIdField.Equals(value) != true)) {
                    this.KitLineProductIdField = value;
                    this.RaisePropertyChanged("KitLineProductId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long KitProductMasterId {
            get {
                return this.KitProductMasterIdField;
            }
            set {
                if ((this.KitProductMasterIdField.Equals(value) != true)) {
                    this.KitProductMasterIdField = value;
                    this.RaisePropertyChanged("KitProductMasterId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Quantity {
            get {
                return this.QuantityField;
            }
            set {
                if ((this.QuantityField.Equals(value) != true)) {
                    this.QuantityField = value;
                    this.RaisePropertyChanged("Quantity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Title {
            get {
                return this.TitleField;
            }
            set {
                if ((object.ReferenceEquals(this.TitleField, value) != true)) {
                    this.TitleField = value;
                    this.RaisePropertyChanged("Title");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Unit {
            get {
                return this.UnitField;
            }
            set {
                if ((object.ReferenceEquals(this.UnitField, value) != true)) {
                    this.UnitField = value;
                    this.RaisePropertyChanged("Unit");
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
    /// Contains information about the Kit Configuration information.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="KitLine", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk." +
        "Core.Models")]
    [System.SerializableAttribute()]
    public class KitLine : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long LineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ProductIdField;
        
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
        public long LineId {
            get {
                return this.LineIdField;
            }
            set {
                if ((this.LineIdField.Equals(value) != true)) {
                    this.LineIdField = value;
                    this.RaisePropertyChanged("LineId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ProductId {
            get {
                return this.ProductIdField;
            }
            set {
                if ((this.ProductIdField.Equals(value) != true)) {
                    this.ProductIdField = value;
                    this.RaisePropertyChanged("ProductId");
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
}
