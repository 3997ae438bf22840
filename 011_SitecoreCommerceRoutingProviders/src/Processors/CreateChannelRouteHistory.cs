/*
 * Records one synchronisation run of the current channel as a new Sitecore item under a "Channel
 * History" folder beneath the channel's item. It looks up the channel item through the
 * EndpointLanvaRa singleton and ensures the folder exists before creating anything. It then sends
 * a create query carrying the start and end times, rendered file name, flattened activity log and,
 * when there is an extract, its length. The create goes through the route's own web API endpoint,
 * and the method throws if the response reports no item.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Processors
{
    using System;
    using System.Globalization;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.SharedSource.WebApiClient.Data;
    using Sitecore.SharedSource.WebApiClient.Interfaces;
    using Sitecore.SharedSource.WebApiClient.Net;
    
    /// <summary>
    /// CreateChannelRouteHistory
    /// </summary>
    public class CreateChannelRouteHistory : BaseProcessor
    {
        /// <summary>
        /// Process
        /// </summary>
        /// <param name="routeContext">routeContext</param>
        public override void Process(RouteContext routeContext)
        {
            // Two endpoint objects are in use: this one sends the create query, while the
            // EndpointLanvaRa singleton below reads the channel item and creates the folder.
            var endpoint = routeContext.ResolveToEndpoint().AsWebApi(routeContext);

            var endPoint = EndpointLanvaRa.Instance;
            var channelItem = endPoint.GetWebItem(routeContext.SitecoreContext().SitecoreChannel.SitecoreItemId);
            // The folder must exist before the create query, because that query's parent path ends
            // in "/Channel History".
            endPoint.EnsureFolder("Channel History", channelItem.Path);

            // The item name is the channel display name, the tracking start time as
            // yyyyMMdd_HHmmss, and "Full Sync" or "Incremental Sync". Any export type other than
            // Full is labelled incremental.
            var name = routeContext.SitecoreContext().SitecoreChannel.DisplayName + " " + routeContext.Tracking.DateCreated.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + " " + (routeContext.ExportType == ExportTypes.Full ? "Full Sync" : "Incremental Sync");

            var message = new System.Text.StringBuilder();
            foreach (var logItem in routeContext.Tracking.ActivityLog)
            {
                // Each activity entry becomes one line of the form "<stamp> message<br/>", so the
                // stored log keeps the order of routeContext.Tracking.ActivityLog.
                message.AppendLine("<" + logItem.DateStamp + "> " + logItem.Message + "<br/>");
            }

            SitecoreCreateQuery query = new SitecoreCreateQuery()
            {
                Name = name,
                ParentQuery = channelItem.Path + "/Channel History",
                Database = endPoint.SitecoreDatabase,
                Template = "{422331E9-E062-4B02-B0AA-F77F59EC572A}",
                FieldsToUpdate = new System.Collections.Generic.Dictionary<string, string> { { "StartSync", routeContext.Tracking.DateCreated.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture) }, { "EndSync", DateTime.Now.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture) }, { "File Name", routeContext.RenderedFileName }, { "Tracking Log", message.ToString() } },
                FieldsToReturn = new System.Collections.Generic.List<string> { "StartSync", "EndSync" }
            };

            // "Sync Size" is written only for a non-empty extract, and it holds the string's
            // character count.
            if (!string.IsNullOrEmpty(routeContext.RenderedExtract))
            {
                query.FieldsToUpdate.Add("Sync Size", routeContext.RenderedExtract.Length.ToString(CultureInfo.InvariantCulture));
            }

            ISitecoreWebResponse createResponse = endpoint.AuthenticatedContext().GetResponse<SitecoreWebResponse>(query);
            endpoint.CheckSitecoreWebResponse(createResponse, query);

            // If the create call reports zero results, this throws so the run does not pass as
            // recorded.
            if (createResponse.Result.ResultCount == 0)
            {
                throw new Exception("CreateChannelRouteHistory failed to insert an item");
            }
        }
    }
}
