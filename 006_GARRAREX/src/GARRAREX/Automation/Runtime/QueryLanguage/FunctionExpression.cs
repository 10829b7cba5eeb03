/*
 * Calls a function that the context knows by name, passing it the Values that its argument
 * expressions produce.
 */
using System;
using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class FunctionExpression : IExpression
  {
    private readonly string mFunctionName;
    private readonly IExpression[] mArguments;

    public FunctionExpression(
      string functionName,
      IExpression[] arguments
    )
    {
      mFunctionName = functionName;
      mArguments = arguments;
    }

    public Value Evaluate(IContext context)
    {
      // The name is looked up before any argument is evaluated, so an unknown name throws without
      // running any argument expression.
      if (!context.TryGetFunction(mFunctionName, out Func<Value[], Value> function) || function == null)
      {
        throw new InvalidOperationException($"Unknown function '{mFunctionName}'.");
      }
      
      var arguments = new Value[mArguments.Length];
      // Arguments are evaluated left to right, and each result, null included, goes into the same
      // slot of the array passed to the function.
      for (int i = 0; i < mArguments.Length; i++)
      {
        arguments[i] = mArguments[i].Evaluate(context);
      }

      return function(arguments);
    }
  }
}
