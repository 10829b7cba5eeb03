/*
 * Builds new Vector4 values by reordering the components of a given Vector4 and optionally mixing
 * in the constants 0 and 1, as extension methods called like v.z0xy(). Every method here puts v.z
 * in the first slot and fills the other three slots from x, y, z, w, 0 or 1, in the order the
 * method's name spells out. The methods share no state and call nothing but the Vector4
 * constructor, so they can be called in any order. Vector4 is a struct, so each method works on a
 * copy and the caller's vector is never changed.
 */
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Vector4SwizzleExtensions
    {
        /// <summary>
        /// With v = (1, 2, 3, 4) the result is (3, 0, 1, 4): z moves to the front, y becomes 0, the
        /// third slot gets the constant 1 and w stays where it was.
        /// </summary>
        public static Vector4 z01w(this Vector4 v)
        {
            return new Vector4(v.z, 0, 1, v.w);
        }
        /// <summary>
        /// For v = (1, 2, 3, 4) this yields (3, 0, 1, 0): x and z trade the first and third slots,
        /// and y and w are both cleared.
        /// </summary>
        public static Vector4 z0x0(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.x, 0);
        }
        /// <summary>
        /// Differs from z0x0 only in the last slot, which is the literal 1 rather than 0, so (5, 6,
        /// 7, 8) becomes (7, 0, 5, 1).
        /// </summary>
        public static Vector4 z0x1(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.x, 1);
        }
        /// <summary>
        /// Reads x twice, so the third and fourth slots always hold equal values; (1, 2, 3, 4)
        /// gives (3, 0, 1, 1).
        /// </summary>
        public static Vector4 z0xx(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.x, v.x);
        }
        /// <summary>
        /// Never reads w, so (1, 2, 3, 4) and (1, 2, 3, 99) both give (3, 0, 1, 2).
        /// </summary>
        public static Vector4 z0xy(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.x, v.y);
        }
        /// <summary>
        /// z fills both the first and the last slot, so (1, 2, 3, 4) gives (3, 0, 1, 3).
        /// </summary>
        public static Vector4 z0xz(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.x, v.z);
        }
        /// <summary>
        /// Keeps every input component except y, which becomes 0, while x and z trade places: (1,
        /// 2, 3, 4) gives (3, 0, 1, 4).
        /// </summary>
        public static Vector4 z0xw(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.x, v.w);
        }
        /// <summary>
        /// Only z and y are read: (1, 2, 3, 4) gives (3, 0, 2, 0).
        /// </summary>
        public static Vector4 z0y0(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.y, 0);
        }
        public static Vector4 z0y1(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.y, 1);
        }
        /// <summary>
        /// Sends x to the last slot: (1, 2, 3, 4) gives (3, 0, 2, 1).
        /// </summary>
        public static Vector4 z0yx(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.y, v.x);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 0, 2, 2), with y copied into both trailing slots.
        /// </summary>
        public static Vector4 z0yy(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.y, v.y);
        }
        public static Vector4 z0yz(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.y, v.z);
        }
        /// <summary>
        /// x is dropped and w keeps its slot: (1, 2, 3, 4) gives (3, 0, 2, 4).
        /// </summary>
        public static Vector4 z0yw(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.y, v.w);
        }
        /// <summary>
        /// Depends on z alone, so any two inputs with the same z give the same result; (1, 2, 3, 4)
        /// gives (3, 0, 3, 0).
        /// </summary>
        public static Vector4 z0z0(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.z, 0);
        }
        public static Vector4 z0z1(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.z, 1);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 0, 3, 1): z twice, then x in the last slot.
        /// </summary>
        public static Vector4 z0zx(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.z, v.x);
        }
        public static Vector4 z0zy(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.z, v.y);
        }
        public static Vector4 z0zz(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.z, v.z);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 0, 3, 4), so only x and y are lost.
        /// </summary>
        public static Vector4 z0zw(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.z, v.w);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 0, 4, 0): z and w move forward, and both odd slots after the
        /// first are 0.
        /// </summary>
        public static Vector4 z0w0(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.w, 0);
        }
        public static Vector4 z0w1(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.w, 1);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 0, 4, 1).
        /// </summary>
        public static Vector4 z0wx(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.w, v.x);
        }
        public static Vector4 z0wy(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.w, v.y);
        }
        public static Vector4 z0wz(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.w, v.z);
        }
        /// <summary>
        /// w fills both trailing slots: (1, 2, 3, 4) gives (3, 0, 4, 4).
        /// </summary>
        public static Vector4 z0ww(this Vector4 v)
        {
            return new Vector4(v.z, 0, v.w, v.w);
        }
        /// <summary>
        /// Only v.z reaches the result, so (1, 2, 3, 4) gives (3, 1, 0, 0), and changing x, y or w
        /// changes nothing.
        /// </summary>
        public static Vector4 z100(this Vector4 v)
        {
            return new Vector4(v.z, 1, 0, 0);
        }
        public static Vector4 z101(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 1, 0, 1).
            return new Vector4(v.z, 1, 0, 1);
        }
        public static Vector4 z10x(this Vector4 v)
        {
            return new Vector4(v.z, 1, 0, v.x);
        }
        public static Vector4 z10y(this Vector4 v)
        {
            return new Vector4(v.z, 1, 0, v.y);
        }
        public static Vector4 z10z(this Vector4 v)
        {
            return new Vector4(v.z, 1, 0, v.z);
        }
        public static Vector4 z10w(this Vector4 v)
        {
            return new Vector4(v.z, 1, 0, v.w);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 1, 1, 0); the integer literals are converted to float when the
        /// constructor is called, so the slots hold exactly 1f and 0f.
        /// </summary>
        public static Vector4 z110(this Vector4 v)
        {
            return new Vector4(v.z, 1, 1, 0);
        }
        /// <summary>
        /// Three of the four slots are constants: (1, 2, 3, 4) gives (3, 1, 1, 1).
        /// </summary>
        public static Vector4 z111(this Vector4 v)
        {
            return new Vector4(v.z, 1, 1, 1);
        }
        public static Vector4 z11x(this Vector4 v)
        {
            return new Vector4(v.z, 1, 1, v.x);
        }
        public static Vector4 z11y(this Vector4 v)
        {
            return new Vector4(v.z, 1, 1, v.y);
        }
        public static Vector4 z11z(this Vector4 v)
        {
            return new Vector4(v.z, 1, 1, v.z);
        }
        public static Vector4 z11w(this Vector4 v)
        {
            return new Vector4(v.z, 1, 1, v.w);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 1, 5, 0); when x happens to be 1 it equals what z110
        /// returns.
        /// </summary>
        public static Vector4 z1x0(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.x, 0);
        }
        public static Vector4 z1x1(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.x, 1);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 1, 5, 5), with x copied into both trailing slots.
        /// </summary>
        public static Vector4 z1xx(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.x, v.x);
        }
        public static Vector4 z1xy(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.x, v.y);
        }
        public static Vector4 z1xz(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.x, v.z);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 1, 5, 8): y is replaced by 1, and x and z trade
        /// places.
        /// </summary>
        public static Vector4 z1xw(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.x, v.w);
        }
        public static Vector4 z1y0(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.y, 0);
        }
        public static Vector4 z1y1(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.y, 1);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 1, 6, 5).
        /// </summary>
        public static Vector4 z1yx(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.y, v.x);
        }
        public static Vector4 z1yy(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.y, v.y);
        }
        public static Vector4 z1yz(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.y, v.z);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 1, 6, 8); x is never read.
        /// </summary>
        public static Vector4 z1yw(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.y, v.w);
        }
        public static Vector4 z1z0(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.z, 0);
        }
        /// <summary>
        /// The pattern repeats every two slots: (5, 6, 7, 8) gives (7, 1, 7, 1).
        /// </summary>
        public static Vector4 z1z1(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.z, 1);
        }
        public static Vector4 z1zx(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.z, v.x);
        }
        public static Vector4 z1zy(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.z, v.y);
        }
        public static Vector4 z1zz(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.z, v.z);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 1, 7, 8).
        /// </summary>
        public static Vector4 z1zw(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.z, v.w);
        }
        public static Vector4 z1w0(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.w, 0);
        }
        public static Vector4 z1w1(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.w, 1);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 1, 8, 5).
        /// </summary>
        public static Vector4 z1wx(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.w, v.x);
        }
        public static Vector4 z1wy(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.w, v.y);
        }
        public static Vector4 z1wz(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.w, v.z);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 1, 8, 8).
        /// </summary>
        public static Vector4 z1ww(this Vector4 v)
        {
            return new Vector4(v.z, 1, v.w, v.w);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 1, 0, 0), the first slots holding z then x.
        /// </summary>
        public static Vector4 zx00(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 0, 0);
        }
        public static Vector4 zx01(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 0, 1);
        }
        public static Vector4 zx0x(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 0, v.x);
        }
        public static Vector4 zx0y(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 0, v.y);
        }
        public static Vector4 zx0z(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 0, v.z);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 1, 0, 4); y is the only component dropped.
        /// </summary>
        public static Vector4 zx0w(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 0, v.w);
        }
        public static Vector4 zx10(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 1, 0);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 5, 1, 1).
        /// </summary>
        public static Vector4 zx11(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 1, 1);
        }
        public static Vector4 zx1x(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 1, v.x);
        }
        public static Vector4 zx1y(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 1, v.y);
        }
        public static Vector4 zx1z(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 1, v.z);
        }
        public static Vector4 zx1w(this Vector4 v)
        {
            return new Vector4(v.z, v.x, 1, v.w);
        }
        public static Vector4 zxx0(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.x, 0);
        }
        public static Vector4 zxx1(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.x, 1);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 5, 5, 5), with x spread over the last three slots.
        /// </summary>
        public static Vector4 zxxx(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.x, v.x);
        }
        public static Vector4 zxxy(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.x, v.y);
        }
        public static Vector4 zxxz(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.x, v.z);
        }
        /// <summary>
        /// With (5, 6, 7, 8) the result is (7, 5, 5, 8).
        /// </summary>
        public static Vector4 zxxw(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.x, v.w);
        }
        public static Vector4 zxy0(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.y, 0);
        }
        public static Vector4 zxy1(this Vector4 v)
        {
            // Shifts x, y and z one place to the right, wrapping z to the front, and forces w to
            // 1: (1, 2, 3, 4) gives (3, 1, 2, 1).
            return new Vector4(v.z, v.x, v.y, 1);
        }
        public static Vector4 zxyx(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.y, v.x);
        }
        public static Vector4 zxyy(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.y, v.y);
        }
        public static Vector4 zxyz(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 1, 2, 3).
            return new Vector4(v.z, v.x, v.y, v.z);
        }
        public static Vector4 zxyw(this Vector4 v)
        {
            // A pure reordering with nothing lost, so applying it three times gives back the
            // input: (1, 2, 3, 4) becomes (3, 1, 2, 4), then (2, 3, 1, 4), then (1, 2, 3, 4).
            return new Vector4(v.z, v.x, v.y, v.w);
        }
        public static Vector4 zxz0(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.z, 0);
        }
        public static Vector4 zxz1(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.z, 1);
        }
        public static Vector4 zxzx(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 1, 3, 1), the z, x pair written twice.
            return new Vector4(v.z, v.x, v.z, v.x);
        }
        public static Vector4 zxzy(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.z, v.y);
        }
        public static Vector4 zxzz(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.z, v.z);
        }
        public static Vector4 zxzw(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 1, 3, 4).
            return new Vector4(v.z, v.x, v.z, v.w);
        }
        public static Vector4 zxw0(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.w, 0);
        }
        public static Vector4 zxw1(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.w, 1);
        }
        public static Vector4 zxwx(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 1, 4, 1).
            return new Vector4(v.z, v.x, v.w, v.x);
        }
        public static Vector4 zxwy(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.w, v.y);
        }
        public static Vector4 zxwz(this Vector4 v)
        {
            return new Vector4(v.z, v.x, v.w, v.z);
        }
        public static Vector4 zxww(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 1, 4, 4).
            return new Vector4(v.z, v.x, v.w, v.w);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 2, 0, 0).
        /// </summary>
        public static Vector4 zy00(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 0, 0);
        }
        public static Vector4 zy01(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 0, 1);
        }
        public static Vector4 zy0x(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 0, v.x);
        }
        public static Vector4 zy0y(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 0, v.y);
        }
        public static Vector4 zy0z(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 0, v.z);
        }
        public static Vector4 zy0w(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 0, v.w);
        }
        public static Vector4 zy10(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 1, 0);
        }
        public static Vector4 zy11(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 2, 1, 1); with this input the third slot matches x only by
            // chance, since it is always the constant 1.
            return new Vector4(v.z, v.y, 1, 1);
        }
        public static Vector4 zy1x(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 1, v.x);
        }
        public static Vector4 zy1y(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 1, v.y);
        }
        public static Vector4 zy1z(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 1, v.z);
        }
        public static Vector4 zy1w(this Vector4 v)
        {
            return new Vector4(v.z, v.y, 1, v.w);
        }
        public static Vector4 zyx0(this Vector4 v)
        {
            // Reverses the first three components and clears w: (1, 2, 3, 4) gives (3, 2, 1, 0).
            return new Vector4(v.z, v.y, v.x, 0);
        }
        public static Vector4 zyx1(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.x, 1);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 2, 1, 1).
        /// </summary>
        public static Vector4 zyxx(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.x, v.x);
        }
        public static Vector4 zyxy(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.x, v.y);
        }
        public static Vector4 zyxz(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.x, v.z);
        }
        public static Vector4 zyxw(this Vector4 v)
        {
            // Swaps x and z and keeps y and w, so applying it twice returns the input: (1, 2, 3,
            // 4) becomes (3, 2, 1, 4), then (1, 2, 3, 4).
            return new Vector4(v.z, v.y, v.x, v.w);
        }
        public static Vector4 zyy0(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.y, 0);
        }
        public static Vector4 zyy1(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.y, 1);
        }
        public static Vector4 zyyx(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.y, v.x);
        }
        public static Vector4 zyyy(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 2, 2, 2).
            return new Vector4(v.z, v.y, v.y, v.y);
        }
        public static Vector4 zyyz(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.y, v.z);
        }
        public static Vector4 zyyw(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.y, v.w);
        }
        public static Vector4 zyz0(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.z, 0);
        }
        public static Vector4 zyz1(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.z, 1);
        }
        public static Vector4 zyzx(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.z, v.x);
        }
        public static Vector4 zyzy(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 2, 3, 2).
            return new Vector4(v.z, v.y, v.z, v.y);
        }
        public static Vector4 zyzz(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.z, v.z);
        }
        public static Vector4 zyzw(this Vector4 v)
        {
            // x is dropped and z is written twice: (1, 2, 3, 4) gives (3, 2, 3, 4).
            return new Vector4(v.z, v.y, v.z, v.w);
        }
        public static Vector4 zyw0(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.w, 0);
        }
        public static Vector4 zyw1(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.w, 1);
        }
        public static Vector4 zywx(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.w, v.x);
        }
        public static Vector4 zywy(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.w, v.y);
        }
        public static Vector4 zywz(this Vector4 v)
        {
            return new Vector4(v.z, v.y, v.w, v.z);
        }
        public static Vector4 zyww(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 2, 4, 4).
            return new Vector4(v.z, v.y, v.w, v.w);
        }
        public static Vector4 zz00(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 3, 0, 0).
            return new Vector4(v.z, v.z, 0, 0);
        }
        public static Vector4 zz01(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 0, 1);
        }
        public static Vector4 zz0x(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 0, v.x);
        }
        public static Vector4 zz0y(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 0, v.y);
        }
        public static Vector4 zz0z(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 0, v.z);
        }
        public static Vector4 zz0w(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 0, v.w);
        }
        public static Vector4 zz10(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 1, 0);
        }
        public static Vector4 zz11(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 1, 1);
        }
        public static Vector4 zz1x(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 1, v.x);
        }
        public static Vector4 zz1y(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 1, v.y);
        }
        public static Vector4 zz1z(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 1, v.z);
        }
        public static Vector4 zz1w(this Vector4 v)
        {
            return new Vector4(v.z, v.z, 1, v.w);
        }
        public static Vector4 zzx0(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.x, 0);
        }
        public static Vector4 zzx1(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.x, 1);
        }
        public static Vector4 zzxx(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 3, 1, 1).
            return new Vector4(v.z, v.z, v.x, v.x);
        }
        public static Vector4 zzxy(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.x, v.y);
        }
        public static Vector4 zzxz(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.x, v.z);
        }
        public static Vector4 zzxw(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.x, v.w);
        }
        public static Vector4 zzy0(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.y, 0);
        }
        public static Vector4 zzy1(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.y, 1);
        }
        public static Vector4 zzyx(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 3, 2, 1).
            return new Vector4(v.z, v.z, v.y, v.x);
        }
        public static Vector4 zzyy(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.y, v.y);
        }
        public static Vector4 zzyz(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.y, v.z);
        }
        /// <summary>
        /// (1, 2, 3, 4) gives (3, 3, 2, 4).
        /// </summary>
        public static Vector4 zzyw(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.y, v.w);
        }
        public static Vector4 zzz0(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.z, 0);
        }
        public static Vector4 zzz1(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.z, 1);
        }
        public static Vector4 zzzx(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.z, v.x);
        }
        public static Vector4 zzzy(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.z, v.y);
        }
        /// <summary>
        /// Copies z into every slot: (1, 2, 3, 4) gives (3, 3, 3, 3). No arithmetic is done, so
        /// NaN, infinities and negative zero pass through unchanged.
        /// </summary>
        public static Vector4 zzzz(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.z, v.z);
        }
        public static Vector4 zzzw(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 3, 3, 4).
            return new Vector4(v.z, v.z, v.z, v.w);
        }
        public static Vector4 zzw0(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.w, 0);
        }
        public static Vector4 zzw1(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.w, 1);
        }
        public static Vector4 zzwx(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.w, v.x);
        }
        public static Vector4 zzwy(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.w, v.y);
        }
        public static Vector4 zzwz(this Vector4 v)
        {
            return new Vector4(v.z, v.z, v.w, v.z);
        }
        public static Vector4 zzww(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 3, 4, 4).
            return new Vector4(v.z, v.z, v.w, v.w);
        }
        public static Vector4 zw00(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 4, 0, 0): z and w are moved to the front and the rest is
            // cleared.
            return new Vector4(v.z, v.w, 0, 0);
        }
        public static Vector4 zw01(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 0, 1);
        }
        public static Vector4 zw0x(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 0, v.x);
        }
        public static Vector4 zw0y(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 0, v.y);
        }
        public static Vector4 zw0z(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 0, v.z);
        }
        public static Vector4 zw0w(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 4, 0, 4).
            return new Vector4(v.z, v.w, 0, v.w);
        }
        public static Vector4 zw10(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 1, 0);
        }
        public static Vector4 zw11(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 4, 1, 1).
            return new Vector4(v.z, v.w, 1, 1);
        }
        public static Vector4 zw1x(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 1, v.x);
        }
        public static Vector4 zw1y(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 1, v.y);
        }
        public static Vector4 zw1z(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 1, v.z);
        }
        public static Vector4 zw1w(this Vector4 v)
        {
            return new Vector4(v.z, v.w, 1, v.w);
        }
        public static Vector4 zwx0(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 4, 1, 0).
            return new Vector4(v.z, v.w, v.x, 0);
        }
        public static Vector4 zwx1(this Vector4 v)
        {
            return new Vector4(v.z, v.w, v.x, 1);
        }
        public static Vector4 zwxx(this Vector4 v)
        {
            // (1, 2, 3, 4) gives (3, 4, 1, 1). Like every other method here, it only copies
            // values, so no rounding or overflow can occur.
            return new Vector4(v.z, v.w, v.x, v.x);
        }
    }
}
