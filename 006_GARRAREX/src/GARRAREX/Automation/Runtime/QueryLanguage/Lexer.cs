using System;
using System.Collections.Generic;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  /// <summary>
  /// Turns a query's text into the tokens Parser.BuildQuery takes. A query is steps, each '/' and then a name (up to the
  /// next '/', '[', ']' or '@'; quoted when it holds one), '*', '**', '[expression]' or '@expression'. An expression is
  /// in prefix form as calls: a quoted string, a number, true or false, a property name (or '@name'), or
  /// name(argument, ...), where and(a, b) and or(a, b) give And and Or and any other name a Function with the number of
  /// its arguments; the parentheses and commas only delimit the arguments and give no token.
  /// e.g. /**/SubmitButton, /UGUI(Clone)/Canvas/*/[and(active, startsWith(name, 'Btn'))], /**/SubmitButton/@text
  /// </summary>
  public static class Lexer
  {
    public static IEnumerable<Token> Tokenize(string query)
    {
      int i = 0;
      while (i < query.Length)
      {
        char c = query[i];
        if (c == Symbols.Slash)
        {
          i++;
          yield return Token.Slash;
        }
        else if (c == Symbols.Asterisk)
        {
          bool recursive = i + 1 < query.Length && query[i + 1] == Symbols.Asterisk;
          i += recursive ? 2 : 1;
          yield return new Token { Type = recursive ? TokenType.RecursiveWildcard : TokenType.Wildcard, Value = recursive ? "**" : "*" };
        }
        else if (c == Symbols.SquareBracketOpen || c == Symbols.At)
        {
          i++;
          yield return c == Symbols.At ? Token.AttributeMarker : Token.OpenBracket;
          // A filter's expression runs to its ']', an '@' step's to the next '/' or the end.
          char end = c == Symbols.At ? Symbols.Slash : Symbols.SquareBracketClose;
          foreach (var token in Expression(query, ref i, end))
          {
            yield return token;
          }
        }
        else if (c == Symbols.SingleQuote || c == Symbols.DoubleQuote)
        {
          yield return new Token { Type = TokenType.String, Value = Quoted(query, ref i) };
        }
        else if (c == Symbols.SquareBracketClose)
        {
          i++;
          yield return Token.CloseBracket;
        }
        else
        {
          int start = i;
          while (i < query.Length && query[i] != Symbols.Slash && query[i] != Symbols.SquareBracketOpen &&
            query[i] != Symbols.SquareBracketClose && query[i] != Symbols.At)
          {
            i++;
          }
          yield return new Token { Type = TokenType.Identifier, Value = query.Substring(start, i - start) };
        }
      }
    }

    /// <summary>
    /// The tokens of one expression, from i up to its end character (']' is handed out as CloseBracket, '/' is left for
    /// the next step).
    /// </summary>
    private static List<Token> Expression(string query, ref int i, char end)
    {
      var tokens = new List<Token>();
      while (i < query.Length)
      {
        char c = query[i];
        if (c == end)
        {
          if (c == Symbols.SquareBracketClose)
          {
            i++;
            tokens.Add(Token.CloseBracket);
          }
          return tokens;
        }
        if (char.IsWhiteSpace(c) || c == Symbols.Comma || c == Symbols.ParenOpen || c == Symbols.ParenClose)
        {
          i++;
        }
        else if (c == Symbols.SingleQuote || c == Symbols.DoubleQuote)
        {
          tokens.Add(new Token { Type = TokenType.String, Value = Quoted(query, ref i) });
        }
        else if (c == Symbols.Equal)
        {
          i++;
          tokens.Add(Token.Equals);
        }
        else if (char.IsDigit(c) || (c == '-' && i + 1 < query.Length && char.IsDigit(query[i + 1])))
        {
          int start = i++;
          while (i < query.Length && (char.IsDigit(query[i]) || query[i] == '.'))
          {
            i++;
          }
          tokens.Add(new Token { Type = TokenType.Number, Value = query.Substring(start, i - start) });
        }
        else if (c == Symbols.At || char.IsLetter(c) || c == '_')
        {
          bool property = c == Symbols.At;
          int start = property ? ++i : i;
          while (i < query.Length && (char.IsLetterOrDigit(query[i]) || query[i] == '_' || query[i] == '.'))
          {
            i++;
          }
          string name = query.Substring(start, i - start);
          int open = i;
          while (open < query.Length && char.IsWhiteSpace(query[open]))
          {
            open++;
          }
          if (property)
          {
            tokens.Add(new Token { Type = TokenType.Property, Value = name });
          }
          else if (open < query.Length && query[open] == Symbols.ParenOpen)
          {
            TokenType type = string.Equals(name, "and", StringComparison.OrdinalIgnoreCase) ? TokenType.And
              : string.Equals(name, "or", StringComparison.OrdinalIgnoreCase) ? TokenType.Or
              : TokenType.Function;
            tokens.Add(new Token { Type = type, Value = name, Size = ArgumentCount(query, open) });
          }
          else if (string.Equals(name, "true", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(name, "false", StringComparison.OrdinalIgnoreCase))
          {
            tokens.Add(new Token { Type = TokenType.Boolean, Value = name });
          }
          else
          {
            tokens.Add(new Token { Type = TokenType.Identifier, Value = name });
          }
        }
        else
        {
          throw new ArgumentException($"Unexpected '{c}' at {i} in query '{query}'.");
        }
      }
      return tokens;
    }

    /// <summary>
    /// The number of arguments of the call whose '(' is at open: its commas outside quotes and inner calls, plus one
    /// unless it is empty.
    /// </summary>
    private static uint ArgumentCount(string query, int open)
    {
      uint commas = 0;
      int depth = 0;
      bool empty = true;
      for (int i = open + 1; i < query.Length; i++)
      {
        char c = query[i];
        if (c == Symbols.SingleQuote || c == Symbols.DoubleQuote)
        {
          Quoted(query, ref i);
          i--;
          empty = false;
        }
        else if (c == Symbols.ParenOpen)
        {
          depth++;
        }
        else if (c == Symbols.ParenClose && depth-- == 0)
        {
          break;
        }
        else if (c == Symbols.Comma && depth == 0)
        {
          commas++;
        }
        else if (!char.IsWhiteSpace(c))
        {
          empty = false;
        }
      }
      return empty ? 0 : commas + 1;
    }

    /// <summary>
    /// The text between the quote at i and the same quote after it; i moves past the closing quote.
    /// </summary>
    private static string Quoted(string query, ref int i)
    {
      char quote = query[i];
      int close = query.IndexOf(quote, i + 1);
      if (close < 0)
      {
        throw new ArgumentException($"Unclosed {quote} at {i} in query '{query}'.");
      }
      string text = query.Substring(i + 1, close - i - 1);
      i = close + 1;
      return text;
    }
  }
}
