/*
 * Creates a customer account through the extended customer service and returns it as a commerce
 * user. Process takes the typed request and result from the pipeline args and requires an email
 * and a user name. It then refuses any user name the repository already holds, calls
 * CreateCustomerExtended, and builds result.CommerceUser from the returned account number. A
 * duplicate user or a service error sets Success to false, aborts the pipeline and returns before
 * base.Process. A caught ArgumentException also aborts, but still falls through to base.Process.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Sitecore.Commerce.Connect.DynamicsRetail.CustomerService;
using Sitecore.Commerce.Data.Customers;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
    [ExcludeFromCodeCoverage]
    public class CreateUser : DynamicsPipelineServiceProcessor<IExtendedCustomerServiceChannel>
    {
        /// <summary>
        /// The repository is used only by UserExists to detect a duplicate before the remote call.
        /// </summary>
        public CreateUser(IUserRepository userRepository)
        {
            UserRepository = userRepository;
        }

        protected IUserRepository UserRepository { get; private set; }

        public override void Process(ServicePipelineArgs args)
        {
            CreateUserRequest request;
            CreateUserResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Assert.IsNotNullOrEmpty(request.Email, "request.Email");
                Assert.IsNotNullOrEmpty(request.UserName, "request.UserName");

                // Checked before the client is opened, so an existing user name never reaches
                // CreateCustomerExtended.
                if (UserExists(request))
                {
                    result.Success = false;
                    result.SystemMessages.Add(PipelineUtility.CreateMessage(string.Format(CultureInfo.InvariantCulture, Translate.Text("User {0} already exists"), request.Email)));

                    // The early return skips base.Process as well as the service call.
                    args.AbortPipeline();
                    return;
                }

                using (var client = GetClient())
                {
                    var response = client.CreateCustomerExtended(request.Email, string.Empty, string.Empty, request.UserName);

                    // Success is whatever HandleResponseErrors decides from the response's error
                    // list, which it also records into result.
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        // The Customer is built locally from the new account number and the
                        // request's email, not read back from the service.
                        result.CommerceUser = TranslateCustomerToUserEntity(new Customer { AccountNumber = response.AccountNumber, Email = request.Email }, result, request.UserName, request.ShopName);
                        result.CommerceUser.Properties.Add("ChannelId", ChannelId);
                    }
                    else
                    {
                        args.AbortPipeline();
                        return;
                    }
                }
            }
            catch (ArgumentException exception)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));

                args.AbortPipeline();
            }

            base.Process(args);
        }

        /// <summary>
        /// Looks up by UserName only, so two requests with the same name but different emails count
        /// as duplicates.
        /// </summary>
        protected virtual bool UserExists(CreateUserRequest request)
        {
            return (UserRepository.Get(request.UserName) != null);
        }
    }
}
