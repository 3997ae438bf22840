/*
 * A post-install step that delegates to the Commerce Server connector's InstallPostStep, built
 * with this module's localization folder name, and passes output and metadata through unchanged.
 */
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Install.Framework;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Utilities
{
  using System.Collections.Specialized;

  public class InstallPostStep : IPostStep
  {
    private const string DefaultLocalizationFolder = "Connect.DynamicsRetails";

    public void Run(ITaskOutput output, NameValueCollection metadata)
    {
      var installPostStep = new Sitecore.Commerce.Connect.CommerceServer.InstallPostStep(DefaultLocalizationFolder);

      installPostStep.Run(output, metadata);
    }

  }
}
