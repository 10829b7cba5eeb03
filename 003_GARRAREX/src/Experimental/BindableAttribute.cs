using System;
using GARRAREX.Tech.Utils;

namespace Experimental
{
    public class BindableAttribute<T> : iDataBinding
    {
        public BindableAttribute(string _id, Action<T> setAction)
        {
            m_ID = _id;
            OnSet = setAction;
        }

        private Action<T> OnSet;

        public Type BindingType
        {
            get { return typeof(T); }
        }

        private string m_ID = "";
        public string ID
        {
            get { return m_ID; }
        }
        
        T m_BoundField;
        public void Reset()
        {
            m_ID = null;
            OnSet = null;
        }
        
        public object GetValue()
        {
            return m_BoundField;
        }

        public void SetValue(object value)
        {
            m_BoundField = (T) value;
            
            if(OnSet != null)
                OnSet(m_BoundField);
            
            #if UNITY_EDITOR
            var data = AttributeData.GetAttributeRuntimeData(ID);
            data.UpdateRuntimeValue(value.ToString());
            #endif
        }
    }

}
