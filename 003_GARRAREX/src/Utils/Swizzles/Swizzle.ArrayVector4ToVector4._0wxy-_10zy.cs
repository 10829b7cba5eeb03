/*
 * Rearranges every element of a Vector4 array into a new Vector4. Each output component is either
 * a literal 0, a literal 1, or one of the source element's x, y, z or w, and in each method the
 * four characters after the underscore name those outputs in order. Every pattern comes as a pair.
 * The one-argument form allocates a result array of v.Length. The two-argument form writes into
 * the caller's array r and returns that same reference, so one buffer can be reused across calls.
 * The methods share no state and can be called in any order; each reads v.Length first, so a null
 * v throws before any work is done.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        #region _0wxy\
        /// <summary>
        /// Allocates an array of v.Length and sets element i to (0, v[i].w, v[i].x, v[i].y); for
        /// v[0] = (1, 2, 3, 4) the result holds (0, 4, 1, 2). An empty v yields an empty array, and
        /// v itself is never modified.
        /// </summary>
        public static Vector4[] _0wxy(Vector4[] v)
        {
            // A fresh result array on every call keeps the input intact; this allocation is the
            // cost the ref overload below avoids.
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].x, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Buffered form of the same pattern: it writes into r and returns that same array. The
        /// loop runs to v.Length, so r needs at least that many slots or an
        /// IndexOutOfRangeException stops the loop with earlier slots already overwritten; slots of
        /// r past v.Length keep their old values.
        /// </summary>
        public static Vector4[] _0wxy(Vector4[] v, ref Vector4[] r)
        {
            for (var i = 0; i < v.Length; i++)
            {
                // The new Vector4 reads all of v[i] before it is stored, so v and r may be the
                // same array and the swizzle then happens in place.
                r[i] = new Vector4(0, v[i].w, v[i].x, v[i].y);
            }
            return r;
        }
        #endregion
        #region _0wxz
        /// <summary>
        /// Maps (x, y, z, w) to (0, w, x, z); for (1, 2, 3, 4) the element becomes (0, 4, 1, 3),
        /// and y is dropped.
        /// </summary>
        public static Vector4[] _0wxz(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].x, v[i].z);
            }
            return swizzle;
        }

        /// <summary>
        /// r is filled, not replaced, so the ref keyword leaves the caller holding the same array
        /// it passed in, now with new contents.
        /// </summary>
        public static Vector4[] _0wxz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].x, v[i].z);
            }
            return r;
        }
        #endregion
        #region _0wxw\

        /// <summary>
        /// w is used twice, in the second and fourth slots; (1, 2, 3, 4) becomes (0, 4, 1, 4), and
        /// y and z do not reach the output.
        /// </summary>
        public static Vector4[] _0wxw(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].x, v[i].w);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (0, w, x, w) into the first v.Length slots of r. A null r throws on the first
        /// write unless v is empty, in which case r is returned untouched.
        /// </summary>
        public static Vector4[] _0wxw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].x, v[i].w);
            }
            return r;
        }
        #endregion
        #region _0wy0\

        /// <summary>
        /// The first and last outputs are literal 0 whatever the input holds; (1, 2, 3, 4) becomes
        /// (0, 4, 2, 0).
        /// </summary>
        public static Vector4[] _0wy0(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].y, 0);
            }
            return swizzle;
        }

        /// <summary>
        /// Same element mapping as the allocating _0wy0, but the caller supplies the storage, so a
        /// large r can be filled from a shorter v.
        /// </summary>
        public static Vector4[] _0wy0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].y, 0);
            }
            return r;
        }
        #endregion
        #region _0wy1\

        /// <summary>
        /// The trailing 1 is a literal, not a component; (5, 6, 7, 8) becomes (0, 8, 6, 1).
        /// </summary>
        public static Vector4[] _0wy1(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].y, 1);
            }
            return swizzle;
        }

        /// <summary>
        /// Overwrites r[i] with (0, v[i].w, v[i].y, 1) for each i below v.Length and returns r
        /// itself.
        /// </summary>
        public static Vector4[] _0wy1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].y, 1);
            }
            return r;
        }
        #endregion
        #region _0wyx\

        /// <summary>
        /// Order (0, w, y, x): for (1, 2, 3, 4) the output is (0, 4, 2, 1), with x moved to the
        /// last slot.
        /// </summary>
        public static Vector4[] _0wyx(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].y, v[i].x);
            }
            return swizzle;
        }

        /// <summary>
        /// Because v[i] is read into the constructor before the store, calling this with r equal to
        /// v gives the same result as the allocating overload.
        /// </summary>
        public static Vector4[] _0wyx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].y, v[i].x);
            }
            return r;
        }
        #endregion

        #region _0wyy\

        /// <summary>
        /// y fills both of the last two slots; (1, 2, 3, 4) becomes (0, 4, 2, 2).
        /// </summary>
        public static Vector4[] _0wyy(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].y, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Loop count comes from v, not r, so a longer r is only partly written and still returned
        /// whole.
        /// </summary>
        public static Vector4[] _0wyy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].y, v[i].y);
            }
            return r;
        }
        #endregion

        #region _0wyz\

        /// <summary>
        /// Order (0, w, y, z): (1, 2, 3, 4) becomes (0, 4, 2, 3), so x is the only component lost.
        /// </summary>
        public static Vector4[] _0wyz(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].y, v[i].z);
            }
            return swizzle;
        }

        /// <summary>
        /// Fills r in index order; on a short r the exception arrives after r[0] through r[r.Length
        /// - 1] are already swizzled.
        /// </summary>
        public static Vector4[] _0wyz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].y, v[i].z);
            }
            return r;
        }
        #endregion
        #region _0wyw\

        /// <summary>
        /// w appears in the second and fourth slots; (1, 2, 3, 4) becomes (0, 4, 2, 4).
        /// </summary>
        public static Vector4[] _0wyw(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].y, v[i].w);
            }
            return swizzle;
        }

        /// <summary>
        /// Returns the same r it was given, so the return value and the caller's variable refer to
        /// one array.
        /// </summary>
        public static Vector4[] _0wyw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].y, v[i].w);
            }
            return r;
        }
        #endregion

        #region _0wz0\

        /// <summary>
        /// Literal zeros bracket w and z; (1, 2, 3, 4) becomes (0, 4, 3, 0).
        /// </summary>
        public static Vector4[] _0wz0(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].z, 0);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (0, w, z, 0) per element into r; with an empty v nothing is written and r is
        /// returned as passed, even if null.
        /// </summary>
        public static Vector4[] _0wz0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].z, 0);
            }
            return r;
        }
        #endregion
        #region _0wz1\

        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 4, 3, 1); the final 1 comes from the literal, not from x.
        /// </summary>
        public static Vector4[] _0wz1(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].z, 1);
            }
            return swizzle;
        }

        /// <summary>
        /// Same mapping as the allocating _0wz1, but results go into the caller-owned buffer r.
        /// </summary>
        public static Vector4[] _0wz1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].z, 1);
            }
            return r;
        }
        #endregion

        #region _0wzx\

        /// <summary>
        /// Order (0, w, z, x): (1, 2, 3, 4) becomes (0, 4, 3, 1), which matches _0wz1 here only
        /// because x happens to be 1.
        /// </summary>
        public static Vector4[] _0wzx(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].z, v[i].x);
            }
            return swizzle;
        }

        /// <summary>
        /// v and r may alias; each element is rebuilt from its own old value before the store.
        /// </summary>
        public static Vector4[] _0wzx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].z, v[i].x);
            }
            return r;
        }
        #endregion
        #region _0wzy\

        /// <summary>
        /// Order (0, w, z, y): (1, 2, 3, 4) becomes (0, 4, 3, 2), reversing the last three source
        /// components.
        /// </summary>
        public static Vector4[] _0wzy(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].z, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes the reversed tail (w, z, y) after a leading 0 into each r[i] below v.Length.
        /// </summary>
        public static Vector4[] _0wzy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].z, v[i].y);
            }
            return r;
        }
        #endregion
        #region _0wzz\

        /// <summary>
        /// z fills the third and fourth slots; (1, 2, 3, 4) becomes (0, 4, 3, 3).
        /// </summary>
        public static Vector4[] _0wzz(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].z, v[i].z);
            }
            return swizzle;
        }

        /// <summary>
        /// r must hold at least v.Length elements; extra slots are left as they were.
        /// </summary>
        public static Vector4[] _0wzz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].z, v[i].z);
            }
            return r;
        }
        #endregion
            #region _0wzw\

        /// <summary>
        /// w in the second and fourth slots around z; (1, 2, 3, 4) becomes (0, 4, 3, 4).
        /// </summary>
        public static Vector4[] _0wzw(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].z, v[i].w);
            }
            return swizzle;
        }

        /// <summary>
        /// Buffered form: same per-element result as the allocating _0wzw, stored into r and
        /// returned as r.
        /// </summary>
        public static Vector4[] _0wzw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].z, v[i].w);
            }
            return r;
        }
        #endregion

        #region _0ww0\

        /// <summary>
        /// Only w is read; (1, 2, 3, 4) becomes (0, 4, 4, 0).
        /// </summary>
        public static Vector4[] _0ww0(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].w, 0);
            }
            return swizzle;
        }

        /// <summary>
        /// Each r[i] gets (0, v[i].w, v[i].w, 0); x, y and z of the input are ignored.
        /// </summary>
        public static Vector4[] _0ww0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].w, 0);
            }
            return r;
        }
        #endregion
        #region _0ww1\

        /// <summary>
        /// w twice, then the literal 1; (5, 6, 7, 8) becomes (0, 8, 8, 1).
        /// </summary>
        public static Vector4[] _0ww1(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].w, 1);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (0, w, w, 1) into r for each index of v and returns r.
        /// </summary>
        public static Vector4[] _0ww1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].w, 1);
            }
            return r;
        }
        #endregion
        #region _0wwx\

        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 4, 4, 1); the last slot is x.
        /// </summary>
        public static Vector4[] _0wwx(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].w, v[i].x);
            }
            return swizzle;
        }

        /// <summary>
        /// The loop bound is v.Length, so r must be at least as long as v.
        /// </summary>
        public static Vector4[] _0wwx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].w, v[i].x);
            }
            return r;
        }
        #endregion

        #region _0wwy\

        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 4, 4, 2), with y in the last slot.
        /// </summary>
        public static Vector4[] _0wwy(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].w, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Fills r in place and hands back that same reference.
        /// </summary>
        public static Vector4[] _0wwy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].w, v[i].y);
            }
            return r;
        }
        #endregion
        #region _0wwz\

        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 4, 4, 3), with z in the last slot.
        /// </summary>
        public static Vector4[] _0wwz(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].w, v[i].z);
            }
            return swizzle;
        }

        /// <summary>
        /// Same mapping as the allocating _0wwz; aliasing v and r works because each element is
        /// built before it is stored.
        /// </summary>
        public static Vector4[] _0wwz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].w, v[i].z);
            }
            return r;
        }
        #endregion
        #region _0www\

        /// <summary>
        /// Broadcasts w into the last three slots after a leading 0; (1, 2, 3, 4) becomes (0, 4, 4,
        /// 4).
        /// </summary>
        public static Vector4[] _0www(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(0, v[i].w, v[i].w, v[i].w);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (0, w, w, w) into each r[i] below v.Length.
        /// </summary>
        public static Vector4[] _0www(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].w, v[i].w, v[i].w);
            }
            return r;
        }
        #endregion

        #region _1000\

        /// <summary>
        /// Every output element is the constant (1, 0, 0, 0). v contributes only its length, never
        /// its component values, so a three-element v gives three copies of (1, 0, 0, 0).
        /// </summary>
        public static Vector4[] _1000(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 0, 0);
            }
            return swizzle;
        }

        /// <summary>
        /// Overwrites the first v.Length slots of r with (1, 0, 0, 0) without reading v's contents;
        /// v must still be non-null because its Length sets the count.
        /// </summary>
        public static Vector4[] _1000(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 0, 0);
            }
            return r;
        }
        #endregion
        #region _1001\

        /// <summary>
        /// Constant (1, 0, 0, 1) for every element; the result length equals v.Length.
        /// </summary>
        public static Vector4[] _1001(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 0, 1);
            }
            return swizzle;
        }

        /// <summary>
        /// Fills r with copies of (1, 0, 0, 1), one per element of v.
        /// </summary>
        public static Vector4[] _1001(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 0, 1);
            }
            return r;
        }
        #endregion

        #region _100x\

        /// <summary>
        /// Three literal slots and one source slot: (1, 2, 3, 4) becomes (1, 0, 0, 1), with the
        /// last value taken from x.
        /// </summary>
        public static Vector4[] _100x(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 0, v[i].x);
            }
            return swizzle;
        }

        /// <summary>
        /// Only x of each v[i] is read; the other three outputs are constants.
        /// </summary>
        public static Vector4[] _100x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 0, v[i].x);
            }
            return r;
        }
        #endregion

        #region _100y\

        /// <summary>
        /// Last slot from y: (1, 2, 3, 4) becomes (1, 0, 0, 2).
        /// </summary>
        public static Vector4[] _100y(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 0, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, 0, v[i].y) into r and returns that same array.
        /// </summary>
        public static Vector4[] _100y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 0, v[i].y);
            }
            return r;
        }
        #endregion
        #region _100z\

        /// <summary>
        /// Last slot from z: (1, 2, 3, 4) becomes (1, 0, 0, 3).
        /// </summary>
        public static Vector4[] _100z(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 0, v[i].z);
            }
            return swizzle;
        }

        /// <summary>
        /// Same mapping as the allocating _100z, stored into the caller's r.
        /// </summary>
        public static Vector4[] _100z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 0, v[i].z);
            }
            return r;
        }
        #endregion

        #region _100w\

        /// <summary>
        /// Last slot from w: (1, 2, 3, 4) becomes (1, 0, 0, 4), so each input's w is carried into
        /// an otherwise fixed vector.
        /// </summary>
        public static Vector4[] _100w(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 0, v[i].w);
            }
            return swizzle;
        }

        /// <summary>
        /// Overwrites r[i] with (1, 0, 0, v[i].w) for each i below v.Length.
        /// </summary>
        public static Vector4[] _100w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 0, v[i].w);
            }
            return r;
        }
        #endregion

        #region _1010\

        /// <summary>
        /// Constant (1, 0, 1, 0) in every element; only the count comes from v.
        /// </summary>
        public static Vector4[] _1010(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 1, 0);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes the constant (1, 0, 1, 0) into the first v.Length slots of r.
        /// </summary>
        public static Vector4[] _1010(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 1, 0);
            }
            return r;
        }
        #endregion
        #region _1011\

        /// <summary>
        /// Constant (1, 0, 1, 1) in every element, independent of v's values.
        /// </summary>
        public static Vector4[] _1011(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 1, 1);
            }
            return swizzle;
        }

        /// <summary>
        /// Fills r with (1, 0, 1, 1), one copy per element of v.
        /// </summary>
        public static Vector4[] _1011(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 1, 1);
            }
            return r;
        }
        #endregion

        #region _101x\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 1, 1), with x in the last slot.
        /// </summary>
        public static Vector4[] _101x(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 1, v[i].x);
            }
            return swizzle;
        }

        /// <summary>
        /// Only x of each input element is read.
        /// </summary>
        public static Vector4[] _101x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 1, v[i].x);
            }
            return r;
        }
        #endregion

        #region _101y\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 1, 2), with y in the last slot.
        /// </summary>
        public static Vector4[] _101y(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 1, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, 1, v[i].y) into r and returns r.
        /// </summary>
        public static Vector4[] _101y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 1, v[i].y);
            }
            return r;
        }
        #endregion
        #region _101z\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 1, 3), with z in the last slot.
        /// </summary>
        public static Vector4[] _101z(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 1, v[i].z);
            }
            return swizzle;
        }

        /// <summary>
        /// Same contract as the other ref forms: r must be at least v.Length long.
        /// </summary>
        public static Vector4[] _101z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 1, v[i].z);
            }
            return r;
        }
        #endregion

        #region _101w\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 1, 4), with w in the last slot.
        /// </summary>
        public static Vector4[] _101w(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, 1, v[i].w);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, 1, v[i].w) into each r[i] below v.Length.
        /// </summary>
        public static Vector4[] _101w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, 1, v[i].w);
            }
            return r;
        }
        #endregion

        #region _10x0\

        /// <summary>
        /// x moves to the third slot between constants; (1, 2, 3, 4) becomes (1, 0, 1, 0) because x
        /// is 1 here.
        /// </summary>
        public static Vector4[] _10x0(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].x, 0);
            }
            return swizzle;
        }

        /// <summary>
        /// Each r[i] gets (1, 0, v[i].x, 0).
        /// </summary>
        public static Vector4[] _10x0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].x, 0);
            }
            return r;
        }
        #endregion
        #region _10x1\

        /// <summary>
        /// (5, 6, 7, 8) becomes (1, 0, 5, 1), with x in the third slot and a literal 1 last.
        /// </summary>
        public static Vector4[] _10x1(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].x, 1);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, x, 1) per element into r.
        /// </summary>
        public static Vector4[] _10x1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].x, 1);
            }
            return r;
        }
        #endregion

        #region _10xx\

        /// <summary>
        /// x is duplicated into the last two slots; (5, 6, 7, 8) becomes (1, 0, 5, 5).
        /// </summary>
        public static Vector4[] _10xx(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].x, v[i].x);
            }
            return swizzle;
        }

        /// <summary>
        /// Reads only x from each element; aliasing v and r is allowed.
        /// </summary>
        public static Vector4[] _10xx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].x, v[i].x);
            }
            return r;
        }
        #endregion

        #region _10xy\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 1, 2): the constant pair (1, 0) comes first, followed by the
        /// source x and y.
        /// </summary>
        public static Vector4[] _10xy(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].x, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, x, y) into r and returns that same array.
        /// </summary>
        public static Vector4[] _10xy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].x, v[i].y);
            }
            return r;
        }
        #endregion
        #region _10xz\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 1, 3), with x then z.
        /// </summary>
        public static Vector4[] _10xz(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].x, v[i].z);
            }
            return swizzle;
        }

        /// <summary>
        /// Same mapping as the allocating _10xz, written into r.
        /// </summary>
        public static Vector4[] _10xz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].x, v[i].z);
            }
            return r;
        }
        #endregion

        #region _10xw\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 1, 4), with x then w.
        /// </summary>
        public static Vector4[] _10xw(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].x, v[i].w);
            }
            return swizzle;
        }

        /// <summary>
        /// Overwrites the first v.Length slots of r with (1, 0, x, w).
        /// </summary>
        public static Vector4[] _10xw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].x, v[i].w);
            }
            return r;
        }
        #endregion

        #region _10y0\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 2, 0), with y between literals.
        /// </summary>
        public static Vector4[] _10y0(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].y, 0);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, y, 0) per element.
        /// </summary>
        public static Vector4[] _10y0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].y, 0);
            }
            return r;
        }
        #endregion
        #region _10y1\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 2, 1), with y and then a literal 1.
        /// </summary>
        public static Vector4[] _10y1(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].y, 1);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, y, 1) into each r[i] below v.Length.
        /// </summary>
        public static Vector4[] _10y1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].y, 1);
            }
            return r;
        }
        #endregion

        #region _10yx\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 2, 1): y then x, which swaps the two source components.
        /// </summary>
        public static Vector4[] _10yx(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].y, v[i].x);
            }
            return swizzle;
        }

        /// <summary>
        /// The swap is done in a single constructor call, so in-place use with r equal to v keeps
        /// both values.
        /// </summary>
        public static Vector4[] _10yx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].y, v[i].x);
            }
            return r;
        }
        #endregion

        #region _10yy\

        /// <summary>
        /// y is duplicated into the last two slots; (1, 2, 3, 4) becomes (1, 0, 2, 2).
        /// </summary>
        public static Vector4[] _10yy(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].y, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Reads only y from each element of v.
        /// </summary>
        public static Vector4[] _10yy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].y, v[i].y);
            }
            return r;
        }
        #endregion
        #region _10yz\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 2, 3), with y then z.
        /// </summary>
        public static Vector4[] _10yz(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].y, v[i].z);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, y, z) into r and returns r.
        /// </summary>
        public static Vector4[] _10yz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].y, v[i].z);
            }
            return r;
        }
        #endregion

        #region _10yw\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 2, 4), with y then w.
        /// </summary>
        public static Vector4[] _10yw(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].y, v[i].w);
            }
            return swizzle;
        }

        /// <summary>
        /// Same mapping as the allocating _10yw, written into the caller's buffer.
        /// </summary>
        public static Vector4[] _10yw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].y, v[i].w);
            }
            return r;
        }
        #endregion

        #region _10z0\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 3, 0), with z between literals.
        /// </summary>
        public static Vector4[] _10z0(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].z, 0);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, z, 0) into each r[i].
        /// </summary>
        public static Vector4[] _10z0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].z, 0);
            }
            return r;
        }
        #endregion
        #region _10z1\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 3, 1), with z and then a literal 1.
        /// </summary>
        public static Vector4[] _10z1(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].z, 1);
            }
            return swizzle;
        }

        /// <summary>
        /// Overwrites r[i] with (1, 0, v[i].z, 1) for i below v.Length.
        /// </summary>
        public static Vector4[] _10z1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].z, 1);
            }
            return r;
        }
        #endregion

        #region _10zx\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 3, 1), with z then x.
        /// </summary>
        public static Vector4[] _10zx(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].z, v[i].x);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, z, x); aliasing v and r gives the same values as the allocating form.
        /// </summary>
        public static Vector4[] _10zx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].z, v[i].x);
            }
            return r;
        }
        #endregion              
        
        #region _10zy\

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 0, 3, 2), with z then y.
        /// </summary>
        public static Vector4[] _10zy(Vector4[] v)
        {
            Vector4[] swizzle = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                swizzle[i] = new Vector4(1, 0, v[i].z, v[i].y);
            }
            return swizzle;
        }

        /// <summary>
        /// Writes (1, 0, z, y) into the first v.Length slots of r and returns that same r.
        /// </summary>
        public static Vector4[] _10zy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(1, 0, v[i].z, v[i].y);
            }
            return r;
        }
        #endregion
    }
}
