/*
 * Copies the rendered extract into the folder of the step's resolved To endpoint under a
 * timestamped name. It then points routeContext.RenderedFileName at that copy, so any later step
 * that reads RenderedFileName works on the archived file. When the To endpoint is not a
 * CommerceEndpointFileSystem, nothing is copied and the context is left unchanged.
 */
namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Processors
{
    using System;
    using System.Globalization;
    using System.IO;

    using Sitecore.Commerce.Common.Logging;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;

    public class ArchiveExtract : BaseProcessor
    {
        #region Public members

        /// <summary>
        /// Processes the specified route context.
        /// </summary>
        /// <param name="routeContext">The route context.</param>
        public override void Process(RouteContext routeContext)
        {
            // Any export type other than Full gets the label Incremental.
            string exportTypeLabel = routeContext.ExportType == ExportTypes.Full ? "Full" : "Incremental";

            // let's add an archived file
            var catalogToEndpoint = routeContext.CurrentRoute.CurrentRouteStep.ResolveToEndpoint(routeContext);
            if (catalogToEndpoint is CommerceEndpointFileSystem)
            {
                var toEndpoint = catalogToEndpoint as CommerceEndpointFileSystem;

                // CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(toEndpoint.RootPath))
                {
                    Directory.CreateDirectory(toEndpoint.RootPath);
                }

                // The name is built from RootPath, a separator, the channel id, the label and the
                // local time. For example, RootPath Out, channel 7 and a full export give
                // Out\7_Full_<yyyyMMdd_HHmmss>.xml on Windows.
                var archivedFileName = toEndpoint.RootPath + Path.DirectorySeparatorChar + routeContext.SitecoreContext().SitecoreChannel.ExternalChannelId + "_" + exportTypeLabel + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".xml";
                // File.Copy without the overwrite flag throws IOException if the target name
                // already exists. That happens, for example, when the same channel and label run
                // twice within one second.
                File.Copy(routeContext.RenderedFileName, archivedFileName);

                routeContext.RenderedFileName = archivedFileName;
            }
        }

        #endregion Public members
    }
}
