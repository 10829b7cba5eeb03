/*
 * Builds new Vector4 values by reordering, repeating or replacing the four components of an input
 * vector, through extension methods called as v.zwxy(). Each method name has four characters, one
 * per output slot from first to last. The letters x, y, z and w copy that component of the input,
 * while 0 or 1 writes that constant. The methods share no state and call nothing but the Vector4
 * constructor, so they can be called in any order. Within each group the names advance slot by
 * slot through the sequence 0, 1, x, y, z, w, running here from zwxy to wzy0.
 */
namespace GARRAREX.Utils.Swizzles
{
    using UnityEngine;

    public static partial class Vector4SwizzleExtensions
    {
        /// <summary>
        /// Swaps the two halves of the vector: for v = (1, 2, 3, 4) the result is (3, 4, 1, 2).
        /// Vector4 is a struct, so v arrives as a copy and the caller's vector is never changed;
        /// every method returns a fresh value.
        /// </summary>
        public static Vector4 zwxy(this Vector4 v) { return new Vector4(v.z, v.w, v.x, v.y); }
        public static Vector4 zwxz(this Vector4 v) { return new Vector4(v.z, v.w, v.x, v.z); }
        public static Vector4 zwxw(this Vector4 v) { return new Vector4(v.z, v.w, v.x, v.w); }
        /// <summary>
        /// First method here to write a constant. The literal 0 is an int that converts implicitly
        /// to float when passed to the Vector4 constructor. With v = (1, 2, 3, 4), zwy0 gives (3,
        /// 4, 2, 0), and the input's x is dropped entirely.
        /// </summary>
        public static Vector4 zwy0(this Vector4 v) { return new Vector4(v.z, v.w, v.y, 0); }
        /// <summary>
        /// Same as zwy0 except that the last slot is the constant 1, giving (3, 4, 2, 1) for v =
        /// (1, 2, 3, 4). No arithmetic is done on any component, so a NaN or infinity in an input
        /// slot passes unchanged into every slot that copies it.
        /// </summary>
        public static Vector4 zwy1(this Vector4 v) { return new Vector4(v.z, v.w, v.y, 1); }
        /// <summary>
        /// Letters name output slots in order, not input slots: the fourth letter x means the
        /// result's w field receives v.x. So (1, 2, 3, 4) becomes (3, 4, 2, 1), which matches zwy1
        /// only because x is 1 in this example.
        /// </summary>
        public static Vector4 zwyx(this Vector4 v) { return new Vector4(v.z, v.w, v.y, v.x); }
        public static Vector4 zwyy(this Vector4 v) { return new Vector4(v.z, v.w, v.y, v.y); }
        public static Vector4 zwyz(this Vector4 v) { return new Vector4(v.z, v.w, v.y, v.z); }
        public static Vector4 zwyw(this Vector4 v) { return new Vector4(v.z, v.w, v.y, v.w); }
        /// <summary>
        /// A letter may appear more than once. Here z fills both the first and third slots, so (1,
        /// 2, 3, 4) becomes (3, 4, 3, 0).
        /// </summary>
        public static Vector4 zwz0(this Vector4 v) { return new Vector4(v.z, v.w, v.z, 0); }
        public static Vector4 zwz1(this Vector4 v) { return new Vector4(v.z, v.w, v.z, 1); }
        public static Vector4 zwzx(this Vector4 v) { return new Vector4(v.z, v.w, v.z, v.x); }
        public static Vector4 zwzy(this Vector4 v) { return new Vector4(v.z, v.w, v.z, v.y); }
        public static Vector4 zwzz(this Vector4 v) { return new Vector4(v.z, v.w, v.z, v.z); }
        /// <summary>
        /// Repeats the z, w pair twice, so (1, 2, 3, 4) gives (3, 4, 3, 4).
        /// </summary>
        public static Vector4 zwzw(this Vector4 v) { return new Vector4(v.z, v.w, v.z, v.w); }
        /// <summary>
        /// Duplicates w into the second and third slots and clears the last one: (1, 2, 3, 4) gives
        /// (3, 4, 4, 0).
        /// </summary>
        public static Vector4 zww0(this Vector4 v) { return new Vector4(v.z, v.w, v.w, 0); }
        public static Vector4 zww1(this Vector4 v) { return new Vector4(v.z, v.w, v.w, 1); }
        public static Vector4 zwwx(this Vector4 v) { return new Vector4(v.z, v.w, v.w, v.x); }
        public static Vector4 zwwy(this Vector4 v) { return new Vector4(v.z, v.w, v.w, v.y); }
        public static Vector4 zwwz(this Vector4 v) { return new Vector4(v.z, v.w, v.w, v.z); }
        /// <summary>
        /// Last of the zw-led methods. It broadcasts w into three slots, so (1, 2, 3, 4) gives (3,
        /// 4, 4, 4).
        /// </summary>
        public static Vector4 zwww(this Vector4 v) { return new Vector4(v.z, v.w, v.w, v.w); }

