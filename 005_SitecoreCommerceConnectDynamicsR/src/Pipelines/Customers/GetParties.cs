/*
 * Reads the addresses the Dynamics customer service holds for a customer and returns them as
 * read-only parties. The customer's external id is required. GetAddressesExtended is called on a
 * client that is disposed when the using block ends, and response errors set success. Addresses
 * are filtered and translated only on success.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.Pipelines;
using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Diagnostics;
using CustomerServiceReference = Sitecore.Commerce.Connect.DynamicsRetail.CustomerService;
using System.Linq;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  /// <summary>
  /// Defines a processors for retrieving parties i.e. addresses linked to a customer.
  /// </summary>
  /// <seealso cref="DynamicsPipelineServiceProcessor{CustomerServiceReference.IExtendedCustomerServiceChannel}" />
  public class GetParties : DynamicsPipelineServiceProcessor<CustomerServiceReference.IExtendedCustomerServiceChannel>
  {
    /// <summary>
    /// Processes the specified arguments.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetPartiesRequest request;
      GetPartiesResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.CommerceCustomer, "request.CommerceCustomer");
        Assert.IsNotNullOrEmpty(request.CommerceCustomer.ExternalId, "request.CommerceCustomer.ExternalId");

        // Create client
        using (CustomerServiceReference.IExtendedCustomerServiceChannel serviceClient = this.GetClient())
        {
          CustomerServiceReference.AddressCollectionResponse response = serviceClient.GetAddressesExtended(request.CommerceCustomer.ExternalId);
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            // Addresses with RecordId 0 are dropped, so a response with record ids 5, 0 and 9
            // yields two parties.
            IEnumerable<CustomerServiceReference.Address> addresses = response.Addresses.Where<CustomerServiceReference.Address>(address => address.RecordId != 0L);
            // Cast<Party> runs lazily, so a translation result that is not a Party fails only when
            // ToList enumerates.
            List<Party> parties = addresses.Select(address => this.TranslateAddressToEntity(address, result)).Cast<Party>().ToList();
            // AsReadOnly wraps the list so that callers of the result cannot add or remove
            // parties.
            result.Parties = parties.AsReadOnly();
          }
        }
      }
      catch (System.ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      // Called whether the read succeeded, failed on response errors, or hit a caught
      // ArgumentException.
      base.Process(args);
    }
  }
}
