using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders
{
    /// <summary>
    /// Contains the states returned by the request to retriever available states.
    /// </summary>
    public class GetAvailableStatesResult : DynamicsResult
    {
        /// <summary>
        /// Gets or sets the dictionary hash of available states. Key-Code, Value-Name
        /// </summary>
        public Dictionary<string, string> AvailableStates { get; set; }
    }
}
