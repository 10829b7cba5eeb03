/*
 * Holds the callbacks an evaluation uses to resolve parameter names and function calls; until they
 * are replaced, both return null for any input.
 */
namespace GARRAREX.Expressions
{
    public class EvaluationContext
    {
        public delegate object ParameterDelegate(string name, EvaluationContext context);
        public delegate object FunctionDelegate(string name, LogicalExpression[] arguments, EvaluationContext context);

        public ParameterDelegate EvaluateParameter      = (name, context) => null;
        public FunctionDelegate  InvokeFunction         = (name, arguments, context) => null;
    }
}
