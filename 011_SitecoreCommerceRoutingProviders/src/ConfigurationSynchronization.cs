namespace Sitecore.Commerce.Routing.Providers.LanvaRa
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using Sitecore.Commerce.Common.Logging;
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Exceptions;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Exceptions;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Mappers;

    using Sitecore.Services.Core.Model;

    /// <summary>
    ///     Primarily of use to Routing Processors since this facilitates the loading of Commerce Routes and associated Steps
    ///     from the Content Tree
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ConfigurationSynchronization
    {
        /// <summary>
        /// The commerce endpoint cache
        /// </summary>
        private static readonly IDictionary<string, CommerceEndpoint> CommerceEndpointCache = new Dictionary<string, CommerceEndpoint>();

        /// <summary>
        /// Page through all Route Requests, identifying those which are valid to run at this point in time
        /// </summary>
        /// <returns>
        /// An enumeration of Valid Routes
        /// </returns>
        public static List<RouteRequest> GetApprovedRouteRequests()
        {
            // Only requests whose fields pass every check in ValidateRouteRequest are added; an
            // empty or missing folder yields an empty list.
            var approvedRouteRequests = new List<RouteRequest>();

            var endpointSitecore = EndpointLanvaRa.Instance;

            // Children of the Route Requests folder
            var children = endpointSitecore.GetItemChildren("06A9A56D-D6B3-413C-A2BE-412C0E53CD11");

            // GetItemChildren returns null when the folder id does not parse or the request fails,
            // so this loop then throws rather than returning an empty list.
            foreach (ItemModel item in children)
            {
                // Setup a context for user events and handle setup issues
                // Retrieve the Request from Content Tree
                var routeRequestContext = new RouteContext();
                // Each request gets its own context, so tracking logged while mapping or
                // validating one request stays apart from the others.
                var consideredRouteRequest = MapRouteRequest.MapToRouteRequest(routeRequestContext, item);

                // Check if this Request is Valid for running now
                if (ValidateRouteRequest(routeRequestContext, consideredRouteRequest))
                {
                    approvedRouteRequests.Add(consideredRouteRequest);
                }

                // The run time is written back for every child, approved or not, so a later run
                // measures any repeat delay from this pass.
                endpointSitecore.SetRequestLastRun(consideredRouteRequest.Id, "Requested At", DateTime.Now);
                // The endpoint cache is emptied after each request so endpoints are read fresh
                // from the content tree for the next one.
                CommerceEndpointCache.Clear();
            }

            return approvedRouteRequests;
        }

        /// <summary>
        /// Determines whether the supplied request is valid to run at this point in time
        /// </summary>
        /// <param name="routeContext">The route context.</param>
        /// <param name="routeRequest">The route request</param>
        /// <returns>
        ///  A boolean indicating true if the request is valid
        /// </returns>
        private static bool ValidateRouteRequest(RouteContext routeContext, RouteRequest routeRequest)
        {
            // Checks run in a fixed order: disabled and unapproved requests are refused quietly,
            // while setup faults are logged before refusal.
            if (!routeRequest.Enabled)
            {
                return false;
            }

            if (!routeRequest.IsApproved)
            {
                return false;
            }

            // A repeating request with a zero delay would be approved on every pass, so it is
            // treated as a setup fault and refused.
            if (routeRequest.RepeatDelay == 0 && routeRequest.Repeats)
            {
                routeContext.Tracking.LogException("No repeat delay specified for repeating Route Request " + routeRequest.DisplayName + "(" + routeRequest.Id + ")");
                return false;
            }

            if (routeRequest.Routes.Count == 0)
            {
                routeContext.Tracking.LogException("No routes defined for Route Request " + routeRequest.DisplayName + "(" + routeRequest.Id + ")");
                return false;
            }
            // A start time still in the future holds the request back, even if it has never run.
            if (routeRequest.RunAfter > DateTime.Now)
            {
                return false;
            }

            // A LastRun still at its default DateTime.MinValue is taken to mean the request has
            // never run, so it runs now.
            if (routeRequest.LastRun == DateTime.MinValue)
            {
                return true;
            }

            if (routeRequest.Repeats)
            {
                // Whole minutes since the last run, truncated. With a delay of 30, a last run 29.9
                // minutes ago gives 29 and is refused; 30.0 minutes gives 30 and is approved.
                int minutesSinceLastRun = (int)DateTime.Now.Subtract(routeRequest.LastRun).TotalMinutes;
                if (minutesSinceLastRun >= routeRequest.RepeatDelay)
                {
                    return true;
                }
            }

            // A non-repeating request that has already run once is never approved again.
            return false;
        }

        /// <summary>
        /// Retrieves an Endpoint from the Content Tree and maps it to the representative Endpoint Class
        /// </summary>
        /// <param name="routeContext">
        /// The route Context.
        /// </param>
        /// <param name="endpoint">
        /// The endpoint from Content Tree.
        /// </param>
        /// <returns>
        /// The representative Endpoint Class <see cref="CommerceEndpoint" />
        /// </returns>
        public static CommerceEndpoint GetEndpointByName(RouteContext routeContext, string endpoint)
        {
            // A null or empty name would otherwise build a path to the endpoints folder itself.
            if (String.IsNullOrEmpty(endpoint))
            {
                throw new EmptyEndpointRequestedException(routeContext);
            }

            routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "Retrieving the Endpoint {0} from Sitecore via WebAPI", endpoint));

            var endpointSitecore = EndpointLanvaRa.Instance;

            // The name is appended as a single path segment under the Commerce Endpoints folder.
            var commerceEndpointItem = endpointSitecore.GetSingleItemFromPath(
                    String.Format(CultureInfo.InvariantCulture, "/sitecore/Commerce/Commerce Endpoints/{0}", endpoint));

            var commerceEndpoint = MapCommerceEndpoint.MapToEndpoint(routeContext, commerceEndpointItem);

            return commerceEndpoint;
        }

        /// <summary>
        /// Retrieves a Route from the Content Tree and maps it to the representative Route Class
        /// </summary>
        /// <param name="routeContext">
        /// The route Context.
        /// </param>
        /// <param name="routeName">
        /// The Id of the Commerce Route from Content Tree<see cref="ItemModel"/>/>.
        /// </param>
        /// <returns>
        /// The representative Commerce Route Class <see cref="CommerceRoute" />
        /// </returns>
        public static CommerceRoute GetRoute(RouteContext routeContext, string routeName)
        {

            // The route may be named three ways: a GUID item id, a full content path, or a bare
            // name under the Commerce Routes folder.
            ItemModel routeItem;

            var endpointSitecore = EndpointLanvaRa.Instance;
            // Try and Resolve the Id in GUID format 
            if (Guid.TryParse(routeName, out Guid result))
            {
                routeItem = endpointSitecore.GetSingleItem(routeName);
            }
            else if (routeName.Contains("/"))
            {
                // The Id is not in a GUID format. Try GUID by recursively resolving from Path
                routeItem = endpointSitecore.GetSingleItemFromPath(routeName);
            }
            else
            {
                // The Id is not in GUID or full path form. Assume it's a system route.
                routeItem =
                    endpointSitecore.GetSingleItemFromPath(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "sitecore/Commerce/Commerce Synchronization/Commerce Routes/{0}",
                            routeName));
            }

            // Check that we've resolved an item
            if (routeItem != null)
            {
                // The item's own fields are read here; the steps are loaded onto this object
                // afterwards.
                var commerceRoute = new CommerceRoute
                        {
                            Name = routeItem["DisplayName"] as string,
                            Id = routeItem["ItemID"] as string,
                            Path = routeItem["ItemPath"] as string,
                            Template = routeItem["TemplateID"] as string
                        };
                // A route whose steps fail validation is still returned, flagged as invalid, so
                // the caller can tell an invalid route from a missing one, which returns null.
                try
                {
                    GetRouteSteps(routeContext, commerceRoute);

                    // A route with no enabled step has no current step and is flagged as invalid.
                    commerceRoute.CurrentRouteStep = commerceRoute.RouteSteps.FirstOrDefault();
                    if (commerceRoute.CurrentRouteStep == null)
                    {
                        commerceRoute.IsInvalid = true;
                    }
                }
                catch (InvalidRouteStepException)
                {
                    commerceRoute.IsInvalid = true;
                }

                return commerceRoute;
            }

            return null;
        }

        /// <summary>
        /// Retrieves all the steps for the supplied route and adds them to the Route Class
        /// </summary>
        /// <param name="routeContext">
        /// The route Context.
        /// </param>
        /// <param name="route">
        /// The route.
        /// </param>
        public static void GetRouteSteps(RouteContext routeContext, CommerceRoute route)
        {
            // When the id is not a GUID and the path has no slash, this list stays empty and the
            // route gets no steps.
            var routeSteps = new List<ItemModel>();

            var endpointSitecore = EndpointLanvaRa.Instance;
            // Try and Resolve the Id in GUID format 
            if (Guid.TryParse(route.Id, out Guid result))
            {
                // The step items are the direct children of the route item.
                routeSteps = endpointSitecore.GetItemChildren(route.Id);
            }
            else  if (route.Path.Contains("/"))
            {
                // The Id is not in a GUID format. Try GUID by recursively resolving from Path
                if (!route.Path.EndsWith("/*", StringComparison.OrdinalIgnoreCase))
                {
                    route.Path = route.Path + "/*";
                }

                // GetItemsFromPath can return null, and the foreach below would then throw.
                routeSteps = endpointSitecore.GetItemsFromPath(route.Path);
            }

            foreach (var step in routeSteps)
            {
                // Check whether the step holds child routes
                string childProcess = MapLib.FieldValue(step,"Child Routes");
                CommerceRouteStep routeStep;
                // A step with a "Child Routes" value becomes a child-route step that holds the raw
                // field text.
                if (!string.IsNullOrEmpty(childProcess))
                {
                    routeStep = new CommerceRouteStepChild
                    {
                        ChildRoutes = childProcess
                    };
                }
                else
                {
                    // Map the item
                    routeStep = new CommerceRouteStep();
                }

                routeStep.Id = step["ItemID"] as string;
                // Every field is mapped for each step, but only enabled steps get endpoints
                // resolved and are added to the route.
                routeStep.Enabled = MapLib.FieldValueBool(step,"Enabled");

                var validFrom = MapLib.FieldValue(step,"Valid From");
                if (!string.IsNullOrEmpty(validFrom))
                {
                    routeStep.ValidFrom = MapLib.MapFromSitecoreDate(validFrom);
                }

                var validTo = MapLib.FieldValue(step,"Valid To");
                if (!string.IsNullOrEmpty(validTo))
                {
                    routeStep.ValidTo = MapLib.MapFromSitecoreDate(validTo);
                }

                routeStep.Name = step["DisplayName"] as string;

                if (routeStep.Enabled)
                {
                    var endpointsFrom = MapLib.FieldValue(step,"Endpoints From");
                    if (!string.IsNullOrEmpty(endpointsFrom))
                    {
                        try
                        {
                            // Endpoint fields hold ids separated by '|'. If one provider is
                            // invalid, the rest of that list is skipped, and endpoints already
                            // added stay on the step.
                            var fromEndpoints = endpointsFrom.Split('|');
                            foreach (var endpointId in fromEndpoints)
                            {
                                var endpoint = GetEndpointById(routeContext, endpointId);
                                // Ids that match no item are logged inside GetEndpointById and
                                // left out.
                                if (endpoint != null)
                                {
                                    routeStep.EndpointsFrom.Add(endpoint);
                                }
                            }
                        }
                        catch (EmptyProviderRequestedException)
                        {
                            routeContext.Tracking.LogException("EndpointFrom with invalid provider is not being loaded:" + routeStep.Name + " EndpointId:" + endpointsFrom);
                        }
                    }

                    var endpointsTo = MapLib.FieldValue(step,"Endpoints To");
                    if (!string.IsNullOrEmpty(endpointsTo))
                    {
                        try
                        {
                            var toEndpoints = endpointsTo.Split('|');
                            foreach (var endpointId in toEndpoints)
                            {
                                var endpoint = GetEndpointById(routeContext, endpointId);
                                if (endpoint != null)
                                {
                                    routeStep.EndpointsTo.Add(endpoint);
                                }
                            }
                        }
                        catch (EmptyProviderRequestedException)
                        {
                            routeContext.Tracking.LogException("EndpointTo with invalid provider is not being loaded:" + routeStep.Name + " EndpointId:" + endpointsTo);
                        }
                    }

                    routeStep.ProcessAssembly = MapLib.FieldValue(step,"Processor Assembly");
                    routeStep.ProcessType = MapLib.FieldValue(step,"Processor Type");

                    // Steps keep the order in which the item service returned the children.
                    route.RouteSteps.Add(routeStep);
                }
            }
        }

        /// <summary>
        /// Maps an Endpoint from the Content Tree into the <see cref="CommerceEndpoint"/> class
        /// </summary>
        /// <param name="routeContext">
        /// The route Context.
        /// </param>
        /// <param name="endpointId">
        /// The endpoint ID.
        /// </param>
        /// <returns>
        /// The Commerce Endpoint Class <see cref="CommerceEndpoint"/>
        /// </returns>
        public static CommerceEndpoint GetEndpointById(RouteContext routeContext, string endpointId)
        {
            // One lock covers both the lookup and the remote fetch, so concurrent callers for the
            // same id make only one request and add only one cache entry.
            lock (CommerceEndpointCache)
            {
                CommerceEndpoint cachedEndpoint;
                if (CommerceEndpointCache.TryGetValue(endpointId, out cachedEndpoint))
                {
                    // This one already exists in the Dictionary
                    return cachedEndpoint;
                }

                // Its not in the Cache, so Get it from Content Tree
                var endpointSitecore = EndpointLanvaRa.Instance;

                var endpointItem = endpointSitecore.GetSingleItem(endpointId);

                // Missing endpoints are not cached, so each later call for the same id asks the
                // service again.
                if (endpointItem == null)
                {
                    routeContext.Tracking.LogException(string.Format(CultureInfo.InvariantCulture, "Endpoint - Id {0} was not loaded because it does not exists", endpointId));
                    return null;
                }

                // Map the content tree structure into the Endpoint Class
                var endpoint = MapCommerceEndpoint.MapToEndpoint(routeContext, endpointItem);

                routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "Loading Endpoint - Id {0} Named {1}", endpointId, endpointItem["DisplayName"] as string));

                // The cache lives until GetApprovedRouteRequests clears it, so endpoints edited in
                // the meantime are not reloaded before then.
                CommerceEndpointCache.Add(endpointId, endpoint);

                return endpoint;
            }
        }

  
        /// <summary>
        /// Retrieves from the Content Tree the Request, and translates
        ///  it to the Commerce Route Request Class
        /// </summary>
        /// <param name="routeRequestName">
        /// The route Request Name from Content Tree.
        /// </param>
        /// <returns>
        /// The Commerce Route Request Class
        /// </returns>
        public static RouteRequest GetRouteRequest(string routeRequestName)
        {
            // Retrieve the Request from Content Tree
            var endpointSitecore = EndpointLanvaRa.Instance;
            // The request name is appended under the Route Requests folder as given.
            var routeRequestItem = endpointSitecore.GetSingleItemFromPath("/sitecore/Commerce/Commerce Synchronization/Commerce Routes/Route Requests/" + routeRequestName);
            if (routeRequestItem == null)
            {
                return null;
            }

            // Setup a context for user events and handle setup issues
            var routeRequestContext = new RouteContext();

            // Retrieve the Request from Content Tree
            var routeRequest = MapRouteRequest.MapToRouteRequest(routeRequestContext, routeRequestItem);

            return routeRequest;
        }
    }
}
