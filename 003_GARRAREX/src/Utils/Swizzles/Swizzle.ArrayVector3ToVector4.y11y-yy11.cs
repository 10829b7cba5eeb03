/*
 * Builds Vector4 arrays from Vector3 arrays by reordering components element by element. Each
 * method name spells the output x, y, z and w in order: a letter copies that input component and a
 * digit writes that constant, so yx10 maps (x, y, z) to (y, x, 1, 0). Every method here puts the
 * input's y in the output x. Most patterns come in two overloads, one that allocates a new array
 * sized to the input and one that writes into a caller-supplied array through ref and returns that
 * same array; y11y appears here only in the writing form and yy11 only in the allocating form. No
 * state is shared between calls, and each call reads only its arguments.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {

        /// <summary>
        /// Writes (y, 1, 1, y) for each input element into r at the same index. r must already
        /// exist and hold at least v.Length elements, and any slots past v.Length keep whatever
        /// they held before.
        /// </summary>
        public static Vector4[] y11y (Vector3[] v, ref Vector4[] r)
        {
            // The loop is bounded by the input length alone, so an r shorter than v throws
            // IndexOutOfRangeException partway through, after the earlier slots have already been
            // overwritten. A null r only fails when the first element is written, so an empty v
            // with a null r returns null.
            for (int i = 0; i < v.Length; i++)
            {
                // For an input of (2, 5, 7) this stores (5, 1, 1, 5). The input x and z are never
                // read.
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, v[i].y);
            }
            // The returned reference is the same array the caller passed in, so the return value
            // can be used inline or ignored, because r already holds the results.
            return r;
        }
        /// <summary>
        /// This is the allocating form of the (y, 1, 1, z) pattern. The input array is read but
        /// never modified.
        /// </summary>
        public static Vector4[] y11z (Vector3[] v)
        {
            // Sizing the result to v.Length keeps indices one-to-one with the input. An empty
            // input gives an empty array, not null, and a null v throws NullReferenceException
            // here.
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) becomes (5, 1, 1, 7), dropping the input x. Component
                // values are copied unchanged, so NaN or infinite values pass straight through.
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Fills r in place with the same (y, 1, 1, z) values as the allocating overload. Reusing
        /// one r across calls avoids creating a new array on each call.
        /// </summary>
        public static Vector4[] y11z (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, 1.0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, x, 0). The output w is the constant 0 here, and in y1x1 it
        /// is 1.
        /// </summary>
        public static Vector4[] y1x0 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 2, 0), and the input z is discarded.
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// Produces the same mapping as the allocating y1x0 but writes it into r, so only indices 0
        /// through v.Length - 1 change.
        /// </summary>
        public static Vector4[] y1x0 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Differs from y1x0 only in w, which is the constant 1 here.
        /// </summary>
        public static Vector4[] y1x1 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 2, 1).
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, 1.0f);
            }
            return r;
        }

        /// <summary>
        /// If the same r is passed to two calls in a row, the second call overwrites the first
        /// call's results in every slot below v.Length.
        /// </summary>
        public static Vector4[] y1x1 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Copies the input x into both the output z and w.
        /// </summary>
        public static Vector4[] y1xx (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 2, 2).
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, v[i].x);
            }
            return r;
        }

        public static Vector4[] y1xx (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, x, y), which reads the input y twice.
        /// </summary>
        public static Vector4[] y1xy (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 2, 5).
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] y1xy (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// This is the only y1x pattern whose output carries all three input components, plus a
        /// constant 1 in the second slot.
        /// </summary>
        public static Vector4[] y1xz (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 2, 7).
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector4[] y1xz (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].x, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, y, 0), so the input x and z never reach the output.
        /// </summary>
        public static Vector4[] y1y0 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 5, 0).
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, 0.0f);
            }
            return r;
        }

        public static Vector4[] y1y0 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, y, 1). For (2, 5, 7) that is (5, 1, 5, 1).
        /// </summary>
        public static Vector4[] y1y1 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, 1.0f);
            }
            return r;
        }

        public static Vector4[] y1y1 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, y, x). For (2, 5, 7) that is (5, 1, 5, 2).
        /// </summary>
        public static Vector4[] y1yx (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// The caller's array receives the values in index order, so if an exception stops the
        /// loop, the slots before the failing index already hold new values.
        /// </summary>
        public static Vector4[] y1yx (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, y, y), so three of the four output slots hold the input y.
        /// </summary>
        public static Vector4[] y1yy (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 5, 5).
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, v[i].y);
            }
            return r;
        }

        public static Vector4[] y1yy (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, y, z). For (2, 5, 7) that is (5, 1, 5, 7).
        /// </summary>
        public static Vector4[] y1yz (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, v[i].z);
            }
            return r;
        }

        public static Vector4[] y1yz (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].y, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, z, 0), reading the input y and z but never x.
        /// </summary>
        public static Vector4[] y1z0 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 7, 0).
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, 0.0f);
            }
            return r;
        }

        public static Vector4[] y1z0 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, z, 1). For (2, 5, 7) that is (5, 1, 7, 1).
        /// </summary>
        public static Vector4[] y1z1 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, 1.0f);
            }
            return r;
        }

        public static Vector4[] y1z1 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, z, x), which carries all three input components in a rotated
        /// order.
        /// </summary>
        public static Vector4[] y1zx (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 1, 7, 2).
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector4[] y1zx (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, z, y). For (2, 5, 7) that is (5, 1, 7, 5).
        /// </summary>
        public static Vector4[] y1zy (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, v[i].y);
            }
            return r;
        }

        public static Vector4[] y1zy (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, 1, z, z). For (2, 5, 7) that is (5, 1, 7, 7).
        /// </summary>
        public static Vector4[] y1zz (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, v[i].z);
            }
            return r;
        }

        public static Vector4[] y1zz (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, 1.0f, v[i].z, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Starts the yx group, in which the input x and y trade places in the first two output
        /// slots. Here the last two slots are zero-filled.
        /// </summary>
        public static Vector4[] yx00 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 2, 0, 0).
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// Writes the same (y, x, 0, 0) values into r. Passing an r longer than v is allowed, and
        /// its extra tail is left as it was.
        /// </summary>
        public static Vector4[] yx00 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 0, 1). For (2, 5, 7) that is (5, 2, 0, 1).
        /// </summary>
        public static Vector4[] yx01 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, 1.0f);
            }
            return r;
        }

        public static Vector4[] yx01 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 0, x), reusing the input x in w. For (2, 5, 7) that is (5,
        /// 2, 0, 2).
        /// </summary>
        public static Vector4[] yx0x (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, v[i].x);
            }
            return r;
        }

        public static Vector4[] yx0x (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 0, y). For (2, 5, 7) that is (5, 2, 0, 5).
        /// </summary>
        public static Vector4[] yx0y (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, v[i].y);
            }
            return r;
        }

        public static Vector4[] yx0y (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 0, z), keeping every input component around a zero in the
        /// output z.
        /// </summary>
        public static Vector4[] yx0z (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 2, 0, 7).
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, v[i].z);
            }
            return r;
        }

        public static Vector4[] yx0z (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 0.0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 1, 0). For (2, 5, 7) that is (5, 2, 1, 0).
        /// </summary>
        public static Vector4[] yx10 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, 0.0f);
            }
            return r;
        }

        public static Vector4[] yx10 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 1, 1). For (2, 5, 7) that is (5, 2, 1, 1).
        /// </summary>
        public static Vector4[] yx11 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, 1.0f);
            }
            return r;
        }

        public static Vector4[] yx11 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 1, x). For (2, 5, 7) that is (5, 2, 1, 2).
        /// </summary>
        public static Vector4[] yx1x (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, v[i].x);
            }
            return r;
        }

        public static Vector4[] yx1x (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 1, y). For (2, 5, 7) that is (5, 2, 1, 5).
        /// </summary>
        public static Vector4[] yx1y (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, v[i].y);
            }
            return r;
        }

        public static Vector4[] yx1y (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, 1, z). For (2, 5, 7) that is (5, 2, 1, 7).
        /// </summary>
        public static Vector4[] yx1z (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, v[i].z);
            }
            return r;
        }

        public static Vector4[] yx1z (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, 1.0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, x, 0), duplicating the input x into the output y and z.
        /// </summary>
        public static Vector4[] yxx0 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 2, 2, 0).
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 0.0f);
            }
            return r;
        }

        public static Vector4[] yxx0 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, x, 1). For (2, 5, 7) that is (5, 2, 2, 1).
        /// </summary>
        public static Vector4[] yxx1 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 1.0f);
            }
            return r;
        }

        public static Vector4[] yxx1 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, x, x), so only the first slot differs from the input x.
        /// </summary>
        public static Vector4[] yxxx (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 2, 2, 2).
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].x);
            }
            return r;
        }

        public static Vector4[] yxxx (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, x, y), a mirrored layout. For (2, 5, 7) that is (5, 2, 2,
        /// 5).
        /// </summary>
        public static Vector4[] yxxy (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].y);
            }
            return r;
        }

        public static Vector4[] yxxy (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, x, z). For (2, 5, 7) that is (5, 2, 2, 7).
        /// </summary>
        public static Vector4[] yxxz (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].z);
            }
            return r;
        }

        public static Vector4[] yxxz (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].x, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, y, 0). For (2, 5, 7) that is (5, 2, 5, 0).
        /// </summary>
        public static Vector4[] yxy0 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, 0.0f);
            }
            return r;
        }

        public static Vector4[] yxy0 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, y, 1). For (2, 5, 7) that is (5, 2, 5, 1).
        /// </summary>
        public static Vector4[] yxy1 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, 1.0f);
            }
            return r;
        }

        public static Vector4[] yxy1 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, y, x), which repeats the swapped pair twice.
        /// </summary>
        public static Vector4[] yxyx (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 2, 5, 2).
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].x);
            }
            return r;
        }

        public static Vector4[] yxyx (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, y, y). For (2, 5, 7) that is (5, 2, 5, 5).
        /// </summary>
        public static Vector4[] yxyy (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].y);
            }
            return r;
        }

        public static Vector4[] yxyy (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, y, z). For (2, 5, 7) that is (5, 2, 5, 7).
        /// </summary>
        public static Vector4[] yxyz (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].z);
            }
            return r;
        }

        public static Vector4[] yxyz (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].y, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, z, 0), which is the input with x and y swapped and a zero w
        /// appended.
        /// </summary>
        public static Vector4[] yxz0 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 2, 7, 0).
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, 0.0f);
            }
            return r;
        }

        public static Vector4[] yxz0 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to the swapped input with a w of 1. For (2, 5, 7) that is (5, 2, 7,
        /// 1).
        /// </summary>
        public static Vector4[] yxz1 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, 1.0f);
            }
            return r;
        }

        public static Vector4[] yxz1 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, z, x). For (2, 5, 7) that is (5, 2, 7, 2).
        /// </summary>
        public static Vector4[] yxzx (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].x);
            }
            return r;
        }

        public static Vector4[] yxzx (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, z, y). For (2, 5, 7) that is (5, 2, 7, 5).
        /// </summary>
        public static Vector4[] yxzy (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].y);
            }
            return r;
        }

        public static Vector4[] yxzy (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, x, z, z). For (2, 5, 7) that is (5, 2, 7, 7).
        /// </summary>
        public static Vector4[] yxzz (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].z);
            }
            return r;
        }

        public static Vector4[] yxzz (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].x, v[i].z, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Starts the yy group, which copies the input y into both of the first two output slots.
        /// Here the rest are zero.
        /// </summary>
        public static Vector4[] yy00 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // An input of (2, 5, 7) gives (5, 5, 0, 0).
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, 0.0f);
            }
            return r;
        }

        public static Vector4[] yy00 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, y, 0, 1). For (2, 5, 7) that is (5, 5, 0, 1).
        /// </summary>
        public static Vector4[] yy01 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, 1.0f);
            }
            return r;
        }

        public static Vector4[] yy01 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, y, 0, x). For (2, 5, 7) that is (5, 5, 0, 2).
        /// </summary>
        public static Vector4[] yy0x (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, v[i].x);
            }
            return r;
        }

        public static Vector4[] yy0x (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, y, 0, y). For (2, 5, 7) that is (5, 5, 0, 5).
        /// </summary>
        public static Vector4[] yy0y (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, v[i].y);
            }
            return r;
        }

        public static Vector4[] yy0y (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, y, 0, z). For (2, 5, 7) that is (5, 5, 0, 7).
        /// </summary>
        public static Vector4[] yy0z (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, v[i].z);
            }
            return r;
        }

        public static Vector4[] yy0z (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 0.0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// Maps each element to (y, y, 1, 0). For (2, 5, 7) that is (5, 5, 1, 0).
        /// </summary>
        public static Vector4[] yy10 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 1.0f, 0.0f);
            }
            return r;
        }

        /// <summary>
        /// Writes the (y, y, 1, 0) values into r and hands back the same array, so the caller can
        /// chain the result or keep using its own reference.
        /// </summary>
        public static Vector4[] yy10 (Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 1.0f, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// Allocates a new array of (y, y, 1, 1) values. For (2, 5, 7) that is (5, 5, 1, 1), and an
        /// empty input returns an empty array.
        /// </summary>
        public static Vector4[] yy11 (Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].y, v[i].y, 1.0f, 1.0f);
            }
            return r;
        }
    }
}