        /// <summary>
        /// Keeps only w, moves it to the first slot and clears the rest: (1, 2, 3, 4) becomes (4,
        /// 0, 0, 0). Methods whose second slot holds a constant come before those whose second slot
        /// copies a component, following the 0, 1, x, y, z, w order.
        /// </summary>
        public static Vector4 w000(this Vector4 v) { return new Vector4(v.w, 0, 0, 0); }
        /// <summary>
        /// The trailing 1 is a constant and is not read from the input. For (1, 2, 3, 0) the result
        /// is still (0, 0, 0, 1).
        /// </summary>
        public static Vector4 w001(this Vector4 v) { return new Vector4(v.w, 0, 0, 1); }
        public static Vector4 w00x(this Vector4 v) { return new Vector4(v.w, 0, 0, v.x); }
        public static Vector4 w00y(this Vector4 v) { return new Vector4(v.w, 0, 0, v.y); }
        public static Vector4 w00z(this Vector4 v) { return new Vector4(v.w, 0, 0, v.z); }
        public static Vector4 w00w(this Vector4 v) { return new Vector4(v.w, 0, 0, v.w); }
        /// <summary>
        /// The second slot stays 0 while the third slot advances from 0 to 1: (1, 2, 3, 4) gives
        /// (4, 0, 1, 0).
        /// </summary>
        public static Vector4 w010(this Vector4 v) { return new Vector4(v.w, 0, 1, 0); }
        public static Vector4 w011(this Vector4 v) { return new Vector4(v.w, 0, 1, 1); }
        public static Vector4 w01x(this Vector4 v) { return new Vector4(v.w, 0, 1, v.x); }
        public static Vector4 w01y(this Vector4 v) { return new Vector4(v.w, 0, 1, v.y); }
        public static Vector4 w01z(this Vector4 v) { return new Vector4(v.w, 0, 1, v.z); }
        public static Vector4 w01w(this Vector4 v) { return new Vector4(v.w, 0, 1, v.w); }
        /// <summary>
        /// Copies x into the third slot after the constant 0, so (1, 2, 3, 4) becomes (4, 0, 1, 0).
        /// That equals the w010 result only because x happens to be 1 here; with x = 7 the result
        /// would be (4, 0, 7, 0).
        /// </summary>
        public static Vector4 w0x0(this Vector4 v) { return new Vector4(v.w, 0, v.x, 0); }
        public static Vector4 w0x1(this Vector4 v) { return new Vector4(v.w, 0, v.x, 1); }
        public static Vector4 w0xx(this Vector4 v) { return new Vector4(v.w, 0, v.x, v.x); }
        /// <summary>
        /// (1, 2, 3, 4) gives (4, 0, 1, 2). The input's z is not used, and a zero is placed between
        /// w and the x, y pair.
        /// </summary>
        public static Vector4 w0xy(this Vector4 v) { return new Vector4(v.w, 0, v.x, v.y); }
        public static Vector4 w0xz(this Vector4 v) { return new Vector4(v.w, 0, v.x, v.z); }
        public static Vector4 w0xw(this Vector4 v) { return new Vector4(v.w, 0, v.x, v.w); }
        public static Vector4 w0y0(this Vector4 v) { return new Vector4(v.w, 0, v.y, 0); }
        public static Vector4 w0y1(this Vector4 v) { return new Vector4(v.w, 0, v.y, 1); }
        public static Vector4 w0yx(this Vector4 v) { return new Vector4(v.w, 0, v.y, v.x); }
        public static Vector4 w0yy(this Vector4 v) { return new Vector4(v.w, 0, v.y, v.y); }
        public static Vector4 w0yz(this Vector4 v) { return new Vector4(v.w, 0, v.y, v.z); }
        public static Vector4 w0yw(this Vector4 v) { return new Vector4(v.w, 0, v.y, v.w); }
        public static Vector4 w0z0(this Vector4 v) { return new Vector4(v.w, 0, v.z, 0); }
        public static Vector4 w0z1(this Vector4 v) { return new Vector4(v.w, 0, v.z, 1); }
        public static Vector4 w0zx(this Vector4 v) { return new Vector4(v.w, 0, v.z, v.x); }
        public static Vector4 w0zy(this Vector4 v) { return new Vector4(v.w, 0, v.z, v.y); }
        public static Vector4 w0zz(this Vector4 v) { return new Vector4(v.w, 0, v.z, v.z); }
        public static Vector4 w0zw(this Vector4 v) { return new Vector4(v.w, 0, v.z, v.w); }
        public static Vector4 w0w0(this Vector4 v) { return new Vector4(v.w, 0, v.w, 0); }
        public static Vector4 w0w1(this Vector4 v) { return new Vector4(v.w, 0, v.w, 1); }
        public static Vector4 w0wx(this Vector4 v) { return new Vector4(v.w, 0, v.w, v.x); }
        public static Vector4 w0wy(this Vector4 v) { return new Vector4(v.w, 0, v.w, v.y); }
        public static Vector4 w0wz(this Vector4 v) { return new Vector4(v.w, 0, v.w, v.z); }
        public static Vector4 w0ww(this Vector4 v) { return new Vector4(v.w, 0, v.w, v.w); }
        /// <summary>
        /// First of the methods with the constant 1 in the second slot. Each one mirrors the
        /// matching w0 method above with that 0 replaced by 1, so (1, 2, 3, 4) gives (4, 1, 0, 0).
        /// </summary>
        public static Vector4 w100(this Vector4 v) { return new Vector4(v.w, 1, 0, 0); }
        public static Vector4 w101(this Vector4 v) { return new Vector4(v.w, 1, 0, 1); }
        public static Vector4 w10x(this Vector4 v) { return new Vector4(v.w, 1, 0, v.x); }
        public static Vector4 w10y(this Vector4 v) { return new Vector4(v.w, 1, 0, v.y); }
        public static Vector4 w10z(this Vector4 v) { return new Vector4(v.w, 1, 0, v.z); }
        public static Vector4 w10w(this Vector4 v) { return new Vector4(v.w, 1, 0, v.w); }
        public static Vector4 w110(this Vector4 v) { return new Vector4(v.w, 1, 1, 0); }
        /// <summary>
        /// Only the first slot depends on the input, so any v with w = 5 yields (5, 1, 1, 1).
        /// </summary>
        public static Vector4 w111(this Vector4 v) { return new Vector4(v.w, 1, 1, 1); }
        public static Vector4 w11x(this Vector4 v) { return new Vector4(v.w, 1, 1, v.x); }
        public static Vector4 w11y(this Vector4 v) { return new Vector4(v.w, 1, 1, v.y); }
        public static Vector4 w11z(this Vector4 v) { return new Vector4(v.w, 1, 1, v.z); }
        public static Vector4 w11w(this Vector4 v) { return new Vector4(v.w, 1, 1, v.w); }
        public static Vector4 w1x0(this Vector4 v) { return new Vector4(v.w, 1, v.x, 0); }
        public static Vector4 w1x1(this Vector4 v) { return new Vector4(v.w, 1, v.x, 1); }
        public static Vector4 w1xx(this Vector4 v) { return new Vector4(v.w, 1, v.x, v.x); }
        public static Vector4 w1xy(this Vector4 v) { return new Vector4(v.w, 1, v.x, v.y); }
        public static Vector4 w1xz(this Vector4 v) { return new Vector4(v.w, 1, v.x, v.z); }
        public static Vector4 w1xw(this Vector4 v) { return new Vector4(v.w, 1, v.x, v.w); }
        public static Vector4 w1y0(this Vector4 v) { return new Vector4(v.w, 1, v.y, 0); }
        public static Vector4 w1y1(this Vector4 v) { return new Vector4(v.w, 1, v.y, 1); }
        public static Vector4 w1yx(this Vector4 v) { return new Vector4(v.w, 1, v.y, v.x); }
        public static Vector4 w1yy(this Vector4 v) { return new Vector4(v.w, 1, v.y, v.y); }
        /// <summary>
        /// (1, 2, 3, 4) gives (4, 1, 2, 3), where the 1 comes from the constant and not from x.
        /// </summary>
        public static Vector4 w1yz(this Vector4 v) { return new Vector4(v.w, 1, v.y, v.z); }
        public static Vector4 w1yw(this Vector4 v) { return new Vector4(v.w, 1, v.y, v.w); }
        public static Vector4 w1z0(this Vector4 v) { return new Vector4(v.w, 1, v.z, 0); }
        public static Vector4 w1z1(this Vector4 v) { return new Vector4(v.w, 1, v.z, 1); }
        public static Vector4 w1zx(this Vector4 v) { return new Vector4(v.w, 1, v.z, v.x); }
        public static Vector4 w1zy(this Vector4 v) { return new Vector4(v.w, 1, v.z, v.y); }
        public static Vector4 w1zz(this Vector4 v) { return new Vector4(v.w, 1, v.z, v.z); }
        public static Vector4 w1zw(this Vector4 v) { return new Vector4(v.w, 1, v.z, v.w); }
        public static Vector4 w1w0(this Vector4 v) { return new Vector4(v.w, 1, v.w, 0); }
        public static Vector4 w1w1(this Vector4 v) { return new Vector4(v.w, 1, v.w, 1); }
        public static Vector4 w1wx(this Vector4 v) { return new Vector4(v.w, 1, v.w, v.x); }
        public static Vector4 w1wy(this Vector4 v) { return new Vector4(v.w, 1, v.w, v.y); }
        public static Vector4 w1wz(this Vector4 v) { return new Vector4(v.w, 1, v.w, v.z); }
        public static Vector4 w1ww(this Vector4 v) { return new Vector4(v.w, 1, v.w, v.w); }
        /// <summary>
        /// From here on, the second slot copies a component instead of writing a constant. With (1,
        /// 2, 3, 4), wx00 gives (4, 1, 0, 0), where the 1 is read from v.x.
        /// </summary>
        public static Vector4 wx00(this Vector4 v) { return new Vector4(v.w, v.x, 0, 0); }
        public static Vector4 wx01(this Vector4 v) { return new Vector4(v.w, v.x, 0, 1); }
        public static Vector4 wx0x(this Vector4 v) { return new Vector4(v.w, v.x, 0, v.x); }
        public static Vector4 wx0y(this Vector4 v) { return new Vector4(v.w, v.x, 0, v.y); }
        public static Vector4 wx0z(this Vector4 v) { return new Vector4(v.w, v.x, 0, v.z); }
        public static Vector4 wx0w(this Vector4 v) { return new Vector4(v.w, v.x, 0, v.w); }
        public static Vector4 wx10(this Vector4 v) { return new Vector4(v.w, v.x, 1, 0); }
        public static Vector4 wx11(this Vector4 v) { return new Vector4(v.w, v.x, 1, 1); }
        public static Vector4 wx1x(this Vector4 v) { return new Vector4(v.w, v.x, 1, v.x); }
        public static Vector4 wx1y(this Vector4 v) { return new Vector4(v.w, v.x, 1, v.y); }
        public static Vector4 wx1z(this Vector4 v) { return new Vector4(v.w, v.x, 1, v.z); }
        public static Vector4 wx1w(this Vector4 v) { return new Vector4(v.w, v.x, 1, v.w); }
        public static Vector4 wxx0(this Vector4 v) { return new Vector4(v.w, v.x, v.x, 0); }
        public static Vector4 wxx1(this Vector4 v) { return new Vector4(v.w, v.x, v.x, 1); }
        /// <summary>
        /// Broadcasts x into the last three slots behind w: (1, 2, 3, 4) gives (4, 1, 1, 1).
        /// </summary>
        public static Vector4 wxxx(this Vector4 v) { return new Vector4(v.w, v.x, v.x, v.x); }
        public static Vector4 wxxy(this Vector4 v) { return new Vector4(v.w, v.x, v.x, v.y); }
        public static Vector4 wxxz(this Vector4 v) { return new Vector4(v.w, v.x, v.x, v.z); }
        public static Vector4 wxxw(this Vector4 v) { return new Vector4(v.w, v.x, v.x, v.w); }
        public static Vector4 wxy0(this Vector4 v) { return new Vector4(v.w, v.x, v.y, 0); }
        public static Vector4 wxy1(this Vector4 v) { return new Vector4(v.w, v.x, v.y, 1); }
        public static Vector4 wxyx(this Vector4 v) { return new Vector4(v.w, v.x, v.y, v.x); }
        public static Vector4 wxyy(this Vector4 v) { return new Vector4(v.w, v.x, v.y, v.y); }
        /// <summary>
        /// Moves every component one slot toward the end and puts w at the front: (1, 2, 3, 4)
        /// becomes (4, 1, 2, 3). Calling it four times in a row returns the original vector,
        /// because each call only reorders values and never rounds them.
        /// </summary>
        public static Vector4 wxyz(this Vector4 v) { return new Vector4(v.w, v.x, v.y, v.z); }
        public static Vector4 wxyw(this Vector4 v) { return new Vector4(v.w, v.x, v.y, v.w); }
        public static Vector4 wxz0(this Vector4 v) { return new Vector4(v.w, v.x, v.z, 0); }
        public static Vector4 wxz1(this Vector4 v) { return new Vector4(v.w, v.x, v.z, 1); }
        public static Vector4 wxzx(this Vector4 v) { return new Vector4(v.w, v.x, v.z, v.x); }
        public static Vector4 wxzy(this Vector4 v) { return new Vector4(v.w, v.x, v.z, v.y); }
        public static Vector4 wxzz(this Vector4 v) { return new Vector4(v.w, v.x, v.z, v.z); }
        public static Vector4 wxzw(this Vector4 v) { return new Vector4(v.w, v.x, v.z, v.w); }
        public static Vector4 wxw0(this Vector4 v) { return new Vector4(v.w, v.x, v.w, 0); }
        public static Vector4 wxw1(this Vector4 v) { return new Vector4(v.w, v.x, v.w, 1); }
        /// <summary>
        /// Alternates w and x: (1, 2, 3, 4) gives (4, 1, 4, 1).
        /// </summary>
        public static Vector4 wxwx(this Vector4 v) { return new Vector4(v.w, v.x, v.w, v.x); }
        public static Vector4 wxwy(this Vector4 v) { return new Vector4(v.w, v.x, v.w, v.y); }
        public static Vector4 wxwz(this Vector4 v) { return new Vector4(v.w, v.x, v.w, v.z); }
        public static Vector4 wxww(this Vector4 v) { return new Vector4(v.w, v.x, v.w, v.w); }
        /// <summary>
        /// First of the wy-led methods. It follows the same pattern as the wx group with y in the
        /// second slot, so (1, 2, 3, 4) gives (4, 2, 0, 0).
        /// </summary>
        public static Vector4 wy00(this Vector4 v) { return new Vector4(v.w, v.y, 0, 0); }
        public static Vector4 wy01(this Vector4 v) { return new Vector4(v.w, v.y, 0, 1); }
        public static Vector4 wy0x(this Vector4 v) { return new Vector4(v.w, v.y, 0, v.x); }
        public static Vector4 wy0y(this Vector4 v) { return new Vector4(v.w, v.y, 0, v.y); }
        public static Vector4 wy0z(this Vector4 v) { return new Vector4(v.w, v.y, 0, v.z); }
        public static Vector4 wy0w(this Vector4 v) { return new Vector4(v.w, v.y, 0, v.w); }
        public static Vector4 wy10(this Vector4 v) { return new Vector4(v.w, v.y, 1, 0); }
        public static Vector4 wy11(this Vector4 v) { return new Vector4(v.w, v.y, 1, 1); }
        public static Vector4 wy1x(this Vector4 v) { return new Vector4(v.w, v.y, 1, v.x); }
        public static Vector4 wy1y(this Vector4 v) { return new Vector4(v.w, v.y, 1, v.y); }
        public static Vector4 wy1z(this Vector4 v) { return new Vector4(v.w, v.y, 1, v.z); }
        public static Vector4 wy1w(this Vector4 v) { return new Vector4(v.w, v.y, 1, v.w); }
        /// <summary>
        /// (1, 2, 3, 4) gives (4, 2, 1, 0), which drops z and writes the other three components in
        /// reverse order.
        /// </summary>
        public static Vector4 wyx0(this Vector4 v) { return new Vector4(v.w, v.y, v.x, 0); }
        public static Vector4 wyx1(this Vector4 v) { return new Vector4(v.w, v.y, v.x, 1); }
        public static Vector4 wyxx(this Vector4 v) { return new Vector4(v.w, v.y, v.x, v.x); }
        public static Vector4 wyxy(this Vector4 v) { return new Vector4(v.w, v.y, v.x, v.y); }
        public static Vector4 wyxz(this Vector4 v) { return new Vector4(v.w, v.y, v.x, v.z); }
        public static Vector4 wyxw(this Vector4 v) { return new Vector4(v.w, v.y, v.x, v.w); }
        public static Vector4 wyy0(this Vector4 v) { return new Vector4(v.w, v.y, v.y, 0); }
        public static Vector4 wyy1(this Vector4 v) { return new Vector4(v.w, v.y, v.y, 1); }
        public static Vector4 wyyx(this Vector4 v) { return new Vector4(v.w, v.y, v.y, v.x); }
        public static Vector4 wyyy(this Vector4 v) { return new Vector4(v.w, v.y, v.y, v.y); }
        /// <summary>
        /// Repeats y in the second and third slots and ends with z: (1, 2, 3, 4) gives (4, 2, 2,
        /// 3).
        /// </summary>
        public static Vector4 wyyz(this Vector4 v) { return new Vector4(v.w, v.y, v.y, v.z); }
        public static Vector4 wyyw(this Vector4 v) { return new Vector4(v.w, v.y, v.y, v.w); }
        public static Vector4 wyz0(this Vector4 v) { return new Vector4(v.w, v.y, v.z, 0); }
        public static Vector4 wyz1(this Vector4 v) { return new Vector4(v.w, v.y, v.z, 1); }
        /// <summary>
        /// (1, 2, 3, 4) gives (4, 2, 3, 1). Each input component appears exactly once, so this is a
        /// pure permutation and the input can be recovered from the result.
        /// </summary>
        public static Vector4 wyzx(this Vector4 v) { return new Vector4(v.w, v.y, v.z, v.x); }
        public static Vector4 wyzy(this Vector4 v) { return new Vector4(v.w, v.y, v.z, v.y); }
        public static Vector4 wyzz(this Vector4 v) { return new Vector4(v.w, v.y, v.z, v.z); }
        public static Vector4 wyzw(this Vector4 v) { return new Vector4(v.w, v.y, v.z, v.w); }
        public static Vector4 wyw0(this Vector4 v) { return new Vector4(v.w, v.y, v.w, 0); }
        public static Vector4 wyw1(this Vector4 v) { return new Vector4(v.w, v.y, v.w, 1); }
        public static Vector4 wywx(this Vector4 v) { return new Vector4(v.w, v.y, v.w, v.x); }
        public static Vector4 wywy(this Vector4 v) { return new Vector4(v.w, v.y, v.w, v.y); }
        public static Vector4 wywz(this Vector4 v) { return new Vector4(v.w, v.y, v.w, v.z); }
        public static Vector4 wyww(this Vector4 v) { return new Vector4(v.w, v.y, v.w, v.w); }
        /// <summary>
        /// First of the wz-led methods: (1, 2, 3, 4) gives (4, 3, 0, 0).
        /// </summary>
        public static Vector4 wz00(this Vector4 v) { return new Vector4(v.w, v.z, 0, 0); }
        public static Vector4 wz01(this Vector4 v) { return new Vector4(v.w, v.z, 0, 1); }
        public static Vector4 wz0x(this Vector4 v) { return new Vector4(v.w, v.z, 0, v.x); }
        public static Vector4 wz0y(this Vector4 v) { return new Vector4(v.w, v.z, 0, v.y); }
        public static Vector4 wz0z(this Vector4 v) { return new Vector4(v.w, v.z, 0, v.z); }
        public static Vector4 wz0w(this Vector4 v) { return new Vector4(v.w, v.z, 0, v.w); }
        public static Vector4 wz10(this Vector4 v) { return new Vector4(v.w, v.z, 1, 0); }
        public static Vector4 wz11(this Vector4 v) { return new Vector4(v.w, v.z, 1, 1); }
        public static Vector4 wz1x(this Vector4 v) { return new Vector4(v.w, v.z, 1, v.x); }
        public static Vector4 wz1y(this Vector4 v) { return new Vector4(v.w, v.z, 1, v.y); }
        public static Vector4 wz1z(this Vector4 v) { return new Vector4(v.w, v.z, 1, v.z); }
        public static Vector4 wz1w(this Vector4 v) { return new Vector4(v.w, v.z, 1, v.w); }
        public static Vector4 wzx0(this Vector4 v) { return new Vector4(v.w, v.z, v.x, 0); }
        public static Vector4 wzx1(this Vector4 v) { return new Vector4(v.w, v.z, v.x, 1); }
        public static Vector4 wzxx(this Vector4 v) { return new Vector4(v.w, v.z, v.x, v.x); }
        /// <summary>
        /// Another full permutation: (1, 2, 3, 4) gives (4, 3, 1, 2), which is zwxy with its first
        /// two slots swapped.
        /// </summary>
        public static Vector4 wzxy(this Vector4 v) { return new Vector4(v.w, v.z, v.x, v.y); }
        public static Vector4 wzxz(this Vector4 v) { return new Vector4(v.w, v.z, v.x, v.z); }
        public static Vector4 wzxw(this Vector4 v) { return new Vector4(v.w, v.z, v.x, v.w); }
        /// <summary>
        /// (1, 2, 3, 4) gives (4, 3, 2, 0). The result lists w, z, y, the reverse of their input
        /// order, and puts the constant 0 where x would go.
        /// </summary>
        public static Vector4 wzy0(this Vector4 v) { return new Vector4(v.w, v.z, v.y, 0); }
    }
}
