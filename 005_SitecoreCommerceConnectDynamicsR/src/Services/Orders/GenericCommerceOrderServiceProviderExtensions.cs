namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders
{
    /// <summary>
    /// Lets callers pick derived request and result types while the same pipelines run.
    /// </summary>
    public static class GenericCommerceOrderServiceProviderExtensions
    {
        /// <summary>
        /// Generic COmmerceOrderServiceProvider and CommerceRetailOrderServiceProvider extension for GetAvailableCountries() method.
        /// </summary>
        /// <typeparam name="TGetAvailableCountriesRequest">Request object type</typeparam>
        /// <typeparam name="TGetAvailableCountriesResult">Result object type</typeparam>
        /// <param name="orderProvider">COmmerceOrderServiceProvider to extend</param>
        /// <param name="request">GetAvailableCountriesRequest request</param>
        /// <returns>Fully populated results object</returns>
        public static TGetAvailableCountriesResult GetAvailableCountries<TGetAvailableCountriesRequest, TGetAvailableCountriesResult>(
            this CommerceOrderServiceProvider orderProvider, TGetAvailableCountriesRequest request)
            where TGetAvailableCountriesRequest : GetAvailableCountriesRequest
            where TGetAvailableCountriesResult : GetAvailableCountriesResult, new()
        {
            // The pipeline is run with the base request type, so a derived request is passed as
            // GetAvailableCountriesRequest; the result type must have a parameterless constructor
            // for the pipeline to create it.
            return orderProvider.RunPipeline<GetAvailableCountriesRequest, TGetAvailableCountriesResult>(
                "commerce.orders.getAvailableCountries", request);
        }

        /// <summary>
        /// Generic COmmerceOrderServiceProvider and CommerceRetailOrderServiceProvider extension for GetAvailableStates() method.
        /// </summary>
        /// <typeparam name="TGetAvailableStatesRequest">Request object type</typeparam>
        /// <typeparam name="TGetAvailableStatesResult">Result object type</typeparam>
        /// <param name="orderProvider">COmmerceOrderServiceProvider to extend</param>
        /// <param name="request">GetAvailableStatesRequest request</param>
        /// <returns>Fully populated results object</returns>
        public static TGetAvailableStatesResult GetAvailableStates<TGetAvailableStatesRequest, TGetAvailableStatesResult>(
            this CommerceOrderServiceProvider orderProvider, TGetAvailableStatesRequest request)
            where TGetAvailableStatesRequest : GetAvailableStatesRequest
            where TGetAvailableStatesResult : GetAvailableStatesResult, new()
        {
            // Uses the same pipeline name as CommerceOrderServiceProvider.GetAvailableStates, so
            // both routes run the same processors.
            return orderProvider.RunPipeline<GetAvailableStatesRequest, TGetAvailableStatesResult>(
                "commerce.orders.getAvailableStates", request);
        }
    }
}
