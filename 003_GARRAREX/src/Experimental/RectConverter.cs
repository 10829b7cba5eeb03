/*
 * Decodes a Rect, in x, y, width, height order, from a comma-separated string such as
 * "10,20,100,50", a List<object> or an object[] of numbers. Any other input type throws.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using UnityEngine;

namespace Experimental
{
    public class RectConverter : DataTypeConverter<Rect>
    {
        public override Rect DecodeType(object lValue, object lParameter)
        {
            LogService.Log("Type: " + lValue.GetType());
            List<float> dataList = new List<float>();
            
            // parse data
            if (lValue is string)
            {
                var dataStrValues = ((string) lValue).Split(',');
                for (int i = 0; i < dataStrValues.Length; i++)
                {
                    // float.Parse throws FormatException for a part that is not a number, and the
                    // exception is not caught here.
                    dataList.Add(float.Parse(dataStrValues[i]));
                }
            }
            else if (lValue.GetType() == typeof(List<object>))
            {
                ((List<object>) lValue).ForEach(value => { dataList.Add((float) Convert.ChangeType(value, typeof(float))); });
            }
            else if (lValue.GetType() == typeof(object[]))
            {
                var dataValues = (object[]) lValue;
                for (int i = 0; i < dataValues.Length; i++)
                {
                    // Each element must be convertible to float, for example a double or a numeric
                    // string, or Convert.ChangeType throws.
                    dataList.Add((float) Convert.ChangeType(dataValues[i], typeof(float)));
                }
            }
            else
            {
                throw new Exception();
            }
            
            // add zeros to expand if needed
            for (int i = dataList.Count; i < 4; i++)
            {
                // Missing values become zero, so "10,20" gives Rect(10, 20, 0, 0).
                dataList.Add(0);
            }


            if (dataList.Count < 4)
            {
                LogService.LogError("Not enough values for rect definition");
                return new Rect();
            }
            
            // Values past the fourth are ignored.
            return new Rect(dataList[0], dataList[1], dataList[2], dataList[3]);
        }

        public override object EncodeType(Rect lValue)
        {
            throw new NotImplementedException();
        }
    }
}
