/*
 * Token kinds for the query language: literals such as String, Boolean and Number, punctuation,
 * identifiers, plain and recursive wildcards, functions and the logical operators.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
    public enum TokenType
    {
        String,
        AttributeMarker,
        Property,
        Slash,
        Identifier,
        Namespacing,
        Comma,
        Equals,
        OpenParen,
        CloseParen,
        OpenBracket,
        CloseBracket,
        Match,
        Boolean,
        Number,
        Wildcard,
        RecursiveWildcard,
        Function,
        Or,
        And,
        Not
    }
}
