namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using System.Collections.Generic;
  using Sitecore.Commerce.Data.Customers;
  using Sitecore.Commerce.Entities.Customers;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Pipelines.Customers.GetUser;
  using Sitecore.Commerce.Services.Customers;
  using Sitecore.Diagnostics;

  /// <summary>
  /// Defines a processor for retrieving a user.
  /// </summary>
  /// <seealso cref="Sitecore.Commerce.Pipelines.Customers.GetUser.GetUserFromSitecore" />
  public class GetUser : GetUserFromSitecore
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GetUser" /> class.
    /// </summary>
    /// <param name="userRepository">The user repository.</param>
    public GetUser(IUserRepository userRepository)
        : base(userRepository)
    {
    }

    /// <summary>
    /// Processes the specified arguments.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetUserRequest request;
      GetUserResult result;

      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        // The user name is checked before the base lookup. A missing name becomes a failed result
        // and no lookup happens.
        Assert.IsNotNullOrEmpty(request.UserName, "request.UserName");
        // The base lookup runs inside the try, so its ArgumentExceptions also become a failed
        // result. Unlike the other processors, base.Process is called here, not at the end.
        base.Process(args);

        // A user that is not found is not an error. The result stays as the base lookup left it.
        if (result.CommerceUser == null)
        {
          return;
        }

        this.UpdateCustomer(result.CommerceUser);
      }
      catch (System.ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }
    }

    /// <summary>
    /// Updates the customer.
    /// </summary>
    /// <param name="commerceUser">The commerce user.</param>
    protected virtual void UpdateCustomer(CommerceUser commerceUser)
    {
      Assert.IsNotNullOrEmpty(commerceUser.ExternalId, "commerceUser.ExternalId");

      // If there are no customers linked to the user, then ensure that the user has the link itself
      if (commerceUser.Customers == null || commerceUser.Customers.Count == 0)
      {
        // User and customer share one record, so a user with no linked customers is linked to its
        // own ExternalId. For example, ExternalId "C1" gives Customers ["C1"]. Non-empty lists are
        // left unchanged.
        commerceUser.Customers = new List<string> { commerceUser.ExternalId }.AsReadOnly();
      }
    }
  }
}
