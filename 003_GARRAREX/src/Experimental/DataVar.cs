/*
 * Holds one value read through the data binding service for a fixed path, resolving it on
 * construction and again on each change callback. The flag and value are set together by the
 * service's Resolve, so Value is only meaningful while HasValue is true.
 */
using System;
using GARRAREX;

namespace Experimental
{
    public class DataVar<T> : IDataListener
    {
        private readonly string        m_DataPath;
        private          bool          m_HasValue;
        private          T             m_Value;

        /// <summary>
        /// Returns false when no value is currently resolved.
        /// </summary>
        public bool HasValue
        {
            get
            {
                return m_HasValue;
            }
        }

        public T Value => m_Value;

        public DataVar(string lDataPath)
        {
            m_DataPath = lDataPath;

            Resolve();
        }

        public void OnDataAdded(string lPath, object lValue)
        {
            throw new System.NotImplementedException();
        }

        public void OnDataChanged(string lPath, object lValue)
        {
            Resolve();
        }

        public void OnDataRemoved(string lPath)
        {
            // Only the flag is cleared; Value keeps the last resolved value.
            m_HasValue = false;
        }


        private void Resolve()
        {
            m_HasValue = dataBindingServiceRef.Reference.Resolve(m_DataPath, out m_Value);
        }

        private static readonly ServiceReference<GARRAREXDataBinding> dataBindingServiceRef =
            new ServiceReference<GARRAREXDataBinding>();
    }
}
