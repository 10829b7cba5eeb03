/*
 * Converts a string or a number into a value of a given enum type, logging and returning null on
 * any failure.
 */
using System;
using GARRAREX;
using UnityEngine;

namespace Experimental
{
    public class EnumConverter : DataTypeConverter<Enum>
    {

        public object Convert(object lValue, Type lType)
        {
            object retVal = null;
            
            try
            {
                  if (lValue is string)
                  {
                      // Strings are parsed by member name, so a name that is not defined fails and
                      // null is returned.
                      retVal = Enum.Parse(lType, lValue.ToString());
                  }
                  else
                  {
                      // Numbers are used as an index into GetNames, which lists names in order of
                      // their underlying values, so for an enum {A = 0, B = 5} the input 1 gives
                      // B; an index out of range is caught and gives null.
                      var values = Enum.GetNames(lType);
                      var parseInt = (int) System.Convert.ChangeType(lValue, typeof(int));
                      retVal = Enum.Parse(lType, values[parseInt]);
                  }
            }
            catch (Exception e)
            {
                LogService.LogError("Error converting enum: " + e.Message);
            }


            return retVal;
        }
        public override Enum DecodeType(object lValue, object lParameter)
        {
            throw new NotImplementedException();
        }

        public override object EncodeType(Enum lValue)
        {
            throw new NotImplementedException();
        }

    }
}
