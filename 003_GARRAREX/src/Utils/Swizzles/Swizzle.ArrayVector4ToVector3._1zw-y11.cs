/*
 * Builds Vector3 arrays from Vector4 arrays by choosing each output component from the source's x,
 * y, z or w, or from the constant 0 or 1. A method's name spells its three outputs in order, so
 * xzy yields (x, z, y) and a digit places that constant. Names whose first output is the constant
 * 1 start with an underscore, since a C# identifier cannot begin with a digit. Most patterns have
 * two overloads: one allocates a result of the input's length, the other fills a caller's array
 * passed by ref and returns it. The methods share no state and can be called in any order.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    /// <summary>
    /// Contains helper methods for swizzling
    /// </summary>
    public static partial class Swizzle
    {
        #region swizzle
        /// <summary>
        /// Output element i is (1, v[i].z, v[i].w), so the source element (2, 3, 4, 5) becomes (1,
        /// 4, 5) and x and y are dropped. The result always has exactly v.Length elements: an empty
        /// input gives an empty array, and a null input throws when its Length is read.
        /// </summary>
        public static Vector3[] _1zw(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            // The input array is only read, never written, so the caller's Vector4 data is
            // unchanged after the call.
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].z,v[i].w); }
            return r;
        }
        /// <summary>
        /// Fills r in place rather than allocating. r must be non-null and hold at least v.Length
        /// elements, or the loop throws partway, leaving the entries before the failing index
        /// already overwritten. Slots of r beyond v.Length keep whatever they held. Because r is
        /// never reassigned, the returned array is the very array the caller passed in.
        /// </summary>
        public static Vector3[] _1zw(Vector4[] v, ref Vector3[] r)
        {
            // The loop bound comes from v, not r, so a longer r is accepted and only its first
            // v.Length slots change.
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].z,v[i].w); }
            return r;
        }

        /// <summary>
        /// The last output is the constant 0 and w moves into the middle slot: (2, 3, 4, 5) becomes
        /// (1, 5, 0).
        /// </summary>
        public static Vector3[] _1w0(Vector4[] v)
        {
            // A new Vector3 array starts with every element zeroed, but the loop below overwrites
            // each slot, so none of those zeros survive into the result.
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,0f); }
            return r;
        }
        /// <summary>
        /// Allocates nothing, so a caller can keep one buffer and refill it on every call as long
        /// as its length never drops below the input's.
        /// </summary>
        public static Vector3[] _1w0(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,0f); }
            return r;
        }

        /// <summary>
        /// Only w is read from each source element, giving (1, w, 1); for (2, 3, 4, 5) that is (1,
        /// 5, 1).
        /// </summary>
        public static Vector3[] _1w1(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,1f); }
            return r;
        }
        /// <summary>
        /// Returns r itself, so the call can be used directly as an argument where a Vector3[] is
        /// expected while the caller still holds the same buffer.
        /// </summary>
        public static Vector3[] _1w1(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,1f); }
            return r;
        }

        /// <summary>
        /// x moves to the last slot behind w: (2, 3, 4, 5) becomes (1, 5, 2).
        /// </summary>
        public static Vector3[] _1wx(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,v[i].x); }
            return r;
        }
        /// <summary>
        /// Values r held before the call are overwritten for indexes 0 through v.Length - 1 without
        /// being read first.
        /// </summary>
        public static Vector3[] _1wx(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,v[i].x); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 5, 3); the source x and z have no effect.
        /// </summary>
        public static Vector3[] _1wy(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,v[i].y); }
            return r;
        }
        public static Vector3[] _1wy(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,v[i].y); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 5, 4), so w and z appear in the reverse of their source order.
        /// </summary>
        public static Vector3[] _1wz(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,v[i].z); }
            return r;
        }
        public static Vector3[] _1wz(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,v[i].z); }
            return r;
        }

        /// <summary>
        /// w is copied into both trailing slots: (2, 3, 4, 5) becomes (1, 5, 5).
        /// </summary>
        public static Vector3[] _1ww(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,v[i].w); }
            return r;
        }
        public static Vector3[] _1ww(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(1f,v[i].w,v[i].w); }
            return r;
        }

        /// <summary>
        /// From here the names start with a source component rather than a constant. Only x is kept
        /// and the rest is zeroed: (2, 3, 4, 5) becomes (2, 0, 0).
        /// </summary>
        public static Vector3[] x00(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,0f); }
            return r;
        }
        /// <summary>
        /// A zero-length v leaves r untouched and returns it as passed, even when r is null,
        /// because the loop body never runs.
        /// </summary>
        public static Vector3[] x00(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,0f); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 0, 1).
        /// </summary>
        public static Vector3[] x01(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,1f); }
            return r;
        }
        public static Vector3[] x01(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,1f); }
            return r;
        }

        /// <summary>
        /// x appears in both outer slots with 0 between: (2, 3, 4, 5) becomes (2, 0, 2).
        /// </summary>
        public static Vector3[] x0x(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,v[i].x); }
            return r;
        }
        public static Vector3[] x0x(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,v[i].x); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 0, 3), placing the source y in the result's z slot.
        /// </summary>
        public static Vector3[] x0y(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,v[i].y); }
            return r;
        }
        /// <summary>
        /// For a two-element input, only r[0] and r[1] are written; an r of length one throws on
        /// the second pass after r[0] is already set.
        /// </summary>
        public static Vector3[] x0y(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,v[i].y); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 0, 4).
        /// </summary>
        public static Vector3[] x0z(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,v[i].z); }
            return r;
        }
        public static Vector3[] x0z(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,v[i].z); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 0, 5).
        /// </summary>
        public static Vector3[] x0w(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,v[i].w); }
            return r;
        }
        public static Vector3[] x0w(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,0f,v[i].w); }
            return r;
        }

        /// <summary>
        /// The constant 1 sits in the middle slot: (2, 3, 4, 5) becomes (2, 1, 0).
        /// </summary>
        public static Vector3[] x10(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,0f); }
            return r;
        }
        public static Vector3[] x10(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,0f); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 1, 1).
        /// </summary>
        public static Vector3[] x11(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,1f); }
            return r;
        }
        public static Vector3[] x11(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,1f); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 1, 2).
        /// </summary>
        public static Vector3[] x1x(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,v[i].x); }
            return r;
        }
        public static Vector3[] x1x(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,v[i].x); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 1, 3).
        /// </summary>
        public static Vector3[] x1y(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,v[i].y); }
            return r;
        }
        public static Vector3[] x1y(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,v[i].y); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 1, 4).
        /// </summary>
        public static Vector3[] x1z(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,v[i].z); }
            return r;
        }
        public static Vector3[] x1z(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,v[i].z); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 1, 5).
        /// </summary>
        public static Vector3[] x1w(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,v[i].w); }
            return r;
        }
        public static Vector3[] x1w(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,1f,v[i].w); }
            return r;
        }

        /// <summary>
        /// x fills the first two slots: (2, 3, 4, 5) becomes (2, 2, 0).
        /// </summary>
        public static Vector3[] xx0(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,0f); }
            return r;
        }
        public static Vector3[] xx0(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,0f); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 2, 1).
        /// </summary>
        public static Vector3[] xx1(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,1f); }
            return r;
        }
        public static Vector3[] xx1(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,1f); }
            return r;
        }

        /// <summary>
        /// All three outputs equal x, so (2, 3, 4, 5) becomes (2, 2, 2) and the source y, z and w
        /// have no effect at all.
        /// </summary>
        public static Vector3[] xxx(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,v[i].x); }
            return r;
        }
        /// <summary>
        /// The same r may be passed again on the next call; earlier results in the first v.Length
        /// slots are replaced, not appended to.
        /// </summary>
        public static Vector3[] xxx(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,v[i].x); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 2, 3).
        /// </summary>
        public static Vector3[] xxy(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,v[i].y); }
            return r;
        }
        public static Vector3[] xxy(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,v[i].y); }
            return r;
        }

        public static Vector3[] xxz(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,v[i].z); }
            return r;
        }
        public static Vector3[] xxz(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,v[i].z); }
            return r;
        }

        public static Vector3[] xxw(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,v[i].w); }
            return r;
        }
        public static Vector3[] xxw(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].x,v[i].w); }
            return r;
        }

        /// <summary>
        /// Keeps x and y and zeroes the third slot: (2, 3, 4, 5) becomes (2, 3, 0).
        /// </summary>
        public static Vector3[] xy0(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,0f); }
            return r;
        }
        public static Vector3[] xy0(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,0f); }
            return r;
        }

        /// <summary>
        /// Keeps x and y and sets the third slot to 1: (2, 3, 4, 5) becomes (2, 3, 1).
        /// </summary>
        public static Vector3[] xy1(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,1f); }
            return r;
        }
        public static Vector3[] xy1(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,1f); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 3, 2), repeating x after y.
        /// </summary>
        public static Vector3[] xyx(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,v[i].x); }
            return r;
        }
        public static Vector3[] xyx(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,v[i].x); }
            return r;
        }

        public static Vector3[] xyy(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,v[i].y); }
            return r;
        }
        public static Vector3[] xyy(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,v[i].y); }
            return r;
        }

        /// <summary>
        /// Copies the first three components in order and drops w: (2, 3, 4, 5) becomes (2, 3, 4).
        /// </summary>
        public static Vector3[] xyz(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,v[i].z); }
            return r;
        }
        /// <summary>
        /// Each written element is a new Vector3 value built from the source fields, so later edits
        /// to r do not reach v, and edits to v after the call do not reach r.
        /// </summary>
        public static Vector3[] xyz(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,v[i].z); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 3, 5), skipping the source z.
        /// </summary>
        public static Vector3[] xyw(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,v[i].w); }
            return r;
        }
        public static Vector3[] xyw(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].y,v[i].w); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 4, 0).
        /// </summary>
        public static Vector3[] xz0(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,0f); }
            return r;
        }
        public static Vector3[] xz0(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,0f); }
            return r;
        }

        public static Vector3[] xz1(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,1f); }
            return r;
        }
        public static Vector3[] xz1(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,1f); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 4, 2).
        /// </summary>
        public static Vector3[] xzx(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,v[i].x); }
            return r;
        }
        public static Vector3[] xzx(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,v[i].x); }
            return r;
        }

        /// <summary>
        /// Swaps y and z while keeping x first: (2, 3, 4, 5) becomes (2, 4, 3).
        /// </summary>
        public static Vector3[] xzy(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,v[i].y); }
            return r;
        }
        public static Vector3[] xzy(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,v[i].y); }
            return r;
        }

        public static Vector3[] xzz(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,v[i].z); }
            return r;
        }
        public static Vector3[] xzz(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,v[i].z); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 4, 5), dropping the source y.
        /// </summary>
        public static Vector3[] xzw(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,v[i].w); }
            return r;
        }
        public static Vector3[] xzw(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].z,v[i].w); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 0).
        /// </summary>
        public static Vector3[] xw0(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,0f); }
            return r;
        }
        public static Vector3[] xw0(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,0f); }
            return r;
        }

        public static Vector3[] xw1(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,1f); }
            return r;
        }
        public static Vector3[] xw1(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,1f); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 2).
        /// </summary>
        public static Vector3[] xwx(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,v[i].x); }
            return r;
        }
        public static Vector3[] xwx(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,v[i].x); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 3).
        /// </summary>
        public static Vector3[] xwy(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,v[i].y); }
            return r;
        }
        public static Vector3[] xwy(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,v[i].y); }
            return r;
        }

        public static Vector3[] xwz(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,v[i].z); }
            return r;
        }
        public static Vector3[] xwz(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,v[i].z); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (2, 5, 5).
        /// </summary>
        public static Vector3[] xww(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,v[i].w); }
            return r;
        }
        public static Vector3[] xww(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].x,v[i].w,v[i].w); }
            return r;
        }

        /// <summary>
        /// Starts with the source y and zeroes the rest: (2, 3, 4, 5) becomes (3, 0, 0).
        /// </summary>
        public static Vector3[] y00(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,0f); }
            return r;
        }
        public static Vector3[] y00(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,0f); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 1).
        /// </summary>
        public static Vector3[] y01(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,1f); }
            return r;
        }
        public static Vector3[] y01(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,1f); }
            return r;
        }

        /// <summary>
        /// Puts y before x with a 0 between them: (2, 3, 4, 5) becomes (3, 0, 2).
        /// </summary>
        public static Vector3[] y0x(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,v[i].x); }
            return r;
        }
        public static Vector3[] y0x(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,v[i].x); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 3).
        /// </summary>
        public static Vector3[] y0y(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,v[i].y); }
            return r;
        }
        public static Vector3[] y0y(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,v[i].y); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 4).
        /// </summary>
        public static Vector3[] y0z(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,v[i].z); }
            return r;
        }
        public static Vector3[] y0z(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,v[i].z); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 0, 5).
        /// </summary>
        public static Vector3[] y0w(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,v[i].w); }
            return r;
        }
        public static Vector3[] y0w(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,0f,v[i].w); }
            return r;
        }

        /// <summary>
        /// (2, 3, 4, 5) becomes (3, 1, 0).
        /// </summary>
        public static Vector3[] y10(Vector4[] v)
        {
            Vector3[] r=new Vector3[v.Length];
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,1f,0f); }
            return r;
        }
        public static Vector3[] y10(Vector4[] v, ref Vector3[] r)
        {
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,1f,0f); }
            return r;
        }

        /// <summary>
        /// The source y is followed by two constant 1s: (2, 3, 4, 5) becomes (3, 1, 1).
        /// </summary>
        public static Vector3[] y11(Vector4[] v)
        {
            // A null v throws on v.Length before anything is allocated; an empty v yields an empty
            // array.
            Vector3[] r=new Vector3[v.Length];
            // Only the y field of each source element is read, and the loop visits the elements
            // once each in index order, so r[i] always derives from v[i].
            for(int i=0;i<v.Length;i++){ r[i] = new Vector3(v[i].y,1f,1f); }
            return r;
        }
        #endregion swizzle
    }
}
