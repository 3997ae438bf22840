// Stand-in for the host platform's security: users, the security disabler, and the licence, which grants no module.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Sitecore.SecurityModel
{
    /// <summary>
    /// Security is not checked by this stand-in, so disabling it changes nothing.
    /// </summary>
    public class SecurityDisabler : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

namespace Sitecore.SecurityModel.License
{
    /// <summary>
    /// No licence is installed here: no module is granted, and demanding one always fails.
    /// </summary>
    public static class License
    {
        public static bool HasModule(string moduleName)
        {
            return false;
        }

        public static void DemandModule(string moduleName)
        {
            throw new TargetInvocationException(new InvalidOperationException("The license does not grant the module: " + moduleName));
        }
    }
}

namespace Sitecore.Security.Accounts
{
    /// <summary>
    /// Users of the host's user store (in memory): a user created there keeps one profile for its name.
    /// </summary>
    public class User
    {
        private static readonly Dictionary<string, UserProfile> Profiles = new Dictionary<string, UserProfile>(StringComparer.OrdinalIgnoreCase);

        private User(string name, bool isAuthenticated)
        {
            this.Name = name;
            this.IsAuthenticated = isAuthenticated;
        }

        public string Name { get; private set; }

        public bool IsAuthenticated { get; private set; }

        public static User Current
        {
            get { return Context.User; }
        }

        /// <summary>
        /// The stored profile, or an empty one for a user the store does not hold.
        /// </summary>
        public UserProfile Profile
        {
            get
            {
                lock (Profiles)
                {
                    return Profiles.TryGetValue(this.Name, out var profile) ? profile : new UserProfile();
                }
            }
        }

        public static User FromName(string userName, bool isAuthenticated)
        {
            return new User(userName, isAuthenticated);
        }

        public static bool Exists(string userName)
        {
            lock (Profiles)
            {
                return Profiles.ContainsKey(userName);
            }
        }

        /// <summary>
        /// Adds the user to the store (the stand-in keeps no passwords).
        /// </summary>
        public static User Create(string userName, string password)
        {
            lock (Profiles)
            {
                Profiles[userName] = new UserProfile();
            }

            return new User(userName, false);
        }
    }
}

namespace Sitecore.Security
{
    /// <summary>
    /// A user's profile: custom properties by name, and the serialized data a commerce user is kept in.
    /// </summary>
    public class UserProfile
    {
        private readonly Dictionary<string, string> customProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public object SerializedData { get; set; }

        public string this[string propertyName]
        {
            get { return this.customProperties.TryGetValue(propertyName, out var value) ? value : string.Empty; }
            set { this.customProperties[propertyName] = value; }
        }

        public void Save()
        {
        }
    }
}

namespace Sitecore.Security.Domains
{
    public class Domain
    {
        public Domain(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
