/*
 * Evaluates a two-operand node of a parsed query expression against a context, such as a
 * NodeContext built for one routing node. Both operands are evaluated first, and then the operator
 * decides how their Values combine. Each handled operator returns a fresh bool Value from
 * BoolValue.
 */
using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class BinaryExpression : IExpression
  {
    private readonly ExpressionOperator mOperator;
    private readonly IExpression left;
    private readonly IExpression right;

    public BinaryExpression(ExpressionOperator op, IExpression left, IExpression right)
    {
      mOperator = op;
      this.left = left;
      this.right = right;
    }

    public Value Evaluate(IContext context)
    {
      // Both sides are evaluated before the switch, so And and Or do not short-circuit: a function
      // call on the right still runs, and can still throw, when the left side already decides the
      // result.
      var leftValue = left.Evaluate(context);
      var rightValue = right.Evaluate(context);

      switch (mOperator)
      {
        case ExpressionOperator.And:
          {
            // A null operand, or one that TryGetValue<bool> rejects, counts as false, so And with
            // a missing variable gives false.
            var leftBool = leftValue != null && leftValue.TryGetValue<bool>(out var v) && v;
            var rightBool = rightValue != null && rightValue.TryGetValue<bool>(out var v2) && v2;
            return BoolValue(leftBool && rightBool);
          }
        case ExpressionOperator.Or:
          {
            var leftBool = leftValue != null && leftValue.TryGetValue<bool>(out var v) && v;
            var rightBool = rightValue != null && rightValue.TryGetValue<bool>(out var v2) && v2;
            return BoolValue(leftBool || rightBool);
          }
        case ExpressionOperator.Equals:
          return BoolValue(ValuesEqual(leftValue, rightValue));
        case ExpressionOperator.NotEquals:
          return BoolValue(!ValuesEqual(leftValue, rightValue));
        case ExpressionOperator.LessThan:
        case ExpressionOperator.GreaterThan:
        case ExpressionOperator.LessThanOrEqual:
        case ExpressionOperator.GreaterThanOrEqual:
          // Both operands are widened to double, and an operand that is null or that
          // TryGetValue<double> rejects becomes 0, so a missing variable compares as 0.
          var leftNum = ToDouble(leftValue);
          var rightNum = ToDouble(rightValue);
          var result =
            mOperator switch
            {
              ExpressionOperator.LessThan => leftNum < rightNum,
              ExpressionOperator.GreaterThan => leftNum > rightNum,
              ExpressionOperator.LessThanOrEqual => leftNum <= rightNum,
              ExpressionOperator.GreaterThanOrEqual => leftNum >= rightNum,
              _ => false,
            };
          return BoolValue(result);
        // Any operator outside the handled ones gives a null result, which
        // PropertyExpressionFilter reads as no match.
        default:
          return null;
      }
    }

    private static Value BoolValue(bool b)
    {
      var value = new Value();
      value.SetValue(b);
      return value;
    }

    /// <summary>
    /// Two nulls are equal; otherwise both Types must match before the payloads are compared, so
    /// Int 1 and Float 1.0 are unequal.
    /// </summary>
    private static bool ValuesEqual(Value l, Value r)
    {
      if (l == null && r == null)
      {
        return true;
      }

      if (l == null || r == null)
      {
        return false;
      }

      if (l.Type != r.Type)
      {
        return false;
      }

      return l.Type switch
      {
        Common.ValueType.Bool =>
          l.TryGetValue<bool>(out var a) &&
          r.TryGetValue<bool>(out var b) &&
          a == b,
        Common.ValueType.String =>
          l.TryGetValue<string>(out var s1) &&
          r.TryGetValue<string>(out var s2) &&
          s1 == s2,
        Common.ValueType.Int =>
          l.TryGetValue<int>(out var i1) &&
          r.TryGetValue<int>(out var i2) &&
          i1 == i2,
        Common.ValueType.Float =>
          l.TryGetValue<float>(out var f1) &&
          r.TryGetValue<float>(out var f2) &&
          f1 == f2,
        _ => false,
      };
    }
    private static double ToDouble(Value v)
    {
      if (v == null)
      {
        return 0d;
      }

      if (v.TryGetValue<double>(out var d))
      {
        return d;
      }

      return 0d;
    }
  }
}
