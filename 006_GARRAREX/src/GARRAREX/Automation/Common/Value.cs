using System;
using System.Collections;
using System.Globalization;

namespace GARRAREX.Automation.Common
{
  public enum ValueType
  {
    Null,
    Bool,
    Int,
    Float,
    String,
    Array,
    Object
  }

  /// <summary>
  /// A typed value of the automation query language: a bool, int, float, string, an array of
  /// values as object[], or any other object. TryGetValue reads it as another type where that
  /// converts without loss of meaning (an int as a float or double, an array as object[]).
  /// </summary>
  public class Value
  {
    private object mValue;

    public ValueType Type { get; private set; } = ValueType.Null;

    public static Value True => Of(true);

    public static Value False => Of(false);

    public void SetValue(bool value)
    {
      mValue = value;
      Type = ValueType.Bool;
    }

    public void SetValue(int value)
    {
      mValue = value;
      Type = ValueType.Int;
    }

    public void SetValue(float value)
    {
      mValue = value;
      Type = ValueType.Float;
    }

    public void SetValue(string value)
    {
      mValue = value;
      Type = value == null ? ValueType.Null : ValueType.String;
    }

    /// <summary>
    /// Takes the value's type from what it is: numbers, bools, texts and lists get their own type.
    /// </summary>
    public void SetValue(object value)
    {
      switch (value)
      {
        case null:
          mValue = null;
          Type = ValueType.Null;
          break;
        case bool b:
          SetValue(b);
          break;
        case int i:
          SetValue(i);
          break;
        case long l when l >= int.MinValue && l <= int.MaxValue:
          SetValue((int)l);
          break;
        case float f:
          SetValue(f);
          break;
        case double d:
          SetValue((float)d);
          break;
        case string s:
          SetValue(s);
          break;
        case IEnumerable list:
          var items = new System.Collections.Generic.List<object>();
          foreach (object item in list)
          {
            items.Add(item);
          }
          mValue = items.ToArray();
          Type = ValueType.Array;
          break;
        default:
          mValue = value;
          Type = ValueType.Object;
          break;
      }
    }

    public bool TryGetValue(out object value)
    {
      value = mValue;
      return Type != ValueType.Null;
    }

    public bool TryGetValue<T>(out T value)
    {
      value = default(T);
      if (mValue is T typed)
      {
        value = typed;
        return true;
      }
      if ((Type == ValueType.Int || Type == ValueType.Float) &&
        (typeof(T) == typeof(double) || typeof(T) == typeof(float) || (typeof(T) == typeof(int) && Type == ValueType.Int)))
      {
        value = (T)Convert.ChangeType(mValue, typeof(T), CultureInfo.InvariantCulture);
        return true;
      }
      return false;
    }

    public override string ToString()
    {
      return Convert.ToString(mValue, CultureInfo.InvariantCulture);
    }

    private static Value Of(bool b)
    {
      var value = new Value();
      value.SetValue(b);
      return value;
    }
  }

  /// <summary>
  /// A named value of a node, such as its name or its text.
  /// </summary>
  public class Property : Value
  {
    public Property(string name, object value)
    {
      Name = name;
      SetValue(value);
    }

    public string Name { get; }
  }
}
