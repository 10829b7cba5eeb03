/*
 * Decodes a List<object>, object[] or Dictionary<string, object>[] into a new List<T>, converting
 * each element. Any other input type yields an empty list, and any conversion failure is logged
 * and gives null.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using UnityEngine;

namespace Experimental
{
    public class IListConverter<T> : DataTypeConverter<IList<T>>
    {
        public override IList<T> DecodeType(object lValue, object lParameter)
        {
            LogService.Log("TYPE " + lValue.GetType());

            var list = new List<T>();

            try
            {
                // Starts empty so input types not matched below fall through to an empty result.
                var lObjs = new List<object>();
                
                if (lValue.GetType() == typeof(List<object>))
                {
                    lObjs = (List<object>) lValue;
                }

                if (lValue.GetType() == typeof(object[]))
                {
                    lObjs = new List<object>((object[]) lValue);
                }

                if (lValue.GetType() == typeof(Dictionary<string, object>[]))
                {
                    lObjs = new List<object>((Dictionary<string, object>[]) lValue);
                }

                for (int idx = 0; idx < lObjs.Count; idx++)
                {
                    // For T = object the elements pass through as they are; otherwise
                    // Convert.ChangeType converts them, so for T = int the element "7" becomes 7,
                    // while a dictionary element throws and the whole decode returns null.
                    if (typeof(T) == typeof(object))
                    {
                        list.Add((T) lObjs[idx]);
                    }
                    else
                        list.Add((T) Convert.ChangeType(lObjs[idx], typeof(T)));
                }
            }
            catch (Exception e)
            {
                // After a failure, null is returned, so the caller reports a failed bind.
                LogService.LogError("Invalid Cast " + e.Message);
                return null;
            }


            return list;
        }

        public override object EncodeType(IList<T> lValue)
        {
            throw new NotImplementedException();
        }


    }
}
