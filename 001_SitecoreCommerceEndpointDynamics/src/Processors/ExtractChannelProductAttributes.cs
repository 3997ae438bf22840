/*
 * Builds the channel's attribute list from the channel product attributes returned by the product
 * manager, matched against the configured product properties. Process first strips spaces from
 * each fetched attribute name and looks for a property whose AXName matches it, ignoring case.
 * Each match goes to AddMappedAttribute. A second pass then adds a Text-typed attribute for each
 * property whose Name is not in ExistingProductProperties and whose AXName has no entry yet. Both
 * passes append to the SitecoreChannel.Attributes list on the route context, so the second pass
 * sees what the first added.
 */
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Models;
using Sitecore.Commerce.Routing.Processors;
using Sitecore.Commerce.Routing.Providers.LanvaRa;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Processors
{
    public class ExtractChannelProductAttributes : BaseProcessor
    {
        public void AddMappedAttribute(
          RouteContext routeContext,
          AttributeBase attribute,
          CommerceProductProperty property)
        {
            // The display name starts with AXName under the channel's default language, and each
            // translation then adds a value for its own language.
            Localized<string> displayName = new Localized<string>(
                routeContext.SitecoreContext().SitecoreChannel.DefaultLanguageId,
                property.AXName);
            // With null or empty translations, only the default-language AXName is kept.
            if (attribute.NameTranslations != null && attribute.NameTranslations.Count > 0)
            {
                foreach (TextValueTranslation translation in attribute.NameTranslations)
                    displayName.Add(translation.Language, translation.Text);
            }
            CommerceAttribute commerceAttribute = new CommerceAttribute()
            {
                Name = property.AXName,
                DisplayName = displayName,
                DataType = attribute.DataType.ToString(),
                MapToName = ((CommerceContext)property).Name
            };
            commerceAttribute.IsVariantAttribute = property.IsVariant;
            // Set when the property's Name, not its AXName, appears in ExistingProductProperties.
            commerceAttribute.IsPreExisting = routeContext.DynamicsContext().ExistingProductProperties.Contains(
                ((CommerceContext)property).Name);
            // Attributes is a list of pairs keyed by AXName, so appending here does not replace an
            // earlier entry with the same key.
            routeContext.SitecoreContext().SitecoreChannel.Attributes.Add(
                new KeyValuePair<string, CommerceAttribute>(property.AXName, commerceAttribute));
        }

        public override void Process(RouteContext routeContext)
        {
            var dynamicsContext = routeContext.ResolveFromEndpoint().AsCrt(routeContext);
            ReadOnlyCollection<AttributeProduct> allChannelProductAttributes = 
                dynamicsContext.ProductManager.GetChannelProductAttributes(new QueryResultSettings());
            foreach (AttributeProduct attribute in allChannelProductAttributes)
            {
                // Example: "Item Color" becomes "ItemColor" and matches a property with AXName
                // "itemcolor"; if several properties match, FirstOrDefault takes the first.
                string name = attribute.Name.Replace(" ", "");
                CommerceProductProperty commerceProductProperty = 
                    routeContext.DynamicsContext().ProductProperties.Where(k => k.AXName.Equals(name, 
                    StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (commerceProductProperty != null)
                    this.AddMappedAttribute(routeContext, attribute, commerceProductProperty);
            }
            //Include the property if it does not exist in AX    
            foreach (CommerceProductProperty productProperty in routeContext.DynamicsContext().ProductProperties)
            {
                // Properties already in ExistingProductProperties are skipped, so every attribute
                // added by this loop gets IsPreExisting false.
                if (!routeContext.DynamicsContext().ExistingProductProperties.Contains(
                    productProperty.Name))
                {
                    List<KeyValuePair<string, CommerceAttribute>> attributes =
                        routeContext.SitecoreContext().SitecoreChannel.Attributes;
                    // The key check ignores case, so a property already mapped in the first loop
                    // is not added a second time.
                    if (!attributes.Any(k => k.Key.Equals(
                        productProperty.AXName, StringComparison.OrdinalIgnoreCase)))
                        this.AddMappedAttribute(
                            routeContext,
                            new AttributeProduct()
                            {
                                Name = productProperty.Name,
                                DataType = AttributeDataType.Text
                            },
                            productProperty);
                }
            }
        }
    }
}
