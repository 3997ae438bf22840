namespace Sitecore.Commerce.Connect.DynamicsRetail.ChannelService {
    
    
    /// <summary>
    /// Response with all the ways the customer could conduct a transaction.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TenderTypesResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.S" +
        "ervices")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ExtendedTenderTypesResponse))]
    public partial class TenderTypesResponse : Sitecore.Commerce.Connect.DynamicsRetail.ChannelService.ServiceResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasCreditCardPaymentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasGiftCardPaymentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasLoyaltyCardPaymentField;
        
        /// <summary>
        /// Gets or sets a value indicating whether Credit card as a form of payment is available on the channel.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasCreditCardPayment {
            get {
                return this.HasCreditCardPaymentField;
            }
            set {
                if ((this.HasCreditCardPaymentField.Equals(value) != true)) {
                    this.HasCreditCardPaymentField = value;
                    this.RaisePropertyChanged("HasCreditCardPayment");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether Gift certificates or gift cards as a form of payment are available on the channel.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasGiftCardPayment {
            get {
                return this.HasGiftCardPaymentField;
            }
            set {
                if ((this.HasGiftCardPaymentField.Equals(value) != true)) {
                    this.HasGiftCardPaymentField = value;
                    this.RaisePropertyChanged("HasGiftCardPayment");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether Loyalty or awards card as a form of payment are available on the channel.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasLoyaltyCardPayment {
            get {
                return this.HasLoyaltyCardPaymentField;
            }
            set {
                if ((this.HasLoyaltyCardPaymentField.Equals(value) != true)) {
                    this.HasLoyaltyCardPaymentField = value;
                    this.RaisePropertyChanged("HasLoyaltyCardPayment");
                }
            }
        }
    }
}
