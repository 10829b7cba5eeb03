/*
 * Carries one lexical unit into Parser.BuildQuery: a type, its text and, for Function tokens, the
 * argument count that the parser reads from Size.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public struct Token
  {
    public TokenType Type;
    public string Value;
    public uint Size;

    /// <summary>
    /// These ready-made punctuation tokens carry their source character as Value and leave Size at
    /// 0.
    /// </summary>
    public static readonly Token Slash = new Token { Type = TokenType.Slash, Value = "/" };
    public static readonly Token AttributeMarker = new Token { Type = TokenType.AttributeMarker, Value = "@" };
    public static readonly Token Namspacing = new Token { Type = TokenType.Namespacing, Value = ":" };
    public static readonly Token OpenParen = new Token { Type = TokenType.OpenParen, Value = "(" };
    public static readonly Token CloseParen = new Token { Type = TokenType.CloseParen, Value = ")" };
    public static readonly Token Comma = new Token { Type = TokenType.Comma, Value = "," };
    public static readonly Token Equals = new Token { Type = TokenType.Equals, Value = "=" };
    public static readonly Token OpenBracket = new Token { Type = TokenType.OpenBracket, Value = "[" };
    public static readonly Token CloseBracket = new Token { Type = TokenType.CloseBracket, Value = "]" };
  }
}
