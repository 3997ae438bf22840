/*
 * Sends a customer's parties to the Dynamics customer service as addresses. Each party is
 * translated into a new service Address, and the whole array goes to UpdateAddressesExtended under
 * the customer's external id. Response errors decide success, and on success the cached profile
 * for that id is evicted. UpdateParties uses the same update call, and RemoveParties uses it with
 * every address deactivated.
 */
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.Pipelines;
using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Diagnostics;
using CustomerServiceReference = Sitecore.Commerce.Connect.DynamicsRetail.CustomerService;
using System.Collections.Generic;
using System.Linq;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  /// <summary>
  /// Defines a processor for creating new parties on a customer credentials (addresses) in Dynamics.
  /// </summary>
  /// <seealso cref="Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.DynamicsPipelineServiceProcessor{Sitecore.Commerce.Connect.DynamicsRetail.CustomerService.IExtendedCustomerServiceChannel}" />
  public class AddParties : DynamicsPipelineServiceProcessor<CustomerServiceReference.IExtendedCustomerServiceChannel>
  {
    /// <summary>
    /// Processes the specified arguments.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      AddPartiesRequest request;
      AddPartiesResult result;
      // Gives typed views of args. The asserts below then require a customer with a non-empty
      // external id and a non-null party list before any service call.
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.CommerceCustomer, "request.CommerceCustomer");
        Assert.IsNotNullOrEmpty(request.CommerceCustomer.ExternalId, "request.CommerceCustomer.ExternalId");
        Assert.IsNotNull(request.Parties, "request.Parties");

        // Each party is cast with as, so a party that is not a CommerceParty reaches the
        // translator as null. Each party is written into its own fresh Address.
        var addresses = request.Parties.Select(party => this.TranslateEntityToAddress(party as CommerceParty, new CustomerServiceReference.Address(), result) as CustomerServiceReference.Address).ToArray();

        // Create client
        using (CustomerServiceReference.IExtendedCustomerServiceChannel serviceClient = this.GetClient())
        {
          CustomerServiceReference.NullResponse response = serviceClient.UpdateAddressesExtended(request.CommerceCustomer.ExternalId, addresses);
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
          if (result.Success)
          {
            // On success the result gets an empty party list, not the addresses that were sent.
            result.Parties = new List<Party>();
          }
        }

        // Clear out cache for this profile.
        if (result.Success)
        {
          ProfileManager.RemoveFromCache(request.CommerceCustomer.ExternalId);
        }
      }
      catch (System.ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      // Reached both after success and after a caught ArgumentException.
      base.Process(args);
    }
  }
}
