/*
 * Serves wish-list operations as JSON web endpoints and checks each request's arguments before
 * anything runs. The methods with the Extended suffix take the customer id from the caller and
 * call the Controller directly. The overrides of the base operations check their arguments and
 * then delegate to the base implementation. Every method except GetWishListsForCurrentCustomer
 * collects all argument failures into a fresh response and returns that response at once if any
 * are found. The validator, search engine and service utility are static, so all instances and
 * requests share them, while Configuration builds a new object on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Configuration;
    using System.ServiceModel.Web;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;

    /// <summary>
    /// Exposes the contract for WishList operations.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class WishListService : WishListServiceBase, IExtendedWishListService
    {
        /// <summary>
        /// These are created once, when the type initialises, and shared by every request; the
        /// overridden properties below hand these same instances to the base class.
        /// </summary>
        private static readonly IProductValidator productValidator = new ProductValidator();
        private static readonly ISearchEngine searchEngine = new SearchEngine();
        private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

        protected override ISearchEngine SearchEngine
        {
            get { return searchEngine; }
        }

        protected override IProductValidator ProductValidator
        {
            get { return productValidator; }
        }

        protected override ServiceUtilityBase ServiceUtility
        {
            get { return serviceProxy; }
        }

        /// <summary>
        /// Unlike the three properties above, this creates a new ServiceConfiguration on each
        /// access, so callers never share or cache a configuration object.
        /// </summary>
        protected override IConfiguration Configuration
        {
            get { return new ServiceConfiguration(); }
        }

        /// <summary>
        /// With WrappedRequest, the JSON body is an object whose members are named after the
        /// parameters, here customerId, wishListId and listings.
        /// </summary>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual WishListResponse AddItemsToWishListExtended(string customerId, string wishListId, IEnumerable<Listing> listings)
        {
            var response = new WishListResponse();

            // The checks do not stop at the first failure, so a request missing both ids gets two
            // errors in the same response.
            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            // An array is reused as it is, any other sequence is enumerated once into an array,
            // and null becomes an empty array. For example, a list of 2 listings becomes a
            // 2-element array, so products is never null.
            var products = listings as Listing[] ?? (listings ?? new Listing[0]).ToArray();
            // A null sequence and an empty one both produce the same ArgumentNullException error
            // for "listings".
            if (listings == null || !products.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listings")));
            }

            // The early return means the controller is never reached with a missing argument.
            if (response.HasErrors)
            {
                return response;
            }

            // The assignment sits inside the lambda, so WishList is set only if the controller
            // call returns. The call runs through ExecuteAfterRequestValidation, which passes this
            // same response to Utilities.ExecuteAndHandleExceptions.
            ExecuteAfterRequestValidation(response, () => response.WishList = this.Controller.AddItemsToWishList(wishListId, customerId, products));

            return response;
        }

        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual WishListResponse CreateWishListExtended(string customerId, string wishListName)
        {
            var response = new WishListResponse();

            // Only customerId is required here. A null or empty wishListName is passed on, unlike
            // the CreateWishList override, which rejects it.
            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            // The new WishList carries only the name. The customer goes to the controller as a
            // separate argument.
            var wishList = new WishList { Name = wishListName };
            ExecuteAfterRequestValidation(response, () => response.WishList = this.Controller.CreateWishList(wishList, customerId));

            return response;
        }

        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual WishListResponse GetWishListExtended(string customerId, string wishListId)
        {
            var response = new WishListResponse();

            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            // The shared static search engine is handed to the controller along with the ids.
            ExecuteAfterRequestValidation(response, () => response.WishList = this.Controller.GetWishList(wishListId, customerId, this.SearchEngine));

            return response;
        }

        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual WishListCollectionResponse GetWishListsForCurrentCustomerExtended(string customerId)
        {
            // Only the customer id is checked, and the controller returns the whole collection
            // into WishLists.
            var response = new WishListCollectionResponse();

            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            ExecuteAfterRequestValidation(response, () => response.WishLists = this.Controller.GetWishListsForCustomer(customerId, this.SearchEngine));

            return response;
        }

        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual NullResponse RemoveItemFromWishListExtended(string customerId, string wishListId, string listingId)
        {
            // NullResponse has no payload, so the caller learns of success or failure only through
            // its Errors.
            var response = new NullResponse();

            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            // All three ids are required, and each missing one adds its own error.
            if (string.IsNullOrEmpty(listingId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            // The controller's result, if any, is not kept. Only failures reach the response,
            // through the exception handling.
            ExecuteAfterRequestValidation(response, () => this.Controller.RemoveItemFromWishList(wishListId, customerId, listingId));

            return response;
        }

        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual WishListResponse UpdateItemsOnWishListExtended(string customerId, string wishListId, IEnumerable<Listing> listings)
        {
            var response = new WishListResponse();

            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            // The listings are materialized the same way as in AddItemsToWishListExtended, so the
            // controller gets an array that is enumerated only once.
            var products = listings as Listing[] ?? (listings ?? new Listing[0]).ToArray();
            if (listings == null || !products.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listings")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            // The updated wish list returned by the controller replaces the response payload.
            ExecuteAfterRequestValidation(response, () => response.WishList = this.Controller.UpdateItemsOnWishList(wishListId, customerId, products));

            return response;
        }

        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual WishListResponse UpdateWishListPropertiesExtended(string customerId, string wishListId, string wishListName, bool? isFavorite)
        {
            // Only customerId and wishListId are checked. wishListName and isFavorite may be null
            // and go through unchanged.
            var response = new WishListResponse();

            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            // A WishList is built from the request so the controller gets the id, name, favourite
            // flag and owner in one object. customerId is also passed separately in the call
            // below.
            var wishList = new WishList
            {
                Id = wishListId,
                Name = wishListName,
                IsFavorite = isFavorite,
                CustomerId = customerId
            };

            // The controller's returned wish list becomes the payload, and any exception is routed
            // through ExecuteAfterRequestValidation.
            ExecuteAfterRequestValidation(response, () => response.WishList = this.Controller.UpdateWishListProperties(wishList, customerId));

            return response;
        }

        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual NullResponse DeleteWishListExtended(string customerId, string wishListId)
        {
            // Both ids must be non-empty. The deletion itself returns nothing into the response.
            var response = new NullResponse();

            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            // The lambda assigns nothing, so a successful delete leaves the response with no
            // errors and no payload.
            ExecuteAfterRequestValidation(response, () => this.Controller.DeleteWishList(wishListId, customerId));

            return response;
        }

        /// <summary>
        /// These overrides of the base operations take no customerId. Each one puts argument checks
        /// in front of the base implementation and returns the error response without calling base
        /// when a check fails.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override WishListResponse AddItemsToWishList(string wishListId, IEnumerable<Listing> listings)
        {
            var response = new WishListResponse();

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            // The base call below receives this array, not the original sequence, so an enumerable
            // that can be read only once is not enumerated again.
            var products = listings as Listing[] ?? (listings ?? new Listing[0]).ToArray();
            if (listings == null || !products.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listings")));
            }

            // When there are no errors, the result is whatever the base implementation returns,
            // and the local response is discarded.
            return response.HasErrors ? response : base.AddItemsToWishList(wishListId, products);
        }

        [ExcludeFromCodeCoverage]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override WishListResponse CreateWishList(string wishListName)
        {
            var response = new WishListResponse();

            // An empty name is rejected here, although CreateWishListExtended accepts one.
            if (string.IsNullOrEmpty(wishListName))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListName")));
            }

            return response.HasErrors ? response : base.CreateWishList(wishListName);
        }

        [ExcludeFromCodeCoverage]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override NullResponse DeleteWishList(string wishListId)
        {
            // Only the id is checked before the base deletion runs.
            var response = new NullResponse();

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            return response.HasErrors ? response : base.DeleteWishList(wishListId);
        }

        [ExcludeFromCodeCoverage]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override WishListResponse GetWishList(string wishListId)
        {
            // A missing id returns the error response, and otherwise the base lookup's response is
            // returned unchanged.
            var response = new WishListResponse();

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            return response.HasErrors ? response : base.GetWishList(wishListId);
        }

        [ExcludeFromCodeCoverage]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.WishListCollectionResponse GetWishListsForCurrentCustomer()
        {
            // There are no arguments to check, so this override only forwards to the base
            // implementation.
            return base.GetWishListsForCurrentCustomer();
        }

        [ExcludeFromCodeCoverage]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override NullResponse RemoveItemFromWishList(string wishListId, string listingId)
        {
            // Both the wish list id and the listing id are required, and each missing one adds its
            // own error.
            var response = new NullResponse();

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            if (string.IsNullOrEmpty(listingId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingId")));
            }

            // Errors from both checks are returned together, and the base removal runs only when
            // both ids are present.
            return response.HasErrors ? response : base.RemoveItemFromWishList(wishListId, listingId);
        }

        [ExcludeFromCodeCoverage]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override WishListResponse UpdateItemsOnWishList(string wishListId, IEnumerable<Listing> listings)
        {
            // Same checks and array materialization as in the AddItemsToWishList override.
            var response = new WishListResponse();

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            var products = listings as Listing[] ?? (listings ?? new Listing[0]).ToArray();
            if (listings == null || !products.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listings")));
            }

            // The base update gets the materialized array, so the listings are enumerated only
            // once.
            return response.HasErrors ? response : base.UpdateItemsOnWishList(wishListId, products);
        }

        [ExcludeFromCodeCoverage]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override WishListResponse UpdateWishListProperties(string wishListId, string wishListName, bool? isFavorite)
        {
            // Only wishListId is checked. The name and the nullable favourite flag go to the base
            // unchanged.
            var response = new WishListResponse();

            if (string.IsNullOrEmpty(wishListId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("wishListId")));
            }

            return response.HasErrors ? response : base.UpdateWishListProperties(wishListId, wishListName, isFavorite);
        }

        /// <summary>
        /// Every Extended method in this class sends its controller call through here after its
        /// argument checks pass.
        /// </summary>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
        {
            // A null action is a coding error, not a bad request, so it throws instead of adding
            // an error to the response. Every call site in this class passes a non-null lambda.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // The same response object the caller returns is given to the helper, so anything the
            // helper records on it reaches the client.
            Utilities.ExecuteAndHandleExceptions(response, action);
        }
    }
}
