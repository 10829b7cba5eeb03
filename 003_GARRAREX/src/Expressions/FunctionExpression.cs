namespace GARRAREX.Expressions
{	
	/// <summary>
	/// Represents a function call expression.
	/// Holds the function name and its argument expressions, invoked through the evaluation context.
	/// </summary>
	public class FunctionExpression : LogicalExpression
	{
		private string				mName;
		private LogicalExpression[] mArgs;

		public FunctionExpression(Token token, LogicalExpression[] arguments)
		{
			// Only FUNCTION tokens are accepted; any other type throws FormatException.
			if(token.Type != (int) LogicTokenType.FUNCTION)
				throw new System.FormatException("Bad token type");

			this.mName = token.Text;
			this.mArgs = arguments;
		}
		
		public override object Evaluate(EvaluationContext context)
		{
			// A null context returns null without looking up a function.
			if(context == null)
				return null;

			// Arguments are passed unevaluated, so the delegate decides whether and when to
			// evaluate them.
			return context.InvokeFunction(mName, mArgs, context);
		}
		
		public override bool IsBoolean()
		{
			// Always false, even for functions that return bool, because the result type is only
			// known after invocation.
			return false;
		}
    }
}
