using System;

namespace GARRAREX.Expressions
{
	/// <summary>
	/// Represents unary operator
	/// </summary>
	public class UnaryExpression : LogicalExpression
	{
		/// <summary>
		/// Operator affecting the unary type
		/// </summary>
		private int mType;
		private LogicalExpression mOperand;
		/// <summary>
		/// Construct a unary expression from a value operator token and a value operand
		/// </summary>
		public UnaryExpression(Token token, LogicalExpression operand)
		{
			// Only NEG and NOT are accepted; any other token fails construction.
			if (!token.IsUnaryOperator())
				throw new FormatException("Bad token type");

			mType = token.Type;
			mOperand = operand;
		}

		/// <summary>
		/// Evaluate the unary expression
		/// </summary>
		public override object Evaluate(EvaluationContext context)
		{
			// NEG goes through Numbers.Negate. The other case is NOT, where a null operand
			// converts to false and so yields true.
			if (mType == Token.NEG)
				return GARRAREX.Expressions.Numbers.Negate(mOperand.Evaluate(context));
			else
				return !Convert.ToBoolean (mOperand.Evaluate (context));
		}

		/// <summary>
		/// Return true
		/// </summary>
		public override bool IsBoolean()
		{
			return mType == Token.NOT;
		}
	}
}
