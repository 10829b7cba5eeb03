/*
 * Declares add, replace and remove op codes, and a private list of operations, each pairing an op
 * code with a path and a value.
 */
using System.Collections.Generic;


namespace Experimental
{
    public class DataPatch
    {
        public enum OpCode
        {
            Add,
            Replace,
            Remove,
        }

        private struct Operation
        {
            public OpCode Op;
            public string Path;
            public object Value;
        }

        IList<Operation> m_Operations;

        public void Write(OpCode lOp, string lPath, object lValue)
        {
        }

        public void Squash()
        {
        }
    }
}
