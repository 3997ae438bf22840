/*
 * Holds the per-run state for reading a Dynamics commerce channel and resolves the data that
 * product mapping needs. Product definitions and known property names are parsed from XML
 * fragments in .cshtml template files, found under Templates in the application base directory or
 * else under RoutingConsole/Templates. The results are cached in static fields, so after the first
 * parse the same data is returned to every instance in the process. Image fields on products,
 * variants and categories hold '|'-separated image names, which are swapped for image ids looked
 * up through LanvaRaManager, with the endpoint's default image id filling any gap. Products
 * already extracted are tracked by record id in ExtractedProducts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Sitecore.Commerce.Routing.Endpoints;
using Sitecore.Commerce.Routing.Models;
using Sitecore.Commerce.Routing.Providers.LanvaRa;

namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Contexts
{
    public class RouteContextDynamics : CommerceContext
    {
        #region Private Variables

        /// <summary>
        /// Static cache keyed by definition name, filled on the first read of ProductDefinitions
        /// and then shared by all instances.
        /// </summary>
        private static Dictionary<string, List<CommerceProductProperty>> _productDefinitions;
        /// <summary>
        /// Static union of the properties from all definitions, kept unique by name ignoring case.
        /// It is rebuilt by each call to GetProductDefinitionsFromTemplate and filled by
        /// SaveProperty.
        /// </summary>
        private static List<CommerceProductProperty> _productProperties;
        #endregion

        #region Public Properties

        /// <summary>
        /// Products keyed by record id; HasExtractedProduct looks up this map.
        /// </summary>
        public Dictionary<long, Product> ExtractedProducts = new Dictionary<long, Product>();


        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RouteContextDynamics" /> class.
        /// </summary>        
        public RouteContextDynamics()
        {
            // Categories is not set here and stays null until it is assigned.
            this.ChannelAttributes = new Collection<AttributeProduct>();
            this.Catalogs = new Collection<ProductCatalog>();
        }

        #endregion

        #region Public Properties
        public OnlineChannel Channel { get; set; }

        public ChannelConfiguration ChannelConfiguration { get; set; }

        public ICollection<ProductCatalog> Catalogs { get; set; }

        public ProductCatalog CurrentCatalog { get; set; }

        public ICollection<Category> Categories { get; set; }

        public ICollection<AttributeProduct> ChannelAttributes { get; set; }
        /// <summary>
        /// The template is parsed only on the first read. Later reads return the static cache, even
        /// when they come through a different instance.
        /// </summary>
        public Dictionary<string, List<CommerceProductProperty>> ProductDefinitions
        {
            get
            {
                if (_productDefinitions == null)
                {
                    _productDefinitions = this.GetProductDefinitionsFromTemplate();
                }

                return _productDefinitions;
            }
        }

        /// <summary>
        /// GetProductDefinitionsFromTemplate fills _productProperties as a side effect, which is
        /// how this getter has a list to return after the first call.
        /// </summary>
        public List<CommerceProductProperty> ProductProperties
        {
            get
            {
                if (_productProperties == null)
                {
                    _productDefinitions = this.GetProductDefinitionsFromTemplate();
                }

                return _productProperties;
            }
        }


        /// <summary>
        /// Static cache of the property names declared in the plug-in and property templates.
        /// </summary>
        private static List<string> _existingProductProperties;

        public List<string> ExistingProductProperties
        {
            get
            {
                if (_existingProductProperties == null)
                {
                    _existingProductProperties = this.GetPredefinedProductProperties();
                }

                return _existingProductProperties;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Rewrites product.Images in place, turning a '|'-separated list of image names into a
        /// '|'-separated list of image ids. The channel parameter is not read.
        /// </summary>
        public async Task MapImages(CommerceEndpoint crtEndpoint, CommerceChannel channel, CommerceProduct product)
        {
            // A product with this id, or with the display name 'gift card' in any casing, gets a
            // fixed list of five image names, which then goes through the same lookup below.
            if (product.Id == "22565422120" || (product.DisplayName != null
                                                && product.DisplayName.ToLower(CultureInfo.InvariantCulture) == "gift card"))
            {
                product.Images = "9999_000_001|9999_001_001|9999_002_001|9999_003_001|9999_004_001";
            }

            if (string.IsNullOrEmpty(product.Images))
            {
                // With no image names, the endpoint's default id is stored and no lookup is made.
                product.Images = crtEndpoint.DefaultImageId;
            }
            else
            {
                var imageArray = product.Images.Split('|');
                var imageid = await this.GetImagesFromSitecoreAsync(crtEndpoint, imageArray).ConfigureAwait(false);
                product.Images = imageid;
            }
        }

        /// <summary>
        /// Works the same way as MapImages but for a variant, and has no special case.
        /// </summary>
        public async Task MapVariantsImages(CommerceEndpoint crtEndpoint, CommerceChannel channel, CommerceProductVariant variant)
        {
            if (string.IsNullOrEmpty(variant.Images))
            {
                variant.Images = crtEndpoint.DefaultImageId;
            }
            else
            {
                string[] variantImageArray = variant.Images.Split("|".ToCharArray());
                var imageid = await this.GetImagesFromSitecoreAsync(crtEndpoint, variantImageArray).ConfigureAwait(false);
                variant.Images = imageid;
            }

        }

        public bool HasExtractedProduct(long recordId)
        {
            if (this.ExtractedProducts.ContainsKey(recordId))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Builds a comma-separated list of specific culture names for the channel's languages. For
        /// example, language ids 'en-us' and 'fr' give 'en-US,fr-FR'. Returns an empty string when
        /// the channel has no languages.
        /// </summary>
        public string GetChannelLanguages()
        {
            var languages = string.Empty;
            // Channel is cast to the Channel data model type to reach ChannelLanguages, so a null
            // Channel throws here.
            foreach (var language in ((Channel)Channel).ChannelLanguages)
            {
                var culture = CultureInfo.CreateSpecificCulture(language.LanguageId).Name;
                languages += culture + ",";
            }
            // Removes the trailing comma left by the loop.
            if (languages.Length > 0)
                languages = languages.TrimEnd(',');

            return languages;
        }

        /// <summary>
        /// Returns a map from definition name to its property list. Each list starts with a
        /// DisplayName-to-ProductName entry, followed by the defproperty and defvariantproperty
        /// entries inside that definition element, in file order.
        /// </summary>
        public Dictionary<string, List<CommerceProductProperty>> GetProductDefinitionsFromTemplate()
        {
            var productDefinitions = new Dictionary<string, List<CommerceProductProperty>>();
            // The shared property list is reset before parsing because SaveProperty adds to it, so
            // a repeated call rebuilds the list instead of appending to it.
            _productProperties = new List<CommerceProductProperty>();
            _productProperties.Add(new CommerceProductProperty() { Name = "DisplayName", AXName = "ProductName", IsVariant = false });


            // The file is looked up under Templates first and then under RoutingConsole/Templates.
            // If neither copy exists, FileNotFoundException is thrown.
            var fullFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Render_DynamicsProductDefinitions.cshtml");
            if (!File.Exists(fullFilename))
            {
                fullFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RoutingConsole", "Templates", "Render_DynamicsProductDefinitions.cshtml");
                if (!File.Exists(fullFilename))
                {
                    throw new FileNotFoundException(fullFilename);
                }
            }
            XmlReaderSettings settings = new XmlReaderSettings();
            // Fragment conformance lets the template hold several top-level elements and
            // surrounding text without a single root element.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            using (XmlReader r = XmlReader.Create(fullFilename,settings))
            {
                var productDefinition = new List<CommerceProductProperty>();
                productDefinition.Add(new CommerceProductProperty() { Name = "DisplayName", AXName = "ProductName", IsVariant = false });

                // Name of the definition currently open. It keeps the last name seen until the
                // next definition element sets it.
                var key = string.Empty;
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        if (r.Name.Equals("definition", StringComparison.OrdinalIgnoreCase))
                        {
                            if (r.HasAttributes)
                            {
                                while (r.MoveToNextAttribute())
                                {
                                    if (r.Name.Equals("name", StringComparison.OrdinalIgnoreCase))
                                    {
                                        key = r.Value;
                                        // Stops at the name attribute; the next Read moves the
                                        // reader on from there.
                                        break;
                                    }
                                }
                            }
                        }
                        else if (r.Name.Equals("defproperty", StringComparison.OrdinalIgnoreCase))
                        {
                            // SaveProperty consumes the element's text node, so the loop resumes
                            // after it.
                            this.SaveProperty(r, productDefinition, false);
                        }
                        else if (r.Name.Equals("defvariantproperty", StringComparison.OrdinalIgnoreCase))
                        {
                            this.SaveProperty(r, productDefinition, true);
                        }
                    }
                    else if (r.NodeType == XmlNodeType.EndElement && r.Name.Equals("definition", StringComparison.OrdinalIgnoreCase))
                    {
                        // Closing a definition stores the collected list under its name, and
                        // Dictionary.Add throws ArgumentException if two definitions share a name.
                        // A new list seeded with DisplayName is then started for the next
                        // definition.
                        productDefinitions.Add(key, productDefinition);
                        productDefinition = new List<CommerceProductProperty>();
                        productDefinition.Add(new CommerceProductProperty() { Name = "DisplayName", AXName = "ProductName", IsVariant = false });
                    }
                }
            }
            return productDefinitions;
        }

        /// <summary>
        /// Collects the names of Property elements from these eleven templates, in the order
        /// listed, without duplicates. Any missing template throws FileNotFoundException.
        /// </summary>
        public List<string> GetPredefinedProductProperties()
        {
            var existingProperties = new List<string>();

            this.GetExistingProductPropertiesFromTemplate("PlugIn_BasicIsWasPricing.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("PlugIn_CategoryPricing.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("PlugIn_DynamicCategories.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("Properties_BackOrder.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("Properties_Base.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("Properties_Catalog.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("Properties_Inventory.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("Properties_LifeCycle.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("Properties_PhysicalProduct.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("Properties_PreOrder.cshtml", existingProperties);
            this.GetExistingProductPropertiesFromTemplate("Properties_Search.cshtml", existingProperties);

            return existingProperties;
        }

        #endregion

        #region Plugin

        /// <summary>
        /// Replaces category.Images, which holds one image name, with its image id. Spaces become
        /// underscores for the category-image lookup, so 'Summer Sale' is looked up as
        /// 'Summer_Sale'. If that finds nothing, the unchanged name is tried as a plain image. The
        /// result is stored even when both lookups return empty, and the synchronous lookups run on
        /// the thread pool.
        /// </summary>
        public async Task GetCategoryImagesFromSitecoreAsync(CommerceEndpoint crtEndpoint, CommerceCategory category)
        {
            await Task.Run(
                () =>
                    {
                        if (!string.IsNullOrEmpty(category.Images))
                        {
                            var categoryName = category.Images.Replace(" ", "_");
                            var imageId = LanvaRaManager.GetCategoryImageGuidFromSitecore(crtEndpoint, categoryName);
                            if (string.IsNullOrEmpty(imageId))
                            {
                                imageId = LanvaRaManager.GetImageGuidFromSitecore(crtEndpoint, category.Images);
                            }

                            category.Images = imageId;
                        }
                    });
        }

        /// <summary>
        /// Resolves each image name to an id, using crtEndpoint.DefaultImageId for blank names or
        /// failed lookups. Returns the default id for a null or empty array.
        /// </summary>
        private async Task<string> GetImagesFromSitecoreAsync(CommerceEndpoint crtEndpoint, string[] imageArray)
        {
            if (imageArray == null || imageArray.Length == 0)
            {
                return crtEndpoint.DefaultImageId;
            }

            // Results are written by slot, so the joined order follows the input order even though
            // the loop runs in parallel.
            var imageIdsArray = new string[imageArray.Length];
            var tParallelSecond = Task.Run(
                () =>
                Parallel.ForEach(imageArray, itemSecond =>
                    {
                        // Parallel.ForEach supplies no index, so the slot is found by searching
                        // the array for the item.
                        var index = Array.IndexOf(imageArray, itemSecond);
                        if (!string.IsNullOrEmpty(itemSecond))
                        {
                            var imageId = LanvaRaManager.GetImageGuidFromSitecore(crtEndpoint, itemSecond);
                            imageIdsArray[index] = string.IsNullOrEmpty(imageId) ? crtEndpoint.DefaultImageId : imageId;
                        }
                        else
                        {
                            imageIdsArray[index] = crtEndpoint.DefaultImageId;
                        }
                    }));
            await tParallelSecond.ConfigureAwait(false);
            // Duplicates are dropped before joining. For example, 'a||b' with 'b' not found gives
            // idA, default, default, which joins to 'idA|default'.
            return string.Join("|", imageIdsArray.Distinct());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds the name attribute of each Property element in the template to existingProperties
        /// unless that exact string is already present. Uses the same two-folder lookup and
        /// fragment parsing as GetProductDefinitionsFromTemplate.
        /// </summary>
        private void GetExistingProductPropertiesFromTemplate(string templateName, List<string> existingProperties)
        {
            var fullFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", templateName);
            if (!File.Exists(fullFilename))
            {
                fullFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RoutingConsole", "Templates", templateName);
                if (!File.Exists(fullFilename))
                {
                    throw new FileNotFoundException(fullFilename);
                }
            }
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            using (XmlReader r = XmlReader.Create(fullFilename, settings))
            {

                var propertyName = string.Empty;
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        if (r.Name.Equals("Property", StringComparison.OrdinalIgnoreCase))
                        {
                            if (r.HasAttributes)
                            {
                                while (r.MoveToNextAttribute())
                                {
                                    if (r.Name.Equals("name", StringComparison.OrdinalIgnoreCase))
                                    {
                                        propertyName = r.Value;
                                        if (existingProperties.Contains(propertyName))
                                            break;

                                        existingProperties.Add(propertyName);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Adds one property from a defproperty or defvariantproperty element; the axName attribute
        /// is optional and the element's text is the property name. For example, &lt;defproperty
        /// axName='ItemId'&gt;Sku&lt;/defproperty&gt; gives Name 'Sku' and AXName 'ItemId'. Without
        /// axName, AXName is also 'Sku'.
        /// </summary>
        private void SaveProperty(XmlReader reader, List<CommerceProductProperty> productDefinition, bool isVariant)
        {
            var axName = string.Empty;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.Name.Equals("axName", StringComparison.OrdinalIgnoreCase))
                    {
                        axName = reader.Value;
                        break;
                    }
                }
            }

            // Moves from the attribute to the element's first child node, which is expected to be
            // the text that holds the name.
            reader.Read();
            var name = reader.Value;
            axName = string.IsNullOrEmpty(axName) ? name : axName;

            var productProperty = new CommerceProductProperty() { Name = name, AXName = axName, IsVariant = isVariant };
            productDefinition.Add(productProperty);

            // The per-definition list always gets the property, but the shared _productProperties
            // keeps only the first entry for each name, ignoring case. A name seen in an earlier
            // definition therefore keeps that entry's AXName and IsVariant. This needs
            // _productProperties to be non-null, which GetProductDefinitionsFromTemplate sets up
            // before parsing.
            if (!_productProperties.Where(k => k.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).Any())
            {
                _productProperties.Add(productProperty);
            }
        }



        #endregion

    }
}
