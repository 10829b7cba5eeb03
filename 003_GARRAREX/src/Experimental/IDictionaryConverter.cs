/*
 * Decodes a bound value as a string-keyed dictionary by logging its runtime type and casting it;
 * only a Dictionary<string, object> succeeds, and anything else throws InvalidCastException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using UnityEngine;

  namespace Experimental
{
    
    public class IDictionaryConverter : DataTypeConverter<IDictionary<string,object>>
    {
        public override object EncodeType(IDictionary<string, object> lValue)
        {
            throw new NotImplementedException();
        }

        public override IDictionary<string, object> DecodeType(object lValue, object lParameter)
        {
            LogService.Log("iDict Converter: " + lValue.GetType());

            return (Dictionary<string, object>) lValue;
        }



    }
}
