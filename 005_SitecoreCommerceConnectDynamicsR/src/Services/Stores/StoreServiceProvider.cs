/*
 * Runs the nearby-store pipelines through RunPipeline, either with the base request and result
 * types or, through the extension methods, with result subclasses chosen by the caller. Both
 * routes use the same pipeline names. A derived result type changes only the object returned, not
 * which pipeline runs.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Stores
{
  using Sitecore.Commerce.Services;

  public static class GenericStoreServiceProviderExtensions
  {
    public static TGetNearbyStoresResult GetNearbyStores<TGetNearbyStoresRequest, TGetNearbyStoresResult>(this StoreServiceProvider storeProvider, TGetNearbyStoresRequest request)
      where TGetNearbyStoresRequest : GetNearbyStoresRequest
      where TGetNearbyStoresResult : GetNearbyStoresResult, new()
    {
      // The result type cannot be inferred from the arguments, so callers must supply both type
      // arguments. A call without type arguments binds to the instance method instead. The request
      // is passed typed as its base class, and the new() constraint is required by RunPipeline.
      return storeProvider.RunPipeline<GetNearbyStoresRequest, TGetNearbyStoresResult>("commerce.stores.getNearbyStores", request);
    }

    public static TGetNearbyStoresWithAvailabilityResult GetNearbyStoresWithAvailability<TGetNearbyStoresWithAvailabilityRequest, TGetNearbyStoresWithAvailabilityResult>(this StoreServiceProvider storeProvider, TGetNearbyStoresWithAvailabilityRequest request)
      where TGetNearbyStoresWithAvailabilityRequest : GetNearbyStoresWithAvailabilityRequest
      where TGetNearbyStoresWithAvailabilityResult : GetNearbyStoresWithAvailabilityResult, new()
    {
      return storeProvider.RunPipeline<GetNearbyStoresWithAvailabilityRequest, TGetNearbyStoresWithAvailabilityResult>("commerce.stores.getNearbyStoresWithAvailability", request);
    }
  }

  public class StoreServiceProvider : ServiceProvider
    {
        public virtual GetNearbyStoresResult GetNearbyStores(GetNearbyStoresRequest request)
        {
            return this.RunPipeline<GetNearbyStoresRequest, GetNearbyStoresResult>("commerce.stores.getNearbyStores", request);
        }
        public virtual GetNearbyStoresWithAvailabilityResult GetNearbyStoresWithAvailability(GetNearbyStoresWithAvailabilityRequest request)
        {
            return this.RunPipeline<GetNearbyStoresWithAvailabilityRequest, GetNearbyStoresWithAvailabilityResult>("commerce.stores.getNearbyStoresWithAvailability", request);
        }
    }
}
