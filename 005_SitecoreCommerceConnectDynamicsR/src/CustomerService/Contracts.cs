namespace Sitecore.Commerce.Connect.DynamicsRetail.CustomerService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CustomerService.IExtendedCustomerService")]
    public interface IExtendedCustomerService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/GetCustomerExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/GetCustomerExtendedResponse")]
        CustomerResponse GetCustomerExtended(string accountNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/GetCustomerExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/GetCustomerExtendedResponse")]
        System.Threading.Tasks.Task<CustomerResponse> GetCustomerExtendedAsync(string accountNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/CreateCustomerExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/CreateCustomerExtendedResponse")]
        CreateUserResponse CreateCustomerExtended(string email, string givenName, string surname, string userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/CreateCustomerExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/CreateCustomerExtendedResponse")]
        System.Threading.Tasks.Task<CreateUserResponse> CreateCustomerExtendedAsync(string email, string givenName, string surname, string userId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/GetAddressesExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/GetAddressesExtendedResponse")]
        AddressCollectionResponse GetAddressesExtended(string accountNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/GetAddressesExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/GetAddressesExtendedResponse")]
        System.Threading.Tasks.Task<AddressCollectionResponse> GetAddressesExtendedAsync(string accountNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/UpdateAddressesExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/UpdateAddressesExtendedResponse")]
        NullResponse UpdateAddressesExtended(string accountNumber, Address[] addresses);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/UpdateAddressesExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/UpdateAddressesExtendedResponse")]
        System.Threading.Tasks.Task<NullResponse> UpdateAddressesExtendedAsync(string accountNumber, Address[] addresses);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/SendAccountActivationEmailToCustomer", ReplyAction="http://tempuri.org/IExtendedCustomerService/SendAccountActivationEmailToCustomerResponse")]
        NullResponse SendAccountActivationEmailToCustomer(string emailAddress, string emailTemplateId, string customerName, string activationUrl, string activationToken, string storefrontName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/SendAccountActivationEmailToCustomer", ReplyAction="http://tempuri.org/IExtendedCustomerService/SendAccountActivationEmailToCustomerResponse")]
        System.Threading.Tasks.Task<NullResponse> SendAccountActivationEmailToCustomerAsync(string emailAddress, string emailTemplateId, string customerName, string activationUrl, string activationToken, string storefrontName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/CreateCustomerByEmailExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/CreateCustomerByEmailExtendedResponse")]
        CustomerResponse CreateCustomerByEmailExtended(string emailAddress, string activationToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCustomerService/CreateCustomerByEmailExtended", ReplyAction="http://tempuri.org/IExtendedCustomerService/CreateCustomerByEmailExtendedResponse")]
        System.Threading.Tasks.Task<CustomerResponse> CreateCustomerByEmailExtendedAsync(string emailAddress, string activationToken);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedCustomerServiceChannel : IExtendedCustomerService, System.ServiceModel.IClientChannel {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CustomerService.ICustomerService")]
    public interface ICustomerService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICustomerService/UpdateCustomer", ReplyAction="http://tempuri.org/ICustomerService/UpdateCustomerResponse")]
        NullResponse UpdateCustomer(Customer customer);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICustomerService/UpdateCustomer", ReplyAction="http://tempuri.org/ICustomerService/UpdateCustomerResponse")]
        System.Threading.Tasks.Task<NullResponse> UpdateCustomerAsync(Customer customer);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ICustomerServiceChannel : ICustomerService, System.ServiceModel.IClientChannel {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseError", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class ResponseError {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorMessage { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomerResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CreateUserResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AddressCollectionResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NullResponse))]
    public partial class ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanRetry { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseError[] Errors { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RedirectUrl { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomerResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class CustomerResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Customer Customer { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateUserResponse", Namespace="http://schemas.datacontract.org/2004/07/Sitecore.Commerce.DynamicsRetail.TransactionService")]
    public partial class CreateUserResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountNumber { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AddressCollectionResponse", Namespace="http://schemas.datacontract.org/2004/07/Sitecore.Commerce.DynamicsRetail.TransactionService")]
    public partial class AddressCollectionResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address[] Addresses { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NullResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class NullResponse : ServiceResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Customer", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class Customer {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountNumber { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address[] Addresses { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address PrimaryAddress { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Address", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class Address {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Country { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Deactivate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPrimary { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long RecordId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string State { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Street { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ZipCode { get; set; }
    }
}
