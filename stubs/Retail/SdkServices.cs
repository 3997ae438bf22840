// Stand-in for the retail e-commerce SDK services (Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services): the WCF contracts
// and service bases that a storefront's services subclass, and their responses. Cart, checkout, customer and order
// ids of the base operations come from the storefront's cookies, through its ServiceUtilityBase.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services
{
    [DataContract]
    public class ResponseError
    {
        [DataMember]
        public string ErrorCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public string ExtendedErrorMessage { get; set; }

        [DataMember]
        public string Source { get; set; }

        [DataMember]
        public string StackTrace { get; set; }
    }

    [DataContract]
    public class ServiceResponse
    {
        public ServiceResponse()
        {
            this.Errors = new Collection<ResponseError>();
        }

        [DataMember]
        public bool CanRetry { get; set; }

        [DataMember]
        public Collection<ResponseError> Errors { get; set; }

        [DataMember]
        public string RedirectUrl { get; set; }

        public bool HasErrors => this.Errors != null && this.Errors.Count > 0;

        public void AddError(string errorCode, string format, params object[] args)
        {
            this.Errors.Add(new ResponseError { ErrorCode = errorCode, ErrorMessage = string.Format(CultureInfo.InvariantCulture, format, args) });
        }
    }

    [DataContract]
    public class NullResponse : ServiceResponse
    {
    }

    [DataContract]
    public class StringResponse : ServiceResponse
    {
        [DataMember]
        public string Value { get; set; }
    }

    [DataContract]
    public class BooleanResponse : ServiceResponse
    {
        [DataMember]
        public bool Value { get; set; }
    }

    [DataContract]
    public class ShoppingCartResponse : ServiceResponse
    {
        [DataMember]
        public ShoppingCart ShoppingCart { get; set; }
    }

    [DataContract]
    public class KitConfigurationResponse : ServiceResponse
    {
    }

    [DataContract]
    public class KitComponentVariantResponse : ServiceResponse
    {
    }

    [DataContract]
    public class DeliveryOptionsResponse : ServiceResponse
    {
        [DataMember]
        public Collection<DeliveryOption> DeliveryOptions { get; set; }

        [DataMember]
        public Collection<LineDeliveryOption> LineDeliveryOptions { get; set; }

        public void SetDeliveryOptions(IEnumerable<DeliveryOption> deliveryOptions)
        {
            this.DeliveryOptions = new Collection<DeliveryOption>(deliveryOptions.ToList());
        }

        public void SetLineDeliveryOptions(IEnumerable<LineDeliveryOption> lineDeliveryOptions)
        {
            this.LineDeliveryOptions = new Collection<LineDeliveryOption>(lineDeliveryOptions.ToList());
        }
    }

    [DataContract]
    public class DeliveryPreferenceResponse : ServiceResponse
    {
        [DataMember]
        public CartDeliveryPreferences CartDeliveryPreferences { get; set; }
    }

    [DataContract]
    public class CreateSalesOrderResponse : ServiceResponse
    {
        [DataMember]
        public string OrderNumber { get; set; }
    }

    [DataContract]
    public class PaymentCardTypesResponse : ServiceResponse
    {
        [DataMember]
        public Collection<CardTypeInfo> CardTypes { get; set; }
    }

    [DataContract]
    public class GiftCardResponse : ServiceResponse
    {
        [DataMember]
        public GiftCardInformation GiftCardInformation { get; set; }
    }

    [DataContract]
    public class ChannelInfoResponse : ServiceResponse
    {
        [DataMember]
        public ChannelConfiguration ChannelConfiguration { get; set; }
    }

    [DataContract]
    public class TenderTypesResponse : ServiceResponse
    {
        [DataMember]
        public Collection<TenderType> TenderTypes { get; set; }

        [DataMember]
        public bool HasCreditCardPayment { get; set; }

        [DataMember]
        public bool HasGiftCardPayment { get; set; }

        [DataMember]
        public bool HasLoyaltyCardPayment { get; set; }

        /// <summary>Keeps the tender types and tells which kinds of payment they offer.</summary>
        public void SetTenderTypes(IEnumerable<TenderType> tenderTypes)
        {
            this.TenderTypes = new Collection<TenderType>(tenderTypes.ToList());
            this.HasCreditCardPayment = this.TenderTypes.Any(t => t.Kind == "CreditCard");
            this.HasGiftCardPayment = this.TenderTypes.Any(t => t.Kind == "GiftCard");
            this.HasLoyaltyCardPayment = this.TenderTypes.Any(t => t.Kind == "LoyaltyCard");
        }
    }

    [DataContract]
    public class CountryInfoResponse : ServiceResponse
    {
        [DataMember]
        public Collection<CountryRegionInfo> Countries { get; set; }
    }

    [DataContract]
    public class StateProvinceInfoResponse : ServiceResponse
    {
        [DataMember]
        public Collection<StateProvinceInfo> StateProvinces { get; set; }
    }

    [DataContract]
    public class CustomerResponse : ServiceResponse
    {
        [DataMember]
        public Customer Customer { get; set; }
    }

    [DataContract]
    public class AddressCollectionResponse : ServiceResponse
    {
        [DataMember]
        public Collection<Address> Addresses { get; set; }
    }

    [DataContract]
    public class LoyaltyCardResponse : ServiceResponse
    {
        [DataMember]
        public LoyaltyCard LoyaltyCard { get; set; }
    }

    [DataContract]
    public class LoyaltyCardsResponse : ServiceResponse
    {
        [DataMember]
        public Collection<LoyaltyCard> LoyaltyCards { get; set; }
    }

    [DataContract]
    public class LoyaltyCardTransactionsResponse : ServiceResponse
    {
        [DataMember]
        public Collection<LoyaltyCardTransaction> LoyaltyCardTransactions { get; set; }
    }

    [DataContract]
    public class ListingPriceResponse : ServiceResponse
    {
        private List<ListingPrice> listingPrices;

        /// <summary>The prices, kept as a list whatever sequence is assigned.</summary>
        [DataMember]
        public IEnumerable<ListingPrice> ListingPrices
        {
            get { return this.listingPrices; }
            set { this.listingPrices = value?.ToList(); }
        }
    }

    [DataContract]
    public class WishListResponse : ServiceResponse
    {
        [DataMember]
        public WishList WishList { get; set; }
    }

    [DataContract]
    public class WishListCollectionResponse : ServiceResponse
    {
        [DataMember]
        public Collection<WishList> WishLists { get; set; }
    }

    [DataContract]
    public class StoreLocationResponse : ServiceResponse
    {
        [DataMember]
        public Collection<StoreProductAvailability> Stores { get; set; }
    }

    [DataContract]
    public class StoreProductAvailabilityResponse : ServiceResponse
    {
        [DataMember]
        public Collection<StoreProductAvailability> Stores { get; set; }
    }

    [DataContract]
    public class ListingAvailableQuantityResponse : ServiceResponse
    {
        [DataMember]
        public Collection<ListingAvailableQuantity> ListingAvailableQuantities { get; set; }
    }

    /// <summary>What the storefront knows of its session: culture, customer, cart ids in persistence storage.</summary>
    public abstract class ServiceUtilityBase
    {
        public abstract string GetCulture();

        public abstract string GetCurrentCustomerId(bool isMandatory);

        public abstract string GetUserName();

        public abstract string GetUserEmail();

        public abstract string GetUserIdentifier();

        public abstract bool IsAssociated();

        public abstract void AddCustomClaims(string customerId);

        public abstract SessionType GetSessionType();

        public abstract string GetShoppingCartIdFromPersistenceStorage(SessionType sessionType);

        public abstract string GetCheckoutCartIdFromPersistenceStorage(SessionType sessionType);

        public abstract void SetCartIdInPersistenceStorage(SessionType sessionType, CartType cartType, string cartId);

        public abstract void ClearShoppingCartIdInPersistenceStorage();

        public abstract void ClearCheckoutCartIdInPersistenceStorage();
    }

    /// <summary>
    /// What every service base shares: the storefront's parts, the controller, and the ways to run an operation.
    /// </summary>
    public abstract class ServiceBase<TController>
        where TController : ControllerBase, new()
    {
        private TController controller;

        protected abstract ISearchEngine SearchEngine { get; }

        protected abstract IProductValidator ProductValidator { get; }

        protected abstract ServiceUtilityBase ServiceUtility { get; }

        protected abstract IConfiguration Configuration { get; }

        protected TController Controller
        {
            get
            {
                if (this.controller == null)
                {
                    this.controller = this.CreateController();
                    this.controller.SetConfiguration(this.Configuration);
                }

                return this.controller;
            }
        }

        protected virtual TController CreateController()
        {
            return new TController();
        }

        /// <summary>Runs the action and puts its failures into the response.</summary>
        protected abstract void ExecuteAfterRequestValidation(ServiceResponse response, Action action);

        protected virtual void Execute(ServiceResponse response, Action action)
        {
            this.ExecuteAfterRequestValidation(response, action);
        }

        /// <summary>Runs the action for the current customer.</summary>
        protected virtual void ExecuteForAuthorizedUser(ServiceResponse response, Action<string> action)
        {
            this.ExecuteAfterRequestValidation(response, () => action(this.ServiceUtility.GetCurrentCustomerId(true)));
        }

        protected TResponse Respond<TResponse>(Action<TResponse> action)
            where TResponse : ServiceResponse, new()
        {
            var response = new TResponse();
            this.ExecuteAfterRequestValidation(response, () => action(response));
            return response;
        }

        protected TResponse RespondForUser<TResponse>(Action<TResponse, string> action)
            where TResponse : ServiceResponse, new()
        {
            var response = new TResponse();
            this.ExecuteForAuthorizedUser(response, customerId => action(response, customerId));
            return response;
        }

        /// <summary>The session's shopping or checkout cart id.</summary>
        protected string CartId(bool isCheckoutSession)
        {
            var sessionType = this.ServiceUtility.GetSessionType();
            return isCheckoutSession ? this.ServiceUtility.GetCheckoutCartIdFromPersistenceStorage(sessionType) : this.ServiceUtility.GetShoppingCartIdFromPersistenceStorage(sessionType);
        }

        protected string CustomerId => this.ServiceUtility.GetCurrentCustomerId(false);
    }

    [ServiceContract]
    public interface IShoppingCartService
    {
        [OperationContract]
        ShoppingCartResponse GetShoppingCart(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse AddItems(bool isCheckoutSession, IEnumerable<Listing> listings, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse RemoveItems(bool isCheckoutSession, IEnumerable<string> lineIds, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse UpdateItems(bool isCheckoutSession, IEnumerable<TransactionItem> items, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse GetPromotions(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse AddOrRemovePromotionCode(bool isCheckoutSession, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse CommenceCheckout(ShoppingCartDataLevel dataLevel);

        [OperationContract]
        KitConfigurationResponse GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, IEnumerable<KitLine> kitLines);

        [OperationContract]
        KitComponentVariantResponse GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId);
    }

    public abstract class ShoppingCartServiceBase : ServiceBase<ShoppingCartController>, IShoppingCartService
    {
        public virtual ShoppingCartResponse GetShoppingCart(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = string.IsNullOrEmpty(this.CartId(isCheckoutSession))
                ? this.Controller.GetActiveShoppingCart(this.CustomerId, dataLevel, this.ProductValidator, this.SearchEngine)
                : this.Controller.GetShoppingCart(this.CartId(isCheckoutSession), this.CustomerId, dataLevel, this.ProductValidator, this.SearchEngine));
        }

        public virtual ShoppingCartResponse AddItems(bool isCheckoutSession, IEnumerable<Listing> listings, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r =>
            {
                r.ShoppingCart = this.Controller.AddItems(this.CartId(isCheckoutSession), this.CustomerId, listings, dataLevel, this.ProductValidator, this.SearchEngine);
                this.ServiceUtility.SetCartIdInPersistenceStorage(this.ServiceUtility.GetSessionType(), isCheckoutSession ? CartType.CheckoutCart : CartType.Shopping, r.ShoppingCart.CartId);
            });
        }

        public virtual ShoppingCartResponse RemoveItems(bool isCheckoutSession, IEnumerable<string> lineIds, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = this.Controller.RemoveItems(this.CartId(isCheckoutSession), this.CustomerId, lineIds, dataLevel, this.ProductValidator, this.SearchEngine));
        }

        public virtual ShoppingCartResponse UpdateItems(bool isCheckoutSession, IEnumerable<TransactionItem> items, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = this.Controller.UpdateItems(this.CartId(isCheckoutSession), this.CustomerId, items, dataLevel, this.ProductValidator, this.SearchEngine));
        }

        public virtual ShoppingCartResponse GetPromotions(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = this.Controller.GetAllPromotionsForShoppingCart(this.CartId(isCheckoutSession), dataLevel, this.ProductValidator, this.SearchEngine));
        }

        public virtual ShoppingCartResponse AddOrRemovePromotionCode(bool isCheckoutSession, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = this.Controller.AddOrRemovePromotionCode(this.CartId(isCheckoutSession), this.CustomerId, promotionCode, isAdd, dataLevel, this.ProductValidator, this.SearchEngine));
        }

        /// <summary>Starts checkout with a copy of the shopping cart, whose id then goes to persistence storage.</summary>
        public virtual ShoppingCartResponse CommenceCheckout(ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r =>
            {
                r.ShoppingCart = this.Controller.CommenceCheckout(this.CartId(false), this.CustomerId, dataLevel, this.ProductValidator, this.SearchEngine);
                this.ServiceUtility.SetCartIdInPersistenceStorage(this.ServiceUtility.GetSessionType(), CartType.CheckoutCart, r.ShoppingCart.CartId);
            });
        }

        public virtual KitConfigurationResponse GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, IEnumerable<KitLine> kitLines)
        {
            // In this stub every kit line becomes an empty KitLineProductProperty, so no line's
            // values reach the search engine, and the search engine's result is thrown away. The
            // response therefore never carries kit data, unlike the SDK, whose service returns the
            // kit configuration it looks up.
            return this.Respond<KitConfigurationResponse>(r => this.SearchEngine.GetKitVariantProductInfo(kitProductMasterIdentifier, catalogId, kitLines.Select(l => new KitLineProductProperty()).ToList()));
        }

        public virtual KitComponentVariantResponse GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId)
        {
            // The variants the search engine finds are listed and then dropped in this stub, so
            // the response holds only errors, unlike the SDK, which returns the kit component
            // variants it finds.
            return this.Respond<KitComponentVariantResponse>(r => this.SearchEngine.GetKitComponentVariants(kitComponentProductId, kitComponentParentId, parentKitId, kitComponentLineId, catalogId).ToList());
        }
    }

    [ServiceContract]
    public interface ICheckoutService
    {
        [OperationContract]
        DeliveryOptionsResponse GetDeliveryOptionsInfo();

        [OperationContract]
        DeliveryPreferenceResponse GetDeliveryPreferences();

        [OperationContract]
        DeliveryOptionsResponse GetOrderDeliveryOptionsForShipping(Address shipToAddress);

        [OperationContract]
        DeliveryOptionsResponse GetLineDeliveryOptionsForShipping(IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo);

        [OperationContract]
        ShoppingCartResponse SetOrderDeliveryOption(SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse SetLineDeliveryOptions(IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        CreateSalesOrderResponse CreateOrder(IEnumerable<TenderDataLine> tenderDataLine, string emailAddress);

        [OperationContract]
        PaymentCardTypesResponse GetPaymentCardTypes();

        [OperationContract]
        GiftCardResponse GetGiftCardInformation(string giftCardId);

        [OperationContract]
        BooleanResponse IsAuthenticatedSession();

        [OperationContract]
        StringResponse GetUserEmail();
    }

    public abstract class CheckoutServiceBase : ServiceBase<CheckoutController>, ICheckoutService
    {
        public virtual DeliveryOptionsResponse GetDeliveryOptionsInfo()
        {
            return this.Respond<DeliveryOptionsResponse>(r => r.SetDeliveryOptions(this.Controller.GetDeliveryOptionsInfo()));
        }

        public virtual DeliveryPreferenceResponse GetDeliveryPreferences()
        {
            return this.Respond<DeliveryPreferenceResponse>(r => r.CartDeliveryPreferences = this.Controller.GetDeliveryPreferences(this.CartId(true)));
        }

        public virtual DeliveryOptionsResponse GetOrderDeliveryOptionsForShipping(Address shipToAddress)
        {
            return this.Respond<DeliveryOptionsResponse>(r => r.SetDeliveryOptions(this.Controller.GetOrderDeliveryOptionsForShipping(this.CartId(true), this.CustomerId, shipToAddress)));
        }

        public virtual DeliveryOptionsResponse GetLineDeliveryOptionsForShipping(IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo)
        {
            return this.Respond<DeliveryOptionsResponse>(r => r.SetLineDeliveryOptions(this.Controller.GetLineDeliveryOptionsForShipping(this.CartId(true), this.CustomerId, selectedLineShippingInfo)));
        }

        public virtual ShoppingCartResponse SetOrderDeliveryOption(SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = this.Controller.SetOrderDeliveryOption(this.CartId(true), this.CustomerId, selectedDeliveryOption, this.ProductValidator, this.SearchEngine, dataLevel));
        }

        public virtual ShoppingCartResponse SetLineDeliveryOptions(IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = this.Controller.SetLineDeliveryOptions(this.CartId(true), this.CustomerId, selectedLineDeliveryOptions, this.ProductValidator, this.SearchEngine, dataLevel));
        }

        /// <summary>Places the order from the checkout cart, whose id then leaves persistence storage.</summary>
        public virtual CreateSalesOrderResponse CreateOrder(IEnumerable<TenderDataLine> tenderDataLine, string emailAddress)
        {
            return this.Respond<CreateSalesOrderResponse>(r =>
            {
                r.OrderNumber = this.Controller.CreateOrder(this.CartId(true), this.CustomerId, tenderDataLine, emailAddress, emailAddress);
                this.ServiceUtility.ClearCheckoutCartIdInPersistenceStorage();
            });
        }

        public virtual PaymentCardTypesResponse GetPaymentCardTypes()
        {
            return this.Respond<PaymentCardTypesResponse>(r => r.CardTypes = this.Controller.GetPaymentCardTypes());
        }

        public virtual GiftCardResponse GetGiftCardInformation(string giftCardId)
        {
            return this.Respond<GiftCardResponse>(r => r.GiftCardInformation = this.Controller.GetGiftCardInformation(giftCardId));
        }

        public virtual BooleanResponse IsAuthenticatedSession()
        {
            return this.Respond<BooleanResponse>(r => r.Value = this.ServiceUtility.IsAssociated());
        }

        public virtual StringResponse GetUserEmail()
        {
            return this.Respond<StringResponse>(r => r.Value = this.ServiceUtility.GetUserEmail());
        }
    }

    [ServiceContract]
    public interface IChannelService
    {
        [OperationContract]
        ChannelInfoResponse GetChannelConfiguration();

        [OperationContract]
        TenderTypesResponse GetChannelTenderTypes();

        [OperationContract]
        CountryInfoResponse GetChannelCountryRegionInfo();

        [OperationContract]
        StateProvinceInfoResponse GetStateProvinceInfo(string countryCode);
    }

    public abstract class ChannelServiceBase : ServiceBase<ChannelController>, IChannelService
    {
        public virtual ChannelInfoResponse GetChannelConfiguration()
        {
            return this.Respond<ChannelInfoResponse>(r => r.ChannelConfiguration = this.Controller.GetChannelConfiguration());
        }

        public virtual TenderTypesResponse GetChannelTenderTypes()
        {
            return this.Respond<TenderTypesResponse>(r => r.SetTenderTypes(this.Controller.GetTenderTypes()));
        }

        public virtual CountryInfoResponse GetChannelCountryRegionInfo()
        {
            return this.Respond<CountryInfoResponse>(r => r.Countries = this.Controller.GetCountryRegionInfo());
        }

        public virtual StateProvinceInfoResponse GetStateProvinceInfo(string countryCode)
        {
            return this.Respond<StateProvinceInfoResponse>(r => r.StateProvinces = this.Controller.GetStateProvinceInfo(countryCode));
        }
    }

    [ServiceContract]
    public interface ICustomerService
    {
        [OperationContract]
        CustomerResponse GetCustomer();

        [OperationContract]
        CustomerResponse CreateCustomer(Customer customer);

        [OperationContract]
        CustomerResponse CreateCustomerByEmail(string emailAddress, string activationToken);

        [OperationContract]
        bool SearchCustomers(string emailAddress);

        [OperationContract]
        NullResponse UpdateCustomer(Customer customer);

        [OperationContract]
        AddressCollectionResponse GetAddresses();

        [OperationContract]
        NullResponse UpdateAddresses(IEnumerable<Address> addresses);

        [OperationContract]
        StringResponse AssociateCustomer(string email, string givenName, string surname, string userId);
    }

    public abstract class CustomerServiceBase : ServiceBase<CustomerController>, ICustomerService
    {
        public virtual CustomerResponse GetCustomer()
        {
            return this.RespondForUser<CustomerResponse>((r, customerId) => r.Customer = this.Controller.GetCustomer(customerId));
        }

        public virtual CustomerResponse CreateCustomer(Customer customer)
        {
            return this.Respond<CustomerResponse>(r => r.Customer = this.Controller.CreateCustomer(customer));
        }

        public virtual CustomerResponse CreateCustomerByEmail(string emailAddress, string activationToken)
        {
            return this.Respond<CustomerResponse>(r => r.Customer = this.Controller.CreateCustomerByEmail(emailAddress, activationToken, this.Controller.SearchCustomersAndReturnCustomerId(emailAddress)));
        }

        public virtual bool SearchCustomers(string emailAddress)
        {
            return this.Controller.SearchCustomersAndReturnCustomerId(emailAddress) != null;
        }

        public virtual NullResponse UpdateCustomer(Customer customer)
        {
            return this.Respond<NullResponse>(r => this.Controller.UpdateCustomer(customer));
        }

        public virtual AddressCollectionResponse GetAddresses()
        {
            return this.RespondForUser<AddressCollectionResponse>((r, customerId) => r.Addresses = this.Controller.GetAddresses(customerId));
        }

        public virtual NullResponse UpdateAddresses(IEnumerable<Address> addresses)
        {
            return this.RespondForUser<NullResponse>((r, customerId) => this.Controller.UpdateAddresses(customerId, addresses));
        }

        public virtual StringResponse AssociateCustomer(string email, string givenName, string surname, string userId)
        {
            return this.Respond<StringResponse>(r => r.Value = this.Controller.AssociateCustomer(email, givenName, surname, userId));
        }
    }

    [ServiceContract]
    public interface ILoyaltyService
    {
        [OperationContract]
        ShoppingCartResponse GenerateLoyaltyCardId(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        LoyaltyCardsResponse GetLoyaltyCards();

        [OperationContract]
        LoyaltyCardResponse GetLoyaltyCardStatus(string loyaltyCardNumber);

        [OperationContract]
        LoyaltyCardsResponse GetAllLoyaltyCardsStatus();

        [OperationContract]
        LoyaltyCardTransactionsResponse GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, int topRows);

        [OperationContract]
        ShoppingCartResponse UpdateLoyaltyCardId(bool isCheckoutSession, string loyaltyCardId, ShoppingCartDataLevel dataLevel);
    }

    public abstract class LoyaltyServiceBase : ServiceBase<LoyaltyController>, ILoyaltyService
    {
        public virtual ShoppingCartResponse GenerateLoyaltyCardId(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = this.Controller.GenerateLoyaltyCardId(this.CartId(isCheckoutSession), this.CustomerId, dataLevel, this.ProductValidator, this.SearchEngine));
        }

        public virtual LoyaltyCardsResponse GetLoyaltyCards()
        {
            return this.RespondForUser<LoyaltyCardsResponse>((r, customerId) => r.LoyaltyCards = this.Controller.GetLoyaltyCards(customerId));
        }

        public virtual LoyaltyCardResponse GetLoyaltyCardStatus(string loyaltyCardNumber)
        {
            return this.Respond<LoyaltyCardResponse>(r => r.LoyaltyCard = this.Controller.GetLoyaltyCardStatus(loyaltyCardNumber));
        }

        public virtual LoyaltyCardsResponse GetAllLoyaltyCardsStatus()
        {
            return this.RespondForUser<LoyaltyCardsResponse>((r, customerId) => r.LoyaltyCards = this.Controller.GetAllLoyaltyCardsStatus(customerId));
        }

        public virtual LoyaltyCardTransactionsResponse GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, int topRows)
        {
            return this.Respond<LoyaltyCardTransactionsResponse>(r => r.LoyaltyCardTransactions = this.Controller.GetLoyaltyCardTransactions(loyaltyCardNumber, rewardPointId, topRows));
        }

        public virtual ShoppingCartResponse UpdateLoyaltyCardId(bool isCheckoutSession, string loyaltyCardId, ShoppingCartDataLevel dataLevel)
        {
            return this.Respond<ShoppingCartResponse>(r => r.ShoppingCart = this.Controller.UpdateLoyaltyCardId(this.CartId(isCheckoutSession), loyaltyCardId, this.CustomerId, dataLevel, this.ProductValidator, this.SearchEngine));
        }
    }

    [ServiceContract]
    public interface IOrderService
    {
        [OperationContract]
        SalesOrderCollectionResponse GetSalesOrdersByCustomer(bool includeSalesLines);

        [OperationContract]
        SalesOrderResponse GetCommittedSalesOrder(string salesId, bool includeSalesLines);

        [OperationContract]
        SalesOrderResponse GetCommittedSalesOrderByConfirmationId(string confirmationId, bool includeSalesLines);

        [OperationContract]
        SalesOrderResponse GetPendingSalesOrder(string transactionId, bool includeSalesLines);
    }

    public abstract class OrderServiceBase : ServiceBase<OrderController>, IOrderService
    {
        public virtual SalesOrderCollectionResponse GetSalesOrdersByCustomer(bool includeSalesLines)
        {
            return this.RespondForUser<SalesOrderCollectionResponse>((r, customerId) => r.SalesOrders = this.Controller.GetSalesOrdersByCustomer(customerId, includeSalesLines, this.SearchEngine));
        }

        public virtual SalesOrderResponse GetCommittedSalesOrder(string salesId, bool includeSalesLines)
        {
            return this.Respond<SalesOrderResponse>(r => r.SalesOrder = this.Controller.GetCommittedSalesOrder(salesId, includeSalesLines, this.SearchEngine));
        }

        public virtual SalesOrderResponse GetCommittedSalesOrderByConfirmationId(string confirmationId, bool includeSalesLines)
        {
            return this.Respond<SalesOrderResponse>(r => r.SalesOrder = this.Controller.GetCommittedSalesOrderByConfirmationId(confirmationId, includeSalesLines, this.SearchEngine));
        }

        public virtual SalesOrderResponse GetPendingSalesOrder(string transactionId, bool includeSalesLines)
        {
            return this.Respond<SalesOrderResponse>(r => r.SalesOrder = this.Controller.GetPendingSalesOrder(transactionId, includeSalesLines, this.SearchEngine));
        }
    }

    [ServiceContract]
    public interface IPricingService
    {
        [OperationContract]
        ListingPriceResponse GetActiveListingPrice(IEnumerable<long> listingIds);

        [OperationContract]
        ListingPriceResponse GetActiveListingPricePerCatalog(IEnumerable<long> listingIds, long channelId, long catalogId);

        [OperationContract]
        ListingPriceResponse GetActiveListingPriceWithAffiliationsApplied(IEnumerable<long> listingIds, IEnumerable<long> affiliationLoyaltyTierIds);

        [OperationContract]
        ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsApplied(IEnumerable<long> listingIds, long channelId, long catalogId, IEnumerable<long> affiliationLoyaltyTierIds);
    }

    /// <summary>Prices now, for the session's customer.</summary>
    public abstract class PricingServiceBase : ServiceBase<PricingController>, IPricingService
    {
        public virtual ListingPriceResponse GetActiveListingPrice(IEnumerable<long> listingIds)
        {
            return this.Prices(listingIds, 0, null, null);
        }

        public virtual ListingPriceResponse GetActiveListingPricePerCatalog(IEnumerable<long> listingIds, long channelId, long catalogId)
        {
            return this.Prices(listingIds, channelId, catalogId, null);
        }

        public virtual ListingPriceResponse GetActiveListingPriceWithAffiliationsApplied(IEnumerable<long> listingIds, IEnumerable<long> affiliationLoyaltyTierIds)
        {
            return this.Prices(listingIds, 0, null, affiliationLoyaltyTierIds);
        }

        public virtual ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsApplied(IEnumerable<long> listingIds, long channelId, long catalogId, IEnumerable<long> affiliationLoyaltyTierIds)
        {
            return this.Prices(listingIds, channelId, catalogId, affiliationLoyaltyTierIds);
        }

        private ListingPriceResponse Prices(IEnumerable<long> listingIds, long channelId, long? catalogId, IEnumerable<long> affiliationLoyaltyTierIds)
        {
            return this.Respond<ListingPriceResponse>(r => r.ListingPrices = this.Controller.GetActiveListingPrice(listingIds.ToArray(), channelId, catalogId, DateTime.UtcNow, this.CustomerId, affiliationLoyaltyTierIds));
        }
    }

    [ServiceContract]
    public interface IWishListService
    {
        [OperationContract]
        WishListResponse AddItemsToWishList(string wishListId, IEnumerable<Listing> listings);

        [OperationContract]
        WishListResponse CreateWishList(string wishListName);

        [OperationContract]
        NullResponse DeleteWishList(string wishListId);

        [OperationContract]
        WishListResponse GetWishList(string wishListId);

        [OperationContract]
        WishListCollectionResponse GetWishListsForCurrentCustomer();

        [OperationContract]
        NullResponse RemoveItemFromWishList(string wishListId, string listingId);

        [OperationContract]
        WishListResponse UpdateItemsOnWishList(string wishListId, IEnumerable<Listing> listings);

        [OperationContract]
        WishListResponse UpdateWishListProperties(string wishListId, string wishListName, bool? isFavorite);
    }

    /// <summary>The wish lists of the session's customer.</summary>
    public abstract class WishListServiceBase : ServiceBase<WishListController>, IWishListService
    {
        public virtual WishListResponse AddItemsToWishList(string wishListId, IEnumerable<Listing> listings)
        {
            return this.RespondForUser<WishListResponse>((r, customerId) => r.WishList = this.Controller.AddItemsToWishList(wishListId, customerId, listings));
        }

        public virtual WishListResponse CreateWishList(string wishListName)
        {
            return this.RespondForUser<WishListResponse>((r, customerId) => r.WishList = this.Controller.CreateWishList(new WishList { Name = wishListName }, customerId));
        }

        public virtual NullResponse DeleteWishList(string wishListId)
        {
            return this.RespondForUser<NullResponse>((r, customerId) => this.Controller.DeleteWishList(wishListId, customerId));
        }

        public virtual WishListResponse GetWishList(string wishListId)
        {
            return this.RespondForUser<WishListResponse>((r, customerId) => r.WishList = this.Controller.GetWishList(wishListId, customerId, this.SearchEngine));
        }

        public virtual WishListCollectionResponse GetWishListsForCurrentCustomer()
        {
            return this.RespondForUser<WishListCollectionResponse>((r, customerId) => r.WishLists = this.Controller.GetWishListsForCustomer(customerId, this.SearchEngine));
        }

        public virtual NullResponse RemoveItemFromWishList(string wishListId, string listingId)
        {
            return this.RespondForUser<NullResponse>((r, customerId) => this.Controller.RemoveItemFromWishList(wishListId, customerId, listingId));
        }

        public virtual WishListResponse UpdateItemsOnWishList(string wishListId, IEnumerable<Listing> listings)
        {
            return this.RespondForUser<WishListResponse>((r, customerId) => r.WishList = this.Controller.UpdateItemsOnWishList(wishListId, customerId, listings));
        }

        public virtual WishListResponse UpdateWishListProperties(string wishListId, string wishListName, bool? isFavorite)
        {
            return this.RespondForUser<WishListResponse>((r, customerId) => r.WishList = this.Controller.UpdateWishListProperties(new WishList { Id = wishListId, Name = wishListName, IsFavorite = isFavorite }, customerId));
        }
    }

    [ServiceContract]
    public interface IStoreProductAvailabilityService
    {
        [OperationContract]
        StoreProductAvailabilityResponse GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, IEnumerable<TransactionItem> items);

        [OperationContract]
        ListingAvailableQuantityResponse GetListingAvailableQuantities(IEnumerable<long> listingIds);

        [OperationContract]
        StoreLocationResponse GetNearbyStores(decimal latitude, decimal longitude, int distance);
    }

    public abstract class StoreProductAvailabilityServiceBase : ServiceBase<StoreProductAvailabilityController>, IStoreProductAvailabilityService
    {
        public virtual StoreProductAvailabilityResponse GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, IEnumerable<TransactionItem> items)
        {
            return this.Respond<StoreProductAvailabilityResponse>(r => r.Stores = this.Controller.GetNearbyStoresWithAvailability(latitude, longitude, items));
        }

        public virtual ListingAvailableQuantityResponse GetListingAvailableQuantities(IEnumerable<long> listingIds)
        {
            return this.Respond<ListingAvailableQuantityResponse>(r => r.ListingAvailableQuantities = this.Controller.GetListingAvailableQuantities(listingIds));
        }

        public virtual StoreLocationResponse GetNearbyStores(decimal latitude, decimal longitude, int distance)
        {
            return this.Respond<StoreLocationResponse>(r => r.Stores = this.Controller.GetNearbyStores(latitude, longitude, distance));
        }
    }
}

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

    // The order responses sit beside the models: the extended order contract names them with only this namespace imported.
    [DataContract]
    public class SalesOrderResponse : ServiceResponse
    {
        [DataMember]
        public SalesOrder SalesOrder { get; set; }
    }

    [DataContract]
    public class SalesOrderCollectionResponse : ServiceResponse
    {
        [DataMember]
        public Collection<SalesOrder> SalesOrders { get; set; }
    }
}
