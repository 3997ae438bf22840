using System.Collections.Generic;
using System.Linq;
using Sitecore.Commerce.Rules;
using Sitecore.Rules;

namespace Example
{
    /// <summary>
    /// rule &lt;rule.json&gt;: does the host's rules engine's part for a visitor's rule conditions: each condition of the
    /// file (its type by "$type", its operator and value) is evaluated against a rule context. Returns each condition
    /// with its result.
    /// </summary>
    public static class RuleCommand
    {
        public static object Run(string[] args)
        {
            return Program.ReadInput<List<CartCondition<RuleContext>>>(args[0])
                .Select(c => string.Format("{0} {1} {2}: {3}", c.GetType().Name.Split('`')[0], c.OperatorId, c.Value, c.Evaluate(new RuleContext())));
        }
    }
}
