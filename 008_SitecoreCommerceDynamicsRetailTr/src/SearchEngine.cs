/*
 * Connects the storefront's search-engine contract to the Dynamics commerce runtime. The first
 * call to any of the Current methods builds the runtime, channel manager and product manager,
 * which are then kept in static fields shared by all instances. GetProductsByIds uses them to
 * fetch products in the current channel. Image data gets its URL from the first rich-media item,
 * prefixed with an images location taken from app settings. A location that is not an absolute URI
 * is resolved against the current request's application root. Listing-property lookups check their
 * arguments and return empty dictionaries, and both kit methods throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Web;
using System.Web.Configuration;
using Microsoft.Dynamics.Commerce.Runtime;
using Microsoft.Dynamics.Commerce.Runtime.Client;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    [ExcludeFromCodeCoverage]
    public class SearchEngine : ISearchEngine
    {      
        private readonly List<Tuple<long, string, ProductPropertyDictionary>> _propertiesTuple = new List<Tuple<long, string, ProductPropertyDictionary>>();        
        /// <summary>
        /// Holds the images location only once app settings give an absolute URI. A relative
        /// setting is rebuilt on every read, because its prefix depends on the host of the current
        /// request.
        /// </summary>
        private static string _imagesLocationValue;
                
        /// <summary>
        /// These three static fields are filled on first use by the matching Current method and
        /// then reused by every instance and every request.
        /// </summary>
        private static ChannelManager _channelManager;
        private static CommerceRuntime _commerceRuntime;
        private static ProductManager _productManager;

        /// <summary>
        /// Every search property name below returns a value from CommonConstants, so all users of
        /// these names get the same string.
        /// </summary>
        public string DescriptionSearchPropertyName
        {
            get
            {
                return CommonConstants.DescriptionSearchPropertyName;
            }
        }

        public string PathSearchPropertyName
        {
            get
            {
                return CommonConstants.PathSearchPropertyName;
            }
        }

        public string ImageSearchPropertyName
        {
            get
            {
                return CommonConstants.ImageSearchPropertyName;
            }
        }

        public string TitleSearchPropertyName
        {
            get
            {
                return CommonConstants.TitleSearchPropertyName;
            }
        }

        public string ColorSearchPropertyName
        {
            get
            {
                return CommonConstants.ColorSearchPropertyName;
            }
        }

        public string SizeSearchPropertyName
        {
            get
            {
                return CommonConstants.SizeSearchPropertyName;
            }
        }

        public string StyleSearchPropertyName
        {
            get
            {
                return CommonConstants.StyleSearchPropertyName;
            }
        }

        public string ConfigurationSearchPropertyName
        {
            get
            {
                return CommonConstants.ConfigurationSearchPropertyName;
            }
        }

        private static Uri ApplicationRootPath
        {
            get
            {
                // Needs an active HttpContext; outside a web request HttpContext.Current is null
                // and this line cannot run. The URI joins scheme, authority (host plus port) and
                // application path.
                HttpRequest httpRequest = HttpContext.Current.Request;
                return new Uri(httpRequest.Url.Scheme + "://" + httpRequest.Url.Authority + httpRequest.ApplicationPath);
            }
        }

        private static string ImagesLocation
        {
            get
            {
                if (_imagesLocationValue != null)
                {
                    return _imagesLocationValue;
                }

                string imagesLocation = WebConfigurationManager.AppSettings[CommonConstants.ImagesLocationKeyName];
                // A relative or malformed setting falls through to ApplicationRootPath; the Uri is
                // turned into a string before the setting is appended.
                if (!Uri.IsWellFormedUriString(imagesLocation, UriKind.Absolute))
                {
                    return ApplicationRootPath + imagesLocation;
                }

                _imagesLocationValue = imagesLocation;
                return _imagesLocationValue;
            }
        }

        public static CommerceRuntime CurrentCommerceRuntime()
        {            
            // The first call creates the runtime through CrtUtilities and stores it; later calls
            // return the stored instance.
            return _commerceRuntime ?? (_commerceRuntime = CrtUtilities.GetCommerceRuntime());
        }

        public static ChannelManager CurrentChannelManager()
        {
            // Creating the channel manager goes through CurrentCommerceRuntime, so the runtime
            // always exists before the manager is built.
            return _channelManager ?? (_channelManager = ChannelManager.Create(SearchEngine.CurrentCommerceRuntime()));
        }

        public static ProductManager CurrentProductManager()
        {
            return _productManager ?? (_productManager = ProductManager.Create(SearchEngine.CurrentCommerceRuntime()));
        }

        public static ReadOnlyCollection<Product> GetProductsByIds(IList<long> productIds)
        {
            ChannelManager channelManager = SearchEngine.CurrentChannelManager();
            ProductManager productManager = SearchEngine.CurrentProductManager();
            // The criteria are tied to the current channel's id, and every requested product id is
            // added to the criteria's Ids.
            ProductSearchCriteria productSearchCriteria = new ProductSearchCriteria(channelManager.GetCurrentChannelId());
            foreach (var i in productIds)
            {
                productSearchCriteria.Ids.Add(i);
            }

            productSearchCriteria.DataLevel = CommerceEntityDataLevel.Standard;
            // Uses default QueryResultSettings and returns only the Results collection of the
            // search.
            return productManager.SearchProducts(productSearchCriteria, new QueryResultSettings()).Results;
        }

        public IDictionary<long, IDictionary<string, object>> GetListingsProperties(bool isResultMandatory, IEnumerable<long> listingRecordIds, params string[] propertyNames)
        {
            // An empty propertyNames array is rejected the same way as a null one.
            if (propertyNames == null || propertyNames.Length == 0)
            {
                throw new ArgumentNullException("propertyNames");
            }

            if (listingRecordIds == null)
            {
                throw new ArgumentNullException("listingRecordIds");
            }

            // After its checks, the method returns a new empty dictionary for any input;
            // isResultMandatory is not read.
            return new Dictionary<long, IDictionary<string, object>>();
        }

        /// <summary>
        /// listingRecordId is not checked; only propertyNames is validated.
        /// </summary>
        public IDictionary<string, object> GetListingProperties(bool isResultMandatory, long listingRecordId, params string[] propertyNames)
        {
            if (propertyNames == null || propertyNames.Length == 0)
            {
                throw new ArgumentNullException("propertyNames");
            }

            return new Dictionary<string, object>();
        }

        public Tuple<string, string, long, string> GetKitVariantProductInfo(long kitMasterProductId, long catalogId, IEnumerable<KitLineProductProperty> kitLines)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<StorefrontListItem> GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId)
        {
            throw new NotSupportedException();
        }

        public ImageInfo UpdateProductImageData(RichMediaLocations imageSearchValue)
        {
            if (imageSearchValue == null)
            {
                throw new ArgumentNullException("imageSearchValue");
            }

            // Only Items[0] is read, so Items needs at least one element. For example, a location
            // ending in /Images/ and an item URL of p1.jpg give a Url ending in /Images/p1.jpg.
            ImageInfo imageData = new ImageInfo
            {
                AltText = imageSearchValue.Items[0].AltText,
                Url = ImagesLocation + imageSearchValue.Items[0].Url
            };

            return imageData;
        }
    }
}
