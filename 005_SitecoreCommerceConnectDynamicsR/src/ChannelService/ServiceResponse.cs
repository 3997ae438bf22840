namespace Sitecore.Commerce.Connect.DynamicsRetail.ChannelService {
    
    
    /// <summary>
    /// Base service response class.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.S" +
        "ervices")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(TenderTypesResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ChannelInfoResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ExtendedTenderTypesResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CountryInfoResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StateProvinceInfoResponse))]
    public partial class ServiceResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CanRetryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ResponseError[] ErrorsField;
        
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
        
        /// <summary>
        /// Gets or sets a value indicating whether additional retries are allowed when the client encounters an error or a timeout.
        /// </summary>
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
        
        /// <summary>
        /// Gets or sets list of errors.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseError[] Errors {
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
        
        /// <summary>
        /// Gets or sets redirect url begins with HTTP or HTTPS.
        /// </summary>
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
}
