using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.Configuration;
using System.Web.Profile;

namespace Example
{
    /// <summary>
    /// profile &lt;profile.json&gt;: does the host's part for a signed-in user's profile: its properties are those of
    /// system.web/profile, each with its customProviderData, read and written through the default profile provider.
    /// Saves the values of "Set" when there are any, then reads the profile again and returns every property with
    /// its value.
    /// </summary>
    public static class ProfileCommand
    {
        public static object Run(string[] args)
        {
            var input = Program.ReadInput<ProfileInput>(args[0]);
            var context = new SettingsContext { ["UserName"] = input.UserName, ["IsAuthenticated"] = true };
            var properties = new SettingsPropertyCollection();
            var settings = ((ProfileSection)ConfigurationManager.GetSection("system.web/profile")).PropertySettings.Cast<ProfilePropertySettings>().ToList();
            foreach (var setting in settings)
            {
                var property = new SettingsProperty(setting.Name) { PropertyType = Type.GetType(setting.Type, true), DefaultValue = setting.DefaultValue, SerializeAs = (SettingsSerializeAs)setting.SerializeAs };
                property.Attributes["CustomProviderData"] = setting.CustomProviderData;
                properties.Add(property);
            }

            if (input.Set.Count > 0)
            {
                var values = new SettingsPropertyValueCollection();
                foreach (var value in input.Set)
                    values.Add(new SettingsPropertyValue(properties[value.Key]) { PropertyValue = value.Value });
                ProfileManager.Provider.SetPropertyValues(context, values);
            }

            var read = ProfileManager.Provider.GetPropertyValues(context, properties);
            return settings.ToDictionary(s => s.Name, s => read[s.Name]?.PropertyValue);
        }

        public class ProfileInput
        {
            public string UserName { get; set; }

            public Dictionary<string, string> Set { get; } = new Dictionary<string, string>();
        }
    }
}
