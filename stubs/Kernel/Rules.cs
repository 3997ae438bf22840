// Stand-in for the host platform's rules engine: the rule context and the conditions evaluated against it, with
// comparison operators named by their operator id.
using System;

namespace Sitecore.Rules
{
    public class RuleContext
    {
    }
}

namespace Sitecore.Rules.Conditions
{
    public enum ConditionOperator
    {
        Unknown,
        Equal,
        GreaterThanOrEqual,
        GreaterThan,
        LessThanOrEqual,
        LessThan,
        NotEqual,
    }

    public abstract class WhenCondition<T> where T : RuleContext
    {
        public bool Evaluate(T ruleContext)
        {
            return this.Execute(ruleContext);
        }

        protected abstract bool Execute(T ruleContext);
    }

    /// <summary>
    /// A condition that compares by the operator its OperatorId names (e.g. "GreaterThan").
    /// </summary>
    public abstract class OperatorCondition<T> : WhenCondition<T> where T : RuleContext
    {
        public string OperatorId { get; set; }

        protected ConditionOperator GetOperator()
        {
            return Enum.TryParse(this.OperatorId, true, out ConditionOperator result) ? result : ConditionOperator.Unknown;
        }
    }
}
