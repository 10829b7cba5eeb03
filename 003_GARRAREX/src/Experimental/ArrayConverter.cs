/*
 * Decodes a deserialized list into a T[], converting each element to T with Convert.ChangeType.
 */
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Tech.Utils;

namespace Experimental
{
    public class ArrayConverter<T> : DataTypeConverter<T[]>
    {
        public override object EncodeType(T[] lValue)
        {
            throw new System.NotImplementedException();
        }

        //Used object type for JSON Deserializer
        public override T[] DecodeType(object lValue, object lParameter)
        {
            LogService.Log("Value Type: " + lValue.GetType() + " T type " + typeof(T));
            var returnVal = new List<T>();
            
            try
            {
                // Anything other than a List<object> fails this cast and lands in the catch. With
                // T = int, a list of 1L and 2L becomes [1, 2]; an element like "x" makes
                // ChangeType throw, so the result is null rather than a partial array.
                var lList = (List<object>) lValue;

                for (int i = 0; i < lList.Count; i++)
                {
                    returnVal.Add((T)System.Convert.ChangeType(lList[i], typeof(T)));
                }        
            }
            catch (System.Exception)
            {
                // On failure, null is returned, so the caller reports a failed bind.
                LogService.LogError("Error converting Array of Type " + typeof(T));
                return null;
            }

            return returnVal.ToArray();
        }
    }
}
