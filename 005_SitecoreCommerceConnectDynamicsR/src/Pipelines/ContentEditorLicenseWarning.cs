/*
 * Adds a Content Editor warning only when License.HasModule reports the Dynamics module missing.
 * The warning carries a translated title, an error icon and a translated text naming the module.
 * It is marked exclusive.
 */
using Sitecore.Commerce.Connect.DynamicsRetail;
using Sitecore.Globalization;
using Sitecore.Pipelines.GetContentEditorWarnings;
using Sitecore.SecurityModel.License;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class ContentEditorLicenseWarning
    {
        public void Process(GetContentEditorWarningsArgs args)
        {
            if (License.HasModule("Sitecore.Commerce.Dynamics.Integrated"))
            {
                return;
            }
            // args.Add creates the warning entry and attaches it to args; the code below only
            // fills in its fields.
            var warning = args.Add();
            warning.Title = Translate.Text("Required license is missing.");
            warning.Icon = "Applications/16x16/error.png";
            warning.Text = Translate.Text("You require the following license to use the Sitecore Dynamics Connect module. '{0}'", "Sitecore.Commerce.Dynamics.Integrated");
            warning.IsExclusive = true;
        
        }
    }
}
