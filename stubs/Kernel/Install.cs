// Stand-in for the host platform's package installer framework: the post-step contract and the installer's output.
using System.Collections.Specialized;

namespace Sitecore.Install.Framework
{
    /// <summary>
    /// A step that the package installer runs after a package is installed.
    /// </summary>
    public interface IPostStep
    {
        void Run(ITaskOutput output, NameValueCollection metadata);
    }

    /// <summary>
    /// Where an installer step reports to.
    /// </summary>
    public interface ITaskOutput
    {
        void Alert(string message);
    }
}
