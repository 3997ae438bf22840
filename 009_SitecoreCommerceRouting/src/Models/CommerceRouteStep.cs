/*
 * One step of a route: its from/to endpoint lists, the assembly and type name of the processor to
 * run, and an enabled flag with a validity window. ProcessStep loads the processor by name, runs
 * it against the shared context, and turns each failure into one of the routing exceptions that
 * CommerceRoute.Process handles. Endpoint resolution returns the first endpoint on a side or
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sitecore.Commerce.Common.Exceptions;
using Sitecore.Commerce.Common.Logging;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Endpoints;
using Sitecore.Commerce.Routing.Exceptions;
using Sitecore.Commerce.Routing.Processors;
using Microsoft.CSharp.RuntimeBinder;
using System.Data.SqlClient;
using Sitecore.Commerce.Common;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceRouteStep
    {
        /// <summary>
        /// Filled in place through the getters; only the first entry of each list is ever returned
        /// by resolution.
        /// </summary>
        private readonly List<CommerceEndpoint> _endpointsFrom = new List<CommerceEndpoint>();
        private readonly List<CommerceEndpoint> _endpointsTo = new List<CommerceEndpoint>();

        public string Name { get; set; }
        public string Id { get; set; }
        public string EndpointsFromRaw { get; set; }
        public string EndpointsToRaw { get; set; }

        public string ProcessAssembly { get; set; }
        public string ProcessType { get; set; }

        public bool Enabled { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }

        public List<CommerceEndpoint> EndpointsFrom
        {
            get { return _endpointsFrom; }
        }

        public List<CommerceEndpoint> EndpointsTo
        {
            get { return _endpointsTo; }
        }

        public CommerceEndpoint ResolveFromEndpoint(RouteContext routeContext)
        {
            // The error message takes the step name from the context's current step, not from this
            // instance.
            if (EndpointsFrom.Count == 0)
            {
                throw new NoEndpointFoundException(routeContext, "FromEndpoint:" + routeContext.CurrentRoute.CurrentRouteStep.Name);
            }
            return EndpointsFrom.First();
        }

        public CommerceEndpoint ResolveToEndpoint(RouteContext routeContext)
        {
            if (EndpointsTo.Count == 0)
            {
                throw new NoEndpointFoundException(routeContext, "ToEndpoint:" + routeContext.CurrentRoute.CurrentRouteStep.Name);
            }
            return EndpointsTo.First();
        }

        public void ProcessStep(RouteContext routeContext)
        {
            // Set so that endpoint resolution inside the processor reaches this step.
            routeContext.CurrentRoute.CurrentRouteStep = this;
            try
            {
                // A null instance, or one that is not a BaseProcessor, leads to the generic
                // exception, which the catch-all below logs and wraps as step-critical.
                var processor = TypeLoader.GetInstance(ProcessAssembly, ProcessType) as BaseProcessor;
                if (processor == null)
                    throw new Exception("Processor Not Found: Assembly:" + ProcessAssembly + " Type:" + ProcessType);
                processor.Process(routeContext);
            }
            catch (ExceptionTypeNotFound typeNotFoundException)
            {
                // Logs the requested assembly and type before wrapping, so the log shows what
                // could not be loaded.
                routeContext.Tracking.LogException("Exception - Type not found loading  Route Step '" + Name + "'.  Looking for Assembly:" + typeNotFoundException.RequestedAssembly + " and Type: " + typeNotFoundException.RequestedType);
                throw new RouteStepCriticalFailureException(routeContext, this, typeNotFoundException);
            }
            catch (RuntimeBinderException exception)
            {
                // The failure is logged here and again by the RazorRuntimeException constructor;
                // CommerceRoute.Process then wraps it through its general handler.
                routeContext.Tracking.LogException("RuntimeBinderException", exception);
                throw new RazorRuntimeException(routeContext, exception);
            }
            catch (RouteStepCriticalFailureException)
            {
                throw;
            }
            catch (RouteCriticalFailureException)
            {
                throw;
            }
            catch (SqlException ex)
            {
                routeContext.Tracking.LogException(ex);
                throw new RouteStepTransientFailureException(routeContext, this, ex);
            }
            catch (NoEndpointFoundException exception)
            {
                throw new RouteStepCriticalFailureException(routeContext, this, exception);
            }
            catch (Exception exception)
            {
                routeContext.Tracking.LogException(exception);
                throw new RouteStepCriticalFailureException(routeContext, this, exception);
            }
        }
    }
}
