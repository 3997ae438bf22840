// Stand-in for WCF's System.ServiceModel.Configuration.ConfigurationChannelFactory<T>, which Mono lacks: a channel
// factory for a client endpoint of a configuration file other than the program's.
using System;
using System.Linq;
using System.ServiceModel.Channels;
using System.Xml;

namespace System.ServiceModel.Configuration
{
    /// <summary>
    /// Opens the endpoint of that name under system.serviceModel/client in the configuration's file: its address and
    /// contract, over basicHttpBinding (the only binding the connector's endpoints use). An endpoint of another name
    /// or contract is not found.
    /// </summary>
    public class ConfigurationChannelFactory<TChannel> : ChannelFactory<TChannel>
    {
        public ConfigurationChannelFactory(string endpointConfigurationName, System.Configuration.Configuration config, EndpointAddress remoteAddress)
            : base(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, remoteAddress ?? new EndpointAddress(FindEndpoint(endpointConfigurationName, config).GetAttribute("address")))
        {
        }

        private static XmlElement FindEndpoint(string endpointConfigurationName, System.Configuration.Configuration config)
        {
            var document = new XmlDocument();
            document.Load(config.FilePath);
            var contractName = ((ServiceContractAttribute)Attribute.GetCustomAttribute(typeof(TChannel).GetInterfaces().Concat(new[] { typeof(TChannel) }).First(t => Attribute.IsDefined(t, typeof(ServiceContractAttribute))), typeof(ServiceContractAttribute))).ConfigurationName;
            var endpoint = document.SelectNodes("/configuration/system.serviceModel/client/endpoint").OfType<XmlElement>()
                .FirstOrDefault(e => e.GetAttribute("name") == endpointConfigurationName && e.GetAttribute("contract") == contractName && e.GetAttribute("binding") == "basicHttpBinding");
            if (endpoint == null)
                throw new InvalidOperationException("Could not find endpoint element with name '" + endpointConfigurationName + "' and contract '" + contractName + "' in " + config.FilePath);
            return endpoint;
        }
    }
}
