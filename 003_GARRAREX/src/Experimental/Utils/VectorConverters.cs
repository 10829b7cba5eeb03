/*
 * Decodes vectors from stored text or number lists and encodes them as lists of floats. The three
 * converters differ only in component count and share VectorComponents.Read and Write, so a
 * written list reads back to the same vector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Experimental.Utils
{
    /// <summary>
    /// Reads vector components from comma-separated text ("1,2,3") or a list of numbers; missing
    /// components are 0, extra ones are ignored.
    /// </summary>
    internal static class VectorComponents
    {
        /// <summary>
        /// Returns an array of exactly lCount floats, filled in order. "1, 2" with a count of 3
        /// gives [1, 2, 0], and "1,2,3,4" with a count of 2 gives [1, 2].
        /// </summary>
        public static float[] Read(object lValue, int lCount)
        {
            var lComponents = new float[lCount];
            // Text is tested first because a string is itself IEnumerable and would otherwise be
            // read one character at a time.
            IEnumerable lItems = lValue is string lText ? lText.Split(',') : lValue as IEnumerable;
            if (lItems == null)
            {
                // Null or a non-list value logs and yields all zeros rather than throwing.
                GARRAREX.LogService.LogError("Vector value must be text or a list: " + lValue);
                return lComponents;
            }

            int i = 0;
            foreach (object lItem in lItems)
            {
                if (i == lCount)
                {
                    break;
                }
                // Parts are trimmed and parsed with the invariant culture, so "1.5" always uses a
                // dot; text that is not a number makes float.Parse throw FormatException.
                lComponents[i++] = lItem is string lPart
                    ? float.Parse(lPart.Trim(), CultureInfo.InvariantCulture)
                    : Convert.ToSingle(lItem, CultureInfo.InvariantCulture);
            }
            return lComponents;
        }

        /// <summary>
        /// Floats are boxed into a List&lt;object&gt; so the result has the same list-of-numbers
        /// shape that Read accepts.
        /// </summary>
        public static List<object> Write(params float[] lComponents)
        {
            var lList = new List<object>();
            foreach (float lComponent in lComponents)
            {
                lList.Add(lComponent);
            }
            return lList;
        }
    }

    public class VectorTwoConverter : DataTypeConverter<Vector2>
    {
        public override Vector2 DecodeType(object lValue, object lParameter)
        {
            // Read always returns exactly two entries, so both indexes are in range.
            float[] c = VectorComponents.Read(lValue, 2);
            return new Vector2(c[0], c[1]);
        }

        public override object EncodeType(Vector2 lValue)
        {
            return VectorComponents.Write(lValue.x, lValue.y);
        }
    }

    public class VectorThreeConverter : DataTypeConverter<Vector3>
    {
        public override Vector3 DecodeType(object lValue, object lParameter)
        {
            float[] c = VectorComponents.Read(lValue, 3);
            return new Vector3(c[0], c[1], c[2]);
        }

        public override object EncodeType(Vector3 lValue)
        {
            return VectorComponents.Write(lValue.x, lValue.y, lValue.z);
        }
    }

    public class VectorFourConverter : DataTypeConverter<Vector4>
    {
        public override Vector4 DecodeType(object lValue, object lParameter)
        {
            float[] c = VectorComponents.Read(lValue, 4);
            return new Vector4(c[0], c[1], c[2], c[3]);
        }

        public override object EncodeType(Vector4 lValue)
        {
            return VectorComponents.Write(lValue.x, lValue.y, lValue.z, lValue.w);
        }
    }
}
