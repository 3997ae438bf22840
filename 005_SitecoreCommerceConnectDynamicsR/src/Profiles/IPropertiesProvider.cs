/*
 * Declares a contract that maps a CommerceUser to a dictionary of string properties.
 */
using System.Collections.Generic;
using Sitecore.Commerce.Entities.Customers;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Profiles
{
    public interface IPropertiesProvider
    {
        Dictionary<string, string> GetProperties(CommerceUser user);
    }
}
