/*
 * Renders the export with the compiled Razor template named in routeContext.RenderTemplateName and
 * stores the text in routeContext.RenderedExtract. It then clears the folder of the step's To
 * endpoint, which must be a CommerceEndpointFileSystem, and writes the text there as a timestamped
 * UTF-16 XML file. The file's path goes into routeContext.RenderedFileName. Failures are wrapped
 * in layers: file errors become RazorProcessException, any failure after the template is fetched
 * becomes RazorProcessException again, and the outermost handler turns every exception into
 * RazorCompileException.
 */
namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Processors
{
    using Sitecore.Commerce.Common.Logging;
    using Sitecore.Commerce.Common.Routing;
    using Sitecore.Commerce.Common.Telemetry;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Exceptions;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;

    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Process execute the Razor engine to build the export file
    /// </summary>
    /// <seealso cref="global::Sitecore.Commerce.Routing.Processors.BaseProcessor" />
    public class RenderExtract : BaseProcessor
    {
        #region Public members

        /// <summary>
        /// Processes the specified route context.
        /// </summary>
        /// <param name="routeContext">The route context.</param>
        public override void Process(RouteContext routeContext)
        {
            string exportTypeLabel = routeContext.ExportType == ExportTypes.Full ? "Full" : "Incremental";

            // The using block disposes the telemetry scope whether the step ends normally or by
            // exception.
            using (var perf = new PerformanceTelemetry().Start("Render"))
            {
                try
                {
                    var template = TemplateManager.GetCompiledTemplate(routeContext.RenderTemplateName);

                    try
                    {
                        var to = routeContext.CurrentRoute.CurrentRouteStep.ResolveToEndpoint(routeContext);
                        // RenderedExtract is set before the endpoint type is checked, so it holds
                        // the rendered text even when the step fails afterwards.
                        routeContext.RenderedExtract = template.Render(routeContext);

                        if (to is CommerceEndpointFileSystem)
                        {
                            var toEndpoint = to as CommerceEndpointFileSystem;

                            try
                            {
                                if (!Directory.Exists(toEndpoint.RootPath))
                                {
                                    Directory.CreateDirectory(toEndpoint.RootPath);
                                }

                                // GetFiles lists top-level files only, so subfolders and their
                                // contents stay.
                                var files = Directory.GetFiles(toEndpoint.RootPath);
                                foreach (var file in files)
                                {
                                    // Every earlier file in the folder is removed, so after this
                                    // step the folder holds only the new extract among its
                                    // top-level files.
                                    File.Delete(file);
                                }
                            }
                            catch (Exception rpex)
                            {
                                routeContext.Tracking.LogException(routeContext.CorrelationId, rpex);
                                throw new RazorProcessException(routeContext.CurrentRoute.CurrentRouteStep, routeContext, rpex);
                            }

                            // The path follows the same pattern as ArchiveExtract: RootPath, a
                            // separator, the channel id, Full or Incremental, the local time as
                            // yyyyMMdd_HHmmss, and .xml.
                            routeContext.RenderedFileName = toEndpoint.RootPath + Path.DirectorySeparatorChar + routeContext.SitecoreContext().SitecoreChannel.ExternalChannelId + "_" + exportTypeLabel + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".xml";
                            try
                            {
                                // With append set to false, any file of that name is replaced, and
                                // Encoding.Unicode writes UTF-16 little-endian with a byte order
                                // mark.
                                using (var writer = new StreamWriter(routeContext.RenderedFileName, false, Encoding.Unicode))
                                {
                                    writer.Write(routeContext.RenderedExtract);
                                }
                            }
                            catch (IOException rpex)
                            {
                                routeContext.Tracking.LogException(routeContext.CorrelationId, rpex);
                                throw new RazorProcessException(routeContext.CurrentRoute.CurrentRouteStep, routeContext, rpex);
                            }
                            catch (Exception rpex)
                            {
                                routeContext.Tracking.LogException(routeContext.CorrelationId, rpex);
                                throw new RazorProcessException(routeContext.CurrentRoute.CurrentRouteStep, routeContext, rpex);
                            }
                        }
                        else
                        {
                            // This plain Exception is caught just below and wrapped like any other
                            // failure.
                            throw new Exception("Expected a FileSystem based TO endpoint for this processor");
                        }
                    }
                    catch (Exception rpex)
                    {
                        // The full template source is logged as an activity before the exception
                        // is wrapped.
                        routeContext.Tracking.LogActivity(template.SourceCode);
                        throw new RazorProcessException(routeContext.CurrentRoute.CurrentRouteStep, routeContext, rpex);
                    }
                }
                catch (Exception rcex)
                {
                    // This also catches the exceptions thrown by the inner handlers, not only
                    // failures of GetCompiledTemplate, so callers of this step only see
                    // RazorCompileException. Each wrapping constructor writes its own tracking
                    // entries, so a single file error is logged several times.
                    throw new RazorCompileException(routeContext.RenderTemplateName, routeContext.CurrentRoute.CurrentRouteStep, routeContext, rcex);
                }
            }
        }

        #endregion Public members
    }
}
