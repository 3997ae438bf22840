/*
 * Records the outcome of a synchronization run on the channel item named in the step settings,
 * through the Data Exchange item model repository. It stores the UTC time, the sync token, the
 * rendered file path, the export type, and a Failed or Processed status. The status is taken from
 * HasErrors as it stands when this step runs. Missing settings or a null repository flag HasErrors
 * and stop the step. A false return from Update is only logged.
 */
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Extensions;
using DataExchange.DynamicsRetail.Common.Plugins.PipelineSteps;
using Sitecore.DataExchange;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Converters;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;
using Sitecore.DataExchange.Repositories;
using Sitecore.Services.Core.Model;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
    public class UpdateChannelHistoryStepProcessor : CommercePipelineStepProcessor
    {
        // time stamp value is stored in UTC, so the output from Convert must be in the same format such that comparisons
        // between time stamps can be easily made to determine chronology.
        private readonly IConverter<System.DateTime, string> _dateTimeConverter;
        public UpdateChannelHistoryStepProcessor()
        {
            this._dateTimeConverter = new IsoDateTimeConverter
            {
                ConvertToUtc = true,
                IncludeTicks = false
            };
        }

        public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            base.Process(pipelineStep, pipelineContext);
            var settings = pipelineStep.GetUpdateChannelHistoryStepSettings();
            if (settings == null)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error("Settings for step '{0}' were not found", pipelineStep.Name);
                return;
            }
            try
            {
                IItemModelRepository itemModelRepository = Context.ItemModelRepository;

                if (itemModelRepository == null)
                {
                    pipelineContext.CommercePipelineContext().HasErrors = true;
                    pipelineContext.PipelineBatchContext.Logger.Error("Item model repository can not be null");
                    return;
                }
                // Only the fields set here are sent to Update. ItemID carries the same Guid that
                // Update receives as the target id.
                ItemModel itemModel = new ItemModel();
                itemModel["ItemID"] = settings.ChannelToUpdate;
                itemModel["LastSynchronized"] = this._dateTimeConverter.Convert(System.DateTime.UtcNow);
                // The sync token comes from the Dynamics context, while the file name, export type
                // and status come from the commerce context.
                itemModel["SyncToken"] = pipelineContext.DynamicsPipelineContext().SyncToken;
                itemModel["LastSynchronizedFile"] = pipelineContext.CommercePipelineContext().RenderedFileName;
                itemModel["LastSynchronizationType"] = pipelineContext.CommercePipelineContext().ExportType.ToString();
                // HasErrors is read before Update runs, so an exception from Update sets the flag
                // but is not reflected in the stored status.
                itemModel["LastSynchronizationStatus"] = pipelineContext.CommercePipelineContext().HasErrors ? "Failed" : "Processed";
                // A false result is logged but, unlike the other failures in this step, does not
                // set HasErrors.
                if (!itemModelRepository.Update(settings.ChannelToUpdate, itemModel))
                {
                    pipelineContext.PipelineBatchContext.Logger.Error("Channel '{0}' could not be updated.", settings.ChannelToUpdate.ToString());
                }
            }
            catch (System.Exception ex)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(ex.ToString());
            }
        }
    }
}
