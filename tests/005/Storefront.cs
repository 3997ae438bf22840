using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Sitecore.Commerce.Connect.CommerceServer.Orders;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.DynamicsRetail.TransactionService;
using Sitecore.Commerce.Data.Customers;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Services.Carts;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Configuration;
using Tests.TransactionService;
using OrderServiceProvider = Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders.CommerceOrderServiceProvider;

namespace Tests.Storefront
{
    /// <summary>
    /// What the storefront does before it calls part 005 through the framework's providers: it points the connector's
    /// client endpoints at the Transaction Service the collection serves, and builds carts and lines as the framework's
    /// entity factory would.
    /// </summary>
    public static class Storefront
    {
        public const string Belt = "22565421001", Shoes = "22565421002", GiftCard = "22565421004";

        private static readonly object Connected = new object();

        private static bool connected;

        public static CommerceCartServiceProvider Carts => (CommerceCartServiceProvider)Factory.CreateObject("cartServiceProvider", true);

        public static OrderServiceProvider Orders => (OrderServiceProvider)Factory.CreateObject("orderServiceProvider", true);

        public static CustomerServiceProvider Customers => (CustomerServiceProvider)Factory.CreateObject("customerServiceProvider", true);

        /// <summary>
        /// Rewrites the addresses of the tests' own endpoint file (read at the first call) to the served service.
        /// </summary>
        public static void Connect(TransactionServiceHost host)
        {
            lock (Connected)
            {
                if (connected)
                    return;
                Connect(host, AppDomain.CurrentDomain.BaseDirectory);
                connected = true;
            }
        }

        /// <summary>
        /// Rewrites the addresses of the connector's endpoint file under a program's folder to the served service.
        /// </summary>
        public static void Connect(TransactionServiceHost host, string folder)
        {
            var file = Path.Combine(folder, "App_Config", "DynamicsRetail.Connectors.Services.config");
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "http://127\\.0\\.0\\.1:\\d+/", host.BaseUrl));
        }

        /// <summary>A new cart of an anonymous visitor (user id a GUID) or of a signed-in customer (the account number).</summary>
        public static CommerceCart NewCart(string userId = null)
        {
            userId = userId ?? Guid.NewGuid().ToString();
            return new CommerceCart { ExternalId = Guid.NewGuid().ToString("N"), ShopName = "Storefront", UserId = userId, CustomerId = userId };
        }

        public static CommerceCartLine Line(string productId, uint quantity)
        {
            var line = new CommerceCartLine { Quantity = quantity, Product = new CommerceCartProduct { ProductId = productId, ProductCatalog = "Retail" } };
            line.Properties["ProductUrl"] = "/p/" + productId;
            return line;
        }

        public static Cart AddLines(Cart cart, params CartLine[] lines)
        {
            return Carts.AddCartLines(new AddCartLinesRequest(cart, lines)).Cart;
        }

        public static CartLine LineOf(Cart cart, string productId)
        {
            return cart.Lines.Single(l => l.Product.ProductId == productId);
        }

        /// <summary>A new customer of the back office, for a signed-in visitor.</summary>
        public static string NewCustomer(TransactionServiceHost host)
        {
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            return host.Client<IExtendedCustomerService>("CustomerService").CreateCustomerExtended(email, "Ann", "Lee", email).AccountNumber;
        }

        /// <summary>
        /// A storefront user kept in the host's users store as the storefront's registration leaves it (the back office's
        /// seed customer C0001, Karen Berg); returns the user's name without its domain.
        /// </summary>
        public static string StoredUser()
        {
            var name = "u" + Guid.NewGuid().ToString("N");
            var user = new CommerceUser { UserName = @"CommerceUsers\" + name, ExternalId = "C0001", FirstName = "Karen", LastName = "Berg", Shops = Array.AsReadOnly(new[] { "Storefront" }) };
            ((IUserRepository)Factory.CreateObject("sitecoreUserRepository", true)).Create(user, "secret");
            return name;
        }

        /// <summary>Runs the action as the signed-in user that the host's request would carry.</summary>
        public static void SignedIn(Action action)
        {
            Sitecore.Context.User = Sitecore.Security.Accounts.User.FromName(@"CommerceUsers\ann", true);
            try
            {
                action();
            }
            finally
            {
                Sitecore.Context.User = null;
            }
        }
    }
}
