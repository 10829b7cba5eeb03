/*
 * Holds the functions that NodeContext registers by name and that FunctionExpression calls with
 * its already evaluated arguments.
 */
using System;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public static class BuiltInContextFunctionSet
  {
    public static Common.Value Contains(Common.Value[] args)
    {
      if (args == null)
      {
        throw new ArgumentNullException(nameof(args));
      }

      // args[0] is the list and args[1] is the item; with fewer than two arguments, the indexing
      // throws IndexOutOfRangeException.
      var list = args[0];
      var item = args[1];

      if (list == null || item == null)
      {
        throw new ArgumentNullException(nameof(args));
      }

      if (list.Type != Common.ValueType.Array)
      {
        throw new ArgumentException();
      }

      list.TryGetValue<object[]>(out var v);

      if (v == null)
      {
        throw new ArgumentException();
      }

      var res = Common.Value.False;
      for (int i = 0; i < v.Length; i++)
      {
        // Each element is compared with the item's raw payload through the element's own Equals.
        // The loop stops at the first hit and returns the shared True value.
        item.TryGetValue(out object itemValue);

        if (v[i].Equals(itemValue))
        {
          res = Common.Value.True;
          break;
        }
      }

      return res;
    }

    public static Common.Value StartsWith(Common.Value[] args)
    {
      if (args == null)
      {
        throw new ArgumentNullException(nameof(args));
      }

      return Common.Value.True;
    }
  }
}
