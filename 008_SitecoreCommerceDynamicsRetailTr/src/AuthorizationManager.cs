/*
 * Implements IAuthorizationManager for user-to-customer maps without any storage. Reads report
 * success with a new empty map, and creating a pending map returns a new empty map whatever
 * arguments are passed. Update, create and delete return without doing anything.
 */
namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>
    /// This class provides all the operations for UserCustomerMap data manipualtion.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AuthorizationManager : IAuthorizationManager
    {
        public bool TryReadCustomerMap(string userId, out UserCustomerMap userCustomerMap)
        {
            // The out value is never null, so a caller that checks the returned true and then uses
            // the map gets an empty object.
            userCustomerMap = new UserCustomerMap();
            return true;
        }

        public UserCustomerMap CreatePendingUserCustomerMap(string userId, string customerId, string xmlData)
        {
            return new UserCustomerMap();
        }

        public void UpdateUserCustomerMap(UserCustomerMap userCustomerMap)
        {
        }

        public void CreateUserCustomerMap(UserCustomerMap userCustomerMap)
        {
        }

        public void DeleteUserCustomerMap(string userId)
        {
        }
    }
}
