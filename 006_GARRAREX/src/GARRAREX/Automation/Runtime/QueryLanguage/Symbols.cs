/*
 * Single-character constants of the query language syntax: path separators, wildcards, attribute
 * and comparison marks, brackets, quotes and separators. Because they are const, their values are
 * compiled into each place that reads them.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
    public static class Symbols
    {
        public const char Slash = '/';
        public const char Asterisk = '*';
        public const char At = '@';
        public const char SquareBracketOpen = '[';
        public const char SquareBracketClose = ']';
        public const char Equal = '=';
        public const char LessThan = '<';
        public const char GreaterThan = '>';
        public const char Not = '!';
        public const char Comma = ',';
        /// <summary>
        /// The quote has to be escaped inside a char literal; unescaped, it would end the literal.
        /// </summary>
        public const char SingleQuote = '\'';
        public const char DoubleQuote = '"';
        public const char ParenOpen = '(';
        public const char ParenClose = ')';
        public const char Colon = ':';
    }
}
