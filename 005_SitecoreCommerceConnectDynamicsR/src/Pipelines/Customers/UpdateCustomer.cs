/*
 * Pipeline step that updates a customer on the retail service. It translates the request's
 * commerce customer into a service Customer, sends it through a client, and sets Success from the
 * response's errors.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using Sitecore.Commerce.Connect.DynamicsRetail.CustomerService;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.Customers;
  using Sitecore.Diagnostics;
  using System;
  using System.Linq;

  public class UpdateCustomer : DynamicsPipelineServiceProcessor<ICustomerServiceChannel>
  {
    public override void Process(ServicePipelineArgs args)
    {
      UpdateCustomerRequest request;
      UpdateCustomerResult updateCustomerResult;
      PipelineUtility.ValidateArguments<UpdateCustomerRequest, UpdateCustomerResult>(args, out request, out updateCustomerResult);
      try
      {
        // Fails before any translation or service call when the request carries no customer.
        Assert.IsNotNull(request.CommerceCustomer, "request.CommerceCustomer");
        var customer = (Customer)this.TranslateCustomerEntityToCustomer(request.CommerceCustomer, new Sitecore.Commerce.Connect.DynamicsRetail.CustomerService.Customer(), updateCustomerResult);
        // The client is disposed once the call and error handling finish.
        using (var client = this.GetClient())
        {
          NullResponse result = client.UpdateCustomer(customer);
          updateCustomerResult.Success = PipelineUtility.HandleResponseErrors(
            result.Errors,
            updateCustomerResult);
        }
      }
      catch (ArgumentException ex)
      {
        updateCustomerResult.Success = false;
        updateCustomerResult.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      // Runs whether the update succeeded or its ArgumentException was recorded.
      base.Process(args);
    }
  }
}
