// Stand-in for Microsoft.Expression.Interactions (Blend SDK, not served): the comparison that
// 005's ComparisonTrigger applies.
namespace Microsoft.Expression.Interactivity.Core
{
    public enum ComparisonConditionType
    {
        Equal,
        NotEqual,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual,
    }
}
