using Sitecore.Commerce.Connect.CommerceServer.Orders;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders
{
    /// <summary>
    /// Defines a shopping cart, order and quote service provider.  Commerce Server.
    /// </summary>
    public class CommerceOrderServiceProvider : Sitecore.Commerce.Connect.CommerceServer.Orders.CommerceOrderServiceProvider
    {
        /// <summary>
        /// Gets the available countries.
        /// </summary>
        /// <param name="request">The GetAvailableCountries Request.</param>
        /// <returns>The GetAvailableCountries Result.</returns>
        public virtual GetAvailableCountriesResult GetAvailableCountries(GetAvailableCountriesRequest request)
        {
            // The pipeline name must match the configured pipeline, which the extension method
            // also uses.
            return this.RunPipeline<GetAvailableCountriesRequest, GetAvailableCountriesResult>("commerce.orders.getAvailableCountries", request);
        }

        /// <summary>
        /// Gets the states available for the specified country.
        /// </summary>
        /// <param name="request">The GetAvailableStates request.</param>
        /// <returns>The GetAvailableStates results.</returns>
        public virtual GetAvailableStatesResult GetAvailableStates(GetAvailableStatesRequest request)
        {
            // The country code is checked again inside the pipeline, so a request with a cleared
            // code fails there.
            return this.RunPipeline<GetAvailableStatesRequest, GetAvailableStatesResult>("commerce.orders.getAvailableStates", request);
        }
    }
}
