namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using System.Web.Routing;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

    /// <summary>
    /// Represents the implementation of a channel service.
    /// This class inherits the <see cref="Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.ChannelServiceBase"/> class.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class ChannelService : ChannelServiceBase, IExtendedChannelService
    {
        /// <summary>
        /// Search engine instance used by this class.
        /// </summary>
        private static readonly ISearchEngine searchEngine = new SearchEngine();

        /// <summary>
        /// Product validator instance used by this class.
        /// </summary>
        private static readonly IProductValidator productValidator = new ProductValidator();

        /// <summary>
        /// Service helper instance used by this class.
        /// </summary>
        private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

        /// <summary>
        /// Gets the search engine instance to provide access to search functionality.
        /// </summary>
        /// <value>
        /// <see cref="ISearchEngine"/> interface instance that provides a search provider for the service.
        /// </value>
        protected override ISearchEngine SearchEngine
        {
            // The search engine, validator and utility are static, so a single instance of each is
            // shared by all service instances and concurrent requests.
            get { return searchEngine; }
        }

        /// <summary>
        /// Gets the product validator instance to provide access to the validation of product serial identifications.
        /// </summary>
        /// <value>
        /// <see cref="IProductValidator"/> interface instance that provides a product validator provider for the service.
        /// </value>
        protected override IProductValidator ProductValidator
        {
            get { return productValidator; }
        }

        /// <summary>
        /// Gets the service utility instance used to retrieve settings.
        /// </summary>
        /// <value>
        /// <see cref="ServiceUtilityBase"/> class instance that provides a proxy for the service.
        /// </value>
        protected override ServiceUtilityBase ServiceUtility
        {
            get { return serviceProxy; }
        }

        /// <summary>
        /// Gets the configuration information. 
        /// </summary>
        /// <value>
        /// Instance of the configuration.
        /// </value>
        protected override IConfiguration Configuration
        {
            // A new configuration object is created on every access, unlike the shared static
            // helpers above.
            get { return new ServiceConfiguration(); }
        } 

        /// <summary>
        /// Gets the tender types available at the channel.
        /// </summary>
        /// <returns>
        /// Tender types available at the channel.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ExtendedTenderTypesResponse GetChannelTenderTypesExtended()
        {
            ExtendedTenderTypesResponse response = new ExtendedTenderTypesResponse();

            // Both the tender types and the gift card item ID are filled inside the validated
            // action, so an exception leaves the response with errors in place of partial data.
            this.ExecuteAfterRequestValidation(response, () =>
            {
                var tenderTypes = this.Controller.GetTenderTypes();
                response.SetTenderTypes(tenderTypes);

                // Fetching channel configuration
                ChannelConfiguration channelConfiguration = this.Controller.GetChannelConfiguration();
                response.GiftCardItemId = channelConfiguration.GiftCardItemId;
            });

            return response;
        }

        /// <summary>
        /// Gets the channel configuration.
        /// </summary>
        /// <returns>
        /// Channel configuration.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override ChannelInfoResponse GetChannelConfiguration()
        {
            return base.GetChannelConfiguration();
        }

        /// <summary>
        /// Gets the tender types available at the channel.
        /// </summary>
        /// <returns>
        /// Tender types available at the channel.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override TenderTypesResponse GetChannelTenderTypes()
        {
            return base.GetChannelTenderTypes();
        }

        /// <summary>
        /// Gets the list of countries available in the channel.
        /// </summary>
        /// <returns>
        /// List of countries available in the channel.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override CountryInfoResponse GetChannelCountryRegionInfo()
        {
            return base.GetChannelCountryRegionInfo();
        }

        /// <summary>
        /// Gets the list of states and provinces corresponding to the country code in the specified locale.
        /// </summary>
        /// <param name="countryCode">Two letter ISO country code.</param>
        /// <returns>List of states and provinces for the specified country code.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override StateProvinceInfoResponse GetStateProvinceInfo(string countryCode)
        {
            // An empty or null country code is not passed to the base service; it is returned as
            // an error response built from an ArgumentNullException rather than thrown.
            if (!string.IsNullOrEmpty(countryCode))
            {
                return base.GetStateProvinceInfo(countryCode);
            }
 
            var response = new StateProvinceInfoResponse();
            response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("countryCode")));
            return response;
        }

        /// <summary>
        /// Executes the specified action after performing request validation.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="action">The action.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="action" /> is <c>null</c>.
        /// </exception>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
        {
            // A null action is thrown as an exception instead of being recorded in the response,
            // since there is nothing to run.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // The SSL certificate policy is set only when the utility is the concrete
            // ServiceUtility type; any other utility skips this step silently.
            ServiceUtility serviceHelper = this.ServiceUtility as ServiceUtility;
            if (serviceHelper != null)
            {
                serviceHelper.SetSslCertPolicy();
            }
            
            // Exceptions from the action are caught and placed in the response, so callers read
            // errors from the response instead of catching them.
            Utilities.ExecuteAndHandleExceptions(response, action);
        }
    }
}
