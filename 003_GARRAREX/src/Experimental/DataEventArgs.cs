/*
 * Carries the data path and value for a bucket's added and changed events.
 */
using System;

namespace Experimental
{
    public class DataEventArgs : EventArgs
    {
        public string DataPath { get; }

        public object Value { get; }

        public DataEventArgs(string dataPath, object value)
        {
            DataPath = dataPath;
            Value = value;
        }
    }
}
