/*
 * Renders the extract with the Dynamics context's template manager and writes it as a UTF-16 XML
 * file into the file-system endpoint's root folder. The folder is created if it is absent. Every
 * file already in it is deleted first, so only the newest extract remains there. The file name
 * combines the channel's external id, the export type and a local time stamp. The rendered text
 * and the file path are both saved on the commerce context, and the history step reads the path.
 */
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Extensions;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
	public class RenderExtractStepProcessor : CommercePipelineStepProcessor
	{
		public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
		{
			base.Process(pipelineStep, pipelineContext);
			if (!pipelineStep.HasEndpointSettings() || pipelineStep.GetEndpointSettings().EndpointTo == null ||
			    pipelineStep.GetEndpointSettings().EndpointTo.GetFileSystemEndpointSettings() == null)
			{
				pipelineContext.CommercePipelineContext().HasErrors = true;
				pipelineContext.PipelineBatchContext.Logger.Error("Settings for step '{0}' were not found", pipelineStep.Name);
				return;
			}
			try
			{
				var endpointSettings = pipelineStep.GetEndpointSettings().EndpointTo.GetFileSystemEndpointSettings();

				var templateManager = pipelineContext.DynamicsPipelineContext().TemplateManager;
				// Example: channel id "C1" on a Full export at 14:05:09 local time yields
				// C1_Full_yyyyMMdd_140509.xml, with the day filled in.
				var exportType = pipelineContext.CommercePipelineContext().ExportType == Commerce.Plugins.Contexts.ExportType.Full ? "Full" : "Incremental";
				try
				{
					// Rendering happens before the folder is cleared, so a template failure leaves
					// the existing files in place.
					pipelineContext.CommercePipelineContext().RenderedExtract = templateManager.RenderTemplate(pipelineContext.DynamicsPipelineContext().RenderTemplateName, pipelineContext);

					var directoryPath = endpointSettings.RootPath;
					if (!Directory.Exists(directoryPath))
					{
						Directory.CreateDirectory(directoryPath);
					}

					// GetFiles lists only top-level files, so subfolders and their contents are
					// kept.
					var files = Directory.GetFiles(directoryPath);
					foreach (var file in files)
					{
						File.Delete(file);
					}

					pipelineContext.CommercePipelineContext().RenderedFileName = Path.Combine(endpointSettings.RootPath, pipelineContext.CommercePipelineContext().Channel.ExternalChannelId +
					                                                            "_" + exportType + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".xml");
					// Passing false overwrites any file of the same name. Encoding.Unicode writes
					// UTF-16 little-endian with a byte order mark.
					using (StreamWriter writer = new StreamWriter(pipelineContext.CommercePipelineContext().RenderedFileName, false, Encoding.Unicode))
					{
						writer.Write(pipelineContext.CommercePipelineContext().RenderedExtract);
					}
				}
				catch (System.Exception ex)
				{
					pipelineContext.CommercePipelineContext().HasErrors = true;
					pipelineContext.PipelineBatchContext.Logger.Error(ex.ToString());
				}
			}
			catch (System.Exception ex)
			{
				pipelineContext.CommercePipelineContext().HasErrors = true;
				// Only exceptions raised before the inner try reach this handler, because the
				// inner handler catches everything from rendering and file writing.
				pipelineContext.PipelineBatchContext.Logger.Error("Razor template '{0}' compiler failure: {1}", pipelineContext.DynamicsPipelineContext().RenderTemplateName, ex.Message);
			}
		}
	}
}
