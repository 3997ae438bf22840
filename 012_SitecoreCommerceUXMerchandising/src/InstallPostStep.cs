/*
 * Runs the shared commerce install post-step with the MerchManager localization folder, passing
 * the installer's output and metadata through.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
  using System.Collections.Specialized;
  using Sitecore.Install.Framework;

  public class InstallPostStep : IPostStep
  {
    private const string DefaultLocalizationFolder = "MerchManager";

    public void Run(ITaskOutput output, NameValueCollection metadata)
    {
      new Sitecore.Commerce.Connect.CommerceServer.InstallPostStep(DefaultLocalizationFolder).Run(output, metadata);
    }
  }
}
