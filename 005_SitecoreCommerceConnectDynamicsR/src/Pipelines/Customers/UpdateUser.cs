/*
 * Sends the changes on an existing commerce user to the customer service. Process converts
 * request.CommerceUser into a service Customer, calls UpdateCustomer, and sets Success from the
 * response's errors. Only after a successful update is the cached user replaced. Failures,
 * including a caught ArgumentException, set Success to false without aborting the pipeline, and
 * base.Process runs in every case.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Connect.DynamicsRetail.CustomerService;
using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
    [ExcludeFromCodeCoverage]
    public class UpdateUser : DynamicsPipelineServiceProcessor<ICustomerServiceChannel>
    {
        public override void Process(ServicePipelineArgs args)
        {
            UpdateUserRequest request;
            UpdateUserResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Assert.IsNotNull(request.CommerceUser, "request.CommerceUser");

                // Translation starts from an empty Customer, so only the fields mapped from the
                // commerce user are sent.
                var customer = (Customer)TranslateUserEntityToCustomer(request.CommerceUser, new Customer(), result);

                using (var client = GetClient())
                {
                    NullResponse response = client.UpdateCustomer(customer);
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
                }

                if (result.Success)
                {
                    // Done after the service accepts the change, so a failed update leaves the
                    // cached user as it was.
                    ProfileManager.UpdateUserInCache(request.CommerceUser);
                }

            }
            catch (ArgumentException exception)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
            }

            base.Process(args);
        }
    }
}
