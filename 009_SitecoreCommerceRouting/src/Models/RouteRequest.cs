/*
 * Describes a request to run routes: the route ids and the list of route objects, approval
 * details, scheduling (run-after time, repeat flag and delay, last run), the channel, an enabled
 * flag and the context to run with.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class RouteRequest
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string RouteIds { get; set; }
        public bool IsApproved { get; set; }
        public string ApprovedBy { get; set; }
        public DateTime ApprovalDate { get; set; }
        public string RequestedBy { get; set; }
        public RouteContext RouteContext { get; set; }
        public DateTime RunAfter { get; set; }
        public bool Repeats { get; set; }
        public int RepeatDelay { get; set; }
        public DateTime LastRun { get; set; }
        public DateTime RequestedAt { get; set; }
        public CommerceChannel Channel { get; set; }

        /// <summary>
        /// Exposed only through the getter, so routes are added to this list in place.
        /// </summary>
        private readonly List<CommerceRoute> _routes = new List<CommerceRoute>();
        public List<CommerceRoute> Routes
        {
            get { return _routes; }
        }

        public string Path { get; set; }
        public bool Enabled { get; set; }
    }
}
