using System;
using System.Collections;
using System.Collections.Generic;

namespace GARRAREX.Utils
{
    /// <summary>
    /// Flattens nested enumerators depth-first: a yielded IEnumerator runs to completion before its
    /// parent resumes. If the root yields A then 1, and A yields 2, the sequence is 2, 1.
    /// </summary>
    public class RecursiveIteratorWrapper : IEnumerator
    {
        private readonly Stack<IEnumerator> m_Stack;

        /// <summary>
        /// Current <see cref="IEnumerator"/>
        /// </summary>
        public object Current { get; private set; }

        /// <summary>
        /// Constructor sets up the stack and pushes the root enumerator to the stack
        /// </summary>
        public RecursiveIteratorWrapper(IEnumerator rootEnumerator)
        {
            // set up the stack with a small initial capacity
            m_Stack = new Stack<IEnumerator>(4);

            // initialize default current
            Current = null;

            // push the root enumerator to the stack
            m_Stack.Push(rootEnumerator);
        }

        public bool MoveNext()
        {
            while (m_Stack.Count > 0)
            {
                // Peek rather than Pop keeps the top in place until it is exhausted, so each
                // enumerator resumes where it left off.
                var top = m_Stack.Peek();

                // when we hit the end of an iterator
                if (!top.MoveNext())
                    // go back down one
                    m_Stack.Pop();
                else if (top.Current is IEnumerator enumerator)
                    // if this is an iterator keep going deeper
                    m_Stack.Push(enumerator);
                else
                {
                    // set the current
                    Current = top.Current;

                    // we have a value
                    return true;
                }
            }

            // stack size is zero we are done
            return false;
        }

        /// <summary>
        /// Exhausted enumerators are popped and discarded, so the sequence cannot be replayed.
        /// </summary>
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
