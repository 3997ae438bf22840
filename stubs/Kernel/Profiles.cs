// Stand-in for the host platform's switching profile provider: an ASP.NET profile provider that hands each user to
// the profile providers configured for the user's domain (a default one for every domain), through wrappers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Web.Profile;

namespace Sitecore.Security
{
    /// <summary>
    /// A wrapped provider with the domains it serves ("*" = every domain) and the domains it leaves to others.
    /// </summary>
    public class ProfileProviderWrapper
    {
        public ProfileProviderWrapper(ProfileProvider provider, IEnumerable<string> domainNames, IEnumerable<string> ignoredDomains)
        {
            this.Provider = provider;
            this.DomainNames = domainNames.ToList();
            this.IgnoredDomains = ignoredDomains.ToList();
        }

        public ProfileProvider Provider { get; private set; }

        public IEnumerable<string> DomainNames { get; private set; }

        public IEnumerable<string> IgnoredDomains { get; private set; }

        public bool IsDefault
        {
            get { return this.DomainNames.Contains("*"); }
        }

        /// <summary>
        /// The context as the wrapped provider reads it (the same here).
        /// </summary>
        public SettingsContext Localize(SettingsContext context)
        {
            return context;
        }
    }

    /// <summary>
    /// Built from the switching provider's "wrappers" setting: entries "provider:domain,domain[:ignored,ignored]"
    /// separated by ";".
    /// </summary>
    public class ProfileProviderWrapperList : List<ProfileProviderWrapper>
    {
        public ProfileProviderWrapperList(NameValueCollection config, ProfileProvider owner, Func<string, ProfileProvider> getProvider)
        {
            foreach (var entry in (config["wrappers"] ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(':');
                this.Add(new ProfileProviderWrapper(getProvider(parts[0].Trim()), parts[1].Split(',').Select(d => d.Trim()), parts.Length > 2 ? parts[2].Split(',').Select(d => d.Trim()) : new string[0]));
            }
        }

        public ProfileProviderWrapper DefaultWrapper
        {
            get { return this.FirstOrDefault(w => w.IsDefault); }
        }

        /// <summary>
        /// The wrapper serving the domain of "domain\user", else the default one.
        /// </summary>
        public ProfileProviderWrapper GetWrapper(string userName)
        {
            var domain = userName.Contains("\\") ? userName.Substring(0, userName.IndexOf('\\')) : string.Empty;
            return this.FirstOrDefault(w => w.DomainNames.Contains(domain, StringComparer.OrdinalIgnoreCase)) ?? this.DefaultWrapper;
        }
    }

    /// <summary>
    /// Reads and writes each user's properties through the user's wrappers; the profile management members are
    /// answered by the default wrapper's provider.
    /// </summary>
    public class SwitchingProfileProvider : ProfileProvider
    {
        public override string ApplicationName { get; set; }

        public virtual ProfileProviderWrapperList Wrappers { get; private set; }

        private ProfileProvider DefaultProvider
        {
            get { return this.Wrappers.DefaultWrapper.Provider; }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var wrapper = this.Wrappers.GetWrapper((string)context["UserName"]);
            return wrapper.Provider.GetPropertyValues(wrapper.Localize(context), collection);
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            var wrapper = this.Wrappers.GetWrapper((string)context["UserName"]);
            wrapper.Provider.SetPropertyValues(wrapper.Localize(context), collection);
        }

        public override int DeleteProfiles(ProfileInfoCollection profiles)
        {
            return this.DefaultProvider.DeleteProfiles(profiles);
        }

        public override int DeleteProfiles(string[] usernames)
        {
            return this.DefaultProvider.DeleteProfiles(usernames);
        }

        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
        {
            return this.DefaultProvider.DeleteInactiveProfiles(authenticationOption, userInactiveSinceDate);
        }

        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
        {
            return this.DefaultProvider.GetNumberOfInactiveProfiles(authenticationOption, userInactiveSinceDate);
        }

        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords)
        {
            return this.DefaultProvider.GetAllProfiles(authenticationOption, pageIndex, pageSize, out totalRecords);
        }

        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords)
        {
            return this.DefaultProvider.GetAllInactiveProfiles(authenticationOption, userInactiveSinceDate, pageIndex, pageSize, out totalRecords);
        }

        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            return this.DefaultProvider.FindProfilesByUserName(authenticationOption, usernameToMatch, pageIndex, pageSize, out totalRecords);
        }

        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords)
        {
            return this.DefaultProvider.FindInactiveProfilesByUserName(authenticationOption, usernameToMatch, userInactiveSinceDate, pageIndex, pageSize, out totalRecords);
        }
    }
}
