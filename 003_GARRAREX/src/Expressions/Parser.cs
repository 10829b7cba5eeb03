using System.Collections.Generic;
using System;

namespace GARRAREX.Expressions
{
	/// <summary>
	/// Parser class reads an expression and outputs a postfix representation as a series of tokens
	/// </summary>
	public class Parser
	{
		///	Delegate to consume tokens generated from an expression
		public delegate void TokenConsumer(Token op);

		/// <summary>
		/// Scratch buffer for operator and quoted-string text, initially 256 characters and grown for longer quoted strings.
		/// </summary>
		private char[] mValue = new char[256];

		private Stack<Token> mInput;

		/// <summary>
		/// Current expression being processed
		/// </summary>
		private string mText;

		/// <summary>
		/// Access to current expression being processed
		/// </summary>
		public string Expression
		{
			// Resetting mPrev makes a leading '-' read as a sign, either negation or part of a
			// negative number.
			set
			{
				mText = value;
				mPrev = null;
				mOffset = 0;
			}
			get
			{
				return mText;
			}

		}

		/// <summary>
		/// Construct a binary exsecution tree from a string
		/// </summary>
		public LogicalExpression BuildTree(string expr)
		{
			// Parse emits tokens in postfix order, so the last token pushed is the root of the
			// tree. A separate Parser does the tokenizing, so only mInput lives on this instance.
			mInput = new Stack<Token>(16);

			// read each token from input and push them on a stack
			new Parser().Parse (
				expr,
				delegate(Token op)
				{
					mInput.Push(op);
				}
			);

			if(mInput.Count == 0)
				throw new FormatException ("Invalid expression,  no symbols found");

			// Any token left after the root is built means some operands had no operator joining
			// them, e.g. "1 2".
			LogicalExpression tree = CreateExpression(mInput.Pop());

			if (mInput.Count > 0 || tree == null)
				throw new FormatException("Invalid expression");

			return tree;
		}

		/// <summary>
		/// Builds an expression tree using a stack of tokens created from an input string
		/// </summary>
		private LogicalExpression CreateExpression(Token token)
		{
			// Too few operands, e.g. "1 +", make Pop on the empty stack throw
			// InvalidOperationException rather than FormatException.
			if(token.IsOperand())
			{
				// operand - value or identifier
				return new OperandExpression (token);
			}
			else if (token.IsBinaryOperator())
			{
				// binary operator
				LogicalExpression rhs = CreateExpression(mInput.Pop());
				// The right operand is popped first because postfix puts it last: for 1 2 -, 2
				// becomes rhs, then 1 becomes lhs.
				LogicalExpression lhs = CreateExpression(mInput.Pop());
				return new BinaryExpression(token, lhs, rhs);
			}
			else if (token.IsUnaryOperator())
			{
				// unary or function operator
				LogicalExpression operand = CreateExpression(mInput.Pop());
				return new UnaryExpression(token, operand);
			}
			else if (token.Type == Token.FUNC)
			{
				LogicalExpression[] operands = new LogicalExpression[token.Args];
				// create an array off operands for the function
				for (int i = token.Args - 1; i >= 0; i--)
				{
					// Arguments come off the stack in reverse, so the array is filled from the
					// last index down.
					operands[i] = CreateExpression(mInput.Pop());
				}
				return new FunctionExpression(token, operands);
			}
			else
			{
				throw new FormatException("Unexpected token type " + token.Type.ToString());
			}
		}

		/// <summary>
		/// Build tokens for a number - either a constant or a real number
		/// </summary>
		private Token ReadNumber()
		{
			int type = mText[mOffset - 1] == '.' ? Token.REAL : Token.INT;
			// The first character was already consumed by GetNextToken, so the token includes it.
			// A leading '-' stays part of the number, e.g. -3.
			int start = mOffset - 1 ;

			// read digits to the left of the decimal
			while (mOffset < mText.Length && Char.IsDigit(mText[mOffset]))
				mOffset++;

			// if we have a decimal and it didn't represent member access or multiple decimals, then this is a real number
			// read remaining digits
			if(mOffset < mText.Length && mText[mOffset] == '.')
			{
				type = Token.REAL;
				mOffset++;

				while (mOffset < mText.Length && Char.IsDigit(mText[mOffset]))
					mOffset++;
			}

			// Only lowercase 'e' starts an exponent; 1e5 and 2.5e-3 become REAL.
			if(Peek () == 'e')
			{
				type = Token.REAL;
				mOffset++;
				char ch = Peek();
				if(ch == '+' || ch == '-')
					mOffset++;
				while(mOffset < mText.Length && Char.IsDigit(mText[mOffset]))
					mOffset++;
			}

			mPrev = new Token(type, mText.Substring(start, mOffset - start));
			return mPrev;
		}

