/*
 * Rearranges the components of each Vector4 in an array into a new Vector4 per element. The output
 * x is always the source z, and the output y is the source z or w. The output z and w each take a
 * source component or the constant 0 or 1. Most mappings come as a pair of overloads: one
 * allocates and returns a result array the length of v, and the other fills a caller-supplied r
 * and returns that same array. No method keeps state or calls another, so calls may come in any
 * order, and result element i depends only on v[i].
 */
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Fills the caller's array r so that element i becomes (z, z, 0, w) of v[i]; for v[i] =
        /// (1, 2, 3, 4) that is (3, 3, 0, 4). Nothing is allocated, and the same r is handed back
        /// so the call can also be used as an expression.
        /// </summary>
        public static UnityEngine.Vector4[] zz0w(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            // The bound is v.Length, not r.Length, so r needs at least as many slots as v. A
            // shorter r throws IndexOutOfRangeException after the lower slots were already
            // overwritten. Slots of a longer r past v.Length keep their old values.
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                // Every component is read from v[i] before the store into r[i], so passing one
                // array as both v and r rewrites it in place with the same result a separate
                // buffer would give.
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 0.0f
                    , v[i].w);
            }
            
            // r is never reassigned, so the ref does not change the caller's variable, and the
            // returned reference is the one passed in. With an empty v the loop never runs and r
            // comes back untouched, even a null r.
            return r;
        }

        /// <summary>
        /// Allocating overload: builds a fresh array the length of v, with each element set to (z,
        /// z, 1, 0); for example (1, 2, 3, 4) becomes (3, 3, 1, 0). v is only read, so its elements
        /// keep their values.
        /// </summary>
        public static UnityEngine.Vector4[] zz10(UnityEngine.Vector4[] v)
        {
            // Sizing from v.Length means a null v throws NullReferenceException here before
            // anything is allocated. An empty v yields an empty array, not null.
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                // Vector4 is a value type, so each slot holds its own copy, and later changes to
                // the result never reach v.
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Same mapping as the allocating zz10 above, written into r instead. Reusing one r across
        /// calls with equally long inputs avoids allocating a new array each time.
        /// </summary>
        public static UnityEngine.Vector4[] zz10(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, 1, 1): for (5, 6, 7, 8) each result is (7, 7, 1, 1). Only the source z
        /// survives, and the input x, y and w are dropped.
        /// </summary>
        public static UnityEngine.Vector4[] zz11(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                // The two trailing lanes are literal constants, so they are 1 regardless of the
                // input; a NaN in v[i].w, for example, does not reach the result.
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// A result array longer than v is only partly rewritten here. A caller that then reads all
        /// of r.Length sees stale vectors past index v.Length - 1.
        /// </summary>
        public static UnityEngine.Vector4[] zz11(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, 1, x), moving the source x to the last lane: (5, 6, 7, 8) becomes (7, 7,
        /// 1, 5).
        /// </summary>
        public static UnityEngine.Vector4[] zz1x(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Writes (z, z, 1, x) into r in ascending index order. If r runs out partway, indices
        /// below the failing one already hold new values while the rest keep old ones.
        /// </summary>
        public static UnityEngine.Vector4[] zz1x(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, 1, y): (5, 6, 7, 8) becomes (7, 7, 1, 6). The source x and w do not
        /// appear in the result.
        /// </summary>
        public static UnityEngine.Vector4[] zz1y(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// The ref form reads r[i] nowhere, so its old contents have no effect on the result; only
        /// its length matters.
        /// </summary>
        public static UnityEngine.Vector4[] zz1y(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, 1, z), with the source z in three lanes: (5, 6, 7, 8) becomes (7, 7, 1,
        /// 7).
        /// </summary>
        public static UnityEngine.Vector4[] zz1z(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Same values as the allocating zz1z, stored into r. When v is empty, a null r is returned
        /// as is rather than throwing.
        /// </summary>
        public static UnityEngine.Vector4[] zz1z(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, 1, w): (5, 6, 7, 8) becomes (7, 7, 1, 8). This differs from zz0w only in
        /// the third lane, which is 1 instead of 0.
        /// </summary>
        public static UnityEngine.Vector4[] zz1w(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , v[i].w);
            }
            
            return r;
        }

        /// <summary>
        /// In-place use such as zz1w(a, ref a) turns each element of a into (z, z, 1, w) of its own
        /// previous value.
        /// </summary>
        public static UnityEngine.Vector4[] zz1w(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , 1.0f
                    , v[i].w);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, x, 0): (5, 6, 7, 8) becomes (7, 7, 5, 0). The source y and w are
        /// discarded.
        /// </summary>
        public static UnityEngine.Vector4[] zzx0(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Writes (z, z, x, 0). The fourth lane is set to 0 even if r[i] held something else
        /// before.
        /// </summary>
        public static UnityEngine.Vector4[] zzx0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, x, 1): (5, 6, 7, 8) becomes (7, 7, 5, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zzx1(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , 1.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzx1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, x, x): (5, 6, 7, 8) becomes (7, 7, 5, 5). Components are copied without
        /// arithmetic, so NaN or infinity in z or x passes through unchanged.
        /// </summary>
        public static UnityEngine.Vector4[] zzxx(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , v[i].x);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzxx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, x, y), keeping x and y in their relative order but shifted to the back:
        /// (5, 6, 7, 8) becomes (7, 7, 5, 6).
        /// </summary>
        public static UnityEngine.Vector4[] zzxy(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Writing back into v itself is fine here too, because x and y are read from v[i] before
        /// r[i] is replaced.
        /// </summary>
        public static UnityEngine.Vector4[] zzxy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, x, z): (5, 6, 7, 8) becomes (7, 7, 5, 7).
        /// </summary>
        public static UnityEngine.Vector4[] zzxz(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , v[i].z);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzxz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, x, w): (5, 6, 7, 8) becomes (7, 7, 5, 8). Of the four source lanes, only
        /// y is dropped.
        /// </summary>
        public static UnityEngine.Vector4[] zzxw(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , v[i].w);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzxw(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].x
                    , v[i].w);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, y, 0): (5, 6, 7, 8) becomes (7, 7, 6, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zzy0(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , 0.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzy0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, y, 1): (5, 6, 7, 8) becomes (7, 7, 6, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zzy1(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , 1.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzy1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, y, x), with x and y swapped at the back: (5, 6, 7, 8) becomes (7, 7, 6,
        /// 5).
        /// </summary>
        public static UnityEngine.Vector4[] zzyx(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , v[i].x);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzyx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, y, y): (5, 6, 7, 8) becomes (7, 7, 6, 6). Each source value appears
        /// exactly twice.
        /// </summary>
        public static UnityEngine.Vector4[] zzyy(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , v[i].y);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzyy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, y, z): (5, 6, 7, 8) becomes (7, 7, 6, 7).
        /// </summary>
        public static UnityEngine.Vector4[] zzyz(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , v[i].z);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzyz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, y, w): (5, 6, 7, 8) becomes (7, 7, 6, 8). The source y and w stay in
        /// their own lanes, and x is replaced by a second copy of z.
        /// </summary>
        public static UnityEngine.Vector4[] zzyw(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , v[i].w);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzyw(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].y
                    , v[i].w);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, z, 0): (5, 6, 7, 8) becomes (7, 7, 7, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zzz0(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , 0.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzz0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, z, 1): (5, 6, 7, 8) becomes (7, 7, 7, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zzz1(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , 1.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzz1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, z, x): (5, 6, 7, 8) becomes (7, 7, 7, 5).
        /// </summary>
        public static UnityEngine.Vector4[] zzzx(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , v[i].x);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzzx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, z, y): (5, 6, 7, 8) becomes (7, 7, 7, 6).
        /// </summary>
        public static UnityEngine.Vector4[] zzzy(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , v[i].y);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzzy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Broadcasts the source z into all four lanes: (5, 6, 7, 8) becomes (7, 7, 7, 7).
        /// </summary>
        public static UnityEngine.Vector4[] zzzz(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Applied in place, each element of the array becomes its own z repeated four times, and
        /// the earlier x, y and w are lost.
        /// </summary>
        public static UnityEngine.Vector4[] zzzz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, z, w): (5, 6, 7, 8) becomes (7, 7, 7, 8). Only the first two lanes
        /// change meaning relative to the input.
        /// </summary>
        public static UnityEngine.Vector4[] zzzw(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , v[i].w);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzzw(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].z
                    , v[i].w);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, w, 0): (5, 6, 7, 8) becomes (7, 7, 8, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zzw0(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , 0.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzw0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, w, 1): (5, 6, 7, 8) becomes (7, 7, 8, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zzw1(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , 1.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzw1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, w, x): (5, 6, 7, 8) becomes (7, 7, 8, 5).
        /// </summary>
        public static UnityEngine.Vector4[] zzwx(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , v[i].x);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzwx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, w, y): (5, 6, 7, 8) becomes (7, 7, 8, 6).
        /// </summary>
        public static UnityEngine.Vector4[] zzwy(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , v[i].y);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzwy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, w, z): (5, 6, 7, 8) becomes (7, 7, 8, 7).
        /// </summary>
        public static UnityEngine.Vector4[] zzwz(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , v[i].z);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzwz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, z, w, w): (5, 6, 7, 8) becomes (7, 7, 8, 8). This closes the group whose
        /// second lane repeats z.
        /// </summary>
        public static UnityEngine.Vector4[] zzww(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , v[i].w);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zzww(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].z
                    , v[i].w
                    , v[i].w);
            }
            
            return r;
        }

        /// <summary>
        /// From here the second lane takes the source w instead of z. This one yields (z, w, 0, 0):
        /// (5, 6, 7, 8) becomes (7, 8, 0, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zw00(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , 0.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw00(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 0, 1): (5, 6, 7, 8) becomes (7, 8, 0, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zw01(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , 1.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw01(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 0, x): (5, 6, 7, 8) becomes (7, 8, 0, 5).
        /// </summary>
        public static UnityEngine.Vector4[] zw0x(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , v[i].x);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw0x(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 0, y): (5, 6, 7, 8) becomes (7, 8, 0, 6).
        /// </summary>
        public static UnityEngine.Vector4[] zw0y(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , v[i].y);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw0y(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 0, z): (5, 6, 7, 8) becomes (7, 8, 0, 7).
        /// </summary>
        public static UnityEngine.Vector4[] zw0z(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , v[i].z);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw0z(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 0, w): (5, 6, 7, 8) becomes (7, 8, 0, 8).
        /// </summary>
        public static UnityEngine.Vector4[] zw0w(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , v[i].w);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw0w(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 0.0f
                    , v[i].w);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 1, 0): (5, 6, 7, 8) becomes (7, 8, 1, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zw10(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , 0.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw10(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 1, 1): (5, 6, 7, 8) becomes (7, 8, 1, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zw11(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , 1.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw11(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 1, x): (5, 6, 7, 8) becomes (7, 8, 1, 5).
        /// </summary>
        public static UnityEngine.Vector4[] zw1x(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , v[i].x);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw1x(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 1, y): (5, 6, 7, 8) becomes (7, 8, 1, 6).
        /// </summary>
        public static UnityEngine.Vector4[] zw1y(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , v[i].y);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw1y(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 1, z): (5, 6, 7, 8) becomes (7, 8, 1, 7).
        /// </summary>
        public static UnityEngine.Vector4[] zw1z(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , v[i].z);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw1z(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, 1, w): (5, 6, 7, 8) becomes (7, 8, 1, 8).
        /// </summary>
        public static UnityEngine.Vector4[] zw1w(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , v[i].w);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zw1w(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , 1.0f
                    , v[i].w);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, x, 0): (5, 6, 7, 8) becomes (7, 8, 5, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zwx0(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , 0.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zwx0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , 0.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, x, 1): (5, 6, 7, 8) becomes (7, 8, 5, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zwx1(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , 1.0f);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zwx1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , 1.0f);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, x, x): (5, 6, 7, 8) becomes (7, 8, 5, 5).
        /// </summary>
        public static UnityEngine.Vector4[] zwxx(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , v[i].x);
            }
            
            return r;
        }

        public static UnityEngine.Vector4[] zwxx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , v[i].x);
            }
            
            return r;
        }

        /// <summary>
        /// Swaps the two halves of each vector, producing (z, w, x, y): (5, 6, 7, 8) becomes (7, 8,
        /// 5, 6). Running it twice restores the original values.
        /// </summary>
        public static UnityEngine.Vector4[] zwxy(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Since each element reads only its own index before being replaced, zwxy(a, ref a) swaps
        /// the halves of every element of a in place.
        /// </summary>
        public static UnityEngine.Vector4[] zwxy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , v[i].y);
            }
            
            return r;
        }

        /// <summary>
        /// Produces (z, w, x, z): (5, 6, 7, 8) becomes (7, 8, 5, 7). The source y is dropped and z
        /// appears twice.
        /// </summary>
        public static UnityEngine.Vector4[] zwxz(UnityEngine.Vector4[] v)
        {
            var r = new UnityEngine.Vector4[v.Length];
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , v[i].z);
            }
            
            return r;
        }

        /// <summary>
        /// Same (z, w, x, z) result written into r. As in every ref overload here, r must hold at
        /// least v.Length elements, and the returned array is r itself.
        /// </summary>
        public static UnityEngine.Vector4[] zwxz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0;
                 i < v.Length;
                 ++i)
            {
                r[i] = new UnityEngine.Vector4(
                    v[i].z
                    , v[i].w
                    , v[i].x
                    , v[i].z);
            }
            
            return r;
        }
    }
}
