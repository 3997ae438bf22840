/*
 * Writes a customer's parties to the Dynamics customer service as addresses through
 * UpdateAddressesExtended, keyed by the customer's external id. The request must carry a customer
 * with a non-empty external id and a non-null party list. Each party is translated into a fresh
 * Address, and response errors decide success. On success the cached profile is evicted. Unlike
 * AddParties, it leaves the result's party list untouched.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using System.Linq;
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
  using Sitecore.Commerce.Connect.DynamicsRetail.Pipelines;
  using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.Customers;
  using Sitecore.Diagnostics;
  using CustomerServiceReference = Sitecore.Commerce.Connect.DynamicsRetail.CustomerService;
  
  /// <summary>
  /// Defines a processor for updating a party list tied to a customer.
  /// </summary>
  /// <seealso cref="DynamicsPipelineServiceProcessor{CustomerServiceReference.IExtendedCustomerServiceChannel}" />
  public class UpdateParties : DynamicsPipelineServiceProcessor<CustomerServiceReference.IExtendedCustomerServiceChannel>
  {
    /// <summary>
    /// Processes the specified arguments.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      UpdatePartiesRequest request;
      CustomerResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.CommerceCustomer, "request.CommerceCustomer");
        Assert.IsNotNullOrEmpty(request.CommerceCustomer.ExternalId, "request.CommerceCustomer.ExternalId");

        Assert.IsNotNull(request.Parties, "request.Parties");
        // Translation runs before the client is opened, and every party goes out in one call.
        var addresses = request.Parties.Select(party => this.TranslateEntityToAddress(party as CommerceParty, new CustomerServiceReference.Address(), result) as CustomerServiceReference.Address).ToArray();

        // Create client
        using (CustomerServiceReference.IExtendedCustomerServiceChannel serviceClient = this.GetClient())
        {
          CustomerServiceReference.NullResponse response = serviceClient.UpdateAddressesExtended(request.CommerceCustomer.ExternalId, addresses);
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
        }

        // Clear out cache for this profile.
        if (result.Success)
        {
          // Runs only on success, so the cached profile survives a rejected update.
          ProfileManager.RemoveFromCache(request.CommerceCustomer.ExternalId);
        }
      }
      catch (System.ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      // Reached after success, after response errors, or after a caught ArgumentException alike.
      base.Process(args);
    }
  }
}
