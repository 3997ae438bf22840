// Stand-in for the commerce framework's marketing automation: whether commerce contacts are switched on (setting
// Commerce.ContactsEnabled), and the contact facet that holds a contact's commerce user id.
using Sitecore.Configuration;

namespace Sitecore.Commerce.Automation.MarketingAutomation
{
    public static class CommerceAutomationHelper
    {
        public static bool ContactsEnabled
        {
            get { return Settings.GetSetting("Commerce.ContactsEnabled", "false") == "true"; }
        }
    }

    public interface IContactCommerceInfo
    {
        string UserId { get; set; }
    }

    public class ContactCommerceInfo : IContactCommerceInfo
    {
        public string UserId { get; set; }
    }
}
