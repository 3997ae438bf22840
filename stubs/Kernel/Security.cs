// Stand-in for the host platform's security: users, the security disabler, and the licence, which grants no module.
using System;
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
    /// (&lt;accounts&gt;&lt;account name administrator roles clientLanguage /&gt;, roles separated by '|').
    /// </summary>
    public class User
    {
        private User(string name, bool isAuthenticated)
        {
            this.Name = name;
            this.IsAuthenticated = isAuthenticated;
        }

        public string Name { get; private set; }

        public bool IsAuthenticated { get; private set; }

        public bool IsAdministrator
        {
            get { return this.Account?.GetAttribute("administrator") == "true"; }
        }

        public UserProfile Profile
        {
            get { return new UserProfile(this.Account?.GetAttribute("clientLanguage")); }
        }

        internal System.Xml.XmlElement Account
        {
            get { return Configuration.ConfigReader.Root.SelectSingleNode("accounts/account[@name='" + this.Name.Replace("'", string.Empty) + "']") as System.Xml.XmlElement; }
        }

        public static User FromName(string userName, bool isAuthenticated)
        {
            return new User(userName, isAuthenticated);
        }

        public bool IsInRole(string roleName)
        {
            var roles = this.Account?.GetAttribute("roles") ?? string.Empty;
            return roles.Split('|').Contains(roleName, StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// A user's profile.
    /// </summary>
    public class UserProfile
    {
        internal UserProfile(string clientLanguage)
        {
            this.ClientLanguage = string.IsNullOrEmpty(clientLanguage) ? "en" : clientLanguage;
        }

        public string ClientLanguage { get; set; }
    }
}
