using System;

namespace GARRAREX.Expressions
{
	/// <summary>
	/// Operand represents terminal elements in the evaluation, Boolean constns, numeric values, strings, and
	/// identifiers representing variables
	/// </summary>
	public class OperandExpression : LogicalExpression
    {
		private int mType;
		private object mValue;

		/// <summary>
		/// Construct an operand object from a token object
		/// </summary>
		public OperandExpression(Token token)
		{
			// Text is parsed once here, so a malformed number throws FormatException while the
			// tree is built, not during evaluation.
			mType = token.Type;
			switch (mType)
			{
				case Token.BOOLEAN:
					mValue = Boolean.Parse(token.Text);
					break;
				case Token.INT:
					mValue = Int32.Parse(token.Text);
					break;
				case Token.REAL:
					mValue = Double.Parse(token.Text, System.Globalization.CultureInfo.InvariantCulture);
					break;
				case Token.STRING:
					mValue = token.Text;
					break;
				case Token.IDENTIFIER:
					mValue = token.Text;
					break;
				// NULL leaves mValue null, so Evaluate returns null.
				case Token.NULL:
					break;
				default:
					throw new FormatException("Bad token type");
			}
		}

		/// <summary>
		/// Evaluate the expression to a value.  The context object is used for identifier adn function lookup
		/// </summary>
		public override object Evaluate(EvaluationContext context)
		{
			// Identifiers are looked up through the context on every call; with no context they
			// evaluate to null.
			return mType != Token.IDENTIFIER ? mValue :
				(context == null ? null : context.EvaluateParameter(mValue as string, context));
		}

		/// <summary>
		/// True if this expression evaluates to a boolean value.  Used for type checking
		/// </summary>
		public override bool IsBoolean()
		{
			// Identifiers and null pass as boolean, since their value is only known at evaluation.
			return mType == Token.IDENTIFIER || mType == Token.NULL || mType == Token.BOOLEAN;
		}
	}
}