		/// <summary>
		/// Consume a character from the input stream is it matches the input character.
		/// </summary>
		private bool Consume(char ch)
		{
			if(mOffset < mText.Length && mText[mOffset] == ch)
			{
				// Consumed characters are appended to mValue, so two-character operators such as
				// <= keep both characters in their text.
				mValue[mValueLength++] = mText[mOffset++];
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Read the character at the current position in the input stream.  Set position and returns
		/// invalid character upon end of expression
		/// </summary>
		char Peek()
		{
			return mOffset < mText.Length ?  mText[mOffset] : '\0';
		}

		/// <summary>
		/// Returns the next token from the input stream.  Caller is responsible to detecting
		/// the end of the expression via null return
		/// </summary>
		public Token GetNextToken()
		{

			// ignore white space in the expression, only used to delimit tokens (unary minus)
			while(mOffset < mText.Length && Char.IsWhiteSpace (mText[mOffset]))
				mOffset++;

			if(mOffset >= mText.Length)
			{
				// end of input stream - no more tokens to read
				mPrev = null;
				return null;
			}

			// read the next character from the input stream, advance the read pointer
			char ch = mText[mOffset++];

			// initialize value.
			mValue[0] = ch;
			mValueLength = 1;

			switch (ch)
			{
				// single character tokens
				case '+':
					return mPrev=new Token(Token.PLUS, new string(mValue, 0, mValueLength));
				case '*':
					return mPrev=new Token(Token.MULT, new string(mValue, 0, mValueLength));
				case '/':
					return mPrev=new Token(Token.DIV, new string(mValue, 0, mValueLength));
				case '%':
					return mPrev=new Token(Token.MOD, new string(mValue, 0, mValueLength));
				case '(':
					return mPrev=new Token(Token.LPAREN, new string(mValue, 0, mValueLength));
				case ')':
					return mPrev=new Token(Token.RPAREN, new string(mValue, 0, mValueLength));
				case ',':
					return mPrev=new Token(Token.COMMA, new string(mValue, 0, mValueLength));
				case '^':
					return mPrev=new Token(Token.POW, new string(mValue, 0, mValueLength));

				case '<':
					return mPrev=new Token(Consume('=') ? Token.LE : Token.LT, new string(mValue, 0, mValueLength));
				case '>':
					return mPrev=new Token(Consume('=') ? Token.GE : Token.GT, new string(mValue, 0, mValueLength));
				case '!':
					return mPrev=new Token(Consume('=') ? Token.NE : Token.NOT, new string(mValue, 0, mValueLength));
				case '=':
					// A single '=' is also equality; likewise '&' and '|' need not be doubled.
					Consume('=');
					return mPrev=new Token(Token.EQ,  new string(mValue, 0, mValueLength));
				case '&':
					Consume('&');
					return mPrev=new Token(Token.AND, new string(mValue, 0, mValueLength));
				case '|':
					Consume('|');
					return mPrev=new Token(Token.OR, new string(mValue, 0, mValueLength));
				case '.':
					// A '.' followed by a digit starts a number; otherwise it yields DOT, which
					// Parse rejects.
					return mPrev=Char.IsDigit(Peek()) ? ReadNumber() : new Token(Token.DOT, null);

				case '-':
					// unary minus - which is really not an operator but simply
					// is a negative symbol to the number.   There's a bit of context
					// tracking needed here
					if (mPrev == null || mPrev.IsOperator() || mPrev.Type == Token.COMMA || mPrev.Type == Token.LPAREN)
					{
						// After nothing, an operator, a comma or '(' the minus is a sign. With a
						// digit next it folds into the number (2*-3 gives operand -3); otherwise
						// it becomes NEG. After an operand or ')' it is binary MINUS.
						if(Char.IsDigit(Peek()))
							return mPrev=ReadNumber();
						else
							return mPrev=new Token(Token.NEG, new string(mValue, 0, mValueLength));
					}
					else
					{
						return mPrev = new Token(Token.MINUS, new string(mValue, 0, mValueLength));
					}

				case '"':
				case '\'':

					// quoted string
					// clear out previous return changes
					mValueLength = 0;

					// Either quote may delimit. A backslash copies the next character literally,
					// and an unterminated string runs to the end of input.
					while(mOffset < mText.Length)
					{
						if(mText[mOffset] == ch)
						{
							mOffset++;
							break;
						}
						else if (mText[mOffset] == '\\')
						{
							// escape character causes next character to
							// be slurped into the string
							mOffset++;
							if (mOffset >= mText.Length)
								throw new FormatException("Invalid escape at end of string");
						}

						// slurp character into the string
						if (mValueLength == mValue.Length)
							Array.Resize(ref mValue, mValue.Length * 2);
						mValue[mValueLength++] = mText[mOffset++];
					}
					return mPrev=new Token(Token.STRING, new string (mValue, 0, mValueLength));

				default:
					if (Char.IsDigit(ch))
						return mPrev = ReadNumber();
					else if (Char.IsLetter(ch) || ch == '$' || ch == '_')
					{
						// start of identifier - or function.  These are words all tied together with dot notation
						// slurp up all characters into the string

						int start = mOffset - 1;
						// Dots are part of the name, so a.b.c is one identifier.
						while(mOffset < mText.Length &&
							(Char.IsLetterOrDigit(mText[mOffset]) || mText[mOffset] == '.' || mText[mOffset] == '_'))
						{
							mOffset++;
						}

						// extract words from strign
						string name = mText.Substring (start, mOffset - start);

						// Keywords are case-sensitive; True or AND are ordinary identifiers.
						switch (name)
						{
							case "true":
							case "false":
								return mPrev = new Token(Token.BOOLEAN, name);

							case "null":
								return mPrev = new Token(Token.NULL, name);

							case "and":
								return mPrev = new Token(Token.AND, name);

							case "or":
								return mPrev = new Token(Token.OR, name);

							case "not":
								return mPrev = new Token(Token.NOT, name);

							// Whitespace before '(' is skipped, so "f (x)" is still a function
							// call.
							default:
								// eat white space between name and parentheses
								while(mOffset < mText.Length && Char.IsWhiteSpace(mText[mOffset]))
								{
									mOffset++;
								}

								// if next character is paren, this is a function
								return mPrev = new Token(Peek() == '(' ? Token.FUNC : Token.IDENTIFIER, name);
						}
					}
					// Any other character falls through to a DOT token with no text, which Parse
					// reports as an unknown symbol.
					break;
			}

			// unrecognized character in input stream
			return mPrev = new Token(Token.DOT, null);
		}

		/// <summary>
		/// Parse an input string
		/// </summary>
		/// <param name="expr">input expression</param>
		public void Parse(string expr, TokenConsumer output)
		{
			// must pass in an expression or output handler
			if (expr == null | output == null)
				throw new NullReferenceException();

			// simple algorhthm that uses the values of operators and paarentheses to rearrange the tokens
			// generated from the input expression.
			int inputSize = 0;

			// set input text and take the first token
			Expression = expr;

			// Shunting-yard: operands go straight to output, while operators wait on mStack until
			// one of lower precedence arrives.
			mStack = new Stack<Token>(16);
			Token token;
			while ((token = GetNextToken()) != null)
			{
				// loop over all tokens in the input stream.  Push input (operand tokens) directly on the output
				switch (token.Type)
				{
					case Token.INT:
					case Token.REAL:
					case Token.STRING:
					case Token.NULL:
					case Token.BOOLEAN:
					case Token.IDENTIFIER:
						// inputSize counts tokens emitted so far; a function call compares it with
						// the value recorded at its '('.
						inputSize++;
						output(token);
						break;

					// operator transfer immediately to the output stream if they are greater precedence tha all
					// of the operators on the operator stream
					case Token.AND:
					case Token.NOT:
					case Token.OR:
					case Token.EQ:
					case Token.NE:
					case Token.LT:
					case Token.GT:
					case Token.LE:
					case Token.GE:
					case Token.PLUS:
					case Token.MINUS:
					case Token.MULT:
					case Token.DIV:
					case Token.MOD:
					case Token.POW:
					case Token.NEG:
						int precedence = token.Precedence();
						// Binary operators except ^ are left-associative. ^ and unary operators
						// are right-associative, so 2^3^2 is 2^(3^2).
						bool left = !token.IsUnaryOperator() && token.Type != Token.POW;

						while(mStack.Count > 0)
						{
							int top = mStack.Peek().Precedence();

							// operators with the same precedence operator are applied in a left to right direction---this results
							// in less-operand operators being applied before greater-operand operators, eg 1-2+3-4 = -2, not
							// 1-5-4 = -8.   Unary minus however does not obey this rule so we must manually
							// check the operator types to ensure unary minus has right associativity.  The same property applies to
							// single and multiple character tokens, so we test for inline operators as a special case
							if (precedence < top || (left && precedence == top))
							{
								// operator on the top of the op stack has greater or equal precedence, so apply
								// it to the lhs and rhs operands now
								inputSize++;
								output(mStack.Pop());
							}
							else
								break;
						}
						mStack.Push(token);
						break;

					// left parenthesis is always pushed onto the operator stack as we
					// expect to encounter right parens before using or applying it

					// remember the input position of the lparen so we can unpack
					// function calls
					case Token.LPAREN:
						// Recording the output count here lets the matching ')' tell f() from
						// f(x).
						token.OutputSize = inputSize;
						mStack.Push(token);
						break;

					case Token.FUNC:
						mStack.Push(token);
						break;

					case Token.COMMA:

						// process all operators on the operator stack
						while(mStack.Count > 0 && mStack.Peek().Type != Token.LPAREN)
						{
							// apply to lhs and rhs output now, not reference
							inputSize++;
							output(mStack.Pop());
						}

						// A comma outside any parentheses throws; inside them, it bumps the count
						// on the nearest '('.
						if (mStack.Count > 0 && mStack.Peek().Type == Token.LPAREN)
							mStack.Peek().NumCommas++;
						else
						{
							// we should only fall through the LPAR
							throw new FormatException("Mismatched parentheses or misplaced comma");
						}
						break;

					// right parentheses close a previous left parentheses.  Pop all operators
					// from the operand stack until we read the matching paren.
					case Token.RPAREN:
						while(mStack.Count > 0 && mStack.Peek().Type != Token.LPAREN)
						{
							// apply to lhs and rhs output now, not reference
							inputSize++;
							output(mStack.Pop());
						}

						if(mStack.Count > 0 && mStack.Peek().Type == Token.LPAREN)
						{
							// pop the left paren and see if we have a function construct
							Token rparen = mStack.Pop();
							// A FUNC just under the '(' owns these parentheses. Its argument count
							// is 1 if anything was emitted since the '(', plus one per comma:
							// f(a,b) gives 1+1=2, and f() gives 0.
							if(mStack.Count > 0 && mStack.Peek().Type == Token.FUNC)
							{
								// capture function info from the operator stack to the output
								Token func = mStack.Pop();

								// we will cheat here and always use the size of the output stack
								// unless this is a zero-length call
								func.Args = (inputSize > rparen.OutputSize) ? 1 : 0;

								// add in the commas on the stack to the arg count
								func.Args += rparen.NumCommas;

								// account form operations and push onto output
								inputSize++;
								output(func);
							}
						}
						else
						{
							throw new FormatException ("Mismatched parentheses");
						}
						break;

					default:
						// we should not reach here
						throw new FormatException ("Unknown symbol in input stream");
				}  // switch on token type
			}

			// apply all remaining binary operators to the output stream.  Due to the checking rules for
			// parentheses, these are all binary operators
			while(mStack.Count > 0)
			{
				// An unmatched '(' still on the stack means the input ended inside parentheses.
				if(mStack.Peek().Type == Token.LPAREN)
				{
					// we have a left paren but we will never reach a matching right
					throw new FormatException ("Mismatched parentheses");
				}

				output(mStack.Pop());
			}
		}

		/// <summary>
		/// Position of input stream parser  - index of character to read next
		/// </summary>
		private int mOffset = 0;
		/// <summary>
		/// Access to token just read from input
		///
		/// This is used to distinguish a unary minus operation from a negative number.  This ensures this class
		/// only generates operand tokens that are a input type, not and operator type.
		/// </summary>
		private Token mPrev;

		/// <summary>
		/// Length of string stored in mValue.  Used to terminate tokens with raw char buffer
		/// </summary>
		private int mValueLength;

		/// <summary>
		/// Operator stack, recreated by each Parse call.
		/// </summary>
		private Stack<Token> mStack;
	}
}
