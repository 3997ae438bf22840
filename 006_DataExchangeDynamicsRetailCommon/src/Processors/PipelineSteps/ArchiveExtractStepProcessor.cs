/*
 * Copies the file written by an earlier rendering step into the destination file-system endpoint's
 * root folder under a name built from the channel, the export type and a timestamp. It then points
 * the shared CommercePipelineContext.RenderedFileName at that copy, so steps after this one work
 * with the archived file. Missing settings and I/O failures are reported by setting HasErrors and
 * logging, not by throwing.
 */
using System;
using System.Globalization;
using System.IO;
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Plugins.Endpoints;
using DataExchange.Commerce.Processors.PipelineSteps;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
    public class ArchiveExtractStepProcessor : CommercePipelineStepProcessor
    {
        public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            base.Process(pipelineStep, pipelineContext);

            // Each link in the chain down to the file-system settings must exist, because RootPath
            // is read from them below.
            if (!pipelineStep.HasEndpointSettings() || pipelineStep.GetEndpointSettings().EndpointTo == null ||
                pipelineStep.GetEndpointSettings().EndpointTo.GetFileSystemEndpointSettings() == null)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(@"Settings for step '{0}' were not found", pipelineStep.Name);
                return;
            }

            try
            {
                var systemEndpointSettings = pipelineStep.GetEndpointSettings().EndpointTo.GetFileSystemEndpointSettings();
                var exportPath = systemEndpointSettings.RootPath;

                // CreateDirectory also creates any missing parent folders of RootPath.
                if (!Directory.Exists(exportPath)) {
                    Directory.CreateDirectory(exportPath);
                }

                // Example: channel id 5637 with a Full export gives 5637_Full_yyyyMMdd_HHmmss.xml
                // in local time to the second, so two runs for the same channel and type within
                // one second produce the same name.
                var filePath = Path.Combine(systemEndpointSettings.RootPath, $"{pipelineContext.CommercePipelineContext().Channel.ExternalChannelId}_{pipelineContext.CommercePipelineContext().ExportType}_{DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture)}.xml");

                // File.Copy without overwrite throws if that name already exists, and it also
                // throws if RenderedFileName is missing; both cases end in the catch with
                // RenderedFileName unchanged.
                File.Copy(pipelineContext.CommercePipelineContext().RenderedFileName, filePath);
                pipelineContext.CommercePipelineContext().RenderedFileName = filePath;
            }
            catch (Exception exception)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(exception.ToString());
                return;
            }
        }
    }
}
