// Stand-in for the commerce framework's customer services, user pipelines and repositories: each provider call runs
// its named pipeline, whose processors (part 005's, or a test's) fill the result; users are kept in the host's user
// store, each as its commerce user serialized into a profile property.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sitecore.Commerce.Data.Customers;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Security.Accounts;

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

    public class CreateUserRequest : ServiceProviderRequest
    {
        public CreateUserRequest(string userName, string password, string email, string shopName)
        {
            this.UserName = userName;
            this.Password = password;
            this.Email = email;
            this.ShopName = shopName;
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string Email { get; private set; }
    }

    public class CreateUserResult : ServiceProviderResult
    {
        public CommerceUser CommerceUser { get; set; }
    }

    public class UpdateUserRequest : ServiceProviderRequest
    {
        public UpdateUserRequest(CommerceUser commerceUser)
        {
            this.CommerceUser = commerceUser;
        }

        public CommerceUser CommerceUser { get; private set; }
    }

    public class UpdateUserResult : CreateUserResult
    {
    }

    public class CustomerResult : ServiceProviderResult
    {
        public CommerceCustomer CommerceCustomer { get; set; }
    }

    public class UpdateCustomerRequest : ServiceProviderRequest
    {
        public UpdateCustomerRequest(CommerceCustomer commerceCustomer)
        {
            this.CommerceCustomer = commerceCustomer;
        }

        public CommerceCustomer CommerceCustomer { get; private set; }
    }

    public class UpdateCustomerResult : CustomerResult
    {
    }

    public class GetPartiesRequest : UpdateCustomerRequest
    {
        public GetPartiesRequest(CommerceCustomer commerceCustomer) : base(commerceCustomer)
        {
        }
    }

    public class GetPartiesResult : CustomerResult
    {
        public IReadOnlyCollection<Party> Parties { get; set; }
    }

    public class AddPartiesRequest : UpdateCustomerRequest
    {
        public AddPartiesRequest(CommerceCustomer commerceCustomer, List<Party> parties) : base(commerceCustomer)
        {
            this.Parties = parties;
        }

        public List<Party> Parties { get; private set; }
    }

    public class AddPartiesResult : GetPartiesResult
    {
    }

    public class UpdatePartiesRequest : AddPartiesRequest
    {
        public UpdatePartiesRequest(CommerceCustomer commerceCustomer, List<Party> parties) : base(commerceCustomer, parties)
        {
        }
    }

    public class RemovePartiesRequest : AddPartiesRequest
    {
        public RemovePartiesRequest(CommerceCustomer commerceCustomer, List<Party> parties) : base(commerceCustomer, parties)
        {
        }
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

namespace Sitecore.Commerce.Data.Customers
{
    public interface IUserRepository
    {
        CommerceUser Get(string userName);

        void Create(CommerceUser user, string password);
    }

    public interface ICustomerRepository
    {
    }

    public class CustomerRepository : ICustomerRepository
    {
    }

    /// <summary>
    /// Commerce users in the host's user store, under the site's domain, serialized as JSON into the profile
    /// property named by serializationProperty; the profile's user_id is the user's external id.
    /// </summary>
    public class SitecoreUserRepository : IUserRepository
    {
        public SitecoreUserRepository(IEntityFactory entityFactory, string serializationProperty, string domain, string role)
        {
            this.EntityFactory = entityFactory;
            this.SerializationProperty = serializationProperty;
            this.DefaultDomain = domain;
            this.Role = role;
        }

        public IEntityFactory EntityFactory { get; private set; }

        public string SerializationProperty { get; private set; }

        public string DefaultDomain { get; private set; }

        public string Role { get; private set; }

        public virtual CommerceUser Get(string userName)
        {
            var name = this.QualifiedName(userName);
            if (!User.Exists(name))
                return null;
            var data = User.FromName(name, true).Profile.SerializedData as string;
            return data == null ? null : JsonConvert.DeserializeObject<CommerceUser>(data, new Converters.EntityJsonConverter<CommerceUser>(this.EntityFactory));
        }

        public virtual void Create(CommerceUser user, string password)
        {
            var name = this.QualifiedName(user.UserName);
            var profile = User.Create(name, password).Profile;
            profile.SerializedData = JsonConvert.SerializeObject(user);
            profile["user_id"] = user.ExternalId;
            profile.Save();
        }

        protected virtual string GetDomain()
        {
            return this.DefaultDomain;
        }

        private string QualifiedName(string userName)
        {
            return userName.Contains("\\") ? userName : this.GetDomain() + "\\" + userName;
        }
    }
}

namespace Sitecore.Commerce.Data.Carts
{
    public interface ICartRepository
    {
    }

    public class CartRepository : ICartRepository
    {
    }
}

namespace Sitecore.Commerce.Data.Converters
{
    /// <summary>
    /// Reads an entity as the type the entity factory gives for T's name.
    /// </summary>
    public class EntityJsonConverter<T> : JsonConverter where T : Entity
    {
        private readonly IEntityFactory entityFactory;

        public EntityJsonConverter(IEntityFactory entityFactory)
        {
            this.entityFactory = entityFactory;
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var entity = this.entityFactory.Create<T>(typeof(T).Name);
            serializer.Populate(JObject.Load(reader).CreateReader(), entity);
            return entity;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}

namespace Sitecore.Commerce.Pipelines.Customers.Common
{
    public abstract class UserPipelineProcessor : PipelineProcessor<ServicePipelineArgs>
    {
        protected UserPipelineProcessor(IUserRepository userRepository)
        {
            this.UserRepository = userRepository;
        }

        protected IUserRepository UserRepository { get; private set; }
    }
}

namespace Sitecore.Commerce.Pipelines.Customers.CreateUser
{
    /// <summary>
    /// Creates the request's user in the user repository.
    /// </summary>
    public class CreateUserInSitecore : Common.UserPipelineProcessor
    {
        public CreateUserInSitecore(IUserRepository userRepository, IEntityFactory entityFactory) : base(userRepository)
        {
            this.EntityFactory = entityFactory;
        }

        protected IEntityFactory EntityFactory { get; private set; }

        public override void Process(ServicePipelineArgs args)
        {
            this.CreateUser((CreateUserRequest)args.Request, (CreateUserResult)args.Result);
        }

        protected virtual void CreateUser(CreateUserRequest request, CreateUserResult result)
        {
            var user = this.EntityFactory.Create<CommerceUser>("CommerceUser");
            user.UserName = request.UserName;
            user.Email = request.Email;
            this.UserRepository.Create(user, request.Password);
            result.CommerceUser = this.UserRepository.Get(request.UserName);
        }
    }
}

namespace Sitecore.Commerce.Pipelines.Customers.GetUser
{
    /// <summary>
    /// Reads the request's user from the user repository.
    /// </summary>
    public class GetUserFromSitecore : Common.UserPipelineProcessor
    {
        public GetUserFromSitecore(IUserRepository userRepository) : base(userRepository)
        {
        }

        public override void Process(ServicePipelineArgs args)
        {
            ((GetUserResult)args.Result).CommerceUser = this.UserRepository.Get(((GetUserRequest)args.Request).UserName);
        }
    }
}
