namespace Sitecore.Commerce.Connect.DynamicsRetail.ChannelService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ChannelService.IChannelService")]
    public interface IChannelService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IChannelService/GetChannelCountryRegionInfo", ReplyAction="http://tempuri.org/IChannelService/GetChannelCountryRegionInfoResponse")]
        CountryInfoResponse GetChannelCountryRegionInfo();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IChannelService/GetChannelCountryRegionInfo", ReplyAction="http://tempuri.org/IChannelService/GetChannelCountryRegionInfoResponse")]
        System.Threading.Tasks.Task<CountryInfoResponse> GetChannelCountryRegionInfoAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IChannelService/GetStateProvinceInfo", ReplyAction="http://tempuri.org/IChannelService/GetStateProvinceInfoResponse")]
        StateProvinceInfoResponse GetStateProvinceInfo(string countryCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IChannelService/GetStateProvinceInfo", ReplyAction="http://tempuri.org/IChannelService/GetStateProvinceInfoResponse")]
        System.Threading.Tasks.Task<StateProvinceInfoResponse> GetStateProvinceInfoAsync(string countryCode);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IChannelServiceChannel : IChannelService, System.ServiceModel.IClientChannel {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ChannelService.IExtendedChannelService")]
    public interface IExtendedChannelService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedChannelService/GetChannelTenderTypesExtended", ReplyAction="http://tempuri.org/IExtendedChannelService/GetChannelTenderTypesExtendedResponse")]
        ExtendedTenderTypesResponse GetChannelTenderTypesExtended();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedChannelService/GetChannelTenderTypesExtended", ReplyAction="http://tempuri.org/IExtendedChannelService/GetChannelTenderTypesExtendedResponse")]
        System.Threading.Tasks.Task<ExtendedTenderTypesResponse> GetChannelTenderTypesExtendedAsync();
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedChannelServiceChannel : IExtendedChannelService, System.ServiceModel.IClientChannel {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ChannelInfoResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class ChannelInfoResponse : ServiceResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtendedTenderTypesResponse", Namespace="http://schemas.datacontract.org/2004/07/Sitecore.Commerce.DynamicsRetail.TransactionService")]
    public partial class ExtendedTenderTypesResponse : TenderTypesResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GiftCardItemId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CountryInfoResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class CountryInfoResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CountryRegionInfo[] Countries { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StateProvinceInfoResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class StateProvinceInfoResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StateProvinceInfo[] StateProvinces { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CountryRegionInfo", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class CountryRegionInfo {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CountryCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CountryName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StateProvinceInfo", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class StateProvinceInfo {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StateId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StateName { get; set; }
    }
}
