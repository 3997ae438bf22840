/*
 * Removes parties from a customer by sending them back to the Dynamics customer service as
 * addresses flagged as deactivated, not through a separate delete call. Parties are translated
 * into new Address objects, and every one gets Deactivate set. The array then goes through
 * UpdateAddressesExtended under the customer's external id. Success comes from the response
 * errors, and when it is true the cached profile is evicted.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using System.Linq;
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
  using Sitecore.Commerce.Connect.DynamicsRetail.Pipelines;
  using CustomerServiceReference = Sitecore.Commerce.Connect.DynamicsRetail.CustomerService;
  using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.Customers;
  using Sitecore.Diagnostics;

  /// <summary>
  /// Defines a processor for removing party(s) (addresses) from a customer.
  /// </summary>
  public class RemoveParties : DynamicsPipelineServiceProcessor<CustomerServiceReference.IExtendedCustomerServiceChannel>
  {
    /// <summary>
    /// Processes the specified arguments.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      RemovePartiesRequest request;
      CustomerResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.CommerceCustomer, "request.CommerceCustomer");
        Assert.IsNotNullOrEmpty(request.CommerceCustomer.ExternalId, "request.CommerceCustomer.ExternalId");        
        Assert.IsNotNull(request.Parties, "request.Parties");

        // A party that is not a CommerceParty is passed to the translator as null by the as cast.
        var addresses = request.Parties.Select(party => this.TranslateEntityToAddress(party as CommerceParty, new CustomerServiceReference.Address(), result) as CustomerServiceReference.Address).ToArray();
        foreach (CustomerServiceReference.Address address in addresses)
        {
          // Without this flag the same call would be a plain update of the addresses, as in
          // UpdateParties.
          address.Deactivate = true;
        }
        
        // Create client
        using (CustomerServiceReference.IExtendedCustomerServiceChannel serviceClient = this.GetClient())
        {
          CustomerServiceReference.NullResponse response = serviceClient.UpdateAddressesExtended(request.CommerceCustomer.ExternalId, addresses);
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
        }

        // Clear out cache for this profile.
        if (result.Success)
        {
          // Eviction happens after the client is disposed and only on success, so a failed call
          // leaves the cache as it was.
          ProfileManager.RemoveFromCache(request.CommerceCustomer.ExternalId);
        }
      }
      catch (System.ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      base.Process(args);
    }
  }
}
