// Stand-in for the commerce framework's customer service provider: each call runs its named pipeline, whose
// processors (part 005's, or a test's) fill the result.
using Sitecore.Commerce.Entities.Customers;

namespace Sitecore.Commerce.Services.Customers
{
    public class GetUserRequest : ServiceProviderRequest
    {
        public GetUserRequest(string userName)
        {
            this.UserName = userName;
        }

        public string UserName { get; private set; }
    }

    public class GetUserResult : ServiceProviderResult
    {
        public CommerceUser CommerceUser { get; set; }
    }

    public class GetCustomerRequest : ServiceProviderRequest
    {
        public GetCustomerRequest(string externalId)
        {
            this.ExternalId = externalId;
        }

        public string ExternalId { get; private set; }
    }

    public class GetCustomerResult : ServiceProviderResult
    {
        public CommerceCustomer CommerceCustomer { get; set; }
    }

    public class CustomerServiceProvider : ServiceProvider
    {
        public virtual GetUserResult GetUser(GetUserRequest request)
        {
            return this.RunPipeline<GetUserRequest, GetUserResult>("commerce.customers.getUser", request);
        }

        public virtual GetCustomerResult GetCustomer(GetCustomerRequest request)
        {
            return this.RunPipeline<GetCustomerRequest, GetCustomerResult>("commerce.customers.getCustomer", request);
        }
    }
}
