// Stand-in for the host platform's security: users, the security disabler, and the licence, which grants no module.
using System;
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
    public class User
    {
        private User(string name, bool isAuthenticated)
        {
            this.Name = name;
            this.IsAuthenticated = isAuthenticated;
        }

        public string Name { get; private set; }

        public bool IsAuthenticated { get; private set; }

        public static User FromName(string userName, bool isAuthenticated)
        {
            return new User(userName, isAuthenticated);
        }
    }
}
