/*
 * Defines the token vocabulary of the expression parser. LogicTokenType fixes the order of the
 * kinds, and Token mirrors each kind as an int constant. Token's classification methods and
 * Precedence let the parser decide what is an operand, which operators take one or two sides, and
 * which binds tighter. The bookkeeping properties are written and read by the parser while it
 * matches parentheses and counts function arguments.
 */
namespace GARRAREX.Expressions
{
    /// <summary>
    /// The kinds of token the parser produces.
    /// </summary>
    public enum LogicTokenType
    {
        /// <summary>
        /// The order is significant: IsBinaryOperator tests the span AND to POW, and
        /// BinaryExpression.IsBoolean tests AND to GE. New kinds must not be inserted inside those
        /// spans.
        /// </summary>
        INT,
        REAL,
        STRING,
        BOOLEAN,
        NULL,
        IDENTIFIER,
        FUNCTION,
        AND,
        OR,
        NOT,
        EQ,
        NE,
        LT,
        GT,
        LE,
        GE,
        PLUS,
        MINUS,
        MULT,
        DIV,
        MOD,
        POW,
        NEG,
        LPAREN,
        RPAREN,
        COMMA,
        DOT
    }

    /// <summary>
    /// One token of an expression: its type, its text, and for function calls and parentheses the
    /// bookkeeping the parser keeps on it.
    /// </summary>
    public class Token
    {
        /// <summary>
        /// Constants rather than enum values, so they work directly as case labels against the int
        /// Type; the casts keep them in step with the enum.
        /// </summary>
        public const int INT = (int)LogicTokenType.INT;
        public const int REAL = (int)LogicTokenType.REAL;
        public const int STRING = (int)LogicTokenType.STRING;
        public const int BOOLEAN = (int)LogicTokenType.BOOLEAN;
        public const int NULL = (int)LogicTokenType.NULL;
        public const int IDENTIFIER = (int)LogicTokenType.IDENTIFIER;
        public const int FUNC = (int)LogicTokenType.FUNCTION;
        public const int AND = (int)LogicTokenType.AND;
        public const int OR = (int)LogicTokenType.OR;
        public const int NOT = (int)LogicTokenType.NOT;
        public const int EQ = (int)LogicTokenType.EQ;
        public const int NE = (int)LogicTokenType.NE;
        public const int LT = (int)LogicTokenType.LT;
        public const int GT = (int)LogicTokenType.GT;
        public const int LE = (int)LogicTokenType.LE;
        public const int GE = (int)LogicTokenType.GE;
        public const int PLUS = (int)LogicTokenType.PLUS;
        public const int MINUS = (int)LogicTokenType.MINUS;
        public const int MULT = (int)LogicTokenType.MULT;
        public const int DIV = (int)LogicTokenType.DIV;
        public const int MOD = (int)LogicTokenType.MOD;
        public const int POW = (int)LogicTokenType.POW;
        public const int NEG = (int)LogicTokenType.NEG;
        public const int LPAREN = (int)LogicTokenType.LPAREN;
        public const int RPAREN = (int)LogicTokenType.RPAREN;
        public const int COMMA = (int)LogicTokenType.COMMA;
        public const int DOT = (int)LogicTokenType.DOT;

        public Token(int lType, string lText)
        {
            Type = lType;
            Text = lText;
        }

        public int Type { get; }

        public string Text { get; }

        /// <summary>
        /// For a function: how many arguments it takes.
        /// </summary>
        public int Args { get; set; }

        /// <summary>
        /// For a '(': how many tokens had been output when it was read.
        /// </summary>
        public int OutputSize { get; set; }

        /// <summary>
        /// For a '(': how many commas it holds.
        /// </summary>
        public int NumCommas { get; set; }

        /// <summary>
        /// Literals and identifiers are operands; FUNC, operators and punctuation are not.
        /// </summary>
        public bool IsOperand()
        {
            switch (Type)
            {
                case INT:
                case REAL:
                case STRING:
                case BOOLEAN:
                case NULL:
                case IDENTIFIER:
                    return true;
                default:
                    return false;
            }
        }

        public bool IsUnaryOperator()
        {
            // NEG sits after POW in the enum, so it falls outside the binary span.
            return Type == NEG || Type == NOT;
        }

        public bool IsBinaryOperator()
        {
            // The span AND to POW covers AND, OR, EQ to GE and PLUS to POW; NOT lies inside it and
            // is excluded explicitly.
            return Type >= AND && Type <= POW && Type != NOT;
        }

        public bool IsOperator()
        {
            return IsUnaryOperator() || IsBinaryOperator();
        }

        /// <summary>
        /// Binding strength, SQL-like: OR, AND, NOT, comparisons, + -, * / %, ^, then negation.
        /// </summary>
        public int Precedence()
        {
            // A higher number binds tighter: in "a OR b AND c", AND (2) outranks OR (1), giving a
            // OR (b AND c), and in "1 + 2 * 3", * (6) outranks + (5). NEG at 8 ranks above ^ at 7.
            // Operands, parentheses, commas and other non-operators get 0.
            switch (Type)
            {
                case OR:
                    return 1;
                case AND:
                    return 2;
                case NOT:
                    return 3;
                case EQ:
                case NE:
                case LT:
                case GT:
                case LE:
                case GE:
                    return 4;
                case PLUS:
                case MINUS:
                    return 5;
                case MULT:
                case DIV:
                case MOD:
                    return 6;
                case POW:
                    return 7;
                case NEG:
                    return 8;
                default:
                    return 0;
            }
        }

        public override string ToString()
        {
            // Prints the enum name and text, for example "PLUS:+".
            return (LogicTokenType)Type + ":" + Text;
        }
    }
}
