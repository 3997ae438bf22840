using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders
{
    /// <summary>
    /// Contains parameters that can be used to retrive available states for specified country
    /// </summary>
    public class GetAvailableStatesRequest : DynamicsRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetAvailableStatesRequest"/> class.
        /// </summary>
        /// <param name="countryCode">The country code used to filter the states.</param>
        public GetAvailableStatesRequest(string countryCode)
        {
            // An empty or null country code is rejected here, before any pipeline runs.
            Assert.ArgumentNotNullOrEmpty(countryCode, "countryCode");
            this.CountryCode = countryCode;
        }

        /// <summary>
        /// Gets or sets the country code that is used to filter the states.
        /// </summary>
        public string CountryCode { get; set; }
    }
}
