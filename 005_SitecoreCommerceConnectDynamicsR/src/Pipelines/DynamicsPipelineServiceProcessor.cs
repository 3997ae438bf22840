using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService;
using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Entities.GiftCards;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Entities.LoyaltyPrograms;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Entities.WishLists;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.Diagnostics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  /// <summary>
  /// Defines a base DynamicsRetail PipelineServiceProcessor class. 
  /// </summary>
  /// <typeparam name="TService">
  /// The type of the web service connector.
  /// </typeparam>
  public class DynamicsPipelineServiceProcessor<TService> : DynamicsPipelineProcessor where TService : IClientChannel
  {
    // Fields
    private const string DynamicsConnectorConfigurationFile = "/App_Config/DynamicsRetail.Connectors.Services.config";

    private ServiceClientFactory _clientFactory;

    /// <summary>
    /// Processes the specified <see cref="T:Sitecore.Commerce.Pipelines.ServicePipelineArgs" />.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
    }

    public ServiceClientFactory ClientFactory
    {
      get
      {
        // Lazily creates a default factory on first use, so callers never see null unless a setter
        // supplies one, which the assertion prevents.
        return this._clientFactory ?? (this._clientFactory = new ServiceClientFactory());
      }
      set
      {
        // A null factory is rejected here rather than silently replaced by the default on the next
        // get.
        Assert.ArgumentNotNull(value, "value");
        this._clientFactory = value;
      }
    }

    #region Helper methods

    /// <summary>
    /// Gets the client for a particular web service.
    /// </summary>
    /// <returns></returns>
    protected TService GetClient()
    {
      // Uses the processor's configured ChannelId; call the overload to target a different
      // channel.
      return this.GetClient(ChannelId);
    }

    /// <summary>
    /// Gets the client for a particular web service.
    /// </summary>
    /// <param name="channelId">The channel id.</param>
    /// <returns>
    /// Service client.
    /// </returns>
    protected TService GetClient(string channelId)
    {
      // The endpoint name is built from the channel interface name minus its trailing "Channel",
      // so ICheckoutServiceChannel gives "WSHttpBinding_ICheckoutService". This requires
      // TService's name to end in "Channel" and to be at least that long; a shorter name makes
      // Substring throw ArgumentOutOfRangeException.
      string text = string.Format(CultureInfo.InvariantCulture, "WSHttpBinding_{0}", new object[]
      {
        typeof(TService).Name.Substring(0, typeof(TService).Name.Length - "Channel".Length)
      });
      // Endpoint settings come from the fixed connector config file; the binding name must match
      // an entry there for the client to be created.
      return ClientFactory.CreateClient<TService>(DynamicsConnectorConfigurationFile, text, channelId);
    }

    /// <summary>
    /// Gets the customer account number.
    /// </summary>
    /// <param name="userId">The user id (username or email address).</param>
    protected virtual string GetCustomerAccountNumber(string userId)
    {
      // Anonymous visitors get an empty account number, so back-office calls run without a
      // customer account even when a user id is passed in.
      if (Sitecore.Security.Accounts.User.Current.IsAuthenticated)
      {
        return userId;
      }
      return string.Empty;
    }

    /// <summary>
    /// Merges the results from the inner pipeline.
    /// </summary>
    /// <param name="currentResult">The current result.</param>
    /// <param name="pipelineResult">The pipeline result.</param>
    protected virtual void MergeResults(ServiceProviderResult currentResult, ServiceProviderResult pipelineResult)
    {
      // Nothing is merged when the inner pipeline reported no messages; in that case its Success
      // flag is ignored and the current result keeps its own value.
      if (currentResult == null || pipelineResult == null || pipelineResult.SystemMessages.Count <= 0)
      {
        return;
      }

      // Success is combined, so a failed current result stays failed even if the inner pipeline
      // reports success with messages.
      currentResult.Success = currentResult.Success && pipelineResult.Success;
      // Messages are appended in order; duplicates already on the current result are not filtered
      // out.
      foreach (var message in pipelineResult.SystemMessages)
      {
        currentResult.SystemMessages.Add(message);
      }
    }

    #endregion

    #region Translation methods

    /// <summary>
    /// Translates the DynamicsRetail shopping cart to a TranslatedEntity shopping cart.
    /// </summary>
    /// <param name="shoppingCart">The shopping cart.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <param name="userId">The user Id.</param>
    /// <param name="shopName">The shop name.</param>
    /// <param name="customerId">The customer id.</param>
    /// <returns>
    /// Shopping Cart entity.
    /// </returns>
    protected virtual CommerceCart TranslateShoppingCartToEntity(object shoppingCart, ServiceProviderResult currentResult, string userId, string shopName, string customerId)
    {
      // Existing error texts are handed to the translator so it can see errors raised before
      // translation; this snapshot is taken before the inner pipeline adds its own messages.
      var responseErrors = currentResult.SystemMessages.Select(systemMessage => systemMessage.Message).ToList();

      var request = new TranslateShoppingCartToEntityRequest(userId, shopName, customerId)
      {
        TranslateSource = shoppingCart,
        ResponseErrors = responseErrors
      };

      // Translation is delegated to a named pipeline so it can be replaced through configuration;
      // the pipeline name must match a configured pipeline.
      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateShoppingCartToEntityRequest, TranslateShoppingCartToEntityResult>("translate.shoppingCartToEntity", request);
      // Merging after the call means translator messages show up on the caller's result and may
      // clear its Success flag.
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail shopping cart item to a TranslatedEntity shopping cart line.
    /// </summary>
    /// <param name="shoppingCartItem">The shopping cart item.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Shopping Cart entity.
    /// </returns>
    protected virtual CommerceCartLine TranslateShoppingCartItemToEntity(object shoppingCartItem, ServiceProviderResult currentResult)
    {
      var request = new TranslateShoppingCartItemToEntityRequest
                      {
                        TranslateSource = shoppingCartItem
                      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateShoppingCartItemToEntityRequest, TranslateShoppingCartItemToEntityResult>("translate.shoppingCartItemToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail customer to a TranslatedEntity user.
    /// </summary>
    /// <param name="customer">The customer.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <param name="userName">The username</param>
    /// <param name="shopName">The shop name</param>
    /// <returns>
    /// User entity.
    /// </returns>
    protected virtual CommerceUser TranslateCustomerToUserEntity(object customer, ServiceProviderResult currentResult, string userName, string shopName)
    {
      var request = new TranslateCustomerToUserEntityRequest(userName, shopName)
      {
        TranslateSource = customer
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateCustomerToUserEntityRequest, TranslateCustomerToUserEntityResult>("translate.customerToUserEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail customer to a TranslatedEntity customer.
    /// </summary>
    /// <param name="customer">The customer.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Customer entity.
    /// </returns>
    protected virtual CommerceCustomer TranslateCustomerToCustomerEntity(object customer, ServiceProviderResult currentResult)
    {
      var request = new TranslateCustomerToCustomerEntityRequest
      {
        TranslateSource = customer
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateCustomerToCustomerEntityRequest, TranslateCustomerToCustomerEntityResult>("translate.customerToCustomerEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }


    /// <summary>
    /// Translates the DynamicsRetail address to a TranslatedEntity address.
    /// </summary>
    /// <param name="address">The address.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Address entity.
    /// </returns>
    protected virtual CommerceParty TranslateAddressToEntity(object address, ServiceProviderResult currentResult)
    {
      var request = new TranslateAddressToEntityRequest
      {
        TranslateSource = address
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateAddressToEntityRequest, TranslateAddressToEntityResult>("translate.addressToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail wish list to a TranslatedEntity wish list. 
    /// </summary>
    /// <param name="wishList">The wish list.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Wish List entity.
    /// </returns>
    protected virtual WishList TranslateWishListToEntity(object wishList, ServiceProviderResult currentResult)
    {
      var request = new TranslateWishListToEntityRequest
      {
        TranslateSource = wishList
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateWishListToEntityRequest, TranslateWishListToEntityResult>("translate.wishListToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail wish list line to a TranslatedEntity wish list line.
    /// </summary>
    /// <param name="wishListLine">The wish list line.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Wish List Line entity.
    /// </returns>
    protected virtual WishListLine TranslateWishListLineToEntity(object wishListLine, ServiceProviderResult currentResult)
    {
      var request = new TranslateWishListLineToEntityRequest
      {
        TranslateSource = wishListLine
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateWishListLineToEntityRequest, TranslateWishListLineToEntityResult>("translate.wishListLineToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail loyalty card to a TranslatedEntity loyalty card.
    /// </summary>
    /// <param name="loyaltyCard">The loyalty card.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Loyalty Card entity.
    /// </returns>
    protected virtual LoyaltyCard TranslateLoyaltyCardToEntity(object loyaltyCard, ServiceProviderResult currentResult)
    {
      var request = new TranslateLoyaltyCardToEntityRequest
      {
        TranslateSource = loyaltyCard
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateLoyaltyCardToEntityRequest, TranslateLoyaltyCardToEntityResult>("translate.loyaltyCardToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail loyalty card transaction to a TranslatedEntity loyalty card transaction.
    /// </summary>
    /// <param name="loyaltyCardTransaction">The loyalty card transaction.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Loyalty Card Transaction entity.
    /// </returns>
    protected virtual LoyaltyCardTransaction TranslateLoyaltyCardTransactionToEntity(object loyaltyCardTransaction, ServiceProviderResult currentResult)
    {
      var request = new TranslateLoyaltyCardTransactionToEntityRequest
      {
        TranslateSource = loyaltyCardTransaction
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateLoyaltyCardTransactionToEntityRequest, TranslateLoyaltyCardTransactionToEntityResult>("translate.loyaltyCardTransactionToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail order to a Commerce translated entity order.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Order entity.
    /// </returns>
    protected virtual CommerceOrder TranslateOrderToEntity(object order, ServiceProviderResult currentResult)
    {
      var request = new TranslateOrderToEntityRequest
      {
        TranslateSource = order
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateOrderToEntityRequest, TranslateOrderToEntityResult>("translate.orderToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the DynamicsRetail order to a Commerce OrderHeader entity.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <param name="customerId">The customer id</param>
    /// <param name="shopName">The shop name</param>
    /// <returns>
    /// OrderHeader entity.
    /// </returns>
    protected virtual OrderHeader TranslateOrderToOrderHeaderEntity(object order, ServiceProviderResult currentResult, string customerId, string shopName)
    {
      // As with carts, prior error texts are copied in before translation so the order header
      // translator can take them into account.
      var responseErrors = currentResult.SystemMessages.Select(systemMessage => systemMessage.Message).ToList();

      var request = new TranslateOrderToOrderHeaderEntityRequest(customerId, shopName)
      {
        TranslateSource = order,
        ResponseErrors = responseErrors
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateOrderToOrderHeaderEntityRequest, TranslateOrderToOrderHeaderEntityResult>("translate.orderToOrderHeaderEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates Dynamics' availability to Commerce StockInformation.
    /// </summary>
    /// <param name="inventory">The Microsoft listing service available quantity.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <param name="products">The inventory products.</param>
    /// <returns>
    /// Stock availability.
    /// </returns>
    protected virtual CommerceStockInformation TranslateListingAvailableQuantityToStockInformation(ListingAvailableQuantity inventory, ServiceProviderResult currentResult, IEnumerable<InventoryProduct> products)
    {
      // The product list is passed in so the translator can map the back-office quantities back
      // onto the requested products.
      var request =
        new TranslateAvailableQuantityToStockInformationRequest(products)
        {
          TranslateSource = inventory
        };
      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateAvailableQuantityToStockInformationRequest, TranslateAvailableQuantityToStockInformationResult>("translate.availableQuantityToStockInformation", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates Dynamics' Price from Microsoft Listing product to TranslatedEntity CommercePrice.
    /// </summary>
    /// <param name="price">The Listing price.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>
    /// Commerce entity of CommercePrice with pricing information.
    /// </returns>
    protected virtual CommercePrice TranslateListingPriceToEntity(object price, ServiceProviderResult currentResult)
    {
      var request = new TranslateListingPriceToEntityRequest
      {
        TranslateSource = price
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateListingPriceToEntityRequest, TranslateListingPriceToEntityResult>("translate.listingPriceToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates Dynamics' GiftCard to EntityCore GiftCard.
    /// </summary>
    /// <param name="giftCard">The DynamicsRetail GiftCard.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>EntityCore GiftCard.</returns>
    protected virtual GiftCard TranslateGiftCardToEntity(object giftCard, ServiceProviderResult currentResult)
    {
      var request = new TranslateGiftCardToEntityRequest
      {
        TranslateSource = giftCard
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateGiftCardToEntityRequest, TranslateGiftCardToEntityResult>("translate.giftCardToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates Dynamics' store to Store.
    /// </summary>
    /// <param name="store">The DynamicsRetail store.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Store.</returns>
    protected virtual Entities.Stores.Store TranslateStoreToEntity(object store, ServiceProviderResult currentResult)
    {
      var request = new TranslateStoreToEntityRequest
      {
        TranslateSource = store
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateStoreToEntityRequest, TranslateStoreToEntityResult>("translate.storeToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates Dynamics' store availability to StoreAvailability.
    /// </summary>
    /// <param name="storeAvailability">The DynamicsRetail store availability.</param>
    /// <param name="products">The DynamicsRetail products.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>StoreAvailability.</returns>
    protected virtual Entities.Stores.StoreAvailability TranslateStoreAvailabilityToEntity(object storeAvailability, IEnumerable<CommerceInventoryProduct> products, ServiceProviderResult currentResult)
    {
      // The requested products go along with the availability data so the translated entity can be
      // keyed to them.
      var request = new TranslateStoreAvailabilityToEntityRequest(products)
      {
        TranslateSource = storeAvailability
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateStoreAvailabilityToEntityRequest, TranslateStoreAvailabilityToEntityResult>("translate.storeAvailabilityToEntity", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedEntity;
    }

    /// <summary>
    /// Translates the TranslatedEntity shopping cart line to a DynamicsRetail shopping cart item.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="shoppingCartItem">The shopping cart item.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Shopping cart item.</returns>
    protected virtual object TranslateEntityToShoppingCartItem(CommerceCartLine entity, object shoppingCartItem, ServiceProviderResult currentResult)
    {
      // The existing back-office item is the destination, so the translator fills it in place
      // rather than building a new one; the returned object is what callers should use.
      var request = new TranslateEntityToShoppingCartItemRequest
      {
        TranslateSource = entity,
        TranslateDestination = shoppingCartItem
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToShoppingCartItemRequest, TranslateEntityToShoppingCartItemResult>("translate.entityToShoppingCartItem", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedObject;
    }

    /// <summary>
    /// Translates the TranslatedEntity user to a DynamicsRetail customer.
    /// </summary>
    /// <param name="entity">The user.</param>
    /// <param name="customer">The customer.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Customer</returns>
    protected virtual object TranslateUserEntityToCustomer(CommerceUser entity, object customer, ServiceProviderResult currentResult)
    {
      var request = new TranslateUserEntityToCustomerRequest
      {
        TranslateSource = entity,
        TranslateDestination = customer
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateUserEntityToCustomerRequest, TranslateUserEntityToCustomerResult>("translate.userEntityToCustomer", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedObject;
    }

    /// <summary>
    /// Translates the TranslatedEntity customer to a DynamicsRetail customer.
    /// </summary>
    /// <param name="entity">The user.</param>
    /// <param name="customer">The customer.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Customer</returns>
    protected virtual object TranslateCustomerEntityToCustomer(CommerceCustomer entity, object customer, ServiceProviderResult currentResult)
    {
      var request = new TranslateCustomerEntityToCustomerRequest
      {
        TranslateSource = entity,
        TranslateDestination = customer
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateCustomerEntityToCustomerRequest, TranslateCustomerEntityToCustomerResult>("translate.customerEntityToCustomer", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedObject;
    }

    /// <summary>
    /// Translates the TranslatedEntity address to a DynamicsRetail address.
    /// </summary>
    /// <param name="entity">The address.</param>
    /// <param name="address">The address.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Address</returns>
    protected virtual object TranslateEntityToAddress(CommerceParty entity, object address, ServiceProviderResult currentResult)
    {
      var request = new TranslateEntityToAddressRequest
      {
        TranslateSource = entity,
        TranslateDestination = address
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToAddressRequest, TranslateEntityToAddressResult>("translate.entityToAddress", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedObject;
    }

    /// <summary>
    /// Translates the TranslatedEntity wish list to a DynamicsRetail wish list.
    /// </summary>
    /// <param name="entity">The wish list.</param>
    /// <param name="wishList">The wish list.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Wish List</returns>
    protected virtual object TranslateEntityToWishList(WishList entity, object wishList, ServiceProviderResult currentResult)
    {
      var request = new TranslateEntityToWishListRequest
      {
        TranslateSource = entity,
        TranslateDestination = wishList
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToWishListRequest, TranslateEntityToWishListResult>("translate.entityToWishList", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedObject;
    }

    /// <summary>
    /// Translates the TranslatedEntity wish list line to a DynamicsRetail wish list line.
    /// </summary>
    /// <param name="entity">The wish list line.</param>
    /// <param name="wishListLine">The wish list line.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Wish List Line</returns>
    protected virtual object TranslateEntityToWishListLine(WishListLine entity, object wishListLine, ServiceProviderResult currentResult)
    {
      var request = new TranslateEntityToWishListLineRequest
      {
        TranslateSource = entity,
        TranslateDestination = wishListLine
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToWishListLineRequest, TranslateEntityToWishListLineResult>("translate.entityToWishListLine", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedObject;
    }

    /// <summary>
    /// Translates the TranslatedEntity Loyalty Card to a DynamicsRetail loyalty card.
    /// </summary>
    /// <param name="entity">The loyalty card.</param>
    /// <param name="loyaltyCard">The loyalty card.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Loyalty Card</returns>
    protected virtual object TranslateEntityToLoyaltyCard(Entities.LoyaltyPrograms.LoyaltyCard entity, object loyaltyCard, ServiceProviderResult currentResult)
    {
      var request = new TranslateEntityToLoyaltyCardRequest
      {
        TranslateSource = entity,
        TranslateDestination = loyaltyCard
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToLoyaltyCardRequest, TranslateEntityToLoyaltyCardResult>("translate.entityToLoyaltyCard", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedObject;
    }

    /// <summary>
    /// Translates the TranslatedEntity StoreAvailability to a DynamicsRetail StoreAvailability.
    /// </summary>
    /// <param name="entity">The store availability.</param>
    /// <param name="storeAvailability">The store availability.</param>
    /// <param name="currentResult">The service provider result</param>
    /// <returns>Store Availability</returns>
    protected virtual object TranslateEntityToStoreAvailability(Entities.Stores.StoreAvailability entity, object storeAvailability, ServiceProviderResult currentResult)
    {
      var request = new TranslateEntityToStoreAvailabilityRequest
      {
        TranslateSource = entity,
        TranslateDestination = storeAvailability
      };

      var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToStoreAvailabilityRequest, TranslateEntityToStoreAvailabilityResult>("translate.entityToStoreAvailability", request);
      this.MergeResults(currentResult, result);

      return result.TranslatedObject;
    }

    #endregion
  }
}
