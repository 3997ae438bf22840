/*
 * Builds the channel's attribute list by matching product attributes from the CRT channel against
 * the product properties held in the Dynamics pipeline context. Spaces are removed from each CRT
 * attribute name, and the result is compared case-insensitively with both the AxName and the Name
 * of every property. Each match adds one entry. A second pass adds a Text-typed entry for each
 * property that is neither pre-existing nor already mapped by the first pass. AddMappedAttribute
 * builds the localized display name and appends the entry keyed by AxName.
 */
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Models;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Extensions;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;
using System;
using System.Globalization;
using System.Linq;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
    public class ExtractChannelProductAttributesStepProcessor : CommercePipelineStepProcessor
    {
        public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            base.Process(pipelineStep, pipelineContext);
            if (!pipelineStep.HasEndpointSettings() || pipelineStep.GetEndpointSettings().EndpointFrom == null ||
                pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings() == null)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error("Settings for step '{0}' were not found", pipelineStep.Name);
                return;
            }
            try
            {
                var attributes = pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings().Manager.GetChannelProductAttributes();
                foreach (var attribute in attributes)
                {
                    // Example: an attribute named "Product Color" becomes "ProductColor", which
                    // matches a property whose AxName or Name is "productcolor".
                    var normalName = attribute.Name.Replace(" ", string.Empty);
                    pipelineContext.DynamicsPipelineContext().ProductProperties
                        .Where(k => k.AxName.Equals(normalName, StringComparison.OrdinalIgnoreCase) || k.Name.Equals(normalName, StringComparison.OrdinalIgnoreCase))
                        .ToList().ForEach(p =>
                        {
                            AddMappedAttribute(pipelineContext, attribute, p);
                        });
                }

                foreach (var productProperty in pipelineContext.DynamicsPipelineContext().ProductProperties)
                {
                    // Both tests must pass: pre-existing properties are skipped, and so is any
                    // property for which an entry with the same AxName and MapToName already
                    // exists from the first pass.
                    if (!pipelineContext.DynamicsPipelineContext().ExistingProductProperties.Contains(productProperty.Name) && !pipelineContext.CommercePipelineContext().Channel.Attributes.Any(
                            k => k.Value.Name.Equals(productProperty.AxName, StringComparison.OrdinalIgnoreCase) &&
                                 k.Value.MapToName.Equals(productProperty.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        // This AttributeProduct has only a name and the Text type and no
                        // translations, so its display name holds just the default-language
                        // AxName.
                        this.AddMappedAttribute(pipelineContext, new AttributeProduct
                        {
                            Name = productProperty.Name,
                            DataType = AttributeDataType.Text
                        },
                            productProperty);
                    }
                }
            }
            catch (System.Exception ex)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(ex.ToString());
            }
        }

        protected virtual void AddMappedAttribute(PipelineContext pipelineContext, AttributeBase attribute, CommerceProductProperty commerceProperty)
        {
            // The display name starts with AxName under the channel's DefaultLanguageId, which the
            // configuration step fills from the CRT configuration.
            var displayName = new Localized<string>(pipelineContext.CommercePipelineContext().Channel.DefaultLanguageId, commerceProperty.AxName);
            if (attribute.NameTranslations != null && attribute.NameTranslations.Any())
            {
                foreach (var name in attribute.NameTranslations)
                {
                    // A translation whose language is already present, the default language
                    // included, is skipped with a warning and does not overwrite the text.
                    if (displayName.Values.ContainsKey(name.Language))
                    {
                        pipelineContext.PipelineBatchContext.Logger.Warn(string.Format(CultureInfo.InvariantCulture, "Duplicate NameTranslations language = {0} has not been added", name.Language));
                    }
                    else
                    {
                        displayName.Add(name.Language, name.Text);
                    }
                }
            }

            var attributeCommerce = new AttributeCommerce
            {
                Name = commerceProperty.AxName,
                DisplayName = displayName,
                DataType = attribute.DataType.ToString(),
                MapToName = commerceProperty.Name,
                IsVariantAttribute = commerceProperty.IsVariant,
                IsPreExisting = pipelineContext.DynamicsPipelineContext().ExistingProductProperties.Contains(commerceProperty.Name)
            };

            // The key is AxName and MapToName keeps the property Name, the pair the second pass in
            // Process tests against.
            pipelineContext.CommercePipelineContext().Channel.Attributes.Add(new System.Collections.Generic.KeyValuePair<string, AttributeCommerce>(commerceProperty.AxName, attributeCommerce));
        }
    }
}
