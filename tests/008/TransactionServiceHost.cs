using System;
using System.IO;
using System.ServiceModel;
using Tests.Support;
using Xunit;

namespace Tests.TransactionService
{
    /// <summary>
    /// The Transaction Service as the README starts it: the web host stand-in on the site folder the build assembles,
    /// shared by all tests of the collection.
    /// </summary>
    public sealed class TransactionServiceHost : IDisposable
    {
        private readonly WebSite site = new WebSite(Path.Combine(WebSite.RepositoryRoot, "site", "transaction"));

        public string BaseUrl => this.site.BaseUrl;

        /// <summary>A WCF channel to the contract's endpoint of a .svc file.</summary>
        public T Client<T>(string svcFile)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 1 << 24 };
            return new ChannelFactory<T>(binding, new EndpointAddress(this.site.BaseUrl + svcFile + ".svc/" + typeof(T).Name)).CreateChannel();
        }

        public void Dispose()
        {
            this.site.Dispose();
        }
    }

    [CollectionDefinition("TransactionService")]
    public class TransactionServiceCollection : ICollectionFixture<TransactionServiceHost>
    {
    }
}
