namespace GARRAREX.Expressions
{
	/// <summary>
	/// Abstract class representing a node of a logical expression.
	/// </summary>
	public abstract class LogicalExpression
	{
		/// <summary>
		/// context may be null; FunctionExpression then returns null.
		/// </summary>
		public abstract object Evaluate(EvaluationContext context);
		public abstract bool IsBoolean();
	}
}
