/*
 * Merges profile values from the default provider and the provider that owns the user's domain,
 * and while reading, puts the serialized CommerceUser into the settings context where
 * DynamicsProfileProvider looks for it. Writes skip "ax|" properties, which
 * DynamicsProfileProvider reads from the commerce customer, and go to the same set of providers.
 * Initialize must run first, since it builds the wrapper list the other methods use.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Profiles
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Configuration;
  using System.Configuration.Provider;
  using System.Linq;
  using System.Text;
  using System.Web.Profile;
  using Commerce.Data.Converters;
  using Commerce.Entities;
  using Commerce.Entities.Customers;
  using Configuration;
  using Diagnostics;
  using Newtonsoft.Json;
  using Security;

  public class DynamicsSwitchingProfileProvider : SwitchingProfileProvider
  {
    #region Fields

    private ProfileProviderWrapperList _wrappers;
    private IEntityFactory _entityFactory;

    #endregion

    protected virtual IEntityFactory EntityFactory
    {
      get
      {
        if (this._entityFactory == null)
        {
          // Created from the entityFactory configuration entry on first use and reused afterwards.
          this._entityFactory = Sitecore.Configuration.Factory.CreateObject("entityFactory", true) as IEntityFactory;
        }

        return this._entityFactory;
      }
    }

    public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
    {
      Assert.ArgumentNotNull(context, "context");

      var userName = context["UserName"] as string;

      Assert.IsNotNullOrEmpty(userName, "No user name in SettingsContext");

      var settingsPropertyValueCollection = new SettingsPropertyValueCollection();
      var wrappersForUser = this.GetWrappers(userName);
      foreach (var profileProviderWrapper in wrappersForUser)
      {
        // Users this provider reports as administrators never get a CommerceUser deserialized from
        // their data.
        bool? isAdministrator = false;

        if (profileProviderWrapper.Provider.GetPropertyValues(profileProviderWrapper.Localize(context), collection)["IsAdministrator"] != null)
        {
          isAdministrator = (profileProviderWrapper.Provider.GetPropertyValues(profileProviderWrapper.Localize(context), collection)["IsAdministrator"].PropertyValue as bool?) ?? false;
        }

        foreach (SettingsPropertyValue value in profileProviderWrapper.Provider.GetPropertyValues(profileProviderWrapper.Localize(context), collection))
        {
          // A CommerceUser already in the context is never replaced, so only the first
          // successfully deserialized user is kept.
          if (value.Name.Equals("SerializedData") && value.SerializedValue != null && !context.ContainsKey("CommerceUser") && !isAdministrator.Value)
          {
            string serializedData = Encoding.UTF8.GetString((byte[])value.SerializedValue);
            // The JSON object starts at the first {" sequence; text before it is skipped, and a
            // match at position 0 is not treated as found.
            int index = serializedData.IndexOf("{\"", StringComparison.Ordinal);
            if (index > 0)
            {
              try
              {
                // A deserialization failure leaves the context without a CommerceUser, and reading
                // continues.
                var user = JsonConvert.DeserializeObject<CommerceUser>(serializedData.Substring(index), new EntityJsonConverter<CommerceUser>(this.EntityFactory));
                context.Add("CommerceUser", user);
              }
              catch
              {
              }
            }
          }

          // The first provider to return a name wins, unless its value is empty or not a string
          // and it has no serialized value; then a later provider's value replaces it. For
          // example, an empty string from the default provider gives way to a non-empty one from
          // the user's provider.
          if (settingsPropertyValueCollection[value.Name] == null)
          {
            settingsPropertyValueCollection.Add(value);
          }
          else
          {
            if (string.IsNullOrEmpty(settingsPropertyValueCollection[value.Name].PropertyValue as string) && settingsPropertyValueCollection[value.Name].SerializedValue == null)
            {
              settingsPropertyValueCollection.Remove(value.Name);
              settingsPropertyValueCollection.Add(value);
            }
          }
        }
      }

      return settingsPropertyValueCollection;
    }

    public override void Initialize(string name, NameValueCollection config)
    {
      Assert.ArgumentNotNull(name, "name");
      Assert.ArgumentNotNull(config, "config");

      base.Initialize(name, config);

      // Provider names in the configuration are resolved against the registered ASP.NET profile
      // providers.
      this._wrappers = new ProfileProviderWrapperList(config, this, providerName => ProfileManager.Providers[providerName]);
    }

    public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
    {
      Assert.ArgumentNotNull(context, "context");
      Assert.ArgumentNotNull(collection, "collection");

      string userName = context["UserName"] as string;
      Assert.IsNotNullOrEmpty(userName, "No user name in SettingsContext");

      var propertyValueCollection = new SettingsPropertyValueCollection();

      foreach (SettingsPropertyValue settingsPropertyValue in collection)
      {
        // check if property defined a CustomProviderData property.  Custom Provider Data is a pipe separated string
        if (settingsPropertyValue.Property.Attributes.ContainsKey("CustomProviderData"))
        {
          string providerDataString = (string)settingsPropertyValue.Property.Attributes["CustomProviderData"];
          // Properties with "ax|" provider data are dropped and never written back; properties
          // without CustomProviderData are always kept.
          if (!providerDataString.StartsWith("ax|", StringComparison.OrdinalIgnoreCase))
          {
            propertyValueCollection.Add(settingsPropertyValue);
          }
        }
        else
        {
          propertyValueCollection.Add(settingsPropertyValue);
        }
      }

      var wrappers = this.GetWrappers(userName);
      foreach (var wrapper in wrappers)
      {
        // Each selected provider receives the same filtered collection with a context localized
        // for it.
        wrapper.Provider.SetPropertyValues(wrapper.Localize(context), propertyValueCollection);
      }
    }

    #region Overrides

    public override ProfileProviderWrapperList Wrappers
    {
      get { return this._wrappers; }
    }

    #endregion

    #region Methods

    private List<ProfileProviderWrapper> GetWrappers(string userName)
    {
      // Starts from a copy so wrappers can be removed while iterating the original list, keeping
      // its order.
      var profileProviderWrapperList = new List<ProfileProviderWrapper>(this._wrappers);

      var wrapperForTheUser = this._wrappers.GetWrapper(userName);
      var defaultWrapper = this.Wrappers.DefaultWrapper;
      foreach (var wrapper in this._wrappers)
      {
        // Keeps only the default wrapper and the one GetWrapper picks for the user, which may be
        // the same wrapper.
        if (wrapper != defaultWrapper && wrapper != wrapperForTheUser)
        {
          profileProviderWrapperList.Remove(wrapper);
        }
      }

      // Drops the default when it ignores any of the user wrapper's domains, compared
      // case-insensitively, so only the user's own provider is consulted.
      if (defaultWrapper.IgnoredDomains.Intersect(wrapperForTheUser.DomainNames, StringComparer.OrdinalIgnoreCase).Any())
      {
        profileProviderWrapperList.Remove(defaultWrapper);
      }

      return profileProviderWrapperList;
    }

    #endregion
  }
}
