/*
 * Carries the per-run state of a route: the current route and step, an endpoint cache, a
 * correlation id, product image mappings and a tracking log. To/from endpoint resolution goes to
 * the current route's current step, which returns the first endpoint configured on that side or
 * throws NoEndpointFoundException. So CommerceRoute.Process must set CurrentRoute, and the step
 * must be set, before any resolve call. ResolveEndpoint<T> caches what it finds or creates in
 * ExtensionEndpoints, so later calls for the same type reuse it. The remaining helpers give
 * templates deterministic GUIDs, XML escaping and child rendering.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sitecore.Commerce.Common;
using Sitecore.Commerce.Common.Logging;
using Sitecore.Commerce.Common.Routing;
using Sitecore.Commerce.Routing.Activities;
using Sitecore.Commerce.Routing.Exceptions;
using Sitecore.Commerce.Routing.Models;
using Sitecore.Commerce.Common.Extensions;

namespace Sitecore.Commerce.Routing.Contexts
{
    public class RouteContext : Models.CommerceContext
    {
        /// <summary>
        /// Searched by type with OfType&lt;T&gt;, and the first match wins, so a second endpoint of
        /// an already cached type is never returned.
        /// </summary>
        public readonly List<Endpoints.CommerceEndpoint> ExtensionEndpoints = new List<Endpoints.CommerceEndpoint>();

        private readonly SynchronizationTracking _tracking = new SynchronizationTracking();

        /// <summary>
        /// A new value per context, copied into every tracking entry so log lines from one run can
        /// be grouped.
        /// </summary>
        public string CorrelationId = Guid.NewGuid().ToString();

        /// <summary>
        /// "u" is the .NET universal sortable date/time pattern, for example 2000-01-31 13:45:00Z.
        /// </summary>
        public string FormatDateString = "u";

        /// <summary>
        /// Fixed namespace for GetDeterministicGuid; changing it changes every generated id.
        /// </summary>
        public Guid GuidNamespace = new Guid("{7F52F9EB-B566-47A0-81CA-6708867815F1}");

        public Dictionary<string, string> ProductImageMappings = new Dictionary<string, string>();

        public CommerceRoute CurrentRoute { get; set; }

        public SynchronizationTracking Tracking
        {
            get
            {
                // Rebound on every read because each SynchronizationTracking log method reads
                // ParentRouteContext.CorrelationId and would throw without it.
                _tracking.ParentRouteContext = this;
                return _tracking;
            }
        }

        public Endpoints.CommerceEndpoint CurrentEndpoint { get; set; }

        public string ChannelId { get; set; }
        public string RenderedFileName { get; set; }

        public ExportTypes ExportType { get; set; }

        public string RenderTemplateName { get; set; }
        public string RenderedExtract { get; set; }

        public Endpoints.CommerceEndpoint ResolveToEndpoint()
        {
            // Throws NullReferenceException if CurrentRoute or its CurrentRouteStep is unset, and
            // NoEndpointFoundException if the step has no to-endpoints.
            return CurrentRoute.CurrentRouteStep.ResolveToEndpoint(this);
        }

        public Endpoints.CommerceEndpoint ResolveFromEndpoint()
        {
            return CurrentRoute.CurrentRouteStep.ResolveFromEndpoint(this);
        }

        /// <summary>
        /// Tries three sources in order: a cached T, then the step's to-endpoint (added to the
        /// cache and queried again), then a new T. After the step's endpoint is added, the result
        /// is the first T in the cache, which is null when that endpoint is not a T. The step
        /// throws rather than returning null when it has no to-endpoints.
        /// </summary>
        public T ResolveEndpoint<T>(RouteContext routeContext, string name) where T : class
        {
            var endpoint = ExtensionEndpoints.OfType<T>().FirstOrDefault();

            if (endpoint != null) return endpoint;

            var commerceEndpoint = routeContext.CurrentRoute.CurrentRouteStep.ResolveToEndpoint(routeContext);

            if (commerceEndpoint != null)
            {
                ExtensionEndpoints.Add(commerceEndpoint);
                endpoint = ExtensionEndpoints.OfType<T>().FirstOrDefault();
                return endpoint;
            }

            // Needs a public parameterless constructor on T; a T that is not a CommerceEndpoint is
            // returned uncached and unnamed.
            endpoint = Activator.CreateInstance<T>();

            var sitecoreEndpoint = endpoint as Endpoints.CommerceEndpoint;

            if (sitecoreEndpoint == null) return endpoint;

            sitecoreEndpoint.Name = name;
            ExtensionEndpoints.Add(sitecoreEndpoint);

            return endpoint;
        }

        // Hooks the Type to the Endpoint referenced by the Route Step ToEndpoint
        public T ResolveEndpoint<T>(RouteContext routeContext) where T : class
        {
            // The same lookup order as the named overload, but a created instance is cached
            // without a name.
            var endpoint = ExtensionEndpoints.OfType<T>().FirstOrDefault();
            if (endpoint == null)
            {
                var commerceEndpoint = routeContext.CurrentRoute.CurrentRouteStep.ResolveToEndpoint(routeContext);

                if (commerceEndpoint != null)
                {
                    ExtensionEndpoints.Add(commerceEndpoint);
                    endpoint = ExtensionEndpoints.OfType<T>().FirstOrDefault();

                    return endpoint;
                }

                endpoint = Activator.CreateInstance<T>();
                var sitecoreEndpoint = endpoint as Endpoints.CommerceEndpoint;
                ExtensionEndpoints.Add(sitecoreEndpoint);
            }

            return endpoint;
        }

        public string GetProductImages(string productNumber)
        {
            // A missing product gives an empty string, not null; a null productNumber makes the
            // dictionary throw ArgumentNullException.
            if (!ProductImageMappings.ContainsKey(productNumber))
                return "";

            var imageRefs = ProductImageMappings[productNumber];
            return imageRefs;
        }

        public string GetDeterministicGuid(string name)
        {
            // Passes the fixed GuidNamespace, the name and 5 to GuidUtility.Create, and formats
            // the result in "D" form (hyphenated 8-4-4-4-12 digits).
            return GuidUtility.Create(GuidNamespace, name, 5).ToString("D");
        }

        [ExcludeFromCodeCoverage]
        public string RenderChildTemplate(string template, object data)
        {
            // Any rendering failure becomes a null result, so callers must handle null instead of
            // an exception.
            try
            {
                return TemplateManager.RenderChildTemplate(template, data);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string LogSessionId()
        {
            // This is the process-wide logging session id, not this context's CorrelationId.
            return LogManager.LogSessionId;
        }

        public string XmlEncode(string input)
        {
            // The ampersand is replaced first so the entities added by the later replacements are
            // not escaped again: "<" becomes "&lt;", not "&amp;lt;". A null input throws
            // NullReferenceException.
            var xmlEscapedString = input
                .Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("\"", "&quot;")
                .Replace("'", "&apos;");
            return xmlEscapedString;
        }
    }
}
