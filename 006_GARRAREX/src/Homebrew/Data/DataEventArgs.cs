/*
 * Carries the data path and value that a bucket reports when one entry is added or changed.
 */
using System;

namespace Homebrew.Data
{
    public class DataEventArgs:EventArgs
    {
        public string DataPath { get; }
        public object Value {get;}

        public DataEventArgs(string dataPath, object value)
        {
            DataPath = dataPath;
            Value = value;
        }
    }
}
