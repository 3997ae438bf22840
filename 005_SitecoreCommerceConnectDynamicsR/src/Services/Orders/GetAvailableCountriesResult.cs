using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders
{
    /// <summary>
    /// Contains the countries returned by the request to retrieve available countries.
    /// </summary>
    public class GetAvailableCountriesResult : DynamicsResult
    {
        /// <summary>
        /// Gets or sets the dictionary hash of available countries. Key-Code, Value-Name
        /// </summary>
        public Dictionary<string, string> AvailableCountries { get; set; }
    }
}
