/*
 * Builds swizzled copies of Vector2 data. Each method walks an input collection and emits one new
 * vector per element, whose components are the element's y or x or a fixed 0 or 1, in the order
 * the method's name spells them after any leading underscore. The array methods turn Vector2
 * arrays into Vector4 arrays, and the List methods near the end turn a List of Vector2 into
 * another List of Vector2. Most swizzles come as a pair: one allocates a result sized to the
 * input, and one overwrites the leading elements of a caller-supplied destination and returns that
 * same object. The class holds no fields, so calls share no state and may run in any order.
 */
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Allocating form of y1x1. Each output takes the input's y in the first slot, x in the
        /// third and 1 in the second and fourth, so v[i] = (2, 5) becomes (5, 1, 2, 1). A null v
        /// throws at v.Length before anything is allocated.
        /// </summary>
        public static UnityEngine.Vector4[] y1x1(UnityEngine.Vector2[] v)
        {
            // Sizing the result to v.Length keeps output index i matched to input index i. An
            // empty input yields an empty array rather than null.
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            // v is only read here and never written, so the caller's array is left as it was.
            for (int i = 0; i < v.Length; i++)
            {
                // Vector4's four-float constructor fills x, y, z, w in argument order. The
                // argument's position, not the field name read from v[i], decides which output
                // slot a value lands in.
                results[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].x, 1.0f);
            }
            return results;
        }

        /// <summary>
        /// In-place form of y1x1, which allocates nothing. r must be non-null and hold at least
        /// v.Length elements; otherwise the write at the first missing index throws
        /// IndexOutOfRangeException, and earlier slots already hold new values.
        /// </summary>
        public static UnityEngine.Vector4[] y1x1(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            // The bound comes from v, not r, so a longer r is accepted. Elements of r past
            // v.Length - 1 keep their old contents.
            for (int i = 0; i < v.Length; i++)
            {
                // Each slot of r is replaced with a whole new Vector4, so any other variable that
                // refers to the same array sees the new values.
                r[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].x, 1.0f);
            }
            // Returns the same array object r refers to, which lets the call be assigned or
            // chained without a copy. The ref variable itself is never reassigned.
            return r;
        }


        /// <summary>
        /// y1xx repeats x in the last two slots, so (2, 5) becomes (5, 1, 2, 2).
        /// </summary>
        public static UnityEngine.Vector4[] y1xx(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].x, v[i].x);
            }
            return results;
        }

        /// <summary>
        /// Same contract as the in-place y1x1. With v of length 2 and r of length 4, only r[0] and
        /// r[1] change.
        /// </summary>
        public static UnityEngine.Vector4[] y1xx(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].x, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// y1xy puts y in both the first and last slots with x third, so (2, 5) becomes (5, 1, 2,
        /// 5).
        /// </summary>
        public static UnityEngine.Vector4[] y1xy(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].x, v[i].y);
            }
            return results;
        }

        /// <summary>
        /// Writes the y1xy pattern into r. If v is empty the loop never runs and r comes back
        /// untouched, null included, because r is only dereferenced inside the loop.
        /// </summary>
        public static UnityEngine.Vector4[] y1xy(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].x, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// y1y0 never reads x. Inputs that differ only in x give equal outputs: (2, 5) and (9, 5)
        /// both become (5, 1, 5, 0).
        /// </summary>
        public static UnityEngine.Vector4[] y1y0(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].y, 0.0f);
            }
            return results;
        }

        /// <summary>
        /// In-place y1y0. If v has length 3 and r has length 5, r[3] and r[4] keep their previous
        /// values.
        /// </summary>
        public static UnityEngine.Vector4[] y1y0(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].y, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// y1y1 ignores x and fixes the second and fourth slots at 1, so (2, 5) becomes (5, 1, 5,
        /// 1).
        /// </summary>
        public static UnityEngine.Vector4[] y1y1(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].y, 1.0f);
            }
            return results;
        }

        /// <summary>
        /// Overwrites r with the y1y1 pattern. A shorter r throws after filling the indices it does
        /// have.
        /// </summary>
        public static UnityEngine.Vector4[] y1y1(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].y, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// y1yx places y third and x last, so (2, 5) becomes (5, 1, 5, 2).
        /// </summary>
        public static UnityEngine.Vector4[] y1yx(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].y, v[i].x);
            }
            return results;
        }

        /// <summary>
        /// In-place y1yx. Passing the array returned by the allocating y1yx for the same v lets
        /// repeated calls reuse one buffer.
        /// </summary>
        public static UnityEngine.Vector4[] y1yx(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].y, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// y1yy fills every non-constant slot with y, so (2, 5) becomes (5, 1, 5, 5).
        /// </summary>
        public static UnityEngine.Vector4[] y1yy(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].y, v[i].y);
            }
            return results;
        }

        /// <summary>
        /// In-place y1yy. Only y of each input is read, so a v holding (2, 5) and (7, 5) writes two
        /// equal elements.
        /// </summary>
        public static UnityEngine.Vector4[] y1yy(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, 1.0f, v[i].y, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// yx00 swaps the two components and zeroes the rest, so (2, 5) becomes (5, 2, 0, 0).
        /// </summary>
        public static UnityEngine.Vector4[] yx00(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 0.0f, 0.0f);
            }
            return results;
        }

        /// <summary>
        /// In-place yx00. The ref keyword is not needed for the writes, since they go through the
        /// array reference; the method only indexes into r.
        /// </summary>
        public static UnityEngine.Vector4[] yx00(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 0.0f, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// yx01 swaps the components, then sets z to 0 and w to 1, so (2, 5) becomes (5, 2, 0, 1).
        /// </summary>
        public static UnityEngine.Vector4[] yx01(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 0.0f, 1.0f);
            }
            return results;
        }

        /// <summary>
        /// In-place yx01, bounded by v.Length as in the other in-place forms.
        /// </summary>
        public static UnityEngine.Vector4[] yx01(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 0.0f, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// yx0x writes x twice, in the second and fourth slots, so (2, 5) becomes (5, 2, 0, 2).
        /// </summary>
        public static UnityEngine.Vector4[] yx0x(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 0.0f, v[i].x);
            }
            return results;
        }

        /// <summary>
        /// In-place yx0x. Reading v[i].x twice per element yields equal second and fourth
        /// components in every written slot.
        /// </summary>
        public static UnityEngine.Vector4[] yx0x(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 0.0f, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// yx0y mirrors y into the last slot, so (2, 5) becomes (5, 2, 0, 5).
        /// </summary>
        public static UnityEngine.Vector4[] yx0y(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 0.0f, v[i].y);
            }
            return results;
        }

        /// <summary>
        /// In-place yx0y. v and r have different element types, so they can never be the same
        /// array.
        /// </summary>
        public static UnityEngine.Vector4[] yx0y(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 0.0f, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// yx10 appends 1 then 0 after the swapped pair, so (2, 5) becomes (5, 2, 1, 0).
        /// </summary>
        public static UnityEngine.Vector4[] yx10(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 1.0f, 0.0f);
            }
            return results;
        }

        /// <summary>
        /// In-place yx10 with the usual precondition that r.Length is at least v.Length.
        /// </summary>
        public static UnityEngine.Vector4[] yx10(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 1.0f, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// yx11 appends two ones after the swapped pair, so (2, 5) becomes (5, 2, 1, 1).
        /// </summary>
        public static UnityEngine.Vector4[] yx11(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 1.0f, 1.0f);
            }
            return results;
        }

        /// <summary>
        /// In-place yx11. An empty v makes this a no-op that returns r.
        /// </summary>
        public static UnityEngine.Vector4[] yx11(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 1.0f, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// yx1x gives (y, x, 1, x), so (2, 5) becomes (5, 2, 1, 2).
        /// </summary>
        public static UnityEngine.Vector4[] yx1x(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 1.0f, v[i].x);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yx1x(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 1.0f, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// yx1y gives (y, x, 1, y), so (2, 5) becomes (5, 2, 1, 5).
        /// </summary>
        public static UnityEngine.Vector4[] yx1y(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 1.0f, v[i].y);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yx1y(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, 1.0f, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// yxx0 copies x into the second and third slots, so (2, 5) becomes (5, 2, 2, 0).
        /// </summary>
        public static UnityEngine.Vector4[] yxx0(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].x, 0.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yxx0(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].x, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// yxx1 is yxx0 with w set to 1, so (2, 5) becomes (5, 2, 2, 1).
        /// </summary>
        public static UnityEngine.Vector4[] yxx1(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].x, 1.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yxx1(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].x, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// yxxx keeps y only in the first slot, so (2, 5) becomes (5, 2, 2, 2).
        /// </summary>
        public static UnityEngine.Vector4[] yxxx(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].x, v[i].x);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yxxx(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].x, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// yxxy reads the same both ways, so (2, 5) becomes (5, 2, 2, 5).
        /// </summary>
        public static UnityEngine.Vector4[] yxxy(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].x, v[i].y);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yxxy(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].x, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// yxy0 alternates y and x, then ends in 0, so (2, 5) becomes (5, 2, 5, 0).
        /// </summary>
        public static UnityEngine.Vector4[] yxy0(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].y, 0.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yxy0(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].y, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// yxy1 alternates y and x, then ends in 1, so (2, 5) becomes (5, 2, 5, 1).
        /// </summary>
        public static UnityEngine.Vector4[] yxy1(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].y, 1.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yxy1(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].y, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// yxyx repeats the swapped pair twice, so (2, 5) becomes (5, 2, 5, 2).
        /// </summary>
        public static UnityEngine.Vector4[] yxyx(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].y, v[i].x);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yxyx(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].y, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// yxyy gives (y, x, y, y), so (2, 5) becomes (5, 2, 5, 5).
        /// </summary>
        public static UnityEngine.Vector4[] yxyy(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].y, v[i].y);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yxyy(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].x, v[i].y, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// yy00 duplicates y and zeroes the rest, so (2, 5) becomes (5, 5, 0, 0). x is never read.
        /// </summary>
        public static UnityEngine.Vector4[] yy00(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 0.0f, 0.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yy00(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 0.0f, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// yy01 gives (y, y, 0, 1), so (2, 5) becomes (5, 5, 0, 1).
        /// </summary>
        public static UnityEngine.Vector4[] yy01(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 0.0f, 1.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yy01(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 0.0f, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// yy0x carries x only in the last slot, so (2, 5) becomes (5, 5, 0, 2).
        /// </summary>
        public static UnityEngine.Vector4[] yy0x(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 0.0f, v[i].x);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yy0x(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 0.0f, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// yy0y puts y in three slots around a zero, so (2, 5) becomes (5, 5, 0, 5).
        /// </summary>
        public static UnityEngine.Vector4[] yy0y(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 0.0f, v[i].y);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yy0y(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 0.0f, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// yy10 gives (y, y, 1, 0), so (2, 5) becomes (5, 5, 1, 0).
        /// </summary>
        public static UnityEngine.Vector4[] yy10(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 1.0f, 0.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yy10(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 1.0f, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// yy11 gives (y, y, 1, 1), so (2, 5) becomes (5, 5, 1, 1).
        /// </summary>
        public static UnityEngine.Vector4[] yy11(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 1.0f, 1.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yy11(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 1.0f, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// yy1x gives (y, y, 1, x), so (2, 5) becomes (5, 5, 1, 2).
        /// </summary>
        public static UnityEngine.Vector4[] yy1x(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 1.0f, v[i].x);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yy1x(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 1.0f, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// yy1y gives (y, y, 1, y), so (2, 5) becomes (5, 5, 1, 5).
        /// </summary>
        public static UnityEngine.Vector4[] yy1y(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 1.0f, v[i].y);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yy1y(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, 1.0f, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// yyx0 gives (y, y, x, 0), so (2, 5) becomes (5, 5, 2, 0).
        /// </summary>
        public static UnityEngine.Vector4[] yyx0(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, 0.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yyx0(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// yyx1 gives (y, y, x, 1), so (2, 5) becomes (5, 5, 2, 1).
        /// </summary>
        public static UnityEngine.Vector4[] yyx1(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, 1.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yyx1(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// yyxx pairs y twice and then x twice, so (2, 5) becomes (5, 5, 2, 2).
        /// </summary>
        public static UnityEngine.Vector4[] yyxx(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, v[i].x);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yyxx(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// yyxy gives (y, y, x, y), so (2, 5) becomes (5, 5, 2, 5).
        /// </summary>
        public static UnityEngine.Vector4[] yyxy(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, v[i].y);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yyxy(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].x, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// yyy0 repeats y three times, then 0, so (2, 5) becomes (5, 5, 5, 0).
        /// </summary>
        public static UnityEngine.Vector4[] yyy0(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].y, 0.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yyy0(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].y, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// yyy1 repeats y three times, then 1, so (2, 5) becomes (5, 5, 5, 1).
        /// </summary>
        public static UnityEngine.Vector4[] yyy1(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].y, 1.0f);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yyy1(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].y, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// yyyx keeps x only in the last slot, so (2, 5) becomes (5, 5, 5, 2).
        /// </summary>
        public static UnityEngine.Vector4[] yyyx(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].y, v[i].x);
            }
            return results;
        }

        public static UnityEngine.Vector4[] yyyx(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].y, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// yyyy broadcasts y to all four slots, so (2, 5) becomes (5, 5, 5, 5).
        /// </summary>
        public static UnityEngine.Vector4[] yyyy(UnityEngine.Vector2[] v)
        {
            UnityEngine.Vector4[] results = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                results[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].y, v[i].y);
            }
            return results;
        }

        /// <summary>
        /// In-place yyyy, the last array form. It writes v.Length broadcast vectors into the start
        /// of r.
        /// </summary>
        public static UnityEngine.Vector4[] yyyy(UnityEngine.Vector2[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].y, v[i].y, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// _00 reads only v.Count, never an element. A list of three vectors gives a new list of
        /// three (0, 0) entries, and a null v throws at v.Count.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _00(System.Collections.Generic.List<UnityEngine.Vector2> v)
        {
            // The constructor argument sets capacity only. The list starts with Count 0, and Add
            // grows it until Count equals v.Count.
            System.Collections.Generic.List<UnityEngine.Vector2> results = new System.Collections.Generic.List<UnityEngine.Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                results.Add(new UnityEngine.Vector2(0.0f, 0.0f));
            }
            return results;
        }

        /// <summary>
        /// List in-place form. The indexer replaces an existing element and throws
        /// ArgumentOutOfRangeException when i is not below r.Count, and spare capacity does not
        /// count. r must therefore already contain at least v.Count elements, for example a list
        /// returned by the allocating form.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _00(System.Collections.Generic.List<UnityEngine.Vector2> v, ref System.Collections.Generic.List<UnityEngine.Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            { 
                // Vector2 is a struct stored by value in the list. Assigning a whole new value is
                // the way to change an element, because setting a field through the List indexer
                // does not compile.
                r[i] = new UnityEngine.Vector2(0.0f, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// _01 gives (0, 1) for every element regardless of its value, so the output length is the
        /// only thing taken from v.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _01(System.Collections.Generic.List<UnityEngine.Vector2> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector2> results = new System.Collections.Generic.List<UnityEngine.Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                results.Add(new UnityEngine.Vector2(0.0f, 1.0f));
            }
            return results;
        }

        /// <summary>
        /// In-place _01. Because the written value does not depend on v, v serves only as the count
        /// of slots to fill.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _01(System.Collections.Generic.List<UnityEngine.Vector2> v, ref System.Collections.Generic.List<UnityEngine.Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            { 
                r[i] = new UnityEngine.Vector2(0.0f, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// _0x moves x into the second slot and zeroes the first, so (2, 5) becomes (0, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _0x(System.Collections.Generic.List<UnityEngine.Vector2> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector2> results = new System.Collections.Generic.List<UnityEngine.Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                results.Add(new UnityEngine.Vector2(0.0f, v[i].x));
            }
            return results;
        }

        /// <summary>
        /// In-place _0x. Elements of r at index v.Count and beyond are neither changed nor removed.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _0x(System.Collections.Generic.List<UnityEngine.Vector2> v, ref System.Collections.Generic.List<UnityEngine.Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            { 
                r[i] = new UnityEngine.Vector2(0.0f, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// _0y keeps y where it is and zeroes x, so (2, 5) becomes (0, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _0y(System.Collections.Generic.List<UnityEngine.Vector2> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector2> results = new System.Collections.Generic.List<UnityEngine.Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                results.Add(new UnityEngine.Vector2(0.0f, v[i].y));
            }
            return results;
        }

        /// <summary>
        /// In-place _0y. If v and r are the same list, each element is read before its own slot is
        /// replaced, so every result still comes from the original value.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _0y(System.Collections.Generic.List<UnityEngine.Vector2> v, ref System.Collections.Generic.List<UnityEngine.Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            { 
                r[i] = new UnityEngine.Vector2(0.0f, v[i].y);
            }
            return r;
        }


        /// <summary>
        /// _10 gives (1, 0) for every element. Like the other all-constant list methods, it reads
        /// nothing from v but Count.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _10(System.Collections.Generic.List<UnityEngine.Vector2> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector2> results = new System.Collections.Generic.List<UnityEngine.Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                results.Add(new UnityEngine.Vector2(1.0f, 0.0f));
            }
            return results;
        }

        /// <summary>
        /// In-place _10. An empty v returns r unchanged without touching it.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _10(System.Collections.Generic.List<UnityEngine.Vector2> v, ref System.Collections.Generic.List<UnityEngine.Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            { 
                r[i] = new UnityEngine.Vector2(1.0f, 0.0f);
            }
            return r;
        }


        /// <summary>
        /// _11 gives (1, 1) for every element.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _11(System.Collections.Generic.List<UnityEngine.Vector2> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector2> results = new System.Collections.Generic.List<UnityEngine.Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                results.Add(new UnityEngine.Vector2(1.0f, 1.0f));
            }
            return results;
        }

        /// <summary>
        /// In-place _11, with the same precondition that r.Count is at least v.Count.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _11(System.Collections.Generic.List<UnityEngine.Vector2> v, ref System.Collections.Generic.List<UnityEngine.Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            { 
                r[i] = new UnityEngine.Vector2(1.0f, 1.0f);
            }
            return r;
        }


        /// <summary>
        /// _1x fixes the first slot at 1 and moves x second, so (2, 5) becomes (1, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _1x(System.Collections.Generic.List<UnityEngine.Vector2> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector2> results = new System.Collections.Generic.List<UnityEngine.Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                results.Add(new UnityEngine.Vector2(1.0f, v[i].x));
            }
            return results;
        }

        /// <summary>
        /// In-place _1x. Passing v as r is allowed, since each slot is read once and then
        /// overwritten; (2, 5) is replaced by (1, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _1x(System.Collections.Generic.List<UnityEngine.Vector2> v, ref System.Collections.Generic.List<UnityEngine.Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            { 
                r[i] = new UnityEngine.Vector2(1.0f, v[i].x);
            }
            return r;
        }


        /// <summary>
        /// _1y fixes the first slot at 1 and keeps y second, so (2, 5) becomes (1, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector2> _1y(System.Collections.Generic.List<UnityEngine.Vector2> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector2> results = new System.Collections.Generic.List<UnityEngine.Vector2>(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // Add appends in index order, so result element i comes from v[i].
                results.Add(new UnityEngine.Vector2(1.0f, v[i].y));
            }
            return results;
        }
    }    
}
