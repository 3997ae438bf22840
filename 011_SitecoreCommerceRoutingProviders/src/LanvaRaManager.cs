/*
 * Records a finished route run as a Sitecore item and looks up Sitecore image item IDs by file
 * name, all through the shared EndpointLanvaRa instance. For history, it makes sure the folder
 * exists and works out a pass/fail title from the tracking activity log. It then turns every log
 * entry into one text block and creates the item under that folder. For images, it searches by
 * bare file name and keeps only the result whose ItemPath equals the configured images path plus
 * that file name.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using Newtonsoft.Json;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Exceptions;
    using Sitecore.Services.Core.Model;

    [ExcludeFromCodeCoverage]
    public class LanvaRaManager
    {
        /// <summary>
        /// Files history in a folder named "Route History" under the route's own path.
        /// </summary>
        public static void CreateRouteHistory(RouteContext routeContext, CommerceRoute route)
        {
            LanvaRaManager.CreateRouteHistory(routeContext, route.Path, "Route History");
        }

        /// <summary>
        /// Needs routeContext.Tracking with its ActivityLog and dates filled in; EnsureFolder runs
        /// first because the create call at the end targets that folder.
        /// </summary>
        public static void CreateRouteHistory(RouteContext routeContext, string routePath, string folderName)
        {
            var endpoint = EndpointLanvaRa.Instance;
            endpoint.EnsureFolder(folderName, routePath);

            string routeResult = "Route Processed";
            // A run counts as failed if any entry is a critical route or route-step failure;
            // exception entries in the loop below also set the failed result.
            if (routeContext.Tracking.ActivityLog.Count(p => p.ActivityType == "CriticalRouteFailure" || p.ActivityType == "CriticalRouteStepFailure") > 0)
            {
                routeResult = "Route Failed";
            }

            var builder = new StringBuilder();
            // Each entry becomes one line with the date stamp, the bracketed type, the message and
            // a <br/> marker; exception entries also carry their trace after the marker.
            foreach (var activity in routeContext.Tracking.ActivityLog)
            {
                if (activity.ActivityType == "Exception")
                {
                    builder.AppendLine(activity.DateStamp + " [Exception] " + activity.Message + "<br/>" + activity.ExceptionTrace);
                    routeResult = "Route Failed";
                }
                else
                {
                    builder.AppendLine(activity.DateStamp + "  [" + activity.ActivityType + "] " + activity.Message + "<br/>");
                }
            }

            // The item name is the result, two spaces, then the creation time as yyyyMMdd_HHmmss,
            // so runs with the same result differ in name unless they started in the same second.
            routeResult = routeResult + "  " + routeContext.Tracking.DateCreated.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
            var item = new ItemModel();
            item["ItemName"] = routeResult;
            item["TemplateID"] = "422331E9-E062-4B02-B0AA-F77F59EC572A";

            // The sync times use the compact yyyyMMddTHHmmss form with invariant culture, so the
            // text does not change with the server locale.
            item["StartSync"] = routeContext.Tracking.DateCreated.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture);
            item["EndSync"] = routeContext.Tracking.DateCompleted.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture);
            item["File Name"] = routeContext.RenderedFileName;
            item["Tracking Log"] = builder.ToString();
            item["SyncType"] = routeContext.ExportType == ExportTypes.Full ? "Full Synchronization" : "Incremental Synchronization";

            if (!string.IsNullOrEmpty(routeContext.RenderedExtract))
            {
                item["Sync Size"] = routeContext.RenderedExtract.Length.ToString(CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(routeContext.RenderedExtract))
            {
                // Counts two bytes per UTF-16 char plus one more char: an extract of 10 chars
                // gives 10*2+2 = 22.
                int bytes = routeContext.RenderedExtract.Length * sizeof(Char) + sizeof(Char);
                item["Sync Size"] = bytes.ToString(CultureInfo.InvariantCulture);
            }

            try
            {
                endpoint.ExecuteCreate(routePath + "/" + folderName, item);
            }
            catch
            {
                // Any failure of the create call is replaced by a LanvaRaException, so the
                // original exception's details do not reach the caller.
                throw new LanvaRaException("CreateRouteHistory Failed");
            }
        }

        /// <summary>
        /// Get the item id for the given image name from Sitecore
        /// </summary>
        /// <param name="commerceEndpoint">The commerce endpoint.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>System.String.</returns>
        public static string GetImageGuidFromSitecore(CommerceEndpoint commerceEndpoint, string fileName)
        {
            // searchTerm is the full expected path: a ProductImagesPath of /images/products and a
            // file a.jpg give /images/products/a.jpg, while the search itself sends only the file
            // name.
            var filePath = commerceEndpoint.ProductImagesPath + "/{0}";
            var searchTerm = string.Format(CultureInfo.InvariantCulture, filePath, fileName);
            var endpoint = EndpointLanvaRa.Instance;
            try
            {
                HttpResponseMessage response = endpoint.Search(fileName, false, "ItemID,ItemPath", 0, 10, EndpointLanvaRa.Instance.SitecoreDatabase, String.Empty, string.Empty, string.Empty);
                // An HTTP failure returns an empty string; null at the end instead means the
                // search worked but no path matched.
                if (!response.IsSuccessStatusCode)
                {
                    return string.Empty;
                }

                // .Result blocks the calling thread until the body has been read.
                var resultString = response.Content.ReadAsStringAsync().Result;
                var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(resultString);
                // Json.NET reads whole numbers into a Dictionary<string, object> as boxed long,
                // which this nullable cast unwraps.
                if ((long?)result["TotalCount"] > 0)
                {
                    var items = JsonConvert.DeserializeObject<List<ItemModel>>(result["Results"].ToString());
                    // Only an item whose ItemPath Equals the full search path is kept, so
                    // same-named files in other folders are skipped.
                    var item = items.Where(i => i["ItemPath"].Equals(searchTerm)).FirstOrDefault();
                    if (item != null)
                    {
                        // The ID is wrapped in braces, the usual text form of a Sitecore item
                        // GUID.
                        return "{" + item["ItemID"] + "}";
                    }
                }
            }
            catch (SetLastSynchronizationException)
            {
                // Only SetLastSynchronizationException falls back to DefaultImageId; any other
                // exception reaches the caller.
                return commerceEndpoint.DefaultImageId;
            }

            return null;
        }


        /// <summary>
        /// Gets the category image identifier from sitecore.
        /// </summary>
        /// <param name="commerceEndpoint">The commerce endpoint.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>System.String.</returns>
        public static string GetCategoryImageGuidFromSitecore(CommerceEndpoint commerceEndpoint, string fileName)
        {
            // Works like GetImageGuidFromSitecore, but matches against CategoryImagesPath. Its
            // results are the same: empty on HTTP failure, null on no match, and DefaultImageId on
            // SetLastSynchronizationException.
            var filePath = commerceEndpoint.CategoryImagesPath + "/{0}";
            var searchTerm = string.Format(CultureInfo.InvariantCulture, filePath, fileName);
            var endpoint = EndpointLanvaRa.Instance;
            try
            {
                HttpResponseMessage response = endpoint.Search(fileName, false, "ItemID,ItemPath", 0, 10, EndpointLanvaRa.Instance.SitecoreDatabase, String.Empty, string.Empty, string.Empty);
                if (!response.IsSuccessStatusCode)
                {
                    return string.Empty;
                }

                var resultString = response.Content.ReadAsStringAsync().Result;
                var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(resultString);
                if ((long?)result["TotalCount"] > 0)
                {
                    var items = JsonConvert.DeserializeObject<List<ItemModel>>(result["Results"].ToString());
                    var item = items.Where(i => i["ItemPath"].Equals(searchTerm)).FirstOrDefault();
                    if (item != null)
                    {
                        return "{" + item["ItemID"] + "}";
                    }
                }
            }
            catch (SetLastSynchronizationException)
            {
                return commerceEndpoint.DefaultImageId;
            }

            return null;
        }
    }
}
