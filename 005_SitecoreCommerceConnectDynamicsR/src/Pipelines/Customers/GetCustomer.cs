namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using Sitecore.Commerce.Connect.DynamicsRetail.Pipelines;
  using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
  using Sitecore.Commerce.Data.Customers;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.Customers;
  using Sitecore.Diagnostics;
  using CustomerServiceReference = Sitecore.Commerce.Connect.DynamicsRetail.CustomerService;

  /// <summary>
  /// Defines a processor for retrieving a customer.
  /// </summary>
  /// <seealso cref="Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.DynamicsPipelineServiceProcessor{Sitecore.Commerce.Connect.DynamicsRetail.CustomerService.IExtendedCustomerServiceChannel}" />
  public class GetCustomer : DynamicsPipelineServiceProcessor<CustomerServiceReference.IExtendedCustomerServiceChannel>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GetCustomer" /> class.
    /// </summary>
    /// <param name="customerRepository">The customer repository.</param>
    public GetCustomer(ICustomerRepository customerRepository)
    {
      // A null repository fails at construction rather than during a pipeline run.
      Assert.ArgumentNotNull(customerRepository, "customerRepository");
      this.CustomerRepository = customerRepository;
    }

    /// <summary>
    /// Gets the customer repository.
    /// </summary>
    /// <value>
    /// The customer repository.
    /// </value>
    public ICustomerRepository CustomerRepository { get; protected set; }

    /// <summary>
    /// Processes the specified arguments.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetCustomerRequest request;
      GetCustomerResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        // ExternalId is the only key sent to the back-office, so an empty value is rejected before
        // any client is created.
        Assert.IsNotNullOrEmpty(request.ExternalId, "request.ExternalId");

        // Create client
        using (CustomerServiceReference.IExtendedCustomerServiceChannel serviceClient = this.GetClient())
        {
          // The customer is read straight from the service each time. This processor neither reads
          // nor clears the profile cache.
          CustomerServiceReference.CustomerResponse response = serviceClient.GetCustomerExtended(request.ExternalId);
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            // CommerceCustomer is set only when the response has no errors. On failure it keeps
            // its prior value.
            result.CommerceCustomer = this.TranslateCustomerToCustomerEntity(response.Customer, result);
          }
        }
      }
      catch (System.ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      // base.Process runs after both success and a caught ArgumentException.
      base.Process(args);
    }
  }
}
