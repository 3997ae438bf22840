/*
 * Fetches the channel's product catalogs from the Dynamics CRT source endpoint, cleans each
 * catalog name, and records every catalog twice: the source object goes into
 * DynamicsPipelineContext.Catalogs and a converted CommerceCatalog goes into the channel's
 * Catalogs. The channel's languages and currencies are copied onto each catalog. Missing settings
 * and exceptions set HasErrors and are logged.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Models;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Extensions;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
    public class ExtractCatalogsStepProcessor : CommercePipelineStepProcessor
    {
        public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            base.Process(pipelineStep, pipelineContext);

            if (!pipelineStep.HasEndpointSettings() || pipelineStep.GetEndpointSettings().EndpointFrom == null ||
                pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings() == null)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(@"Settings for step '{0}' were not found", pipelineStep.Name);
                return;
            }

            try
            {
                var endpointSettings = pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings();

                var productCatalogsResult = endpointSettings.Manager.GetProductCatalogs(pipelineContext.DynamicsPipelineContext().Channel.RecordId);
                foreach (var productCatalog in productCatalogsResult.Results)
                {
                    // Removes the characters . , [ ] ' ( ) and #; for example, "Men's (Spring)
                    // Catalog." becomes "Mens Spring Catalog".
                    var reg = new Regex(@"[.,\[\]\'()#]");
                    // The cleaned name is written back into the source object, so both lists carry
                    // the same name.
                    productCatalog.Name = reg.Replace(productCatalog.Name, string.Empty);
                    
                    pipelineContext.DynamicsPipelineContext().Catalogs.Add(productCatalog);

                    var commerceCatalog = new CommerceCatalog
                    {
                        Id = productCatalog.RecordId.ToString(CultureInfo.InvariantCulture),
                        Name = productCatalog.Name,
                        LastModified = productCatalog.ModifiedOn.UtcDateTime,
                        Locale = pipelineContext.CommercePipelineContext().Channel.Languages,
                        StartDate = productCatalog.ValidFrom.UtcDateTime,
                        EndDate = productCatalog.ValidTo.UtcDateTime + TimeSpan.FromDays(99),
                        Currency = pipelineContext.CommercePipelineContext().Channel.Currencies,
                        WeightMeasuringUnits = "lbs",
                        DefaultLanguage = productCatalog.Language,
                        ReportingLanguage = productCatalog.Language,
                        ExternalSettings = string.Empty,
                        Languages = pipelineContext.CommercePipelineContext().Channel.Languages,
                        DisplayName = new Localized<string>(pipelineContext.CommercePipelineContext().Channel.DefaultLanguageId, productCatalog.Name),
                        ExternalId = pipelineContext.GetDeterministicGuid($"{pipelineContext.DynamicsPipelineContext().Channel.RecordId.ToString(CultureInfo.InvariantCulture)}\\{productCatalog.RecordId.ToString(CultureInfo.InvariantCulture)}")
                    };

                    pipelineContext.CommercePipelineContext().Channel.Catalogs.Add(commerceCatalog);
                }
            }
            catch (Exception exception)
            {
                // Catalogs added before a failure stay in both lists.
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(exception.ToString());
                return;
            }
        }
    }
}
