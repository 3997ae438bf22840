namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders
{
    /// <summary>
    /// Contains parameters that can be used to retrive available countries
    /// </summary>
    public class GetAvailableCountriesRequest : DynamicsRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetAvailableCountriesRequest"/> class.
        /// </summary>
        public GetAvailableCountriesRequest()
        {
        }
    }
}
