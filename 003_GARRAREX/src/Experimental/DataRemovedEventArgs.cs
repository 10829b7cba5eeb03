/*
 * Event arguments carrying the data path string of a removed entry.
 */
using System;

namespace Experimental
{
    public class DataRemovedEventArgs : EventArgs
    {
        public string DataPath { get; }

        public DataRemovedEventArgs(string dataPath)
        {
            this.DataPath = dataPath;
        }
    }
}
