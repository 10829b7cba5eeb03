/*
 * Operators for query expressions: six comparisons plus the logical And and Or.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
    public enum ExpressionOperator
    {
        Equals,
        NotEquals,
        LessThan, 
        GreaterThan, 
        LessThanOrEqual, 
        GreaterThanOrEqual,
        And, 
        Or
    }
}
