/*
 * Rearranges the components of every Vector4 in an array, element by element. Each method name
 * spells the output's x, y, z and w in order: a letter copies that component of the source, and 0
 * or 1 inserts that constant. Every pattern comes as a pair of overloads. One allocates a fresh
 * array of the input's length; the other writes into a caller-supplied array and returns that same
 * array. No state is kept between calls, and each output element depends only on the input element
 * at the same index.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Worked example: v[0] = (1, 2, 3, 4) yields (1, 4, 2, 0). x stays first, w moves to
        /// second, y moves to third, z is dropped and the last slot is forced to zero. A null v
        /// throws on the Length read, and an empty v returns an empty array.
        /// </summary>
        public static Vector4[] xwy0(Vector4[] v)
        {
            // The output has exactly v.Length elements, so indices line up one to one with the
            // input; the array starts zeroed, but the loop overwrites every slot.
            Vector4[] _o = new Vector4[v.Length];
            // Runs in ascending index order, though order cannot change the values, since output
            // element i reads only input element i.
            for (int _i = 0; _i < v.Length; ++_i)
            {
                // All four fields are read from v[_i] before the store, and Vector4 is a struct,
                // so the slot receives an independent value rather than a link back into v.
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, 0.000000f);
            }
            // The returned array is new on every call, so later writes to v do not show through
            // it, and each call allocates once.
            return _o;
        }
        /// <summary>
        /// Writes into r instead of allocating, so one buffer can be reused across calls. r must
        /// hold at least v.Length elements, or the loop throws IndexOutOfRangeException partway
        /// through with the earlier slots already written; slots of r past v.Length keep their old
        /// contents.
        /// </summary>
        public static Vector4[] xwy0(Vector4[] v, ref Vector4[] r)
        {
            // The bound comes from v, not r, so a longer r is only partly refreshed.
            for (int _i = 0; _i < v.Length; ++_i)
            {
                // The same array may be passed as both v and r: each slot reads its own old
                // components before being replaced, so the values match the allocating overload.
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, 0.000000f);
            }
            // r is never reassigned inside the method, so the caller's variable and the return
            // value refer to the same array.
            return r;
        }

        /// <summary>
        /// Same shuffle as xwy0 except the fourth slot is 1, so (1, 2, 3, 4) becomes (1, 4, 2, 1).
        /// </summary>
        public static Vector4[] xwy1(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, 1.000000f);
            }
            return _o;
        }
        /// <summary>
        /// If v is empty the loop never runs, so r is returned untouched, even when it is null; a
        /// null r only throws once there is an element to write.
        /// </summary>
        public static Vector4[] xwy1(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, 1.000000f);
            }
            return r;
        }

        /// <summary>
        /// x is copied twice and z dropped: (5, 6, 7, 8) becomes (5, 8, 6, 5). For an input whose x
        /// is 1 the result equals xwy1's, but not in general.
        /// </summary>
        public static Vector4[] xwyx(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, v[_i].x);
            }
            return _o;
        }
        /// <summary>
        /// The fourth slot re-reads v[_i].x, not the new first slot, so in-place use still gives
        /// the allocating overload's values.
        /// </summary>
        public static Vector4[] xwyx(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, v[_i].x);
            }
            return r;
        }

        /// <summary>
        /// y fills both the third and fourth slots: (1, 2, 3, 4) becomes (1, 4, 2, 2).
        /// </summary>
        public static Vector4[] xwyy(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, v[_i].y);
            }
            return _o;
        }
        public static Vector4[] xwyy(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, v[_i].y);
            }
            return r;
        }

        /// <summary>
        /// Uses every source component exactly once, so it only permutes: (1, 2, 3, 4) becomes (1,
        /// 4, 2, 3). The y, z and w slots rotate, so three applications restore the input: (1, 4,
        /// 2, 3) → (1, 3, 4, 2) → (1, 2, 3, 4).
        /// </summary>
        public static Vector4[] xwyz(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, v[_i].z);
            }
            return _o;
        }
        /// <summary>
        /// Because this is a pure permutation, calling it three times with v and r as the same
        /// array cycles a buffer back to its starting contents without allocating.
        /// </summary>
        public static Vector4[] xwyz(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, v[_i].z);
            }
            return r;
        }

        /// <summary>
        /// w is copied into both the second and fourth slots, and z is dropped: (1, 2, 3, 4)
        /// becomes (1, 4, 2, 4).
        /// </summary>
        public static Vector4[] xwyw(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, v[_i].w);
            }
            return _o;
        }
        public static Vector4[] xwyw(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].y, v[_i].w);
            }
            return r;
        }

        /// <summary>
        /// From here the third slot comes from z instead of y, and y is dropped: (1, 2, 3, 4)
        /// becomes (1, 4, 3, 0).
        /// </summary>
        public static Vector4[] xwz0(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, 0.000000f);
            }
            return _o;
        }
        public static Vector4[] xwz0(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, 0.000000f);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 4, 3, 1); the constant 1 is exactly representable, so the
        /// fourth slot is exactly 1 whatever the input.
        /// </summary>
        public static Vector4[] xwz1(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, 1.000000f);
            }
            return _o;
        }
        public static Vector4[] xwz1(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, 1.000000f);
            }
            return r;
        }

        /// <summary>
        /// x appears in the first and last slots: (5, 6, 7, 8) becomes (5, 8, 7, 5).
        /// </summary>
        public static Vector4[] xwzx(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, v[_i].x);
            }
            return _o;
        }
        public static Vector4[] xwzx(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, v[_i].x);
            }
            return r;
        }

        /// <summary>
        /// A permutation that only swaps y and w: (1, 2, 3, 4) becomes (1, 4, 3, 2), and applying
        /// it to that result gives back (1, 2, 3, 4).
        /// </summary>
        public static Vector4[] xwzy(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, v[_i].y);
            }
            return _o;
        }
        /// <summary>
        /// Since the swap undoes itself, two in-place calls on the same array leave it as it
        /// started.
        /// </summary>
        public static Vector4[] xwzy(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, v[_i].y);
            }
            return r;
        }

        /// <summary>
        /// z fills the last two slots and y is dropped: (1, 2, 3, 4) becomes (1, 4, 3, 3).
        /// </summary>
        public static Vector4[] xwzz(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, v[_i].z);
            }
            return _o;
        }
        public static Vector4[] xwzz(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, v[_i].z);
            }
            return r;
        }

        /// <summary>
        /// Keeps z and w in their usual third and fourth slots but also copies w into the second,
        /// dropping y: (1, 2, 3, 4) becomes (1, 4, 3, 4).
        /// </summary>
        public static Vector4[] xwzw(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, v[_i].w);
            }
            return _o;
        }
        public static Vector4[] xwzw(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].z, v[_i].w);
            }
            return r;
        }

        /// <summary>
        /// w fills two slots and both y and z are dropped: (1, 2, 3, 4) becomes (1, 4, 4, 0).
        /// </summary>
        public static Vector4[] xww0(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, 0.000000f);
            }
            return _o;
        }
        public static Vector4[] xww0(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, 0.000000f);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 4, 4, 1).
        /// </summary>
        public static Vector4[] xww1(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, 1.000000f);
            }
            return _o;
        }
        public static Vector4[] xww1(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, 1.000000f);
            }
            return r;
        }

        /// <summary>
        /// Mirror pattern: (5, 6, 7, 8) becomes (5, 8, 8, 5), so the first and last slots match,
        /// and so do the middle two.
        /// </summary>
        public static Vector4[] xwwx(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, v[_i].x);
            }
            return _o;
        }
        public static Vector4[] xwwx(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, v[_i].x);
            }
            return r;
        }

        /// <summary>
        /// y survives only in the last slot: (1, 2, 3, 4) becomes (1, 4, 4, 2).
        /// </summary>
        public static Vector4[] xwwy(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, v[_i].y);
            }
            return _o;
        }
        public static Vector4[] xwwy(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, v[_i].y);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (1, 4, 4, 3); y is dropped.
        /// </summary>
        public static Vector4[] xwwz(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, v[_i].z);
            }
            return _o;
        }
        public static Vector4[] xwwz(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, v[_i].z);
            }
            return r;
        }

        /// <summary>
        /// x is kept and w fills the remaining three slots: (1, 2, 3, 4) becomes (1, 4, 4, 4).
        /// </summary>
        public static Vector4[] xwww(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, v[_i].w);
            }
            return _o;
        }
        /// <summary>
        /// As with every ref overload here, the result is identical to the allocating form, only
        /// the destination differs.
        /// </summary>
        public static Vector4[] xwww(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].x, v[_i].w, v[_i].w, v[_i].w);
            }
            return r;
        }

        /// <summary>
        /// From here each pattern starts with y. Only y survives, moved to the first slot: (1, 2,
        /// 3, 4) becomes (2, 0, 0, 0).
        /// </summary>
        public static Vector4[] y000(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, 0.000000f);
            }
            return _o;
        }
        public static Vector4[] y000(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, 0.000000f);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (2, 0, 0, 1).
        /// </summary>
        public static Vector4[] y001(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, 1.000000f);
            }
            return _o;
        }
        public static Vector4[] y001(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, 1.000000f);
            }
            return r;
        }

        /// <summary>
        /// y moves to the first slot and x to the last: (5, 6, 7, 8) becomes (6, 0, 0, 5). For an
        /// input whose x is 1 this equals y001's output.
        /// </summary>
        public static Vector4[] y00x(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, v[_i].x);
            }
            return _o;
        }
        public static Vector4[] y00x(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, v[_i].x);
            }
            return r;
        }

        /// <summary>
        /// y is written to the first and last slots with zeros between: (1, 2, 3, 4) becomes (2, 0,
        /// 0, 2).
        /// </summary>
        public static Vector4[] y00y(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, v[_i].y);
            }
            return _o;
        }
        public static Vector4[] y00y(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, v[_i].y);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (2, 0, 0, 3).
        /// </summary>
        public static Vector4[] y00z(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, v[_i].z);
            }
            return _o;
        }
        public static Vector4[] y00z(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, v[_i].z);
            }
            return r;
        }

        /// <summary>
        /// w stays in the fourth slot: (1, 2, 3, 4) becomes (2, 0, 0, 4).
        /// </summary>
        public static Vector4[] y00w(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, v[_i].w);
            }
            return _o;
        }
        public static Vector4[] y00w(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 0.000000f, v[_i].w);
            }
            return r;
        }

        /// <summary>
        /// The middle pair is the constants 0 then 1: (1, 2, 3, 4) becomes (2, 0, 1, 0).
        /// </summary>
        public static Vector4[] y010(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, 0.000000f);
            }
            return _o;
        }
        public static Vector4[] y010(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, 0.000000f);
            }
            return r;
        }

        /// <summary>
        /// Only the first slot depends on the input: (1, 2, 3, 4) becomes (2, 0, 1, 1).
        /// </summary>
        public static Vector4[] y011(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, 1.000000f);
            }
            return _o;
        }
        public static Vector4[] y011(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, 1.000000f);
            }
            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) becomes (6, 0, 1, 5).
        /// </summary>
        public static Vector4[] y01x(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, v[_i].x);
            }
            return _o;
        }
        public static Vector4[] y01x(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, v[_i].x);
            }
            return r;
        }

        public static Vector4[] y01y(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, v[_i].y);
            }
            return _o;
        }
        public static Vector4[] y01y(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, v[_i].y);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (2, 0, 1, 3).
        /// </summary>
        public static Vector4[] y01z(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, v[_i].z);
            }
            return _o;
        }
        public static Vector4[] y01z(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, v[_i].z);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (2, 0, 1, 4).
        /// </summary>
        public static Vector4[] y01w(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, v[_i].w);
            }
            return _o;
        }
        public static Vector4[] y01w(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, 1.000000f, v[_i].w);
            }
            return r;
        }

        /// <summary>
        /// The third slot now comes from x: (5, 6, 7, 8) becomes (6, 0, 5, 0). For an input with x
        /// equal to 1 this matches y010's output.
        /// </summary>
        public static Vector4[] y0x0(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, 0.000000f);
            }
            return _o;
        }
        public static Vector4[] y0x0(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, 0.000000f);
            }
            return r;
        }

        /// <summary>
        /// (5, 6, 7, 8) becomes (6, 0, 5, 1).
        /// </summary>
        public static Vector4[] y0x1(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, 1.000000f);
            }
            return _o;
        }
        public static Vector4[] y0x1(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, 1.000000f);
            }
            return r;
        }

        /// <summary>
        /// x fills the last two slots: (1, 2, 3, 4) becomes (2, 0, 1, 1).
        /// </summary>
        public static Vector4[] y0xx(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, v[_i].x);
            }
            return _o;
        }
        public static Vector4[] y0xx(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, v[_i].x);
            }
            return r;
        }

        /// <summary>
        /// y and x alternate around the zero: (1, 2, 3, 4) becomes (2, 0, 1, 2).
        /// </summary>
        public static Vector4[] y0xy(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, v[_i].y);
            }
            return _o;
        }
        public static Vector4[] y0xy(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, v[_i].y);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (2, 0, 1, 3).
        /// </summary>
        public static Vector4[] y0xz(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, v[_i].z);
            }
            return _o;
        }
        public static Vector4[] y0xz(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, v[_i].z);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (2, 0, 1, 4); w keeps its place.
        /// </summary>
        public static Vector4[] y0xw(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, v[_i].w);
            }
            return _o;
        }
        public static Vector4[] y0xw(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].x, v[_i].w);
            }
            return r;
        }

        /// <summary>
        /// y fills the first and third slots: (1, 2, 3, 4) becomes (2, 0, 2, 0).
        /// </summary>
        public static Vector4[] y0y0(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, 0.000000f);
            }
            return _o;
        }
        public static Vector4[] y0y0(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, 0.000000f);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (2, 0, 2, 1).
        /// </summary>
        public static Vector4[] y0y1(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, 1.000000f);
            }
            return _o;
        }
        public static Vector4[] y0y1(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, 1.000000f);
            }
            return r;
        }

        public static Vector4[] y0yx(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, v[_i].x);
            }
            return _o;
        }
        public static Vector4[] y0yx(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, v[_i].x);
            }
            return r;
        }

        /// <summary>
        /// y fills every slot but the second: (1, 2, 3, 4) becomes (2, 0, 2, 2).
        /// </summary>
        public static Vector4[] y0yy(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, v[_i].y);
            }
            return _o;
        }
        public static Vector4[] y0yy(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, v[_i].y);
            }
            return r;
        }

        public static Vector4[] y0yz(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, v[_i].z);
            }
            return _o;
        }
        public static Vector4[] y0yz(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, v[_i].z);
            }
            return r;
        }

        /// <summary>
        /// (1, 2, 3, 4) becomes (2, 0, 2, 4).
        /// </summary>
        public static Vector4[] y0yw(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, v[_i].w);
            }
            return _o;
        }
        public static Vector4[] y0yw(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].y, v[_i].w);
            }
            return r;
        }

        /// <summary>
        /// From here z keeps its third slot: (1, 2, 3, 4) becomes (2, 0, 3, 0).
        /// </summary>
        public static Vector4[] y0z0(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, 0.000000f);
            }
            return _o;
        }
        public static Vector4[] y0z0(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, 0.000000f);
            }
            return r;
        }

        public static Vector4[] y0z1(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, 1.000000f);
            }
            return _o;
        }
        public static Vector4[] y0z1(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, 1.000000f);
            }
            return r;
        }

        /// <summary>
        /// x moves to the end: (1, 2, 3, 4) becomes (2, 0, 3, 1).
        /// </summary>
        public static Vector4[] y0zx(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, v[_i].x);
            }
            return _o;
        }
        public static Vector4[] y0zx(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, v[_i].x);
            }
            return r;
        }

        public static Vector4[] y0zy(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, v[_i].y);
            }
            return _o;
        }
        public static Vector4[] y0zy(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, v[_i].y);
            }
            return r;
        }

        /// <summary>
        /// z fills the last two slots: (1, 2, 3, 4) becomes (2, 0, 3, 3).
        /// </summary>
        public static Vector4[] y0zz(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, v[_i].z);
            }
            return _o;
        }
        public static Vector4[] y0zz(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, v[_i].z);
            }
            return r;
        }

        /// <summary>
        /// z and w stay in place, y moves to the first slot and the second is zeroed: (1, 2, 3, 4)
        /// becomes (2, 0, 3, 4).
        /// </summary>
        public static Vector4[] y0zw(Vector4[] v)
        {
            Vector4[] _o = new Vector4[v.Length];
            for (int _i = 0; _i < v.Length; ++_i)
            {
                _o[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, v[_i].w);
            }
            return _o;
        }
        /// <summary>
        /// When v and r are the same array, the second slot of each element is cleared to zero and
        /// its old y ends up in the first slot.
        /// </summary>
        public static Vector4[] y0zw(Vector4[] v, ref Vector4[] r)
        {
            for (int _i = 0; _i < v.Length; ++_i)
            {
                r[_i] = new Vector4(v[_i].y, 0.000000f, v[_i].z, v[_i].w);
            }
            return r;
        }

    }
}
