using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sitecore.Configuration;
using Sitecore.Security.Accounts;

namespace Example
{
    /// <summary>
    /// provider &lt;config name&gt; &lt;method&gt; &lt;request.json&gt;: builds the service provider from
    /// config as the host does, calls the method with the request read from the file (constructor
    /// arguments by name) and returns its result. The call runs as the anonymous visitor, or as the
    /// storefront user that the input's "$user" names, signed in as the host's login leaves the user.
    /// </summary>
    public static class ProviderCommand
    {
        public static object Run(string[] args)
        {
            var provider = Factory.CreateObject(args[0], true);
            var method = provider.GetType().GetMethods().First(m => m.Name == args[1] && m.GetParameters().Length == 1);
            var input = JObject.Parse(File.ReadAllText(args[2]));
            var user = input.Property("$user");
            if (user != null)
            {
                user.Remove();
                if (!User.Exists((string)user.Value))
                {
                    throw new ArgumentException("The users store has no account " + user.Value + ".");
                }

                Sitecore.Context.User = User.FromName((string)user.Value, true);
            }

            var request = input.ToObject(method.GetParameters()[0].ParameterType, JsonSerializer.Create(Program.InputSettings));
            return method.Invoke(provider, new[] { request });
        }
    }
}
