using System;
using System.Collections.Generic;

namespace Experimental
{
    /// <summary>
    /// Which way a binding copies: FORWARDS from the data into the component, BACKWARDS from the
    /// component out to the data.
    /// </summary>
    public enum DataBindingDirection
    {
        FORWARDS,
        BACKWARDS
    }

    /// <summary>
    /// One bindable value of a component: its id, its type, and access to the value.
    /// </summary>
    public interface iDataBinding
    {
        string ID { get; }

        Type BindingType { get; }

        object GetValue();

        void SetValue(object value);

        void Reset();
    }

    /// <summary>
    /// A component that offers bindable values, by id.
    /// </summary>
    public interface iBindableComponent
    {
        Dictionary<string, iDataBinding> BindingAttributes { get; }
    }

    /// <summary>
    /// Told about changes at the data path it listens to.
    /// </summary>
    public interface IDataListener
    {
        void OnDataAdded(string lPath, object lValue);

        void OnDataChanged(string lPath, object lValue);

        void OnDataRemoved(string lPath);
    }

    /// <summary>
    /// Turns a stored value into a bound type and back.
    /// </summary>
    public interface IDataTypeConverter
    {
        object Decode(object lValue, object lParameter);

        object Encode(object lValue);
    }
}

namespace Experimental.Utils
{
    /// <summary>
    /// A value that can write itself as, and read itself from, a dictionary.
    /// </summary>
    public interface IDictionarySerializable
    {
        IDictionary<string, object> Serialize();

        void Deserialize(IDictionary<string, object> lData);
    }
}
