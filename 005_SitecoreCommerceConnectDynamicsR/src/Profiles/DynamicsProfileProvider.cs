/*
 * Supplies read-only ASP.NET profile values for an authenticated commerce user by fetching the
 * customer through the commerce.customers.getCustomer pipeline. Properties whose
 * CustomProviderData starts with "ax|" are mapped to customer fields, to a formatted primary
 * address, or to values from a class named in the settings, whose GetProperties method is called
 * by reflection. Results can be cached per customer id when Initialize enables the cache; writing,
 * listing and deleting profiles return nothing.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Profiles
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Configuration;
  using System.Globalization;
  using System.Runtime.Remoting;
  using System.Web.Hosting;
  using System.Web.Profile;
  using Commerce.Connect.CommerceServer;
  using Commerce.Connect.CommerceServer.Orders.Models;
  using Commerce.Connect.DynamicsRetail.Pipelines;
  using Commerce.Connect.DynamicsRetail.Utilities;
  using Commerce.Data.Customers;
  using Commerce.Entities.Customers;
  using Commerce.Services.Customers;
  using Diagnostics;
  using Globalization;

  public class DynamicsProfileProvider : ProfileProvider
  {
    #region Fields

    /// <summary>
    /// Starts empty, so the getter falls back to the virtual path, or empty, only after the setter
    /// stores null.
    /// </summary>
    private string _applicationName = string.Empty;

    #endregion

    public override string ApplicationName
    {
      get
      {
        if (this._applicationName == null)
        {
          this._applicationName = HostingEnvironment.ApplicationVirtualPath;

          if (this._applicationName == null)
          {
            this._applicationName = string.Empty;
          }
        }

        return this._applicationName;
      }

      set { this._applicationName = value; }
    }

    public bool ProfileCacheEnabled { get; set; }

    public double ProfileCacheTimeout { get; set; }

    public override void Initialize(string name, NameValueCollection config)
    {
      if (config == null)
      {
        throw new ArgumentNullException("config");
      }

      base.Initialize(name, config);

      // A missing or empty cacheEnabled leaves the cache off; any other value must be "true" or
      // "false" in any casing, or Convert.ToBoolean throws.
      this.ProfileCacheEnabled = !string.IsNullOrEmpty(config["cacheEnabled"]) && Convert.ToBoolean(config["cacheEnabled"], CultureInfo.InvariantCulture);
      if (this.ProfileCacheEnabled)
      {
        // The timeout is read only when caching is on, defaults to 0 when absent, and is passed
        // unchanged to the cache.
        this.ProfileCacheTimeout = string.IsNullOrEmpty(config["cacheTimeout"]) ? 0 : Convert.ToDouble(config["cacheTimeout"], CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// Reads the CommerceUser that the switching provider may place in the context; anonymous
    /// users, users without an ExternalId and customers the pipeline does not return all get an
    /// empty collection.
    /// </summary>
    public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
    {
      SettingsPropertyValueCollection settingsPropertyValueCollection = new SettingsPropertyValueCollection();

      bool isAuthenticated = (bool)context["IsAuthenticated"];
      CommerceUser user = (CommerceUser)context["CommerceUser"];
      string customerId = user == null ? string.Empty : user.ExternalId;

      if (isAuthenticated && !string.IsNullOrEmpty(customerId))
      {
        if (this.ProfileCacheEnabled)
        {
          // A cache hit returns the stored collection as is, skipping the pipeline.
          settingsPropertyValueCollection = Utilities.ProfileManager.GetFromCache(customerId);
          if (settingsPropertyValueCollection != null)
          {
            return settingsPropertyValueCollection;
          }

          // The lookup may have left null here, so a fresh collection is created before values are
          // added.
          settingsPropertyValueCollection = new SettingsPropertyValueCollection();
        }

        var request = new GetCustomerRequest(customerId);
        var result = PipelineUtility.RunDynamicsConnectPipeline<GetCustomerRequest, GetCustomerResult>("commerce.customers.getCustomer", request);

        CommerceCustomer commerceCustomer = result == null ? null : result.CommerceCustomer;

        if (commerceCustomer != null)
        {
          // Holds dictionaries returned by custom property classes, keyed by type string, so a
          // class that returned a dictionary is not invoked again for later properties in this
          // call.
          var customProperties = new Dictionary<string, Dictionary<string, string>>();

          // Go through all profile properties defined in user manager configuration
          foreach (SettingsProperty prop in collection)
          {
            // check if property defined a CustomProviderData property.  Custom Provider Data is a pipe separated string
            if (prop.Attributes.ContainsKey("CustomProviderData"))
            {
              string providerDataString = (string)prop.Attributes["CustomProviderData"];
              if (providerDataString.StartsWith("ax|", StringComparison.OrdinalIgnoreCase))
              {
                // gets all custom values defined in web.config
                string[] strAttributes = providerDataString.Split('|');
                // The format is "ax|alias" or "ax|alias|type": for "ax|ExternalId" the split gives
                // two parts, the type path is empty and the customer's ExternalId is used.
                string txAlias = strAttributes[1];
                SettingsPropertyValue paramValue = new SettingsPropertyValue(prop);
                string assemblyFullTypePath = strAttributes.Length > 2 ? strAttributes[2] : string.Empty;

                try
                {
                  // Map profile properties to Commerce User object
                  if (!string.IsNullOrEmpty(assemblyFullTypePath))
                  {
                    // A type path routes the alias to a custom class, even for ExternalId or
                    // PrimaryAddress.
                    paramValue.PropertyValue = this.GetCustomProperty(txAlias, user, assemblyFullTypePath, customProperties);
                  }
                  else if (txAlias.Equals("ExternalId"))
                  {
                    paramValue.PropertyValue = commerceCustomer.ExternalId;
                  }
                  else if (txAlias.Equals("PrimaryAddress"))
                  {
                    // A missing or non-CommerceParty address value becomes an empty string.
                    var addressObject = commerceCustomer.Properties[txAlias] as CommerceParty;
                    paramValue.PropertyValue = this.TranslateCommercePartyToString(addressObject);
                  }
                  else
                  {
                    paramValue.PropertyValue = commerceCustomer.Properties[txAlias];
                  }

                  paramValue.IsDirty = false;
                  settingsPropertyValueCollection.Add(paramValue);
                }
                catch (Exception ex)
                {
                  // A failure in one property is logged and only that property is left out; the
                  // rest are still mapped.
                  string logText = Translate.Text("Error trying to get Commmerce profile property: {0}", txAlias);
                  CommerceLog.Current.Error(logText, this, ex);
                }
              }
            }
          }

          if (this.ProfileCacheEnabled)
          {
            // Only a customer found by the pipeline is cached, so failed lookups are tried again
            // on the next call.
            Utilities.ProfileManager.SetToCache(customerId, settingsPropertyValueCollection, this.ProfileCacheTimeout);
          }
        }
      }

      return settingsPropertyValueCollection;
    }

    /// <summary>
    /// Produces "Name=…,RegionCode=…,RegionName=…,CountryCode=…,City=…" with no trailing comma;
    /// null fields are appended as empty text.
    /// </summary>
    private string TranslateCommercePartyToString(CommerceParty address)
    {
      if (address == null)
      {
        return string.Empty;
      }

      var addressBuilder = new System.Text.StringBuilder();

      addressBuilder = addressBuilder.Append("Name=").Append(address.Name).Append(",");
      addressBuilder = addressBuilder.Append("RegionCode=").Append(address.RegionCode).Append(",");
      addressBuilder = addressBuilder.Append("RegionName=").Append(address.RegionName).Append(",");
      addressBuilder = addressBuilder.Append("CountryCode=").Append(address.CountryCode).Append(",");
      addressBuilder = addressBuilder.Append("City=").Append(address.City);

      return addressBuilder.ToString();
    }

    public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
    {
    }

    /// <summary>
    /// Returns an empty collection and zero records; the other enumeration, count and delete
    /// overrides below likewise report nothing.
    /// </summary>
    public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords)
    {
      totalRecords = 0;
      return new ProfileInfoCollection();
    }

    public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
    {
      return 0;
    }

    public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords)
    {
      totalRecords = 0;
      return new ProfileInfoCollection();
    }

    public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords)
    {
      totalRecords = 0;
      return new ProfileInfoCollection();
    }

    public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
    {
      totalRecords = 0;
      return new ProfileInfoCollection();
    }

    public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
    {
      return 0;
    }

    public override int DeleteProfiles(ProfileInfoCollection profiles)
    {
      return 0;
    }

    public override int DeleteProfiles(string[] usernames)
    {
      return 0;
    }

    /// <summary>
    /// Resolves a value from a class given as "TypeName, AssemblyName": the type is created with
    /// its parameterless constructor and its GetProperties(CommerceUser) method is invoked by
    /// reflection.
    /// </summary>
    private string GetCustomProperty(string propertyName, CommerceUser user, string type, Dictionary<string, Dictionary<string, string>> customProperties)
    {
      var values = new Dictionary<string, string>();

      // only calls the class instance and invoke method when it's not on cache
      if (!customProperties.ContainsKey(type))
      {
        string[] classNameParts = type.Split(',');
        // The second comma-separated part is passed as the assembly name and the first as the type
        // name.
        ObjectHandle instance = Activator.CreateInstance(classNameParts[1], classNameParts[0]);

        var obj = instance.Unwrap();
        var t = obj.GetType();
        var mi = t.GetMethod("GetProperties");

        object[] args = { user };
        object rtn = mi.Invoke(obj, args);

        // Only an exact Dictionary<string, string> result is kept; any other result leaves values
        // empty, so the property reads as empty and the class is called again for the next
        // property.
        if (rtn != null && rtn.GetType() == typeof(Dictionary<string, string>))
        {
          values = rtn as Dictionary<string, string>;
          customProperties.Add(type, values);
        }
      }
      else
      {
        values = customProperties[type];
      }

      // A key the class did not return yields an empty string rather than an error.
      if (!values.ContainsKey(propertyName))
      {
        return string.Empty;
      }

      return values[propertyName];
    }
  }
}
