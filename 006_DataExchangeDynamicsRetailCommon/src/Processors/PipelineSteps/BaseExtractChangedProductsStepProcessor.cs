namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Globalization;
  using Microsoft.Dynamics.Commerce.Runtime.DataModel;

  using Sitecore.DataExchange;
  using Sitecore.DataExchange.Contexts;
  using Sitecore.DataExchange.Extensions;
  using Sitecore.DataExchange.Models;

  using DataExchange.Commerce.Extensions;
  using DataExchange.Commerce.Models;
  using DataExchange.Commerce.Plugins.Contexts;
  using DataExchange.Commerce.Processors.PipelineSteps;

  using DataExchange.DynamicsRetail.Common.Extensions;
  using Plugins;
  using Plugins.Endpoints;
  using Utilities;

  /// <summary>
  /// The <code>BaseExtractChangedProductsStepProcessor</code> encapsulates custom logic for extracting changed 
  /// products from the Dynamics system and passing to the pipeline processor. This allows this logic to be heavily
  /// customized in case you need custom fields not in the default property list supported by the Dynamics system.
  /// </summary>
  public abstract class BaseExtractChangedProductsStepProcessor : CommercePipelineStepProcessor
  {

    #region Private Fields

    /// <summary>
    /// The name of the channel property holding the sync anchor.
    /// </summary>
    private const string KeySyncAnchor = "SyncAnchor";

    #endregion

    #region Methods

    /// <summary>
    /// <para>Processes the based on the pipeline context for the Dynamics for Finance and Operations endpoint.</para>
    /// <para>This will extract the list of changed products from the Dynamics system and pass to the next pipeline step as
    /// a CommerceProduct instance to load into a CommerceSystem implementation. </para>
    /// <para>
    /// The <code>pipelineContext</code> instance should always contain the list of changed products from the 
    /// Dynamics for Finance and Operations side, in form of a <see cref="DynamicsPipelineContext"/> plugin, initialized in the
    /// extract endpoint entries processor.  
    /// </para>
    /// </summary>
    /// <param name="pipelineStep">The pipeline step to be executed.</param>
    /// <param name="pipelineContext">The pipeline context to invoke the needed steps.</param>
    public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
    {
      // The base step runs first so the commerce pipeline plugins read below are in place before
      // any settings check or product work.
      base.Process(pipelineStep, pipelineContext);

      // Ensure some sort of settings were passed. Else, have to kill the pipeline: Something really went wrong!
      if (!pipelineStep.HasEndpointSettings()
          || pipelineStep.GetEndpointSettings().EndpointFrom == null 
          || pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings() == null)
      {
        // Missing endpoint settings only flag the batch as failed and return; no catalog is
        // processed and the sync token stays as it was.
        pipelineContext.CommercePipelineContext().HasErrors = true;
        pipelineContext.PipelineBatchContext.Logger.Error("Settings for step '{0}' were not found", pipelineStep.Name);
        return;
      }

      // Any exception from any catalog stops the rest of the run and skips storing the new sync
      // token, so the next run asks for the same changes again.
      try
      {
        DynamicsCrtEndpointSettings dcrtSettings = pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings();

        // Each catalog known to the Dynamics context is visited even when it has no changed
        // products, so its deletions are still handled.
        foreach (ProductCatalog catalog in pipelineContext.DynamicsPipelineContext().Catalogs)
        {
          long catalogId = catalog.RecordId;

          int productCounter = 0;

          // Changed products are keyed by catalog record id; a catalog with no entry logs a count
          // of zero.
          if (pipelineContext.DynamicsPipelineContext().ChangedProducts.ContainsKey(catalogId))
          {
            foreach (Product product in pipelineContext.DynamicsPipelineContext().ChangedProducts[catalogId])
            {
              ProcessProduct(pipelineContext, catalogId, product);
              productCounter++;
            }
          }

          pipelineContext.PipelineBatchContext.Logger.Info("{0} Changed Products loaded for catalog {1}", productCounter, catalog.Name);

          // Deletions run after the changed products of the same catalog, so a product changed and
          // deleted in one batch ends with the delete handling.
          ProcessDeletedProducts(pipelineContext, catalogId);
        }

        // Set the LastSyncToken.
        ChannelProperty property = dcrtSettings.Manager.GetOnlineChannel().ChannelProperties.SingleOrDefault(p => p.Name.Equals(KeySyncAnchor, StringComparison.OrdinalIgnoreCase));

        // Without a sync anchor property on the online channel the run ends without updating the
        // token; the products above stay loaded.
        if (property == null)
        {
          return;
        }

        // The anchor value is copied into a new string before being stored on both the endpoint
        // settings and the pipeline context, which keep the same value.
        char[] syncToken = property.Value.ToCharArray();
        dcrtSettings.SyncToken = new string(syncToken);
        pipelineContext.DynamicsPipelineContext().SyncToken = dcrtSettings.SyncToken;
      }
      catch (Exception ex)
      {
        pipelineContext.CommercePipelineContext().HasErrors = true;
        pipelineContext.PipelineBatchContext.Logger.Error(ex.ToString());
      }
    }

    /// <summary>
    /// <para>Processes all deleted products to prepare to be removed from the content management system.</para>
    /// </summary>
    /// <param name="pipelineContext">The instance of the pipeline to be extracted.</param>
    /// <param name="catalogId"><para>The catalog instance to load.</para></param>
    protected abstract void ProcessDeletedProducts(PipelineContext pipelineContext, long catalogId);

    /// <summary>
    /// Processes the given product based on the pipeline context.
    /// </summary>
    /// <param name="pipelineContext">The pipeline context.</param>
    /// <param name="catalogId">The instance of the catalog id being processed.</param>
    /// <param name="product">The Dynamics instance being processed.</param>
    protected virtual void ProcessProduct(PipelineContext pipelineContext, long catalogId, Product product)
    {
      // --- START CUSTOM SECTION ---
      if (!product.CategoryIds.Any())
      {
        // Products with no category are skipped entirely: no catalog entry, relationship or
        // deletion handling is created for them here.
        pipelineContext.PipelineBatchContext.Logger.Warn(
            @"Product {0} in Catalog {1} is not associated to a category. Product will not be synchronized to Sitecore",
            product.ProductName,
            catalogId);

        return;
      }
      // --- END CUSTOM SECTION ---

      // The commerce channel instance being exported.
      CommerceChannel commerceChannel = pipelineContext.CommercePipelineContext().Channel;

      // Find the catalog in the Sitecore instance already.
      CommerceCatalog commerceCatalog = commerceChannel.Catalogs.First(p => p.Id.Equals(catalogId.ToString(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase));

      // Put all of our mapping code in a new method to make things easier to manage.

      // --- START CUSTOM SECTION ---
      string currentParentCategoryId;
      // The out value holds the last category id of the product; it seeds the walk up the category
      // tree below.
      CommerceProduct commerceProduct = CreateCommerceProduct(pipelineContext, product, commerceCatalog, out currentParentCategoryId);
      // --------- END CUSTOM SECTION ---

      // Map the product details
      this.MapProductDefaultProperties(product, commerceProduct, pipelineContext);
      // Default properties must be mapped before translations, because the default language list
      // they create is the source for the fallback values of missing languages.
      this.MapProductTranslatedProperties(product, commerceProduct, pipelineContext);

      // Check for variants. If so, run mapper.
      ReadOnlyCollection<ProductVariant> variants = product.GetVariants();

      // Variants are only attached when the product is a master; for other products the variant
      // loop returns early.
      if (variants.Count > 0)
      {
        ProcessVariants(commerceProduct, variants, commerceCatalog, pipelineContext);
      }

      if (product.IsKit)
      {
        ProcessProductKit(product, commerceProduct);
      }

      // --- START CUSTOM SECTION ---
      // Add root categories
      while (currentParentCategoryId != string.Empty)
      {
        // Walks up from the primary category, adding each ancestor id until a category is not
        // found in the channel or has an empty parent. Example: primary 30 with parent 20 and root
        // 10 whose parent is empty adds 30, 20, 10. A parent chain that loops back on itself never
        // ends.
        commerceProduct.CategoryIds.Add(currentParentCategoryId.ToString(CultureInfo.InvariantCulture));
        CommerceCategory parentCategory = commerceChannel.Categories.FirstOrDefault(p => p.Id.Equals(currentParentCategoryId, StringComparison.OrdinalIgnoreCase));
        currentParentCategoryId = parentCategory == null ? string.Empty : parentCategory.PrimaryParentCategory;
      }

      foreach (long categoryId in product.CategoryIds)
      {
        string categoryIdString = categoryId.ToString(CultureInfo.InvariantCulture);
        // Ids already added by the tree walk are not repeated as related categories.
        if (commerceProduct.CategoryIds.Contains(categoryIdString))
        {
          continue;
        }

        // Only categories the channel knows are kept; others are dropped without a warning.
        if (commerceChannel.Categories.FirstOrDefault(p => p.Id.Equals(categoryIdString, StringComparison.OrdinalIgnoreCase)) == null)
        {
          continue;
        }

        commerceProduct.RelatedCategoryIds.Add(categoryIdString);
      }

      // Add relationship
      pipelineContext.RelationshipsContext().AddDirectRelationship(
        "ParentCatalog",
        commerceProduct,
        commerceCatalog.Id.ToString(CultureInfo.InvariantCulture),
        "Catalog");

      // -------- END CUSTOM SECTION --------

      // Process those related and linked products.
      ProcessRelatedProducts(pipelineContext, product, commerceProduct);

      // The product is added to the catalog context after all its relationships are registered.
      pipelineContext.CatalogContext().Products.Add(commerceProduct);

      // --- START CUSTOM SECTION ---
      // Add a relationship to the channel
      pipelineContext.RelationshipsContext().AddDirectRelationship(
        "ChannelProduct",
        commerceProduct,
        commerceChannel);
      // -------- END CUSTOM SECTION --------

      commerceCatalog.ChildProducts.Add(commerceProduct);
    }

    /// <summary>
    /// Method to create the Sitecore product instance based on the base products. After this, the method performs processing on
    /// variants and specific related entities.
    /// </summary>
    /// <param name="pipelineContext">The pipeline context instance.</param>
    /// <param name="product">The Dynamics product instance.</param>
    /// <param name="commerceCatalog">The commerce catalog instance of the synchronization.</param>
    /// <param name="currentParentCategoryId"><para>The Id of the first category the product is related to.</para><para>This will be used to determine the hierarchy of categories to set up.</para></param>
    /// <returns>The base CommerceProduct instance.</returns>
    protected virtual CommerceProduct CreateCommerceProduct(PipelineContext pipelineContext, Product product, CommerceCatalog commerceCatalog, out string currentParentCategoryId)
    {
      CommerceProduct commerceProduct = null;
      // The definition name picks the property definitions used by every mapper below, so it must
      // match a key of ProductDefinitions or those lookups throw.
      if (product.IsMasterProduct)
      {
        commerceProduct = new CommerceProductMaster { IsKit = product.IsKit, Definition = product.IsKit ? "CommerceProductMasterKit" : "CommerceProductMaster" };
      }
      else
      {
        commerceProduct = new CommerceProduct { IsKit = product.IsKit, Definition = product.IsKit ? "CommerceProductKit" : "CommerceProduct" };
      }

      // The last category id becomes the primary parent; CategoryIds is never empty here because
      // ProcessProduct returns early for that case.
      commerceProduct.PrimaryParentCategory = product.CategoryIds.Last().ToString(CultureInfo.InvariantCulture);
      currentParentCategoryId = commerceProduct.PrimaryParentCategory;
      commerceProduct.ProductId = product.RecordId.ToString(CultureInfo.InvariantCulture);
      commerceProduct.UseCategoryPricing = false;
      commerceProduct.ExternalSettings = string.Empty;
      // The external id is derived from catalog id and product record id, so the same product in
      // the same catalog always gets the same id across runs, while the same product in two
      // catalogs gets two ids.
      commerceProduct.ExternalId = pipelineContext.GetDeterministicGuid(commerceCatalog.Id + "/Products/" + commerceProduct.ProductId);
      commerceProduct.ListPrice = new Money { Currency = commerceCatalog.Currency, Value = product.BasePrice };
      commerceProduct.ItemNumber = product.ItemId;
      // The adjusted price is rounded to the currency digits of the catalog default language.
      // Example: 19.995 with an en-US culture (2 digits) becomes 20.00 under banker's rounding,
      // since it uses Decimal.Round's default midpoint mode.
      commerceProduct.AdjustedPrice = new Money { Currency = commerceCatalog.Currency, Value = Decimal.Round(product.AdjustedPrice, CultureInfo.CreateSpecificCulture(commerceCatalog.DefaultLanguage).NumberFormat.CurrencyDecimalDigits) };

      commerceProduct.LastModified = product.ChangeTrackingInformation.ModifiedDateTime.UtcDateTime;

      commerceProduct.Images = string.Empty;
      // On sale is computed from the unrounded adjusted price, so a price that rounds up to the
      // base price can still be flagged as on sale.
      commerceProduct.OnSale = product.AdjustedPrice < product.BasePrice;
      commerceProduct.Id = product.RecordId.ToString(CultureInfo.InvariantCulture);
      commerceProduct.Action = "Add";

      // Only a Delete change action marks the entry for removal; every other action is sent as
      // Add.
      if (product.ChangeTrackingInformation.ChangeAction == ChangeAction.Delete)
      {
        commerceProduct.Action = "Delete";
      }

      return commerceProduct;
    }

    /// <summary>
    /// Processes the product kit instance of the given commerce product.
    /// </summary>
    /// <param name="product">The instance of the product to be transformed..</param>
    /// <param name="commerceProduct">The commerce product to be updated in Sitecore.</param>
    protected virtual void ProcessProductKit(Product product, CommerceProduct commerceProduct)
    {
      // Each kit line is written as the component id followed by its substitutes separated by
      // colons, and lines are separated by pipes. Example: component 5 with substitutes 6 and 7,
      // then component 8, gives "5:6:7|8".
      commerceProduct.IsKit = true;
      KitDefinition kitDefinition = product.CompositionInformation.KitDefinition;

      KitContext kitContext = commerceProduct.GetPlugin<KitContext>();
      kitContext.ProductId = product.RecordId.ToString(CultureInfo.InvariantCulture);
      kitContext.DisassembleAtRegister = false;
      foreach (KitLineDefinition kitLineDefinition in kitDefinition.KitLineDefinitions)
      {
        string productLine = kitLineDefinition.ComponentProductId.ToString(CultureInfo.InvariantCulture);
        productLine = kitLineDefinition.SubstituteProductIds.Aggregate(productLine, (current, substituteProductId) => current + (":" + substituteProductId.ToString(CultureInfo.InvariantCulture)));
        commerceProduct.KitComposition = commerceProduct.KitComposition + productLine + "|";
      }

      // With no kit lines nothing was appended, so there is no trailing separator to strip.
      if (!commerceProduct.KitComposition.EndsWith("|", StringComparison.OrdinalIgnoreCase))
      {
        return;
      }

      int lastSeparatorIndex = commerceProduct.KitComposition.LastIndexOf('|');
      commerceProduct.KitComposition = commerceProduct.KitComposition.Remove(lastSeparatorIndex);
    }

    /// <summary>
    /// Processes all product relationships that may affect this entity.
    /// </summary>
    /// <param name="pipelineContext">The instance of the pipeline to be extracted.</param>
    /// <param name="product">The instance of the Dynamics product containing relationships.</param>
    /// <param name="commerceProduct">The Sitecore commerce product to inject a relationship to.</param>
    protected virtual void ProcessRelatedProducts(PipelineContext pipelineContext, Product product, CommerceProduct commerceProduct)
    {
      // Related products keep their Dynamics relation name as the relationship name; linked
      // products all share the name Linked.
      foreach (RelatedProduct relatedProduct in product.RelatedProducts)
      {
        string relationName = relatedProduct.RelationName;
        pipelineContext.RelationshipsContext().AddDirectRelationship(relationName, commerceProduct, relatedProduct.RelatedProductRecordId.ToString(CultureInfo.InvariantCulture), "Product");
      }

      foreach (LinkedProduct linkedProduct in product.LinkedProducts)
      {
        pipelineContext.RelationshipsContext().AddDirectRelationship("Linked", commerceProduct, linkedProduct.LinkedProductRecordId.ToString(CultureInfo.InvariantCulture), "Product");
      }
    }

    /// <summary>
    /// <para>Processes and maps all default properties of the given product into the commerce product.</para>
    /// <para>This method will map in all properties into the <code>Properties</code> element, comma-separated as it's
    /// done inside Sitecore. 
    /// If you're doing any specific property mapping, then be sure to check if they exist in the out-of-box product
    /// definitions so they don't 
    /// get loaded into this element. If the AX property exists in the out-of-box product definitions it will 
    /// be automatically exported to the Sitecore instance. 
    /// In the case where you run into rate limits or lockout on calls in fetching on Dynamics Commerce, 
    /// you'll need to inherit from this method and perform caching for the image URLs.</para>
    /// </summary>
    /// <param name="product"><para>The Dynamics Digital Commerce product instance to map in from.</para></param>
    /// <param name="commerceProduct"><para>The product instance to modify, containing a list of all properties with values.</para></param>
    /// <param name="pipelineContext">The instance of the pipelineContext</param>
    protected virtual void MapProductDefaultProperties(Product product, CommerceProduct commerceProduct, PipelineContext pipelineContext)
    {
      string dynamicsProductProperties = string.Empty;
      CommerceChannel sitecoreChannel = pipelineContext.CommercePipelineContext().Channel;
      // The default language list is created here, so the property lists for the default language
      // always exist once this method has run.
      LocalizedListItem<string> localizedList = commerceProduct.TranslatedProperties.Add(Utility.MapLanguageString(sitecoreChannel.DefaultLanguageId));
      foreach (KeyValuePair<string, ProductProperty> nameValuePair in product.DefaultProductProperties)
      {
        string propertyName = nameValuePair.Key;
        // SingleOrDefault throws if two non-variant definitions share the same AX name, which ends
        // the whole run through the catch in Process.
        CommerceProductProperty commerceProperty = pipelineContext.DynamicsPipelineContext().ProductDefinitions[commerceProduct.Definition].SingleOrDefault(k => k.AxName.Equals(propertyName, StringComparison.OrdinalIgnoreCase) && k.IsVariant == false);

        string commerceMappedPropertyName = commerceProperty == null ? null : commerceProperty.Name;
        string nameValuePropertyValue = commerceProduct.XmlEncode(nameValuePair.Value.ValueString);

        // Add codes for those that do not map with the existing properties.
        if (commerceMappedPropertyName == null)
        {
          // Unmapped properties are collected as name=value pairs joined by pipes and also kept by
          // name; a repeated name would throw in the dictionary add.
          dynamicsProductProperties += string.Format(CultureInfo.InvariantCulture, "{0}={1}|", propertyName, nameValuePropertyValue);
          commerceProduct.DynamicsProductProperties.Add(propertyName, nameValuePropertyValue);
          continue;
        }

        switch (commerceMappedPropertyName)
        {
          // The item number is already set from the product's ItemId, so the property copy is
          // skipped.
          case "ItemNumber":
            continue;
          case "Images":

            // Concatenate all of the image names, they're just the CompEx Ids.
            RichMediaLocations imageLocations = nameValuePair.Value.Value as RichMediaLocations;

            if (imageLocations == null)
            {
              continue;
            }

            foreach (var richMediaLocation in imageLocations.Items)
            {
              if (string.IsNullOrEmpty(richMediaLocation.Url))
              {
                continue;
              }

              string imageId = Utility.GetImageIdFromUrl(richMediaLocation.Url);
              if (!commerceProduct.Images.Contains(imageId))
              {
                // New image ids are prepended, so the final list is in reverse order of the
                // source. The Contains check is a substring test, so an id that is part of a
                // longer id already present is not added.
                commerceProduct.Images = imageId + "|" + commerceProduct.Images;
              }
            }

            if (string.IsNullOrEmpty(commerceProduct.Images) || !commerceProduct.Images.EndsWith("|", StringComparison.OrdinalIgnoreCase))
            {
              continue;
            }

            commerceProduct.Images = commerceProduct.Images.TrimEnd('|');
            continue;
          default:

            // String properties are language specific and go into the default language list; other
            // types are stored once as base properties.
            if (nameValuePair.Value.PropertyType == ProductPropertyType.String)
            {
              localizedList.List.Add(new KeyValuePair<string, string>(commerceMappedPropertyName, nameValuePropertyValue));
              continue;
            }

            commerceProduct.BaseProperties.Add(new KeyValuePair<string, string>(commerceMappedPropertyName, nameValuePropertyValue));
            continue;
        }
      }

      if (!string.IsNullOrEmpty(dynamicsProductProperties))
      {
        // The trailing pipe is dropped before storing. Example: "Color=Red|Size=M|" becomes
        // "Color=Red|Size=M".
        localizedList.List.Add(new KeyValuePair<string, string>("DynamicsProductProperties", dynamicsProductProperties.TrimEnd('|')));
      }
    }

    /// <summary>
    /// <para>Processes and maps all translated properties of the given product into the commerce product.</para>
    /// <para>This method will map in all the English strings into the default <code>Properties</code> element, and create
    /// nested <code>LocalizedProperty</code> elements so other languages can be properly mapped. 
    /// This is justified by the mechanism Sitecore uses to store its product definitions.
    /// If you're doing any specific property mapping, then be sure to check if they exist in the out-of-box product
    /// definitions so they don't 
    /// get loaded into this element. If the AX property exists in the out-of-box product definitions it will 
    /// be automatically exported to the Sitecore instance. 
    /// In the case where you run into rate limits or lockout on calls in fetching on Dynamics Commerce, 
    /// you'll need to inherit from this method and perform caching for the image URLs.</para>
    /// </summary>
    /// <param name="product"><para>The Dynamics 365 for Commerce product instance to map in from.</para></param>
    /// <param name="commerceProduct"><para>The product instance to modify, containing a list of all properties with values.</para></param>
    /// <param name="pipelineContext">The instance of the pipelineContext</param>
    protected virtual void MapProductTranslatedProperties(Product product, CommerceProduct commerceProduct, PipelineContext pipelineContext)
    {
      CommerceChannel sitecoreChannel = pipelineContext.CommercePipelineContext().Channel;
      foreach (KeyValuePair<string, ProductPropertyDictionary> dynamicsTranslations in product.IndexedProductProperties)
      {
        string translationLanguage = Utility.MapLanguageString(dynamicsTranslations.Key);
        // A language that already has a list, such as the default one, is reused rather than added
        // twice.
        LocalizedListItem<string> localizedList = commerceProduct.TranslatedProperties.List.FirstOrDefault(p => p.Name.Equals(translationLanguage, StringComparison.OrdinalIgnoreCase))
          ?? commerceProduct.TranslatedProperties.Add(translationLanguage);
        this.GetProductTranslatedProperties(commerceProduct, dynamicsTranslations, localizedList, pipelineContext);
      }

      this.MapMissingProductTranslatedProperties(product, commerceProduct, sitecoreChannel);
    }

    /// <summary>
    /// Gets all of the translated properties of a given product according to a given Sitecore language.
    /// </summary>
    /// <param name="commerceProduct">The product inside the content management system.</param>
    /// <param name="propertyTranslationSet">The collection of translations related to the specific language being processed.</param>
    /// <param name="localizedList">The collection containing the products loaded to the Sitecore instance</param>
    /// <param name="pipelineContext">The instance of the Sitecore pipeline context.</param>
    protected virtual void GetProductTranslatedProperties(CommerceProduct commerceProduct, KeyValuePair<string, ProductPropertyDictionary> propertyTranslationSet, LocalizedListItem<string> localizedList, PipelineContext pipelineContext)
    {
      // Only string properties take part in translation; the item number is left out because it is
      // never translated.
      var stringPropertyList = from t in propertyTranslationSet.Value where t.Value.PropertyType == ProductPropertyType.String && !t.Key.Equals("ItemNumber", StringComparison.OrdinalIgnoreCase) select t;

      foreach (var productProperty in stringPropertyList)
      {
        string propertyName = productProperty.Key;

        CommerceProductProperty commerceProperty = pipelineContext.DynamicsPipelineContext().ProductDefinitions[commerceProduct.Definition].SingleOrDefault(k => k.AxName.Equals(propertyName, StringComparison.OrdinalIgnoreCase) && k.IsVariant == false);

        string propertyValue = commerceProduct.XmlEncode(productProperty.Value.ValueString);
        propertyName = commerceProperty == null ? propertyName : commerceProperty.Name;
        var propertyValuePair = new KeyValuePair<string, string>(propertyName, propertyValue);
        // The first value for a name wins, so default language values set earlier are not replaced
        // by the indexed translation for that same language.
        if (localizedList.List.Any(k => k.Key.Equals(propertyName, StringComparison.OrdinalIgnoreCase)))
        {
          continue;
        }

        localizedList.List.Add(propertyValuePair);
      }
    }

    /// <summary>
    /// <para>
    /// There's a small nuance in how the CommerceOperation system uses the translated properties of products to be
    /// published in different languages. If in AX/CRT, we use a language translation that is not mapped in the active Sitecore 
    /// instance, it will not be processed, preserving the data integrity of the Sitecore instance.</para>
    /// <para>If we have a string property that's not translated for a specific language category for a product, we need
    /// to explicitly mark it as non-editable in out-of-box Sitecore. To do that, we use the markup [string], so Sitecore
    /// can properly extract the product without altering the original values mapped in from the Dynamics system. 
    /// 
    /// We also try to match unmatched properties from Sitecore into the Dynamics product instance.</para>
    /// </summary>
    /// <param name="product">The Dynamics product instance being extracted.</param>
    /// <param name="commerceProduct">The commerce product instance being added in.</param>
    /// <param name="sitecoreChannel">The active Sitecore channel.</param>
    protected virtual void MapMissingProductTranslatedProperties(Product product, CommerceProduct commerceProduct, CommerceChannel sitecoreChannel)
    {
      // Channel languages are comma separated; each one gets a list even if the product has no
      // translation for it.
      string[] languages = sitecoreChannel.Languages.Split(',');
      string defaultLanguage = Utility.MapLanguageString(sitecoreChannel.DefaultLanguageId);
      LocalizedListItem<string> defaultLanguageList = commerceProduct.TranslatedProperties.List.FirstOrDefault(p => p.Name.Equals(defaultLanguage, StringComparison.OrdinalIgnoreCase));
      // Without default language values there is nothing to fall back on, so no languages are
      // filled in.
      if (defaultLanguageList == null)
      {
        return;
      }

      foreach (string language in languages)
      {
        LocalizedListItem<string> localizedList = commerceProduct.TranslatedProperties.List.FirstOrDefault(p => p.Name.Equals(Utility.MapLanguageString(language), StringComparison.OrdinalIgnoreCase))
          ?? commerceProduct.TranslatedProperties.Add(Utility.MapLanguageString(language));

        foreach (KeyValuePair<string, string> defaultPropertyValuePair in defaultLanguageList.List)
        {
          // Properties the language already has are kept as they are; the default value is only a
          // fallback.
          if (localizedList.List.FirstOrDefault(l => l.Key.Equals(defaultPropertyValuePair.Key, StringComparison.OrdinalIgnoreCase)).Key != null)
          {
            continue;
          }

          if (defaultPropertyValuePair.Key.Equals("DynamicsProductProperties", StringComparison.OrdinalIgnoreCase))
          {
            // Do data fallback for properties we set specifically for dynamics.
            string dynamicsProductPropertiesValue = string.Empty;
            foreach (KeyValuePair<string, object> property in commerceProduct.DynamicsProductProperties)
            {
              object propertyValue = property.Value;
              KeyValuePair<string, ProductProperty> defaultLanguageProductProperty = product.DefaultProductProperties.FirstOrDefault(p => p.Key.Equals(property.Key, StringComparison.OrdinalIgnoreCase));

              if (defaultLanguageProductProperty.Value != null && defaultLanguageProductProperty.Value.PropertyType == ProductPropertyType.String)
              {
                KeyValuePair<string, string> translationProductProperty = localizedList.List.FirstOrDefault(l => l.Key.Equals(property.Key, StringComparison.OrdinalIgnoreCase));
                // Untranslated string values are wrapped in brackets, for example "Red" becomes
                // "[Red]", so the shop can tell a fallback from a real translation; non-string
                // values are copied as they are.
                propertyValue = translationProductProperty.Key == null ? "[" + property.Value + "]" : translationProductProperty.Value;
              }

              dynamicsProductPropertiesValue += string.Format(CultureInfo.InvariantCulture, "{0}={1}|", property.Key, propertyValue);
            }

            localizedList.List.Add(new KeyValuePair<string, string>(defaultPropertyValuePair.Key, dynamicsProductPropertiesValue.TrimEnd('|')));
            continue;
          }

          if (defaultPropertyValuePair.Key.Equals("ItemNumber", StringComparison.OrdinalIgnoreCase))
          {
            continue;
          }

          // Every other missing property takes the default language value in brackets.
          localizedList.List.Add(new KeyValuePair<string, string>(defaultPropertyValuePair.Key, "[" + defaultPropertyValuePair.Value + "]"));
        }
      }
    }

    /// <summary>
    /// Processes the variants of the given base product into the commerce product instance.
    /// </summary>
    /// <param name="commerceProduct">The product instance to inject.</param>
    /// <param name="variants">The Dynamics variants to process</param>
    /// <param name="commerceCatalog">The Sitecore instance's catalog.</param>
    /// <param name="pipelineContext">The pipeline context.</param>
    protected virtual void ProcessVariants(CommerceProduct commerceProduct, ReadOnlyCollection<ProductVariant> variants, CommerceCatalog commerceCatalog, PipelineContext pipelineContext)
    {
      // For a product that is not a master this is null, and the loop returns after mapping the
      // first variant without attaching it.
      CommerceProductMaster commerceProductMaster = commerceProduct as CommerceProductMaster;

      foreach (ProductVariant variant in variants)
      {
        CommerceProductVariant commerceVariant = new CommerceProductVariant
        {
          VariantId = variant.DistinctProductVariantId.ToString(CultureInfo.InvariantCulture),
          ListPrice = new Money { Currency = commerceCatalog.Currency, Value = variant.BasePrice },
          LastModified = DateTime.Now,
          ExternalSettings = string.Empty,
          Images = string.Empty,
          Rank = "0",
          Id = variant.DistinctProductVariantId.ToString(CultureInfo.InvariantCulture),
          ExternalId = pipelineContext.GetDeterministicGuid(commerceCatalog.Id + "/Products/" + variant.DistinctProductVariantId)
        };

        // Translated variant properties must be mapped before the fallback step, which reads the
        // default language list they create.
        this.GetVariantTranslatedProperties(commerceProduct, variant, commerceVariant, pipelineContext);
        this.MapMissingVariantTranslatedProperties(variant, commerceVariant, pipelineContext.CommercePipelineContext().Channel);

        if (commerceProductMaster == null)
        {
          return;
        }

        commerceProductMaster.Variants.Add(commerceVariant);
      }
    }

    /// <summary>
    /// Gets the translated properties of a given commerce product per language.
    /// </summary>
    /// <param name="commerceProduct">The Sitecore version of the product instance.</param>
    /// <param name="variant">The Dynamics variant instance.</param>
    /// <param name="commerceVariant">The commerce version of the product instance.</param>
    /// <param name="pipelineContext">The pipeline context.</param>
    protected virtual void GetVariantTranslatedProperties(CommerceProduct commerceProduct, ProductVariant variant, CommerceProductVariant commerceVariant, PipelineContext pipelineContext)
    {
      foreach (KeyValuePair<string, ProductPropertyDictionary> keyValuePair in variant.IndexedProperties)
      {
        string translationLanguage = Utility.MapLanguageString(keyValuePair.Key);
        // Each language key adds a new list, so two keys that map to the same language string
        // produce two lists for that language.
        LocalizedListItem<string> localizedList = commerceVariant.TranslatedProperties.Add(translationLanguage);

        string dynamicsVariantPropertiesValue = string.Empty;

        foreach (KeyValuePair<string, ProductProperty> productProperty in keyValuePair.Value)
        {
          string propertyName = productProperty.Key;

          // Find the definition matching our AX property.
          CommerceProductProperty commerceProperty = pipelineContext.DynamicsPipelineContext().ProductDefinitions[commerceProduct.Definition].SingleOrDefault(k => k.AxName.Equals(propertyName, StringComparison.OrdinalIgnoreCase) && k.IsVariant == true);

          string commerceMappedPropertyName = commerceProperty == null ? null : commerceProperty.Name;
          string propertyValue = commerceVariant.XmlEncode(productProperty.Value.ValueString);

          // Add codes for those that do not map with the existing properties.
          if (commerceMappedPropertyName == null)
          {
            dynamicsVariantPropertiesValue += string.Format(CultureInfo.InvariantCulture, "{0}={1}|", propertyName, propertyValue);
            // The first value for an unmapped name is kept across languages, while the pipe-joined
            // string still holds every language's own value.
            if (!commerceVariant.DynamicsVariantProperties.ContainsKey(propertyName))
            {
              commerceVariant.DynamicsVariantProperties.Add(propertyName, propertyValue);
            }

            continue;
          }

          switch (commerceMappedPropertyName)
          {
            // Ignore these, we get them in the default properties.
            case "ItemNumber":
              continue;

            case "Variant_Images":

            // Concatenate all of the image names, they're just the CompEx Ids.
            RichMediaLocations imageLocations = productProperty.Value.Value as RichMediaLocations;

            if (imageLocations == null)
            {
              continue;
            }

            foreach (var richMediaLocation in imageLocations.Items)
            {
              if (string.IsNullOrEmpty(richMediaLocation.Url))
              {
                continue;
              }

              string imageId = Utility.GetImageIdFromUrl(richMediaLocation.Url);
              // Variant images are also prepended to the master product's image list, so the
              // master carries the images of all its variants.
              if (!commerceProduct.Images.Contains(imageId))
              {
                commerceProduct.Images = imageId + "|" + commerceProduct.Images;
              }


              if (!commerceVariant.Images.Contains(imageId))
              {
                commerceVariant.Images = imageId + "|" + commerceVariant.Images;
              }
            }

            if (!string.IsNullOrEmpty(commerceProduct.Images) && commerceProduct.Images.EndsWith("|", StringComparison.OrdinalIgnoreCase))
            {
              commerceProduct.Images = commerceProduct.Images.TrimEnd('|');
            }

            if (string.IsNullOrEmpty(commerceVariant.Images) || !commerceVariant.Images.EndsWith("|", StringComparison.OrdinalIgnoreCase))
            {
              continue;
            }

            commerceVariant.Images = commerceVariant.Images.TrimEnd('|');
            continue;
            default:
            // Non-string properties are stored once on the variant rather than per language.
            if (productProperty.Value.PropertyType != ProductPropertyType.String || productProperty.Key.Equals("ItemNumber", StringComparison.OrdinalIgnoreCase))
            {
              commerceVariant.BaseProperties.Add(new KeyValuePair<string, string>(commerceMappedPropertyName, propertyValue));
              continue;
            }

            localizedList.List.Add(new KeyValuePair<string, string>(commerceMappedPropertyName, propertyValue));
            continue;
          }
        }

        if (!string.IsNullOrEmpty(dynamicsVariantPropertiesValue))
        {
          localizedList.List.Add(new KeyValuePair<string, string>("DynamicsVariantProperties", dynamicsVariantPropertiesValue.TrimEnd('|')));
        }
      }
    }

    /// <summary>
    /// Processes the variant product properties to ensure that any product property missing from the 
    /// variant is loaded from the default language within Sitecore.
    /// </summary>
    /// <param name="productVariant">The product variant being transformed.</param>
    /// <param name="commerceProductVariant">The commerce variant being modified</param>
    /// <param name="sitecoreChannel">The Sitecore channel within the instance.</param>
    protected virtual void MapMissingVariantTranslatedProperties(ProductVariant productVariant, CommerceProductVariant commerceProductVariant, CommerceChannel sitecoreChannel)
    {
      string[] languages = sitecoreChannel.Languages.Split(',');
      string defaultLanguage = Utility.MapLanguageString(sitecoreChannel.DefaultLanguageId);
      LocalizedListItem<string> defaultLanguageList = commerceProductVariant.TranslatedProperties.List.FirstOrDefault(p => p.Name.Equals(defaultLanguage, StringComparison.OrdinalIgnoreCase));
      if (defaultLanguageList == null)
      {
        return;
      }

      foreach (string language in languages)
      {
        LocalizedListItem<string> localizedList = commerceProductVariant.TranslatedProperties.List.FirstOrDefault(p => p.Name.Equals(Utility.MapLanguageString(language), StringComparison.OrdinalIgnoreCase))
          ?? commerceProductVariant.TranslatedProperties.Add(Utility.MapLanguageString(language));

        foreach (KeyValuePair<string, string> defaultPropertyValuePair in defaultLanguageList.List)
        {
          // A property is treated as present when its key is not null or empty.
          if (!string.IsNullOrEmpty(localizedList.List.FirstOrDefault(l => l.Key.Equals(defaultPropertyValuePair.Key, StringComparison.OrdinalIgnoreCase)).Key))
          {
            continue;
          }

          if (defaultPropertyValuePair.Key.Equals("DynamicsVariantProperties", StringComparison.OrdinalIgnoreCase))
          {
            // Do data fallback for properties we set specifically for dynamics.
            string dynamicsVariantPropertiesValue = string.Empty;
            foreach (KeyValuePair<string, object> property in commerceProductVariant.DynamicsVariantProperties)
            {
              object propertyValue = property.Value;
              // The indexed properties are looked up by the lower-cased default language, which
              // throws if the variant has no entry with that key.
              KeyValuePair<string, ProductProperty> defaultLanguageProductProperty = productVariant.IndexedProperties[defaultLanguage.ToLowerInvariant()].FirstOrDefault(p => p.Key.Equals(property.Key, StringComparison.OrdinalIgnoreCase));

              if (defaultLanguageProductProperty.Value != null && defaultLanguageProductProperty.Value.PropertyType == ProductPropertyType.String)
              {
                KeyValuePair<string, string> translationProductProperty = localizedList.List.FirstOrDefault(l => l.Key.Equals(property.Key, StringComparison.OrdinalIgnoreCase));
                propertyValue = translationProductProperty.Key == null ? "[" + property.Value + "]" : translationProductProperty.Value;
              }

              dynamicsVariantPropertiesValue += string.Format(CultureInfo.InvariantCulture, "{0}={1}|", property.Key, propertyValue);
            }

            localizedList.List.Add(new KeyValuePair<string, string>(defaultPropertyValuePair.Key, dynamicsVariantPropertiesValue.TrimEnd('|')));
            continue;
          }

          if (defaultPropertyValuePair.Key.Equals("ItemNumber", StringComparison.OrdinalIgnoreCase))
          {
            continue;
          }

          localizedList.List.Add(new KeyValuePair<string, string>(defaultPropertyValuePair.Key, "[" + defaultPropertyValuePair.Value + "]"));
        }
      }
    }
    #endregion
  }

  
}
