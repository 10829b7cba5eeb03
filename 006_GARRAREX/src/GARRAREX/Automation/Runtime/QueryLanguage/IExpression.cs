/*
 * A query expression node that computes a Value from a context.
 */
using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
    public interface IExpression
    {
        Value Evaluate(IContext context);
    }
}
