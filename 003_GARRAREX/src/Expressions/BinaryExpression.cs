/*
 * Evaluates one node of a parsed expression tree. The token type chosen at construction selects
 * either short-circuit logic or a Numbers routine for comparison and arithmetic, which is applied
 * to the children's results.
 */
using System;

namespace GARRAREX.Expressions
{
    /// <summary>
    /// Represents a binary operator applied to two expressions. AND and OR evaluate the right side
    /// only when the left does not decide.
    /// </summary>
    public class BinaryExpression : LogicalExpression
    {
        /// <summary>
        /// A Token integer constant, validated by the constructor to be a binary operator.
        /// </summary>
        private int mType;
        private LogicalExpression mLeft;
        private LogicalExpression mRight;

        public BinaryExpression(Token token, LogicalExpression lhs, LogicalExpression rhs)
        {
            if (!token.IsBinaryOperator())
                throw new FormatException("Bad token type");

            mType = token.Type;
            mLeft = lhs;
            mRight = rhs;
        }

        public override object Evaluate(EvaluationContext context)
        {
            switch (mType)
            {
                case Token.AND:
                    // Convert.ToBoolean turns null into false and parses "true" or "false" text;
                    // other text throws. If the left side is false, the right side is never
                    // evaluated.
                    return Convert.ToBoolean(mLeft.Evaluate(context)) && Convert.ToBoolean(mRight.Evaluate(context));
                case Token.OR:
                    return Convert.ToBoolean(mLeft.Evaluate(context)) || Convert.ToBoolean(mRight.Evaluate(context));
            }

            // For every other operator both sides are evaluated, left first, even when one yields
            // null.
            object left = mLeft.Evaluate(context);
            object right = mRight.Evaluate(context);
            switch (mType)
            {
                case Token.EQ:
                    return Numbers.AreEqual(left, right);
                case Token.NE:
                    return !Numbers.AreEqual(left, right);
                case Token.LT:
                    return Numbers.Compare(left, right) < 0;
                case Token.GT:
                    return Numbers.Compare(left, right) > 0;
                case Token.LE:
                    return Numbers.Compare(left, right) <= 0;
                case Token.GE:
                    return Numbers.Compare(left, right) >= 0;
                case Token.PLUS:
                    return Numbers.Add(left, right);
                case Token.MINUS:
                    return Numbers.Subtract(left, right);
                case Token.MULT:
                    return Numbers.Multiply(left, right);
                case Token.DIV:
                    return Numbers.Divide(left, right);
                case Token.MOD:
                    return Numbers.Modulo(left, right);
                case Token.POW:
                    return Numbers.Pow(left, right);
                default:
                    throw new FormatException("Bad token type");
            }
        }

        public override bool IsBoolean()
        {
            // Relies on the order of LogicTokenType, where AND, OR, NOT and EQ to GE are
            // contiguous; reordering the enum changes which operators count as boolean.
            return mType >= Token.AND && mType <= Token.GE;
        }
    }
}
