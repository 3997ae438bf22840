/*
 * Converts the changed and deleted products that the Dynamics endpoint has gathered for each
 * catalog into Sitecore commerce products, and stores the channel's sync anchor on the endpoint.
 * Process loops over the catalogs and hands each changed product to ProcessProduct. ProcessProduct
 * builds the Sitecore product, maps its default and translated properties, then its variants and
 * kit, its category chain and its relationships, and finally registers it in the catalog and route
 * contexts. The property mappers share state through the product's TranslatedProperties lists, so
 * the order of calls in ProcessProduct decides which values win and which language lists exist
 * when later steps look them up.
 */
namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Processors
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using Microsoft.Dynamics.Commerce.Runtime;
  using Microsoft.Dynamics.Commerce.Runtime.DataModel;
  using Microsoft.Dynamics.Commerce.Runtime.QueryFilters;
  using Microsoft.Dynamics.Retail.Diagnostics;
  using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;
  using Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints;
  using Sitecore.Commerce.Routing.Contexts;
  using Sitecore.Commerce.Routing.Models;
  using Sitecore.Commerce.Routing.Processors;
  using Sitecore.Commerce.Routing.Providers.LanvaRa;
  using Sitecore.Data.Managers;
  using Sitecore.Diagnostics;
  using Sitecore.Resources.Media;

  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "We will refactor this class at a later time.")]
  public class ExtractChangedProducts : BaseProcessor
  {
    /// <summary>
    /// Name of the channel property whose value becomes the endpoint's sync token once every
    /// catalog has been processed.
    /// </summary>
    private const string KeySyncAnchor = "SyncAnchor";

    /// <summary>
    /// Runs changed products before deleted ones for each catalog. ProcessProduct has already added
    /// changed products to the catalog's ChildProducts, so a product that appears in both lists
    /// ends up with its Action set to Delete.
    /// </summary>
    public override void Process(RouteContext routeContext)
    {
      var crtEndpoint = routeContext.CurrentEndpoint.AsCrt(routeContext);
      foreach (var catalog in routeContext.DynamicsContext().Catalogs)
      {
        var catalogId = catalog.RecordId;

        var processedProducts = 0;

        #region Changed and Newly Added  Products

        // A catalog with no entry in ChangedProducts is skipped here, and its log line reports 0
        // products.
        if (crtEndpoint.ChangedProducts.ContainsKey(catalogId))
        {
          foreach (var product in crtEndpoint.ChangedProducts[catalogId])
          {
            this.ProcessProduct(routeContext, catalogId, product);
            processedProducts++;

          }
        }

        routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "{0} Changed Products loaded for catalog {1}", processedProducts, catalog.Name));

        #endregion

        #region Deleted Products

        // DeletedProducts is one list for all catalogs. It is filtered by catalog id inside the
        // call, so the whole list is scanned once per catalog.
        ProcessDeletedProducts(routeContext, catalogId, crtEndpoint);

        #endregion
      }

      #region Get SyncToken

      // ChannelId is held as a string and parsed with the invariant culture. A non-numeric value
      // makes long.Parse throw, and then no sync token is set.
      var CatalogChannel = crtEndpoint.ChannelManager.GetOnlineChannel(long.Parse(crtEndpoint.ChannelId, CultureInfo.InvariantCulture));
      var CatalogChannelProperties = CatalogChannel.ChannelProperties;
      // SingleOrDefault throws if the channel has more than one property with this name. It
      // returns null when there is none, and the existing SyncToken is then left as it is.
      var prop = CatalogChannelProperties.SingleOrDefault(p => p.Name == KeySyncAnchor);

      if (prop != null)
      {
        // The token is a new string built from the same characters as the property value.
        var syncTokenKey = prop.Value.ToCharArray();
        crtEndpoint.SyncToken = new string(syncTokenKey);
      }

      #endregion
    }

    /// <summary>
    /// Marks the deleted products of one catalog for deletion in the Sitecore catalog. First throws
    /// if the Sitecore channel has no catalog whose Id matches the numeric catalog id as an
    /// invariant string.
    /// </summary>
    private static void ProcessDeletedProducts(RouteContext routeContext, long catalogId, EndpointDynamicsCrt crtEndpoint)
    {
      var sitecoreChannel = routeContext.SitecoreContext().SitecoreChannel;
      var sitecoreCatalog = sitecoreChannel.Catalogs.First(p => p.Id == catalogId.ToString(CultureInfo.InvariantCulture));

      foreach (var id in crtEndpoint.DeletedProducts)
      {
        var productId = id.ProductId.ToString(CultureInfo.InvariantCulture);

        // Only entries for this catalog are applied. Entries for other catalogs are handled when
        // Process reaches them.
        if (id.CatalogId == catalogId)
        {
          var sitecoreProduct = sitecoreCatalog.ChildProducts.FirstOrDefault(p => p.ProductId == productId);

          // A product already built in this run is kept and only its Action is changed, so its
          // mapped data stays attached.
          if (sitecoreProduct != null)
          {
            sitecoreProduct.Action = "Delete";
          }
          else
          {
            // The catalog has no product to flag, so a minimal entry is added that carries only
            // the ids and the Delete action. Every other field is set to an empty value so that
            // later steps find no nulls.
            var deletedProduct = new CommerceProduct
            {
              ProductId = productId,
              Id = productId,
              Action = "Delete",
              ExternalId = Guid.Empty.ToString(),
              Images = string.Empty,
              Definition = string.Empty,
              ListPrice = new Money(),
              AdjustedPrice = new Money()
            };

            sitecoreCatalog.ChildProducts.Add(deletedProduct);
          }
        }
      }
    }

    /// <summary>
    /// Builds one Sitecore product from a Dynamics product and registers it. The steps run in a set
    /// order: MapDefaultProperties creates the default-language list first, MapTranslatedProperties
    /// then adds only the keys still missing, and variant mapping needs those language lists to
    /// exist already.
    /// </summary>
    public void ProcessProduct(RouteContext routeContext, long catalogId, Product product)
    {
      #region Product

      // CreateSitecoreProduct takes the last category id, so a product without categories would
      // make Last() throw. It is logged and skipped instead.
      if (!product.CategoryIds.Any())
      {
        routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "(Warning!) Product {0} in Catalog {1} is not associated to a category. Product will not be synchronized to Sitecore", product.ProductName, catalogId));
        return;
      }

      var sitecoreChannel = routeContext.SitecoreContext().SitecoreChannel;
      var sitecoreCatalog = sitecoreChannel.Catalogs.First(p => p.Id == catalogId.ToString(CultureInfo.InvariantCulture));

      string currentParentCategoryId;
      // The out value starts the walk up the category hierarchy further below.
      var sitecoreProduct = CreateSitecoreProduct(routeContext, product, sitecoreChannel, sitecoreCatalog, out currentParentCategoryId);

      // Runs before the translated mapping, so for the default language the values from
      // DefaultProductProperties win over IndexedProductProperties for the same key.
      MapDefaultProperties(product, sitecoreProduct, routeContext);      

      #region Product Translated Properties and Images

      MapTranslatedProperties(product, sitecoreProduct, routeContext);

      #endregion

      #region Process Variants

      // Variants are added to the product only when it was created as a master. For other
      // products, ProcessVariants still maps them but then drops them.
      ReadOnlyCollection<ProductVariant> variants = product.GetVariants();

      if (variants.Count > 0)
      {
        ProcessVariants(sitecoreProduct, variants, sitecoreCatalog, routeContext);
      }

      #endregion

      #region Process Product Kit

      // Kit data is added only for kit products, and the product's Definition already carries the
      // kit suffix from creation.
      if (product.IsKit)
      {
        ProcessProductKit(routeContext, product, sitecoreProduct);
      }
      #endregion

      #endregion
      #region CategoryHierarchy
      // Climbs from the primary category through each parent's PrimaryParentCategory until a
      // category is not found or has an empty parent. Example: categories 30, then 20, then 10
      // whose parent is empty give CategoryIds 30, 20, 10.
      while (currentParentCategoryId != string.Empty)
      {
        sitecoreProduct.CategoryIds.Add(currentParentCategoryId.ToString(CultureInfo.InvariantCulture));
        var currentCategory = sitecoreChannel.Categories.FirstOrDefault(p => p.Id == currentParentCategoryId);
        currentParentCategoryId = currentCategory == null ? String.Empty : currentCategory.PrimaryParentCategory;
      }
      #endregion 
      // Any other category of the product that is not on the primary chain but exists in the
      // channel becomes a related category. Ids that are unknown to the channel are dropped.
      foreach (var categoryId in product.CategoryIds)
      {
        var categoryIdString = categoryId.ToString(CultureInfo.InvariantCulture);
        if (!sitecoreProduct.CategoryIds.Contains(categoryIdString))
        {
          var category = sitecoreChannel.Categories.FirstOrDefault(p => p.Id == categoryIdString);
          if (category != null)
          {
            sitecoreProduct.RelatedCategoryIds.Add(categoryIdString);
          }
        }
      }
      // Links the product to its catalog by id. The channel link and the catalog's child list are
      // added only after the related products, once the product is complete.
      routeContext.GetContext<RelationshipsContext>().AddDirectRelationship("ParentCatalog", sitecoreProduct, sitecoreCatalog.Id.ToString(CultureInfo.InvariantCulture), "Catalog");

      ProcessRelatedProducts(routeContext, product, sitecoreProduct);

      routeContext.GetContext<CatalogContext>().Products.Add(sitecoreProduct);
      routeContext.GetContext<RelationshipsContext>().AddDirectRelationship("ChannelProduct", sitecoreProduct, sitecoreChannel);

      sitecoreCatalog.ChildProducts.Add(sitecoreProduct);
    }

    /// <summary>
    /// Normalises a language id to the name of a specific culture with the casing that .NET uses.
    /// For example "en-us" and "en" both become "en-US", so the language list names match across
    /// the mappers.
    /// </summary>
    public static string MapLanguageString(string value)
    {
      return CultureInfo.CreateSpecificCulture(value).Name;
    }

    #region Create Product Methods

    /// <summary>
    /// Picks one of four definitions from the master and kit flags. Definition is later the key
    /// into DynamicsContext().ProductDefinitions, so it must match a key there.
    /// </summary>
    private static CommerceProduct CreateSitecoreProduct(RouteContext routeContext, Product product, CommerceChannel sitecoreChannel, CommerceCatalog sitecoreCatalog, out string currentParentCategoryId)
    {
      CommerceProduct sitecorePr;
      if (product.IsMasterProduct)
      {
        sitecorePr = new CommerceProductMaster() { IsKit = product.IsKit, CommerceContext = routeContext };
        if (product.IsKit)
        {
          sitecorePr.Definition = "CommerceProductMasterKit";
        }
        else
        {
          sitecorePr.Definition = "CommerceProductMaster";
        }
      }
      else
      {
        sitecorePr = new CommerceProduct() { IsKit = product.IsKit, CommerceContext = routeContext };
        if (product.IsKit)
        {
          sitecorePr.Definition = "CommerceProductKit";
        }
        else
        {
          sitecorePr.Definition = "CommerceProduct";
        }
      }
      // The last category id becomes the primary parent. The caller has already made sure the list
      // is not empty.
      sitecorePr.PrimaryParentCategory = product.CategoryIds.Last().ToString(CultureInfo.InvariantCulture);
      currentParentCategoryId = sitecorePr.PrimaryParentCategory;
      sitecorePr.ProductId = product.RecordId.ToString(CultureInfo.InvariantCulture);
      sitecorePr.UseCategoryPricing = false;
      sitecorePr.ExternalSettings = string.Empty;
      // The external id comes from the catalog id and the product id, for example
      // "5/Products/1234". The same product in the same catalog gets the same Guid on every run,
      // and variants use the same pattern with their variant id.
      sitecorePr.ExternalId = routeContext.GetDeterministicGuid(sitecoreCatalog.Id + "/Products/" + sitecorePr.ProductId);

      sitecorePr.ListPrice = new Money() { Currency = sitecoreCatalog.Currency, Value = product.BasePrice };
      sitecorePr.ItemNumber = product.ItemId;
      // Only the adjusted price is rounded, to the currency decimal digits of the catalog's
      // default language, using banker's rounding. With 2 digits, 12.345 becomes 12.34 and 12.355
      // becomes 12.36. The list price keeps its full precision.
      sitecorePr.AdjustedPrice = new Money() { Currency = sitecoreCatalog.Currency, Value = decimal.Round(product.AdjustedPrice, CultureInfo.CreateSpecificCulture(sitecoreCatalog.DefaultLanguage).NumberFormat.CurrencyDecimalDigits) };
      sitecorePr.LastModified = product.ChangeTrackingInformation.ModifiedDateTime.UtcDateTime;
      sitecorePr.Images = string.Empty;
      // The comparison uses the unrounded adjusted price, so a tiny discount that rounds away
      // still marks the product as on sale.
      sitecorePr.OnSale = product.AdjustedPrice < product.BasePrice;
      sitecorePr.Id = product.RecordId.ToString(CultureInfo.InvariantCulture);
      sitecorePr.Action = "Add";
      // Products are added by default. A Delete change action in Dynamics switches them to
      // deletion.
      if (product.ChangeTrackingInformation.ChangeAction == ChangeAction.Delete)
      {
        sitecorePr.Action = "Delete";
      }
      return sitecorePr;
    }

    /// <summary>
    /// Records two kinds of link to other products by record id. Related products use their own
    /// relation name as the relationship name, while linked products all share the name "Linked".
    /// </summary>
    private static void ProcessRelatedProducts(RouteContext routeContext, Product product, CommerceProduct sitecoreProduct)
    {
      foreach (var relatedProduct in product.RelatedProducts)
      {
        var relationName = relatedProduct.RelationName;
        routeContext.GetContext<RelationshipsContext>().AddDirectRelationship(relationName, sitecoreProduct, relatedProduct.RelatedProductRecordId.ToString(CultureInfo.InvariantCulture), "Product");
      }

      foreach (var relatedProduct in product.LinkedProducts)
      {
        routeContext.GetContext<RelationshipsContext>().AddDirectRelationship("Linked", sitecoreProduct, relatedProduct.LinkedProductRecordId.ToString(CultureInfo.InvariantCulture), "Product");
      }
    }

    /// <summary>
    /// Turns each Dynamics variant into a Sitecore variant with its own price, ids and translated
    /// properties. The variant's list price uses the variant's BasePrice in the catalog currency,
    /// and no adjusted price is set.
    /// </summary>
    private static void ProcessVariants(CommerceProduct sitecoreProduct, ReadOnlyCollection<ProductVariant> variants, CommerceCatalog sitecoreCatalog, RouteContext routeContext)
    {
      // Null when the product was not created as a master. The variants are then still mapped,
      // including changes they make to the parent product's Images and translated properties, but
      // they are not attached.
      var sitecoreProductMaster = sitecoreProduct as CommerceProductMaster;

      foreach (ProductVariant v in variants)
      {
        var commerceVariant = new CommerceProductVariant();
        commerceVariant.VariantId = v.DistinctProductVariantId.ToString(CultureInfo.InvariantCulture);
        commerceVariant.ListPrice = new Money() { Currency = sitecoreCatalog.Currency, Value = v.BasePrice };
        // This is local time, while the product's LastModified comes from the Dynamics change
        // tracking in UTC.
        commerceVariant.LastModified = DateTime.Now;
        commerceVariant.ExternalSettings = string.Empty;
        commerceVariant.Images = string.Empty;
        commerceVariant.Rank = "0";
        commerceVariant.Id = v.DistinctProductVariantId.ToString(CultureInfo.InvariantCulture);
        commerceVariant.ExternalId = routeContext.GetDeterministicGuid(sitecoreCatalog.Id + "/Products/" + v.DistinctProductVariantId);

        // Must run before the missing-translation fill below, which needs the variant's
        // default-language list that this call creates.
        GetVariantTranslatedProperties(sitecoreProduct, v, commerceVariant, routeContext);
        MapMissingVariantTranslatedProperties(v, commerceVariant, routeContext.SitecoreContext().SitecoreChannel);

        if (sitecoreProductMaster != null)
        {
          sitecoreProductMaster.Variants.Add(commerceVariant);
        }
      }
    }

    /// <summary>
    /// Maps one variant's indexed properties for each language. A property is kept only if it has
    /// no definition mapping, is flagged as a variant property, or maps to Images. Mapped
    /// properties that are not variant properties belong to the product and are skipped.
    /// </summary>
    private static void GetVariantTranslatedProperties(CommerceProduct sitecoreProduct, ProductVariant variant, CommerceProductVariant commerceVariant, RouteContext routeContext)
    {
      foreach (KeyValuePair<string, ProductPropertyDictionary> propertyTranslationSet in variant.IndexedProperties)
      {
        var translationLanguage = MapLanguageString(propertyTranslationSet.Key);
        // Creates a new list for each language on the variant without checking for an existing
        // one. Each key in IndexedProperties therefore needs to map to a distinct culture name.
        var localizedList = commerceVariant.TranslatedProperties.Add(translationLanguage);
        var variantProperties = string.Empty;

        foreach (var property in propertyTranslationSet.Value as Dictionary<string, ProductProperty>)
        {
          // Get property name from commerce server
          var key = property.Key;
          // Matching on AXName ignores case. SingleOrDefault throws if the definition holds two
          // properties with the same AX name.
          var commerceProperty = routeContext.DynamicsContext().ProductDefinitions[sitecoreProduct.Definition].SingleOrDefault(k => k.AXName.Equals(key, StringComparison.OrdinalIgnoreCase));
          var csKey = commerceProperty != null ? commerceProperty.Name : null;

          if (commerceProperty == null || commerceProperty.IsVariant || (csKey == "Images"))
          {
            var encodedValue = commerceVariant.XmlEncode(property.Value.ValueString);

            // Check that property is in csKeys
            if (csKey == null)
            {
              // Unmapped properties are joined as "key=value|" pairs and also kept by key, so that
              // the missing-language fill can rebuild the joined string for each language.
              variantProperties += string.Format(CultureInfo.InvariantCulture, "{0}={1}|", key, encodedValue);
              commerceVariant.DynamicsVariantProperties.Add(key, encodedValue);
              continue;
            }

            switch (csKey)
            {
              // The item number is set from product.ItemId, so a property value for it is ignored.
              case "ItemNumber":
                continue;
              case "Images":
                var richMediaLocations = property.Value.Value as RichMediaLocations;
                if (richMediaLocations == null)
                {
                  continue;
                }

                // Each image id is put at the front of both the parent product's and the variant's
                // pipe-separated image lists, so that the parent also shows every variant image.
                // Unlike the product-level mappers, ids containing '_' are not filtered out here.
                foreach (var imageLocation in richMediaLocations.Items)
                {
                  if (!string.IsNullOrEmpty(imageLocation.Url))
                  {
                    var imageId = GetImageIdFromUrl(imageLocation.Url);

                    if (!sitecoreProduct.Images.Contains(imageId))
                    {
                      sitecoreProduct.Images = imageId + "|" + sitecoreProduct.Images;
                    }

                    if (!commerceVariant.Images.Contains(imageId))
                    {
                      commerceVariant.Images = imageId + "|" + commerceVariant.Images;
                    }
                  }
                }

                // Prepending leaves a trailing pipe when the list started empty. For example,
                // adding "a" and then "b" to an empty list gives "b|a|", which is trimmed here to
                // "b|a".
                if (!string.IsNullOrEmpty(sitecoreProduct.Images) && sitecoreProduct.Images.EndsWith("|", StringComparison.OrdinalIgnoreCase))
                {
                  sitecoreProduct.Images = sitecoreProduct.Images.TrimEnd(new[] { '|' });
                }

                if (!string.IsNullOrEmpty(commerceVariant.Images) && commerceVariant.Images.EndsWith("|", StringComparison.OrdinalIgnoreCase))
                {
                  commerceVariant.Images = commerceVariant.Images.TrimEnd(new[] { '|' });
                }

                continue;

              case "CustomerAverageRating":
                // The rating is stored on the parent product, not the variant, and only the first
                // value found for each language is kept.
                if (sitecoreProduct.TranslatedProperties.List.Any(p => p.Name == translationLanguage && p.List.Any(r => r.Key == csKey)))
                {
                  continue;
                }

                // First throws if the parent product has no list for this language. The parent's
                // lists come from MapDefaultProperties and MapTranslatedProperties, which run
                // earlier.
                sitecoreProduct.TranslatedProperties.List.First(p => p.Name == translationLanguage).List.Add(new KeyValuePair<string, string>(csKey, encodedValue));

                continue;
              default:
                break;
            }

            // Translatable long strings go to the variant's language list. Every other type goes
            // to BaseProperties, once for each language in which it appears.
            if (property.Value.PropertyType == ProductPropertyType.TranslatableLongString)
            {
              localizedList.List.Add(new KeyValuePair<string, string>(csKey, encodedValue));
            }
            else
            {
              commerceVariant.BaseProperties.Add(new KeyValuePair<string, string>(csKey, encodedValue));
            }
          }
        }

        // The joined unmapped values are stored under one key in this language's list, with the
        // trailing pipe removed, for example "Color=Red|Size=L".
        if (!string.IsNullOrEmpty(variantProperties))
        {
          localizedList.List.Add(new KeyValuePair<string, string>("DynamicsVariantProperties", variantProperties.TrimEnd(new[] { '|' })));
        }
      }
    }

    /// <summary>
    /// Writes the kit definition onto the product as a KitComposition string and fills a KitContext
    /// extension block with the product id.
    /// </summary>
    private static void ProcessProductKit(RouteContext routeContext, Product product, CommerceProduct sitecoreProduct)
    {
      sitecoreProduct.IsKit = true;
      var kit = product.CompositionInformation.KitDefinition;

      var kitContext = sitecoreProduct.ResolveExtensionBlock<KitContext>(routeContext);
      kitContext.ProductId = product.RecordId.ToString(CultureInfo.InvariantCulture);
      kitContext.DissambleAtRegister = false;

      // Each kit line becomes its component id followed by its substitute ids joined with colons,
      // and the lines are separated by pipes. For example, component 101 with substitutes 102 and
      // 103 plus component 201 gives "101:102:103|201".
      foreach (var kitLine in kit.KitLineDefinitions)
      {
        var componentsSubstitutesAndQuantity = kitLine.ComponentProductId.ToString(CultureInfo.InvariantCulture);
        foreach (var substitute in kitLine.SubstituteProductIds)
        {
          componentsSubstitutesAndQuantity = componentsSubstitutesAndQuantity + ":" + substitute.ToString(CultureInfo.InvariantCulture);
        }

        sitecoreProduct.KitComposition = sitecoreProduct.KitComposition + componentsSubstitutesAndQuantity + "|";
      }

      // Removes only the final pipe that the loop leaves after the last line.
      if (sitecoreProduct.KitComposition.EndsWith("|", StringComparison.OrdinalIgnoreCase))
      {
        var lastIndex = sitecoreProduct.KitComposition.LastIndexOf('|');
        sitecoreProduct.KitComposition = sitecoreProduct.KitComposition.Remove(lastIndex);
      }
    }

    /// <summary>
    /// Adds each language's indexed properties to the product and then fills the gaps in every
    /// channel language from the default language.
    /// </summary>
    private static void MapTranslatedProperties(Product product, CommerceProduct sitecoreProduct, RouteContext routeContext)
    {
      CommerceChannel channel = routeContext.SitecoreContext().SitecoreChannel;
      foreach (KeyValuePair<string, ProductPropertyDictionary> propertyTranslationSet in product.IndexedProductProperties)
      {
        var translationLanguage = MapLanguageString(propertyTranslationSet.Key);
        // The default-language list made by MapDefaultProperties is reused here rather than
        // duplicated. For other languages a new list is created.
        var localizedList = sitecoreProduct.TranslatedProperties.List.FirstOrDefault(p => p.Name == translationLanguage) ??
                            sitecoreProduct.TranslatedProperties.Add(translationLanguage);

        GetProductTranslatedProperties(sitecoreProduct, propertyTranslationSet, localizedList, routeContext);
      }

      // Runs after all languages have been mapped, so that only keys still missing in a language
      // receive copies of the default values.
      MapMissingTranslatedProperties(product, sitecoreProduct, channel);
    }

    /// <summary>
    /// Copies one language's indexed properties into its list. Mapped keys are stored under the
    /// Sitecore name and unmapped keys under the raw AX key. Unlike the default mapping, every type
    /// goes into the language list and nothing goes into BaseProperties.
    /// </summary>
    private static void GetProductTranslatedProperties(CommerceProduct sitecoreProduct, KeyValuePair<string, ProductPropertyDictionary> propertyTranslationSet, LocalizedListItem<string> localizedList, RouteContext routeContext)
    {
      foreach (var property in propertyTranslationSet.Value as Dictionary<string, ProductProperty>)
      {
        // Get property name from commerce server
        var key = property.Key;
        var commerceProperty = routeContext.DynamicsContext().ProductDefinitions[sitecoreProduct.Definition].SingleOrDefault(k => k.AXName.Equals(key, StringComparison.OrdinalIgnoreCase));
        string csKey = commerceProperty != null ? commerceProperty.Name : null;
        // Variant properties are left to the variant mapping.
        if (commerceProperty != null && commerceProperty.IsVariant)
        {
          continue;
        }

        var encodedValue = sitecoreProduct.XmlEncode(property.Value.ValueString);
        key = commerceProperty == null ? key : commerceProperty.Name;
        var col = new KeyValuePair<string, string>(key, encodedValue);
        // The first value for a key wins, so a value already placed by MapDefaultProperties is not
        // replaced.
        if (localizedList.List.Any(k => k.Key == key))
        {
          continue;
        }

        switch (csKey)
        {
          case "ItemNumber":
            continue;
          case "Images":
            var richMediaLocations = property.Value.Value as RichMediaLocations;
            if (richMediaLocations == null)
            {
              continue;
            }

            foreach (var imageLocation in richMediaLocations.Items)
            {
              if (!string.IsNullOrEmpty(imageLocation.Url))
              {
                var imageId = GetImageIdFromUrl(imageLocation.Url);

                // At product level, image ids that contain '_' are skipped, and so are ids that
                // the current image string already contains.
                if (!imageId.Contains('_') && !sitecoreProduct.Images.Contains(imageId))
                {
                  sitecoreProduct.Images = imageId + "|" + sitecoreProduct.Images;
                }
              }
            }

            // When no image was added, or the string already ends without a pipe, it is left as it
            // is.
            if (string.IsNullOrEmpty(sitecoreProduct.Images) || !sitecoreProduct.Images.EndsWith("|", StringComparison.OrdinalIgnoreCase))
            {
              continue;
            }

            sitecoreProduct.Images = sitecoreProduct.Images.TrimEnd(new[] { '|' });

            continue;
          default:
            break;
        }

        localizedList.List.Add(col);

      }
    }

    /// <summary>
    /// Maps the product's default properties into BaseProperties, into a new default-language list,
    /// and into a joined string of the properties that have no definition mapping.
    /// </summary>
    private static void MapDefaultProperties(Product product, CommerceProduct sitecoreProduct, RouteContext routeContext)
    {
      var dynamicsProductProperties = string.Empty;
      var channel = routeContext.SitecoreContext().SitecoreChannel;
      // This list is the default translation that MapMissingTranslatedProperties later copies into
      // the other languages. It has to be created here, before the indexed languages are mapped.
      var defaultCslang = sitecoreProduct.TranslatedProperties.Add(MapLanguageString(channel.DefaultLanguageId));

      foreach (var property in product.DefaultProductProperties as Dictionary<string, ProductProperty>)
      {
        // Get property name from commerce server
        var key = property.Key;
        var commerceProperty = routeContext.DynamicsContext().ProductDefinitions[sitecoreProduct.Definition].SingleOrDefault(k => k.AXName.Equals(key, StringComparison.OrdinalIgnoreCase));
        string csKey = commerceProperty != null ? commerceProperty.Name : null;
        // Variant-level properties are skipped here and mapped for each variant.
        if (commerceProperty != null && commerceProperty.IsVariant)
        {
          continue;
        }

        var encodedValue = sitecoreProduct.XmlEncode(property.Value.ValueString);

        // Check that property is in mapping fields
        if (csKey == null)
        {
          // Collects the unmapped values as "key=value|" pairs and also keeps each one by key, so
          // that MapMissingTranslatedProperties can rebuild the string for each language.
          dynamicsProductProperties += string.Format(CultureInfo.InvariantCulture, "{0}={1}|", key, encodedValue);
          sitecoreProduct.DynamicsProductProperties.Add(key, encodedValue);
          continue;
        }

        switch (csKey)
        {
          case "ItemNumber":
            continue;
          case "Images":
            var richMediaLocations = property.Value.Value as RichMediaLocations;
            if (richMediaLocations == null)
            {
              continue;
            }

            foreach (var imageLocation in richMediaLocations.Items)
            {
              if (!string.IsNullOrEmpty(imageLocation.Url))
              {
                var imageId = GetImageIdFromUrl(imageLocation.Url);

                if (!imageId.Contains('_') && !sitecoreProduct.Images.Contains(imageId))
                {
                  sitecoreProduct.Images = imageId + "|" + sitecoreProduct.Images;
                }
              }
            }

            if (string.IsNullOrEmpty(sitecoreProduct.Images) || !sitecoreProduct.Images.EndsWith("|", StringComparison.OrdinalIgnoreCase))
            {
              continue;
            }

            sitecoreProduct.Images = sitecoreProduct.Images.TrimEnd(new[] { '|' });

            continue;
          default:
            break;
        }

        // Translatable long strings belong to the default-language list. All other types are
        // stored once in BaseProperties, which is not split by language.
        if (property.Value.PropertyType != ProductPropertyType.TranslatableLongString)
        {
          sitecoreProduct.BaseProperties.Add(new KeyValuePair<string, string>(csKey, encodedValue));
        }
        else
        {
          defaultCslang.List.Add(new KeyValuePair<string, string>(csKey, encodedValue));
        }
      }

      // Stored in the default language with the trailing pipe removed. For Color=Red and Size=L
      // the value is "Color=Red|Size=L".
      if (!string.IsNullOrEmpty(dynamicsProductProperties))
      {
        defaultCslang.List.Add(new KeyValuePair<string, string>("DynamicsProductProperties", dynamicsProductProperties.TrimEnd(new[] { '|' })));
      }
    }

    /// <summary>
    /// For each language in the comma-separated channel list, copies each default-language entry
    /// that the language lacks and wraps its value in square brackets. The item number is not
    /// copied. When the product has no default-language list, nothing is copied.
    /// </summary>
    private static void MapMissingTranslatedProperties(Product product, CommerceProduct sitecoreProduct, CommerceChannel sitecoreChannel)
    {
      var languages = sitecoreChannel.Languages.Split(',');
      var defaultLanguage = MapLanguageString(sitecoreChannel.DefaultLanguageId);
      var defaultTranslation = sitecoreProduct.TranslatedProperties.List.FirstOrDefault(p => p.Name == defaultLanguage);
      if (defaultTranslation == null)
      {
        return;
      }

      foreach (var language in languages)
      {
        // Reuses the language's list or creates it. The default language appears here as well, but
        // since it already has every key, nothing is added to it.
        var languageList = sitecoreProduct.TranslatedProperties.List.FirstOrDefault(p => p.Name == MapLanguageString(language)) ?? sitecoreProduct.TranslatedProperties.Add(MapLanguageString(language));

        foreach (var item in defaultTranslation.List)
        {
          var translatedProperty = languageList.List.FirstOrDefault(l => l.Key == item.Key);
          // KeyValuePair is a struct, so a failed search returns the default pair with a null Key.
          // That is how a missing key is detected.
          if (translatedProperty.Key != null)
          {
            continue;
          }

          // The joined string is rebuilt for this language. Translatable long strings take this
          // language's value when there is one, and otherwise get the default value in brackets.
          // Other types keep their default value.
          if (item.Key == "DynamicsProductProperties")
          {
            var dynamicsProductProperties = string.Empty;
            foreach (var property in sitecoreProduct.DynamicsProductProperties)
            {
              var value = property.Value;
              var productProperty = product.DefaultProductProperties.FirstOrDefault(p => p.Key == property.Key);

              if (productProperty.Value != null && productProperty.Value.PropertyType == ProductPropertyType.TranslatableLongString)
              {
                var translatedMinimal = languageList.List.FirstOrDefault(l => l.Key == property.Key);
                // For example, a translatable Material=Cotton with no value for fr-FR is written
                // as "Material=[Cotton]" in the rebuilt French string.
                value = translatedMinimal.Key != null ? translatedMinimal.Value : "[" + property.Value + "]";
              }

              dynamicsProductProperties += string.Format(CultureInfo.InvariantCulture, "{0}={1}|", property.Key, value);
            }

            languageList.List.Add(new KeyValuePair<string, string>(item.Key, dynamicsProductProperties.TrimEnd(new[] { '|' })));
          }
          else if (item.Key != "ItemNumber")
          {
            // For example, a default Name of "Shirt" becomes "[Shirt]" in a language that has no
            // Name.
            languageList.List.Add(new KeyValuePair<string, string>(item.Key, "[" + item.Value + "]"));
          }
        }
      }
    }

    /// <summary>
    /// Works like MapMissingTranslatedProperties for a variant, but it rebuilds
    /// "DynamicsVariantProperties" and copies every other missing key into each language list,
    /// including any item-number key.
    /// </summary>
    private static void MapMissingVariantTranslatedProperties(ProductVariant productVariant, CommerceProductVariant sitecoreProductVariant, CommerceChannel sitecoreChannel)
    {
      var languages = sitecoreChannel.Languages.Split(',');
      var defaultLanguage = MapLanguageString(sitecoreChannel.DefaultLanguageId);
      var defaultTranslation = sitecoreProductVariant.TranslatedProperties.List.FirstOrDefault(p => p.Name == defaultLanguage);
      if (defaultTranslation == null)
      {
        return;
      }

      foreach (var language in languages)
      {
        // Each language name is normalised on both sides of the comparison, so a "de-de" in the
        // channel list matches the "de-DE" list created by GetVariantTranslatedProperties.
        var languageList = sitecoreProductVariant.TranslatedProperties.List.FirstOrDefault(p => p.Name == MapLanguageString(language)) ?? sitecoreProductVariant.TranslatedProperties.Add(MapLanguageString(language));
        foreach (var item in defaultTranslation.List)
        {
          var translatedProperty = languageList.List.FirstOrDefault(l => l.Key == item.Key);
          if (translatedProperty.Key != null)
          {
            continue;
          }

          if (item.Key == "DynamicsVariantProperties")
          {
            var dynamicsVariantProperties = string.Empty;
            foreach (var property in sitecoreProductVariant.DynamicsVariantProperties)
            {
              var value = property.Value;
              // The variant's indexed properties are looked up by the default culture name in
              // lower case. For example "en-US" becomes "en-us", which is the form this lookup
              // expects the keys to have.
              var productProperty = productVariant.IndexedProperties[defaultLanguage.ToLowerInvariant()].FirstOrDefault(p => p.Key == property.Key);

              if (productProperty.Value != null && productProperty.Value.PropertyType == ProductPropertyType.TranslatableLongString)
              {
                var translatedMinimal = languageList.List.FirstOrDefault(l => l.Key == property.Key);
                value = translatedMinimal.Key != null ? translatedMinimal.Value : "[" + property.Value + "]";
              }

              dynamicsVariantProperties += string.Format(CultureInfo.InvariantCulture, "{0}={1}|", property.Key, value);
            }

            languageList.List.Add(new KeyValuePair<string, string>(item.Key, dynamicsVariantProperties.TrimEnd(new[] { '|' })));
          }
          else
          {
            // There is no item-number exclusion at variant level. Every missing key is copied with
            // its default value in brackets.
            languageList.List.Add(new KeyValuePair<string, string>(item.Key, "[" + item.Value + "]"));
          }
        }
      }
    }

    #endregion
  }
}
