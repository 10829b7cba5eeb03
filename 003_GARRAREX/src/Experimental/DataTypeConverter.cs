/*
 * Base for typed converters: the untyped Decode and Encode forward to the abstract typed methods,
 * and Encode casts to T first, so another type throws.
 */
namespace Experimental
{
    public abstract class DataTypeConverter<T> : IDataTypeConverter
    {
        public abstract T DecodeType(object lValue, object lParameter);
        public abstract object EncodeType(T lValue);

        public object Decode(object lValue, object lParameter)
        {
            return DecodeType(lValue, lParameter);
        }

        public object Encode(object lValue)
        {
            return EncodeType((T)lValue);
        }
    }
}
