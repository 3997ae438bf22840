/*
 * Turns an endpoint item model into plugins on a Sitecore Data Exchange endpoint, for the template
 * registered in the constructor. AddPlugins reads the item's fields by name and builds two
 * plugins: one for sync state and one for database settings. It records a warning for each missing
 * database field. A warnings plugin, when it has entries, is attached ahead of the database
 * settings, and both settings plugins are attached even when fields are missing.
 */
namespace DataExchange.DynamicsRetail.Common.Converters.Endpoints
{
    using System;

    using DataExchange.Commerce.Converters.Endpoints;
    using DataExchange.Commerce.Plugins;
    using DataExchange.DynamicsRetail.Common.Plugins.Endpoints;

    using Sitecore.DataExchange;
    using Sitecore.DataExchange.Models;
    using Sitecore.DataExchange.Repositories;
    using Sitecore.Services.Core.Model;

    public class BaseDynamicsCrtEndpointConverter : CommerceEndpointConverter
    {
        public BaseDynamicsCrtEndpointConverter(IItemModelRepository repository)
            : base(repository)
        {
            // TemplateId is a static field, so it is already initialized when this constructor
            // adds it to the set of template ids this converter accepts.
            SupportedTemplateIds.Add(TemplateId);
        }

        protected override void AddPlugins(ItemModel source, Endpoint endpoint)
        {
            var endpointSettings = new DynamicsCrtEndpointSettings
            {
                SyncToken = GetStringValue(source, "SyncToken"),
                LastSynchronized = GetDateTimeValue(source, "LastSynchronized"),
                LastSynchronizedFile = GetStringValue(source, "LastSynchronizedFile"),
                LastSynchronizationType = GetStringValue(source, "LastSynchronizationType"),
                LastSynchronizationStatus = GetStringValue(source, "LastSynchronizationStatus")
            };

            // The sync-state settings are attached before any validation, and none of their fields
            // produce a warning.
            endpoint.Plugins.Add(endpointSettings);

            var itemName = GetStringValue(source, "ItemName");
            var configurationWarnings = new ConfigurationWarnings();

            // A missing name is only reported: the DatabaseSettings below is still built with the
            // null or empty value.
            var databaseName = GetStringValue(source, "DatabaseName");
            if (string.IsNullOrEmpty(databaseName))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Database Name' configuration", itemName);
            }

            var databaseSettings = new DatabaseSettings(databaseName)
            {
                Port = GetStringValue(source, "Port"),
                Server = GetStringValue(source, "Server"),
                UserName = GetStringValue(source, "UserName"),
                Password = GetStringValue(source, "Password"),
                IsTrusted = !string.IsNullOrEmpty(GetStringValue(source, "IsTrusted"))
            };

            if (string.IsNullOrEmpty(databaseSettings.Port))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Port' configuration", itemName);
            }

            if (string.IsNullOrEmpty(databaseSettings.Server))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Server' configuration", itemName);
            }

            if (string.IsNullOrEmpty(databaseSettings.UserName))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'User Name' configuration", itemName);
            }

            if (string.IsNullOrEmpty(databaseSettings.Password))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Password' configuration", itemName);
            }

            // Warnings are attached only when at least one was added, so an endpoint with all
            // fields set carries no warnings plugin.
            if (configurationWarnings.HasWarnings)
            {
                endpoint.Plugins.Add(configurationWarnings);
            }

            endpoint.Plugins.Add(databaseSettings);
        }

        static readonly Guid TemplateId = Guid.Parse("{5242FA7D-6B96-43ED-BC8D-94771CBD73BB}");
    }
}
