using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
using Sitecore.Commerce.Rules;
using Sitecore.Rules;

namespace Example
{
    /// <summary>
    /// rule &lt;rule.json&gt;: does the host's rules engine's part for a visitor's rule conditions, during a page request of
    /// the visitor, who brings the cart cookie: each condition of the file (its type by "$type", its operator and value)
    /// is evaluated against a rule context in a request whose Cookie header carries the file's CartId as the anonymous
    /// visitor's cart cookie. The request runs in an ASP.NET-hosted domain over the program's folder, as a web server
    /// hands it. Returns each condition with its result.
    /// </summary>
    public class RuleCommand : MarshalByRefObject
    {
        public static object Run(string[] args)
        {
            // ASP.NET loads assemblies from the site's bin folder only, and the program's folder is the site here
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var bin = Directory.CreateDirectory(Path.Combine(folder, "bin")).FullName;
            foreach (var file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")))
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)), true);

            var host = (RuleCommand)ApplicationHost.CreateApplicationHost(typeof(RuleCommand), "/", folder);
            return host.Evaluate(args[0]);
        }

        /// <summary>
        /// In the hosted domain: the visitor's request is the current one while the conditions are evaluated.
        /// </summary>
        public string[] Evaluate(string path)
        {
            var input = Program.ReadInput<Input>(path);
            HttpContext.Current = new HttpContext(new VisitorRequest(CookieManager.GetCartCookieName(true) + "=" + input.CartId));
            return input.Conditions
                .Select(c => string.Format("{0} {1} {2}: {3}", c.GetType().Name.Split('`')[0], c.OperatorId, c.Value, c.Evaluate(new RuleContext())))
                .ToArray();
        }

        /// <summary>
        /// The input file: the visitor's cart id (the value of its cart cookie) and the conditions.
        /// </summary>
        public class Input
        {
            public string CartId { get; set; }

            public List<CartCondition<RuleContext>> Conditions { get; set; }
        }

        /// <summary>
        /// A request of the site's root whose Cookie header is the visitor's.
        /// </summary>
        private class VisitorRequest : SimpleWorkerRequest
        {
            private readonly string cookie;

            public VisitorRequest(string cookie)
                : base(string.Empty, string.Empty, TextWriter.Null)
            {
                this.cookie = cookie;
            }

            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderCookie ? this.cookie : base.GetKnownRequestHeader(index);
            }
        }
    }
}
