/*
 * Reorders, duplicates or replaces the x, y, z and w components of every Vector4 in an array,
 * producing one output Vector4 per input element at the same index. Each method name spells the
 * output components in order: a letter copies that component of the input, and a digit writes the
 * constant 0 or 1. Each pattern comes as a pair of overloads with the same per-element rule. The
 * first allocates a result array of v.Length. The second fills a caller-supplied array r and
 * returns that same reference. No state is kept between calls, so any method can be called at any
 * time and in any order.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Builds a fresh array whose element i is (x, x, w, 1) taken from v[i]; for example (2, 3,
        /// 4, 5) becomes (2, 2, 5, 1), so y and z are dropped entirely.
        /// </summary>
        public static Vector4[] xxw1(Vector4[] v)
        {
            // The result has exactly v.Length slots, so an empty input gives an empty array, and a
            // null input throws NullReferenceException on v.Length before anything is allocated.
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                // Vector4 is a struct, so each slot receives its own value, and later writes to v
                // do not show up in r.
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, 1);
            }

            return r;
        }
        /// <summary>
        /// Writes into the array r refers to instead of allocating one. r must have at least
        /// v.Length elements, or the loop throws IndexOutOfRangeException partway through, with the
        /// earlier slots already overwritten. Slots past v.Length keep whatever they held.
        /// </summary>
        public static Vector4[] xxw1(Vector4[] v, ref Vector4[] r)
        {
            // Passing the same array as both v and r works in place, because each constructor call
            // reads all the components of v[i] before the store to r[i], and no step reads any
            // index other than its own.
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, 1);
            }

            // Returns the reference that came in through r, not a copy, so the caller's array and
            // the return value are one and the same object.
            return r;
        }
        /// <summary>
        /// Element i becomes (x, x, w, x), so x fills three slots: (2, 3, 4, 5) gives (2, 2, 5, 2).
        /// </summary>
        public static Vector4[] xxwx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Same rule as the allocating overload, written into r; the first v.Length slots of r are
        /// overwritten whatever they held before.
        /// </summary>
        public static Vector4[] xxwx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, x, w, y): (2, 3, 4, 5) gives (2, 2, 5, 3), with y moved from the
        /// second slot to the last.
        /// </summary>
        public static Vector4[] xxwy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, v[i].y);
            }

            return r;
        }
        public static Vector4[] xxwy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, v[i].y);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, x, w, z): (2, 3, 4, 5) gives (2, 2, 5, 4), so z and w trade places
        /// behind the doubled x.
        /// </summary>
        public static Vector4[] xxwz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, v[i].z);
            }

            return r;
        }
        public static Vector4[] xxwz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, x, w, w): (2, 3, 4, 5) gives (2, 2, 5, 5), and the input y and z
        /// are lost.
        /// </summary>
        public static Vector4[] xxww(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, v[i].w);
            }

            return r;
        }
        public static Vector4[] xxww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].x, v[i].w, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Keeps x and y and zeroes the other two slots: (2, 3, 4, 5) gives (2, 3, 0, 0).
        /// </summary>
        public static Vector4[] xy00(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                // The int literals 0 convert implicitly to float for the four-float Vector4
                // constructor, so the stored values are exactly 0f.
                r[i] = new Vector4(v[i].x, v[i].y, 0, 0);
            }

            return r;
        }
        /// <summary>
        /// With r the same array as v, this clears z and w of every element in place and leaves x
        /// and y as they were.
        /// </summary>
        public static Vector4[] xy00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, 0);
            }

            return r;
        }
        /// <summary>
        /// Keeps x and y, writes 0 into z and 1 into w: (2, 3, 4, 5) gives (2, 3, 0, 1).
        /// </summary>
        public static Vector4[] xy01(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, 1);
            }

            return r;
        }
        public static Vector4[] xy01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, 1);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 0, x): (2, 3, 4, 5) gives (2, 3, 0, 2), so x is copied into the
        /// last slot.
        /// </summary>
        public static Vector4[] xy0x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].x);
            }

            return r;
        }
        public static Vector4[] xy0x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 0, y): (2, 3, 4, 5) gives (2, 3, 0, 3).
        /// </summary>
        public static Vector4[] xy0y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].y);
            }

            return r;
        }
        public static Vector4[] xy0y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].y);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 0, z): (2, 3, 4, 5) gives (2, 3, 0, 4), moving z into w and
        /// zeroing the z slot.
        /// </summary>
        public static Vector4[] xy0z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].z);
            }

            return r;
        }
        public static Vector4[] xy0z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 0, w): (2, 3, 4, 5) gives (2, 3, 0, 5), so only z changes.
        /// </summary>
        public static Vector4[] xy0w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Used in place with r equal to v, this zeroes only the z component of each element; x, y
        /// and w are rewritten with their own values.
        /// </summary>
        public static Vector4[] xy0w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 1, 0): (2, 3, 4, 5) gives (2, 3, 1, 0).
        /// </summary>
        public static Vector4[] xy10(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, 0);
            }

            return r;
        }
        public static Vector4[] xy10(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, 0);
            }

            return r;
        }
        /// <summary>
        /// Keeps x and y and sets both remaining slots to 1: (2, 3, 4, 5) gives (2, 3, 1, 1).
        /// </summary>
        public static Vector4[] xy11(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, 1);
            }

            return r;
        }
        public static Vector4[] xy11(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, 1);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 1, x): (2, 3, 4, 5) gives (2, 3, 1, 2).
        /// </summary>
        public static Vector4[] xy1x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].x);
            }

            return r;
        }
        public static Vector4[] xy1x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 1, y): (2, 3, 4, 5) gives (2, 3, 1, 3).
        /// </summary>
        public static Vector4[] xy1y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].y);
            }

            return r;
        }
        public static Vector4[] xy1y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].y);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 1, z): (2, 3, 4, 5) gives (2, 3, 1, 4), with z moved into the w
        /// slot.
        /// </summary>
        public static Vector4[] xy1z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].z);
            }

            return r;
        }
        public static Vector4[] xy1z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, 1, w): (2, 3, 4, 5) gives (2, 3, 1, 5), so only z is replaced.
        /// </summary>
        public static Vector4[] xy1w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].w);
            }

            return r;
        }
        public static Vector4[] xy1w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, x, 0): (2, 3, 4, 5) gives (2, 3, 2, 0).
        /// </summary>
        public static Vector4[] xyx0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0);
            }

            return r;
        }
        public static Vector4[] xyx0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, x, 1): (2, 3, 4, 5) gives (2, 3, 2, 1).
        /// </summary>
        public static Vector4[] xyx1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1);
            }

            return r;
        }
        public static Vector4[] xyx1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, x, x): (2, 3, 4, 5) gives (2, 3, 2, 2), so only the input x and
        /// y survive.
        /// </summary>
        public static Vector4[] xyxx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x);
            }

            return r;
        }
        public static Vector4[] xyxx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Repeats the x, y pair in both halves: (2, 3, 4, 5) gives (2, 3, 2, 3).
        /// </summary>
        public static Vector4[] xyxy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y);
            }

            return r;
        }
        public static Vector4[] xyxy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, x, z): (2, 3, 4, 5) gives (2, 3, 2, 4), and w is dropped.
        /// </summary>
        public static Vector4[] xyxz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].z);
            }

            return r;
        }
        public static Vector4[] xyxz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, x, w): (2, 3, 4, 5) gives (2, 3, 2, 5), so only z is
        /// overwritten, with a copy of x.
        /// </summary>
        public static Vector4[] xyxw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].w);
            }

            return r;
        }
        public static Vector4[] xyxw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, y, 0): (2, 3, 4, 5) gives (2, 3, 3, 0).
        /// </summary>
        public static Vector4[] xyy0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0);
            }

            return r;
        }
        public static Vector4[] xyy0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, y, 1): (2, 3, 4, 5) gives (2, 3, 3, 1).
        /// </summary>
        public static Vector4[] xyy1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1);
            }

            return r;
        }
        public static Vector4[] xyy1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, y, x), which reads the same forwards and backwards: (2, 3, 4,
        /// 5) gives (2, 3, 3, 2).
        /// </summary>
        public static Vector4[] xyyx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x);
            }

            return r;
        }
        public static Vector4[] xyyx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, y, y): (2, 3, 4, 5) gives (2, 3, 3, 3).
        /// </summary>
        public static Vector4[] xyyy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y);
            }

            return r;
        }
        public static Vector4[] xyyy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, y, z): (2, 3, 4, 5) gives (2, 3, 3, 4), so z and w each move
        /// one slot right and w is dropped.
        /// </summary>
        public static Vector4[] xyyz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].z);
            }

            return r;
        }
        public static Vector4[] xyyz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, y, w): (2, 3, 4, 5) gives (2, 3, 3, 5), so only z changes.
        /// </summary>
        public static Vector4[] xyyw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].w);
            }

            return r;
        }
        public static Vector4[] xyyw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Keeps x, y and z and zeroes w: (2, 3, 4, 5) gives (2, 3, 4, 0).
        /// </summary>
        public static Vector4[] xyz0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 0);
            }

            return r;
        }
        public static Vector4[] xyz0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 0);
            }

            return r;
        }
        /// <summary>
        /// Keeps x, y and z and sets w to 1: (2, 3, 4, 5) gives (2, 3, 4, 1).
        /// </summary>
        public static Vector4[] xyz1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 1);
            }

            return r;
        }
        public static Vector4[] xyz1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 1);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, z, x): (2, 3, 4, 5) gives (2, 3, 4, 2).
        /// </summary>
        public static Vector4[] xyzx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].x);
            }

            return r;
        }
        public static Vector4[] xyzx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, z, y): (2, 3, 4, 5) gives (2, 3, 4, 3).
        /// </summary>
        public static Vector4[] xyzy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].y);
            }

            return r;
        }
        public static Vector4[] xyzy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].y);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, z, z): (2, 3, 4, 5) gives (2, 3, 4, 4).
        /// </summary>
        public static Vector4[] xyzz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].z);
            }

            return r;
        }
        public static Vector4[] xyzz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// Copies every component unchanged, so the result is a new array equal to v element by
        /// element but separate from it: (2, 3, 4, 5) stays (2, 3, 4, 5).
        /// </summary>
        public static Vector4[] xyzw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Copies v into the first v.Length slots of r; when r is the same array as v, each element
        /// is rewritten with its own value and nothing changes.
        /// </summary>
        public static Vector4[] xyzw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, w, 0): (2, 3, 4, 5) gives (2, 3, 5, 0), moving w into the z
        /// slot.
        /// </summary>
        public static Vector4[] xyw0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, 0);
            }

            return r;
        }
        public static Vector4[] xyw0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, 0);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, w, 1): (2, 3, 4, 5) gives (2, 3, 5, 1).
        /// </summary>
        public static Vector4[] xyw1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, 1);
            }

            return r;
        }
        public static Vector4[] xyw1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, 1);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, w, x): (2, 3, 4, 5) gives (2, 3, 5, 2).
        /// </summary>
        public static Vector4[] xywx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].x);
            }

            return r;
        }
        public static Vector4[] xywx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, w, y): (2, 3, 4, 5) gives (2, 3, 5, 3).
        /// </summary>
        public static Vector4[] xywy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].y);
            }

            return r;
        }
        public static Vector4[] xywy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].y);
            }

            return r;
        }
        /// <summary>
        /// Swaps z and w: (2, 3, 4, 5) gives (2, 3, 5, 4), and applying it twice returns the
        /// original values.
        /// </summary>
        public static Vector4[] xywz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// In place with r equal to v this swap still works, because both v[i].z and v[i].w are
        /// read into the constructor before r[i] is overwritten.
        /// </summary>
        public static Vector4[] xywz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, y, w, w): (2, 3, 4, 5) gives (2, 3, 5, 5).
        /// </summary>
        public static Vector4[] xyww(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].w);
            }

            return r;
        }
        public static Vector4[] xyww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].y, v[i].w, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Moves z into the second slot and zeroes the rest after it: (2, 3, 4, 5) gives (2, 4, 0,
        /// 0), so y and w are dropped.
        /// </summary>
        public static Vector4[] xz00(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, 0);
            }

            return r;
        }
        public static Vector4[] xz00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, 0);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, z, 0, 1): (2, 3, 4, 5) gives (2, 4, 0, 1).
        /// </summary>
        public static Vector4[] xz01(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, 1);
            }

            return r;
        }
        public static Vector4[] xz01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, 1);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, z, 0, x): (2, 3, 4, 5) gives (2, 4, 0, 2).
        /// </summary>
        public static Vector4[] xz0x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].x);
            }

            return r;
        }
        public static Vector4[] xz0x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].x);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, z, 0, y): (2, 3, 4, 5) gives (2, 4, 0, 3), so y and z trade places
        /// and the z slot holds 0.
        /// </summary>
        public static Vector4[] xz0y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].y);
            }

            return r;
        }
        public static Vector4[] xz0y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].y);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, z, 0, z): (2, 3, 4, 5) gives (2, 4, 0, 4).
        /// </summary>
        public static Vector4[] xz0z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].z);
            }

            return r;
        }
        public static Vector4[] xz0z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].z);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, z, 0, w): (2, 3, 4, 5) gives (2, 4, 0, 5).
        /// </summary>
        public static Vector4[] xz0w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].w);
            }

            return r;
        }
        public static Vector4[] xz0w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 0, v[i].w);
            }

            return r;
        }
        /// <summary>
        /// Element i becomes (x, z, 1, 0): (2, 3, 4, 5) gives (2, 4, 1, 0). This one has only the
        /// allocating form, with no overload that writes into a supplied array.
        /// </summary>
        public static Vector4[] xz10(Vector4[] v)
        {
            // As with every allocating overload, the new array's length follows v, so a
            // zero-length input returns a zero-length array and the loop body never runs.
            Vector4[] r = new Vector4[v.Length];

            for (int i = 0; i < v.Length; ++i) {
                r[i] = new Vector4(v[i].x, v[i].z, 1, 0);
            }

            return r;
        }
    }
}
