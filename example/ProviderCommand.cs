using System.Linq;
using Sitecore.Configuration;

namespace Example
{
    /// <summary>
    /// provider &lt;config name&gt; &lt;method&gt; &lt;request.json&gt;: builds the service provider from
    /// config as the host does, calls the method with the request read from the file (constructor
    /// arguments by name) and returns its result.
    /// </summary>
    public static class ProviderCommand
    {
        public static object Run(string[] args)
        {
            var provider = Factory.CreateObject(args[0], true);
            var method = provider.GetType().GetMethods().First(m => m.Name == args[1] && m.GetParameters().Length == 1);
            var request = Program.ReadInput(args[2], method.GetParameters()[0].ParameterType);
            return method.Invoke(provider, new[] { request });
        }
    }
}
