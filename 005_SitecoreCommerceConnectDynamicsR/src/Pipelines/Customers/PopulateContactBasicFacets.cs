/*
 * Copies the Sitecore user profile's user_id into the ContactCommerceInfo facet of the analytics
 * contact for a newly created commerce user; the contact is identified by that user's name.
 * Process reads the CreateUserResult and locks the contact through the configured contact
 * repository under a lease owner made for that user. It passes the contact to UpdateFacets and
 * saves it with the same owner. It does nothing when contacts are disabled, when the lock is not
 * won in time, or when no contact comes back.
 */
using Sitecore.Analytics;
using Sitecore.Analytics.Data;
using Sitecore.Analytics.DataAccess;
using Sitecore.Analytics.Model;
using Sitecore.Analytics.Tracking;
using Sitecore.Commerce.Automation.MarketingAutomation;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Data.Customers;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Pipelines.Customers.Common;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Configuration;
using Sitecore.Diagnostics;
using Sitecore.Security;
using Sitecore.Security.Accounts;
using System;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
    public class PopulateContactBasicFacets : UserPipelineProcessor
    {
        /// <summary>
        /// Prefixed to the user identifier so each user's lock has its own owner name; for a user
        /// name U the owner becomes this prefix followed by U.
        /// </summary>
        protected const string LeaseOwnerPrefix = "DynamicsRetail-PopulateContactBasicFacets-";

        public PopulateContactBasicFacets(IUserRepository userRepository, Sitecore.Commerce.Entities.IEntityFactory entityFactory)
            : base(userRepository)
        {
            Assert.ArgumentNotNull(entityFactory, "entityFactory");
            this.EntityFactory = entityFactory;
        }

        public Sitecore.Commerce.Entities.IEntityFactory EntityFactory { get; set; }

        public override void Process(ServicePipelineArgs args)
        {
            if (!CommerceAutomationHelper.ContactsEnabled)
            {
                return;
            }

            var result = (CreateUserResult)args.Result;
            // The true argument makes creation fail when no "contactRepository" object is
            // configured, and ResultNotNull fails when the object is not a ContactRepositoryBase.
            var contactRepository = Assert.ResultNotNull(Factory.CreateObject("contactRepository", true) as ContactRepositoryBase);
            var userIdentifier = this.GetUserIdentifier(result);
            var leaseOwner = new LeaseOwner(LeaseOwnerPrefix + userIdentifier, LeaseOwnerType.WebCluster);

            // Waits at most three seconds for the lock; any status other than Success returns
            // without touching the contact.
            LockAttemptResult<Contact> contactLockResult = contactRepository.TryLoadContact(userIdentifier, leaseOwner, TimeSpan.FromSeconds(3));

            if (contactLockResult.Status != LockAttemptStatus.Success)
            {
                return;
            }

            Contact contact = contactLockResult.Object;

            if (contact == null)
            {
                return;
            }

            this.UpdateFacets(contact, result);
            // Saves with the lease owner that took the lock in TryLoadContact.
            contactRepository.SaveContact(contact, new ContactSaveOptions(true, leaseOwner, null));
        }

        protected virtual void UpdateFacets(Contact contact, CreateUserResult createUserResult)
        {
            var commerceInfo = contact.GetFacet<IContactCommerceInfo>("ContactCommerceInfo");

            var userProfile = this.GetUserProfile(createUserResult.CommerceUser.UserName);

            // Overwrites any UserId already on the facet with the profile's user_id value.
            commerceInfo.UserId = userProfile["user_id"];
        }

        protected virtual UserProfile GetUserProfile(string userName)
        {
            // The true argument loads the user as authenticated.
            return User.FromName(userName, true).Profile;
        }

        protected virtual string GetUserIdentifier(CreateUserResult result)
        {
            // The same value serves as the contact identifier and as the lease owner suffix.
            return result.CommerceUser.UserName;
        }
    }
}
