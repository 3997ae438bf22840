/*
 * Exercises account, customer and address calls of the framework's customer provider against the
 * loopback service that the xUnit collection fixture hosts. Each test builds its own data, either
 * a user name with a fresh GUID or a new back-office customer, except one that reads the seed
 * customer C0001, so no test depends on another running first. The constructor points the
 * connector at the hosted service before any provider call. Every access to Customers builds the
 * provider anew through the configuration factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Analytics.Data;
using Sitecore.Commerce.Automation.MarketingAutomation;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Services.Customers;
using Tests.TransactionService;
using Xunit;
using static Tests.Storefront.Storefront;

namespace Tests.Storefront
{
    /// <summary>
    /// Part 005's customer jobs through the framework's customer provider and 005's pipelines, against part 008 served
    /// on loopback.
    /// </summary>
    [Collection("TransactionService")]
    public class CustomerTests
    {
        /// <summary>
        /// Kept so the address test can create a back-office customer through the hosted service's
        /// own client.
        /// </summary>
        private readonly TransactionServiceHost host;

        /// <summary>
        /// xUnit passes the collection's shared host into every test instance; Connect rewrites the
        /// endpoint file only on its first call, guarded by a lock and a flag, so later
        /// constructions return at once.
        /// </summary>
        public CustomerTests(TransactionServiceHost host)
        {
            this.host = host;
            Connect(host);
        }

        /// <summary>
        /// Only the name varies between calls; password, e-mail and shop are fixed, and the
        /// returned user is null when creation fails, as the duplicate case shows.
        /// </summary>
        private static CommerceUser NewAccount(string name)
        {
            return Customers.CreateUser(new CreateUserRequest(name, "secret", "ann@example.com", "Storefront")).CommerceUser;
        }

        [Fact]
        public void AnAccountIsCreatedInTheBackOfficeTheUsersStoreAndItsContactAndCreatingItAgainAborts()
        {
            // The N format gives 32 hex digits without hyphens, so each run gets an unused name
            // under the CommerceUsers domain.
            var name = @"CommerceUsers\" + Guid.NewGuid().ToString("N");

            var user = NewAccount(name);

            // The back-office account number comes back as ExternalId, which the contact facet and
            // the later lookups are checked against.
            Assert.StartsWith("C1", user.ExternalId);
            Assert.Equal("5637144592", user.Properties["ChannelId"]);
            Assert.Equal(new[] { "Storefront" }, user.Shops);
            // The analytics contact is keyed by the full domain name, and its commerce facet
            // stores the same account number, linking the contact to the back-office customer.
            var contact = ContactRepository.Contacts.Single(c => c.Identifier == name);
            Assert.Equal(user.ExternalId, contact.GetFacet<IContactCommerceInfo>("ContactCommerceInfo").UserId);
            var read = Customers.GetUser(new GetUserRequest(name)).CommerceUser;
            Assert.Equal(new[] { user.ExternalId }, read.Customers);
            // An unknown user yields a null user rather than an exception.
            Assert.Null(Customers.GetUser(new GetUserRequest("nobody")).CommerceUser);

            // Same name again: the call reports failure with exactly one system message instead of
            // throwing, and that message names the e-mail address, not the user name.
            var again = Customers.CreateUser(new CreateUserRequest(name, "secret", "ann@example.com", "Storefront"));
            Assert.False(again.Success);
            Assert.Equal("User ann@example.com already exists", again.SystemMessages.Single().Message);
            Assert.Null(again.CommerceUser);
        }

        [Fact]
        public void AUserUpdateReachesTheBackOfficeCustomerAndACustomerUpdateSendsItsAccount()
        {
            var user = NewAccount(@"CommerceUsers\" + Guid.NewGuid().ToString("N"));
            user.FirstName = "Ann";
            user.LastName = "Lee";
            user.Properties["Phone"] = "425-555-0123";

            // UpdateUser carries the changed names and the Phone entry of Properties through to
            // the back-office customer, as the read that follows shows.
            Assert.True(Customers.UpdateUser(new UpdateUserRequest(user)).Success);

            var customer = Customers.GetCustomer(new GetCustomerRequest(user.ExternalId)).CommerceCustomer;
            Assert.Equal("Lee", customer.Properties["LastName"]);
            Assert.Equal("425-555-0123", customer.Properties["Phone"]);
            // Sending the customer back succeeds, yet a fresh read afterwards no longer carries
            // LastName in its properties, which the test pins down.
            Assert.True(Customers.UpdateCustomer(new UpdateCustomerRequest(customer)).Success);
            Assert.Null(Customers.GetCustomer(new GetCustomerRequest(user.ExternalId)).CommerceCustomer.Properties["LastName"]);
        }

        [Fact]
        public void ACustomerCarriesTheProfilesBackOfficePropertiesAndItsPrimaryAddress()
        {
            var customer = Customers.GetCustomer(new GetCustomerRequest("C0001")).CommerceCustomer;

            Assert.Equal("C0001", customer.ExternalId);
            Assert.Equal("Karen", customer.Properties["FirstName"]);
            Assert.Equal("425-555-0100", customer.Properties["Phone"]);
            // PrimaryAddress is held as a CommerceParty object in the property bag, not as the
            // flattened string the host's profile shows.
            Assert.Equal("Redmond", ((CommerceParty)customer.Properties["PrimaryAddress"]).City);
            // The id lives only in ExternalId and is not copied into the property bag.
            Assert.Null(customer.Properties["ExternalId"]);

            // Unlike GetUser, an unknown customer id makes the call fail as well as return no
            // customer.
            var unknown = Customers.GetCustomer(new GetCustomerRequest("C-none"));
            Assert.False(unknown.Success);
            Assert.Null(unknown.CommerceCustomer);
        }

        [Fact]
        public void AddressesAreAddedReadUpdatedAndRemoved()
        {
            // A customer with only ExternalId set is enough for the party calls; NewCustomer
            // creates it through the service's client, so it starts with no addresses.
            var customer = new CommerceCustomer { ExternalId = NewCustomer(this.host) };
            var work = new CommerceParty { Name = "Work", Address1 = "400 Pine Street", City = "Seattle", State = "WA", ZipPostalCode = "98101", Country = "USA" };

            Assert.True(Customers.AddParties(new AddPartiesRequest(customer, new List<Party> { work })).Success);
            var added = (CommerceParty)Customers.GetParties(new GetPartiesRequest(customer)).Parties.Single();
            Assert.Equal("400 Pine Street", added.Address1);

            added.Address1 = "500 Pike Street";
            // The party passed back is the one read from the service, so the update changes that
            // address rather than adding another, as the following Single confirms.
            Assert.True(Customers.UpdateParties(new UpdatePartiesRequest(customer, new List<Party> { added })).Success);
            Assert.Equal("500 Pike Street", Customers.GetParties(new GetPartiesRequest(customer)).Parties.Single().Address1);

            // Removal takes the same read-back party; the empty list afterwards shows nothing else
            // was left.
            Assert.True(Customers.RemoveParties(new RemovePartiesRequest(customer, new List<Party> { added })).Success);
            Assert.Empty(Customers.GetParties(new GetPartiesRequest(customer)).Parties);
        }
    }
}
