using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace GARRAREX.Expressions
{
    /// <summary>
    /// Parses and evaluates logical expressions that support:
    ///	 -> Logical comparison operators (< > =)
    ///	 -> Logical operators (AND, OR, NOT)
    ///	 -> Algebraic operators (+ -)
    ///	 -> Parentheses (())
    ///	 
    /// Example:
    ///	status = 'manager' AND (age > 20 OR name = 'John')
    /// 
    /// The syntax resembles the SQL WHERE clause.
    /// </summary>
    /// <example>
    /// Basic usage example:
    /// <code>
    /// using System;
    /// using System.Collections.Generic;
    /// 
    /// public class ExpressionTest 
    /// {			
    ///		static void Main(string[] args) 
    ///		{
    ///			Dictionary dataSource = new Dictionary();
    ///			dataSource.Add("status","manager");
    ///			dataSource.Add("age",28);
    ///			dataSource.Add("name", "John");
    ///			
    ///			string condition = "status = 'manager' AND (age > 20 OR name = 'John')";
    ///			Expression expr = new Expression(condition);
    /// 
    ///			Console.WriteLine("Result = " + expr.Evaluate(dataSource));				
    ///		}	
    ///	}
    /// </code>
    /// </example>
    public class Expression
    {
        /// <summary>
        /// Parsed once in the constructor; every Evaluate call reuses this tree.
        /// </summary>
        private LogicalExpression mAST;

        public bool IsBoolean
        {
            get
            {
                // Answered from the tree's shape without evaluating it.
                return mAST.IsBoolean();
            }
        }

        /// <summary>
        /// Creates a new Expression instance, parsing the specified expression.
        /// </summary>
        /// <param name="expr">Expression to evaluate. Must follow a compatible syntax.</param>
        public Expression(string expr)
        {
            // Create a new parser.
            Parser parser = new Parser();
            // Builds the Abstract Syntax Tree from the expression string.
            this.mAST = parser.BuildTree(expr);
        }

        /// <summary>
        /// Evaluates the expression, using the specified context.
        /// </summary>
        /// <param name="context">The context to use to fetch parameter values during expression evaluation.</param>
        /// <returns>The result of the expression calculation.</returns>
        public object Evaluate(EvaluationContext context = null)
        {
            // Start the evaluation from the top of the AST.
            return this.mAST.Evaluate(context);
        }

        /// <summary>
        /// Evaluates the expression, using the specified Dictionary as the data source.
        /// </summary>
        /// <param name="dataContext">The Dictionary containing data to fetch during expression evaluation. Keys must be strings.</param>
        /// <returns>The result of the expression calculation.</returns>
        public object Evaluate(Dictionary<string, object> dataContext = null)
        {
            EvaluationContext context = new EvaluationContext();
            // Missing keys yield null. Only parameters are wired here, so function calls get the
            // default InvokeFunction and return null.
            context.EvaluateParameter = (name, expressionContext) =>
            {
                if(dataContext != null && dataContext.TryGetValue(name, out object parameter))
                {
                    return parameter;
                }
                return null;
            };

            return this.mAST.Evaluate(context);
        }

        /// <summary>
        /// Evaluates the expression, using the specified Hashtable as the data source.
        /// </summary>
        /// <param name="dataContext">The Hashtable containing data to fetch during expression evaluation. Keys must be strings.</param>
        /// <returns>The result of the expression calculation.</returns>
        public object Evaluate(Hashtable dataContext = null)
        {
            EvaluationContext context = new EvaluationContext();
            context.EvaluateParameter = (name, expressionContext) =>
            {
                // A Hashtable indexer returns null for a missing key, so this overload treats
                // absent parameters like the Dictionary one.
                return dataContext?[name];
            };

            return this.mAST.Evaluate(context);
        }
    }
}
