/*
 * Turns a token stream into a Query. Each segment is a Slash followed by one token that becomes a
 * node filter, except that an AttributeMarker segment parses a prefix expression and makes the
 * query an Execute query. TokenReader wraps the enumerator with one token of lookahead, which
 * ParsePropertyExpressionMatch needs in order to test for the closing bracket without consuming
 * anything else. ParseExpression recurses once per operand, so each operator or function consumes
 * exactly the tokens of its operands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public static class Parser
  {
    /// <summary>
    /// Peek fills a one-slot buffer, and the next MoveNext drains it before reading the enumerator
    /// again.
    /// </summary>
    private class TokenReader
    {
      private readonly IEnumerator<Token> mEnumerator;

      private bool mHasPeeked;

      private Token mPeeked;

      private bool mEnded;

      public Token Current { get; private set; }

      /// <summary>
      /// The end counts as reached only once the enumerator is exhausted and no peeked token is
      /// still waiting, so a token that Peek pulled in just before the end is still delivered.
      /// </summary>
      public bool IsEnd => mEnded && !mHasPeeked;

      public TokenReader(IEnumerator<Token> enumerator)
      {
        mEnumerator = enumerator;
      }

      public bool MoveNext()
      {
        if (mHasPeeked)
        {
          Current = mPeeked;
          mHasPeeked = false;
          return true;
        }
        else
        {
          if (mEnumerator.MoveNext())
          {
            Current = mEnumerator.Current;
            return true;
          }
          else
          {
            mEnded = true;
            return false;
          }
        }
      }

      public Token Peek()
      {
        if (mEnded)
        {
          // After the stream ends, Peek returns default(Token), whose Value is null.
          return default;
        }

        if (!mHasPeeked)
        {
          if (!mEnumerator.MoveNext())
          {
            mEnded = true;
            return default;
          }

          mPeeked = mEnumerator.Current;
          mHasPeeked = true;
        }

        return mPeeked;
      }
    }

    public static Query BuildQuery(IEnumerable<Token> tokenStream)
    {
      var reader = new TokenReader(tokenStream.GetEnumerator());

      var nodeFilters = new List<INodeFilter>();
      IExpression expression = null;

      // Tokens arrive in pairs. For example, Slash, Identifier "a", Slash, Wildcard gives an
      // AbsoluteMatchFilter for "a" followed by a WildcardMatchFilter, and the filters keep this
      // order.
      while (reader.MoveNext())
      {
        // A segment that does not begin with Slash makes the method throw a plain Exception.
        if (reader.Current.Type != TokenType.Slash)
        {
          throw new Exception();
        }

        reader.MoveNext();
        switch (reader.Current.Type)
        {
          case TokenType.Identifier:
          case TokenType.String:
            nodeFilters.Add(new AbsoluteMatchFilter(reader.Current.Value));
            break;
          case TokenType.Wildcard:
            nodeFilters.Add(new WildcardMatchFilter());
            break;
          case TokenType.RecursiveWildcard:
            nodeFilters.Add(new RecursiveWildcardMatchFilter());
            break;
          case TokenType.OpenBracket:
            nodeFilters.Add(ParsePropertyExpressionMatch(reader));
            break;
          case TokenType.AttributeMarker:
            // A later AttributeMarker replaces an earlier expression, so only the last one is
            // kept.
            expression = ParseExpression(reader);
            break;
        }
      }

      // Type is Execute only when an expression was parsed; a query made only of filters is a
      // Search.
      return new Query
      {
        Type = expression != null ? QueryType.Execute : QueryType.Search,
        mNodeFilters = nodeFilters.ToArray(),
        mExecuteExpression = expression,
      };
    }

    /// <summary>
    /// Prefix form: Equals/And/Or are followed by their two operands, a Function token by Size arguments,
    /// e.g. And, a, b means a &amp;&amp; b. An unrecognised token gives null.
    /// </summary>
    private static IExpression ParseExpression(TokenReader reader)
    {
      IExpression expression = null;

      // Running out of tokens gives null, and a token that matches no branch below is consumed and
      // also gives null.
      if (!reader.MoveNext())
      {
        return expression;
      }
      var token = reader.Current;
      if (token.Type == TokenType.String ||
        token.Type == TokenType.Number ||
        token.Type == TokenType.Boolean)
      {
        expression = new LiteralExpression(ToValue(token));
      }
      else if (token.Type == TokenType.Identifier ||
        token.Type == TokenType.Property)
      {
        // Identifier and Property tokens both become variable lookups by their text.
        expression = new VariableExpression(token.Value);
      }
      else if (
        token.Type == TokenType.Equals ||
        token.Type == TokenType.And ||
        token.Type == TokenType.Or
       )
      {
        var op = ToExpressionOperator(token.Type);
        // For example, And, Property "x", Equals, Identifier "y", String "z" reads as x && (y ==
        // "z"), because the right operand of And is the whole Equals subtree.
        var left = ParseExpression(reader);
        var right = ParseExpression(reader);

        expression = new BinaryExpression(op, left: left, right: right);
      }
      else if (token.Type == TokenType.Function)
      {
        // Size is the argument count, so Function "contains" with Size 2, followed by Property
        // "tags" and String "a", becomes contains(tags, "a").
        var arguments = new IExpression[token.Size];

        for (int i = 0; i < token.Size; i++)
        {
          arguments[i] = ParseExpression(reader);
        }

        expression = new FunctionExpression(token.Value, arguments);
      }
      return expression;
    }

    private static Value ToValue(Token token)
    {
      var value = new Value();

      switch (token.Type)
      {
        case TokenType.String:
          value.SetValue(token.Value);
          break;
        case TokenType.Boolean:
          // Any text other than "true", in any casing, gives false.
          value.SetValue(String.Equals(token.Value, "true", StringComparison.OrdinalIgnoreCase));
          break;
        case TokenType.Number:
          // int.TryParse without a culture uses the current culture, while the float fallback uses
          // the invariant culture. So "42" becomes Int 42, and "2.5" and "1e3" become Float 2.5
          // and 1000.
          if (int.TryParse(token.Value, out var i))
          {
            value.SetValue(i);
          }
          else if (float.TryParse(
            token.Value,
            NumberStyles.Float,
            CultureInfo.InvariantCulture,
            out var f))
          {
            value.SetValue(f);
          }
          else
          {
            throw new ArgumentException(
              $"Token value '{token.Value}' could not be parsed as a number."
            );
          }
          break;
        default:
          throw new ArgumentException(
            $"TokenType '{token.Type}' cannot be converted to a Value."
          );
      }

      return value;
    }

    private static ExpressionOperator ToExpressionOperator(TokenType tokenType)
    {
      return tokenType switch
      {
        TokenType.Equals => ExpressionOperator.Equals,
        TokenType.And => ExpressionOperator.And,
        TokenType.Or => ExpressionOperator.Or,
        _ =>
          throw new ArgumentException(
            $"TokenType '{tokenType}' has no corresponding ExpressionOperator."
          ),
      };
    }

    private static INodeFilter ParsePropertyExpressionMatch(TokenReader reader)
    {
      var expression = ParseExpression(reader);

      // Peek is used rather than MoveNext, so the token is consumed only when it is the closing
      // bracket; any other token, or the end of the stream, leads to the exception below.
      if (!reader.IsEnd && reader.Peek().Type == TokenType.CloseBracket)
      {
        // consume the CloseBracket token.
        reader.MoveNext();
        return new PropertyExpressionFilter(expression);
      }

      throw new Exception("Expected ']' to close filter expression");
    }
  }
}
