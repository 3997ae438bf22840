// Stand-in for the host platform's security: users with their roles and profiles, the security disabler, and the
// licence, which grants no module.
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// A user; its administrator flag, roles and client language come from its account in the host config
    /// (&lt;accounts&gt;&lt;account name password administrator roles clientLanguage /&gt;, roles separated by '|'); users
    /// created at run time are kept in memory.
    /// </summary>
    public class User
    {
        private static readonly HashSet<string> Created = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private UserProfile profile;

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

        public bool IsAdministrator
        {
            get { return this.Account?.GetAttribute("administrator") == "true"; }
        }

        /// <summary>
        /// The profile as read at the first use in this user object; Save keeps it for later requests.
        /// </summary>
        public UserProfile Profile
        {
            get { return this.profile ?? (this.profile = new UserProfile(this.Name, this.Account?.GetAttribute("clientLanguage"))); }
        }

        internal System.Xml.XmlElement Account
        {
            get { return Configuration.ConfigReader.Root.SelectSingleNode("accounts/account[@name='" + this.Name.Replace("'", string.Empty) + "']") as System.Xml.XmlElement; }
        }

        public static User FromName(string userName, bool isAuthenticated)
        {
            return new User(userName, isAuthenticated);
        }

        /// <summary>
        /// Whether the user has an account in the host config or was created.
        /// </summary>
        public static bool Exists(string userName)
        {
            lock (Created)
            {
                return Created.Contains(userName) || new User(userName, false).Account != null;
            }
        }

        /// <summary>
        /// Adds the user to the store (the stand-in keeps no passwords).
        /// </summary>
        public static User Create(string userName, string password)
        {
            lock (Created)
            {
                Created.Add(userName);
            }

            return new User(userName, false);
        }

        public bool IsInRole(string roleName)
        {
            var roles = this.Account?.GetAttribute("roles") ?? string.Empty;
            return roles.Split('|').Contains(roleName, StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// A user's profile: custom properties by name, kept in memory for the process.
    /// </summary>
    public class UserProfile
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Saved = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        private readonly string userName;

        private readonly Dictionary<string, string> properties;

        internal UserProfile(string userName, string clientLanguage)
        {
            this.userName = userName;
            this.ClientLanguage = string.IsNullOrEmpty(clientLanguage) ? "en" : clientLanguage;
            lock (Saved)
            {
                Dictionary<string, string> saved;
                this.properties = Saved.TryGetValue(userName, out saved) ? new Dictionary<string, string>(saved) : new Dictionary<string, string>();
            }
        }

        public string ClientLanguage { get; set; }

        /// <summary>
        /// The property's value, "" when it was never set.
        /// </summary>
        public string GetCustomProperty(string propertyName)
        {
            string value;
            return this.properties.TryGetValue(propertyName, out value) ? value : string.Empty;
        }

        public void SetCustomProperty(string propertyName, string value)
        {
            this.properties[propertyName] = value;
        }

        public string this[string propertyName]
        {
            get { return this.GetCustomProperty(propertyName); }
            set { this.SetCustomProperty(propertyName, value); }
        }

        /// <summary>
        /// The data the user is serialized into (text), null when none.
        /// </summary>
        public object SerializedData
        {
            get { return this.properties.TryGetValue("SerializedData", out var value) ? value : null; }
            set { this.properties["SerializedData"] = value as string; }
        }

        public void Save()
        {
            lock (Saved)
                Saved[this.userName] = new Dictionary<string, string>(this.properties);
        }
    }
}

namespace Sitecore.Exceptions
{
    public class SecurityException : Exception
    {
        public SecurityException(string message) : base(message)
        {
        }
    }
}

namespace Sitecore.Names
{
    public static class Constants
    {
        /// <summary>
        /// Key of an application's custom property in a user profile: application name, then property name.
        /// </summary>
        public const string UserProfileKeyFormat = "{0}.{1}";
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
