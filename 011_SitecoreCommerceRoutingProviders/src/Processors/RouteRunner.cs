/*
 * Runs configured route requests: Start fetches the approved requests and runs each in turn, and
 * RunRouteRequest runs one by name. RunSynchronizationTask is the scheduled entry point; it maps
 * the first scheduled item to the endpoint before calling Start. RunRoute processes only the first
 * route of a request and, whatever happens, records the last-run time and a history entry.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Processors
{
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Exceptions;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Mappers;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Tasks;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    [ExcludeFromCodeCoverage]
    public class RouteRunner
    {
        /// <summary>
        /// Checked only after each request finishes, so setting it lets the current route complete
        /// and stops before the next one.
        /// </summary>
        public bool ShutdownRequested { get; set; }

        /// <summary>
        /// Returns a fresh runner each call, so a shutdown flag set on one instance does not reach
        /// another.
        /// </summary>
        public static RouteRunner GetInstance()
        {
            return new RouteRunner();
        }

        public void Start()
        {
            var requests = ConfigurationSynchronization.GetApprovedRouteRequests();
            // RunRoute catches exceptions from route processing, so one failing request does not
            // stop the loop.
            foreach (var request in requests)
            {
                RunRoute(request);

                if (ShutdownRequested)
                {
                    break;
                }
            }
        }

        public void RunSynchronizationTask(Item[] items, CommandItem command, ScheduleItem schedule)
        {
            if (!items.Any())
            {
                Log.Error("The Items parameter does not contain any data item", this);
                return;
            }

            const string endpointTemplateId = "{27863DED-CEAB-4FE1-A4BF-C1D13D720708}";

            // A wrong template is only logged; mapping and Start still run with this item.
            if (items[0].TemplateID.ToString() != endpointTemplateId)
            {
                Log.Error("Invalid Item parameter from the Schedule. Expecting a data item from Endpoint_LanvaRa template.", this);
            }

            var mapper = new MapToEndpointWebApi();

            mapper.Map(items[0]);

            // start/run all tasks

            Start();
        }

        public void RunRouteRequest(string routeRequestName)
        {
            var routeRequest = ConfigurationSynchronization.GetRouteRequest(routeRequestName);

            if (routeRequest != null)
            {
                RunRoute(routeRequest);

                return;
            }

            throw new RouteCriticalFailureException("The requested route does not exists");
        }

        private static void RunRoute(RouteRequest routeRequest)
        {
            var routeRequestId = routeRequest.Routes.First().Id;
            var routeContext = routeRequest.RouteContext;

            // The context's channel is replaced with an empty CommerceChannel before processing.
            routeContext.SitecoreContext().SitecoreChannel = new CommerceChannel();

            var route = routeRequest.Routes.First();

            try
            {
                route.Process(routeContext);
            }
            catch (RouteCriticalFailureException ex)
            {
                routeContext.Tracking.LogException(routeContext.CorrelationId, ex);
            }
            catch (Exception ex)
            {
                routeContext.Tracking.LogException(routeContext.CorrelationId, ex);
            }
            finally
            {
                // Runs after a failure too, so the last-run time and history are written for every
                // attempt.
                EndpointLanvaRa.Instance.SetRequestLastRun(routeRequest.Id, "Last Run", DateTime.Now);

                LanvaRaManager.CreateRouteHistory(routeContext, routeRequest.Path, "Request History");
            }
        }
    }
}
