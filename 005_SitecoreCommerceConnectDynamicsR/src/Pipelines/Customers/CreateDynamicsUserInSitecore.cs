/*
 * Creates a commerce user in Sitecore during the create-user pipeline, building one from the
 * request when no user is already on the result. The constructor keeps its own reference to the
 * entity factory as well as passing it to the base class. The override builds or reuses the user,
 * stores it through the repository with the request password, then reloads it by user name so the
 * result carries the stored record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sitecore.Commerce.Data.Customers;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Pipelines.Customers.CreateUser;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Diagnostics;
using Sitecore.Commerce;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
    /// <summary>
    /// Defines the create external user in Commerce pipeline block.
    /// </summary>
    /// <seealso cref="Sitecore.Commerce.Pipelines.Customers.CreateUser.CreateUserInSitecore" />
    public class CreateDynamicsUserInSitecore : CreateUserInSitecore
    {
        /// <summary>
        /// Kept here so the override can build a new user; the constructor rejects null.
        /// </summary>
        private readonly IEntityFactory entityFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateDynamicsUserInSitecore"/> class.
        /// </summary>
        /// <param name="userRepository">The user repository.</param>
        /// <param name="entityFactory">The entity factory.</param>
        public CreateDynamicsUserInSitecore(IUserRepository userRepository, IEntityFactory entityFactory) : base(userRepository, entityFactory)
        {
            Assert.ArgumentNotNull(entityFactory, "entityFactory");

            this.entityFactory = entityFactory;
        }

        /// <summary>Creates the user.</summary>
        /// <param name="request">The request.</param>
        /// <param name="result">The result.</param>
        protected override void CreateUser(CreateUserRequest request, CreateUserResult result)
        {
            var user = result.CommerceUser;
            // A user already set on the result is stored as it is, without copying any request
            // fields onto it.
            if (user == null)
            {
                user = this.entityFactory.Create<CommerceUser>("CommerceUser");

                user.UserName = request.UserName;
                user.Email = request.Email;
                // Values that are null or not strings become empty strings, here and for the next
                // two names.
                user.FirstName = request.Properties["FirstName"] as string ?? string.Empty;
                user.LastName = request.Properties["LastName"] as string ?? string.Empty;
                user.ExternalId = request.Properties["ExternalId"] as string ?? string.Empty;
                // The new user is linked only to the shop named in the request.
                List<string> shops = new List<string>() { request.Shop.Name };
                user.Shops = new ReadOnlyCollection<string>(shops);
                user.CreationDate = DateTime.UtcNow;
            }

            this.UserRepository.Create(user, request.Password);
            // Reading the user back by name replaces the result's user with the repository's copy,
            // so values filled in on storage are returned.
            result.CommerceUser = this.UserRepository.Get(request.UserName);
        }
    }
}
