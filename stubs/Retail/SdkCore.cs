// Stand-in for the retail e-commerce SDK core (Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core): the search-engine,
// validator, configuration and authorization contracts a storefront implements, and the runtime access helpers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using Microsoft.Dynamics.Commerce.Runtime;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    public interface ISearchEngine
    {
        string DescriptionSearchPropertyName { get; }

        string PathSearchPropertyName { get; }

        string ImageSearchPropertyName { get; }

        string TitleSearchPropertyName { get; }

        string ColorSearchPropertyName { get; }

        string SizeSearchPropertyName { get; }

        string StyleSearchPropertyName { get; }

        string ConfigurationSearchPropertyName { get; }

        IDictionary<long, IDictionary<string, object>> GetListingsProperties(bool isResultMandatory, IEnumerable<long> listingRecordIds, params string[] propertyNames);

        IDictionary<string, object> GetListingProperties(bool isResultMandatory, long listingRecordId, params string[] propertyNames);

        Tuple<string, string, long, string> GetKitVariantProductInfo(long kitMasterProductId, long catalogId, IEnumerable<KitLineProductProperty> kitLines);

        IEnumerable<StorefrontListItem> GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId);

        ImageInfo UpdateProductImageData(RichMediaLocations imageSearchValue);
    }

    public interface IProductValidator
    {
        void ValidateProductDetails(string productDetails);
    }

    /// <summary>
    /// The process's runtime, built once from the configuration section "commerceRuntime" (keys seedFile, a path
    /// relative to the application folder, and defaultChannelId).
    /// </summary>
    public static class CrtUtilities
    {
        private static readonly Lazy<CommerceRuntime> Runtime = new Lazy<CommerceRuntime>(() =>
        {
            var section = (NameValueCollection)ConfigurationManager.GetSection("commerceRuntime");
            if (section == null)
            {
                throw new Microsoft.Dynamics.Commerce.Runtime.ConfigurationException("Microsoft_Dynamics_Commerce_Runtime_ConfigurationSettingNotFound");
            }

            var seedFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, section["seedFile"]);
            return CommerceRuntime.Load(seedFile, long.Parse(section["defaultChannelId"]));
        });

        public static CommerceRuntime GetCommerceRuntime()
        {
            return Runtime.Value;
        }

        public static string GetChannelCurrencySymbol()
        {
            return GetCommerceRuntime().Channel.Configuration.CurrencySymbol;
        }
    }

    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Extensions
{
    /// <summary>SDK extension namespace; the transaction service imports it without using a type.</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    public interface IConfiguration
    {
        string GetCurrentCulture();
    }

    public interface IAuthorizationManager
    {
        bool TryReadCustomerMap(string userId, out UserCustomerMap userCustomerMap);

        UserCustomerMap CreatePendingUserCustomerMap(string userId, string customerId, string xmlData);

        void UpdateUserCustomerMap(UserCustomerMap userCustomerMap);

        void CreateUserCustomerMap(UserCustomerMap userCustomerMap);

        void DeleteUserCustomerMap(string userId);
    }
}

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront.Options
{
    internal static class NamespaceMarker
    {
    }
}
