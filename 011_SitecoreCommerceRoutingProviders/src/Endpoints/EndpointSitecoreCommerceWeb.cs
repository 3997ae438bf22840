/*
 * Extends CommerceEndpoint with settable UserName, Password and Uri strings, and only holds these
 * values.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints
{
    using Sitecore.Commerce.Routing.Endpoints;

    public class EndpointSitecoreCommerceWeb : CommerceEndpoint
    {
        #region User Session Properties

        public string UserName { get; set; }

        public string Password { get; set; }

        #endregion

        /// <summary>
        /// Uri is a plain string, so setting it does not check the address format.
        /// </summary>
        public string Uri
        {
            get;
            set;
        }
    }
}
