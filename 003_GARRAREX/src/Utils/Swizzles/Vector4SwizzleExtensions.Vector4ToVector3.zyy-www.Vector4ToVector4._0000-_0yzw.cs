/*
 * Builds new Unity vectors by rearranging the components of a Vector4 into a Vector3 or Vector4,
 * using the shader-style swizzle convention. Each letter of a method's name, read left to right,
 * gives one output component: x, y, z or w copies that component of the input, and 0 or 1 places
 * that constant. Each method is a single constructor call with no shared state and no required
 * call order. Because v is a struct passed by value, the receiver is never changed. Methods are
 * declared in a fixed order in which each output slot cycles through 0, 1, x, y, z, w, so a
 * combination can be found by counting along that sequence.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Vector4SwizzleExtensions
    {
        /// <summary>
        /// Three-letter names return a Vector3 built from the input's components; with v = (1, 2,
        /// 3, 4), zyy gives (3, 2, 2), because slot one reads z and slots two and three both read
        /// y. Any letter may repeat and any may be absent, so w can land in any output slot, unlike
        /// Unity's implicit Vector4-to-Vector3 conversion, which keeps x, y, z and drops w.
        /// </summary>
        public static Vector3 zyy(this Vector4 v) { return new Vector3(v.z, v.y, v.y); }
        public static Vector3 zyz(this Vector4 v) { return new Vector3(v.z, v.y, v.z); }
        public static Vector3 zyw(this Vector4 v) { return new Vector3(v.z, v.y, v.w); }
        /// <summary>
        /// A digit in the name is a literal, not a component: the int constants 0 and 1 are
        /// converted implicitly to float by the Vector3 constructor, so zz0 with v = (1, 2, 3, 4)
        /// gives (3, 3, 0) whatever the input holds in that slot.
        /// </summary>
        public static Vector3 zz0(this Vector4 v) { return new Vector3(v.z, v.z, 0); }
        public static Vector3 zz1(this Vector4 v) { return new Vector3(v.z, v.z, 1); }
        public static Vector3 zzx(this Vector4 v) { return new Vector3(v.z, v.z, v.x); }
        public static Vector3 zzy(this Vector4 v) { return new Vector3(v.z, v.z, v.y); }
        public static Vector3 zzz(this Vector4 v) { return new Vector3(v.z, v.z, v.z); }
        public static Vector3 zzw(this Vector4 v) { return new Vector3(v.z, v.z, v.w); }
        /// <summary>
        /// Here the second slot reads w, so w survives into the Vector3; with v = (1, 2, 3, 4), zwx
        /// gives (3, 4, 1).
        /// </summary>
        public static Vector3 zw0(this Vector4 v) { return new Vector3(v.z, v.w, 0); }
        public static Vector3 zw1(this Vector4 v) { return new Vector3(v.z, v.w, 1); }
        public static Vector3 zwx(this Vector4 v) { return new Vector3(v.z, v.w, v.x); }
        public static Vector3 zwy(this Vector4 v) { return new Vector3(v.z, v.w, v.y); }
        public static Vector3 zwz(this Vector4 v) { return new Vector3(v.z, v.w, v.z); }
        public static Vector3 zww(this Vector4 v) { return new Vector3(v.z, v.w, v.w); }
        /// <summary>
        /// Methods beginning with w put the input's fourth component first. Because 0 and 1 come
        /// before the letters in the cycle, the block starts with w00 and w01, where only the first
        /// slot depends on v: v = (1, 2, 3, 4) gives (4, 0, 0) and (4, 0, 1).
        /// </summary>
        public static Vector3 w00(this Vector4 v) { return new Vector3(v.w, 0, 0); }
        public static Vector3 w01(this Vector4 v) { return new Vector3(v.w, 0, 1); }
        public static Vector3 w0x(this Vector4 v) { return new Vector3(v.w, 0, v.x); }
        public static Vector3 w0y(this Vector4 v) { return new Vector3(v.w, 0, v.y); }
        public static Vector3 w0z(this Vector4 v) { return new Vector3(v.w, 0, v.z); }
        public static Vector3 w0w(this Vector4 v) { return new Vector3(v.w, 0, v.w); }
        /// <summary>
        /// Second slot fixed at 1 instead of 0; w1z with v = (1, 2, 3, 4) yields (4, 1, 3).
        /// </summary>
        public static Vector3 w10(this Vector4 v) { return new Vector3(v.w, 1, 0); }
        public static Vector3 w11(this Vector4 v) { return new Vector3(v.w, 1, 1); }
        public static Vector3 w1x(this Vector4 v) { return new Vector3(v.w, 1, v.x); }
        public static Vector3 w1y(this Vector4 v) { return new Vector3(v.w, 1, v.y); }
        public static Vector3 w1z(this Vector4 v) { return new Vector3(v.w, 1, v.z); }
        public static Vector3 w1w(this Vector4 v) { return new Vector3(v.w, 1, v.w); }
        /// <summary>
        /// From here the second slot reads a component; wxy with v = (1, 2, 3, 4) yields (4, 1, 2),
        /// moving w to the front and dropping z.
        /// </summary>
        public static Vector3 wx0(this Vector4 v) { return new Vector3(v.w, v.x, 0); }
        public static Vector3 wx1(this Vector4 v) { return new Vector3(v.w, v.x, 1); }
        public static Vector3 wxx(this Vector4 v) { return new Vector3(v.w, v.x, v.x); }
        public static Vector3 wxy(this Vector4 v) { return new Vector3(v.w, v.x, v.y); }
        public static Vector3 wxz(this Vector4 v) { return new Vector3(v.w, v.x, v.z); }
        public static Vector3 wxw(this Vector4 v) { return new Vector3(v.w, v.x, v.w); }
        /// <summary>
        /// wyz keeps y and z in order behind w; with v = (1, 2, 3, 4) it gives (4, 2, 3).
        /// </summary>
        public static Vector3 wy0(this Vector4 v) { return new Vector3(v.w, v.y, 0); }
        public static Vector3 wy1(this Vector4 v) { return new Vector3(v.w, v.y, 1); }
        public static Vector3 wyx(this Vector4 v) { return new Vector3(v.w, v.y, v.x); }
        public static Vector3 wyy(this Vector4 v) { return new Vector3(v.w, v.y, v.y); }
        public static Vector3 wyz(this Vector4 v) { return new Vector3(v.w, v.y, v.z); }
        public static Vector3 wyw(this Vector4 v) { return new Vector3(v.w, v.y, v.w); }
        /// <summary>
        /// wzy gives (4, 3, 2) for v = (1, 2, 3, 4), reading w, z and y in reverse order.
        /// </summary>
        public static Vector3 wz0(this Vector4 v) { return new Vector3(v.w, v.z, 0); }
        public static Vector3 wz1(this Vector4 v) { return new Vector3(v.w, v.z, 1); }
        public static Vector3 wzx(this Vector4 v) { return new Vector3(v.w, v.z, v.x); }
        public static Vector3 wzy(this Vector4 v) { return new Vector3(v.w, v.z, v.y); }
        public static Vector3 wzz(this Vector4 v) { return new Vector3(v.w, v.z, v.z); }
        public static Vector3 wzw(this Vector4 v) { return new Vector3(v.w, v.z, v.w); }
        /// <summary>
        /// Double-w names repeat the fourth component; ww1 with v = (1, 2, 3, 4) gives (4, 4, 1).
        /// </summary>
        public static Vector3 ww0(this Vector4 v) { return new Vector3(v.w, v.w, 0); }
        public static Vector3 ww1(this Vector4 v) { return new Vector3(v.w, v.w, 1); }
        public static Vector3 wwx(this Vector4 v) { return new Vector3(v.w, v.w, v.x); }
        public static Vector3 wwy(this Vector4 v) { return new Vector3(v.w, v.w, v.y); }
        public static Vector3 wwz(this Vector4 v) { return new Vector3(v.w, v.w, v.z); }
        /// <summary>
        /// www is the last three-letter name in the sequence and copies w into every slot, giving
        /// (4, 4, 4) for v = (1, 2, 3, 4).
        /// </summary>
        public static Vector3 www(this Vector4 v) { return new Vector3(v.w, v.w, v.w); }
        /// <summary>
        /// Four-character names return a Vector4 and begin with an underscore because a C#
        /// identifier cannot start with a digit; the underscore is not a slot, so _0000 still
        /// describes four output components. _0000 reads nothing from v and returns the same value
        /// as Vector4.zero whatever the receiver holds.
        /// </summary>
        public static Vector4 _0000(this Vector4 v) { return new Vector4(0, 0, 0, 0); }
        /// <summary>
        /// Another constant result independent of v: zeros in x, y and z and 1 in w.
        /// </summary>
        public static Vector4 _0001(this Vector4 v) { return new Vector4(0, 0, 0, 1); }
        /// <summary>
        /// With the first three slots fixed at 0, only the last slot varies; _000z with v = (1, 2,
        /// 3, 4) gives (0, 0, 0, 3).
        /// </summary>
        public static Vector4 _000x(this Vector4 v) { return new Vector4(0, 0, 0, v.x); }
        public static Vector4 _000y(this Vector4 v) { return new Vector4(0, 0, 0, v.y); }
        public static Vector4 _000z(this Vector4 v) { return new Vector4(0, 0, 0, v.z); }
        public static Vector4 _000w(this Vector4 v) { return new Vector4(0, 0, 0, v.w); }
        public static Vector4 _0010(this Vector4 v) { return new Vector4(0, 0, 1, 0); }
        public static Vector4 _0011(this Vector4 v) { return new Vector4(0, 0, 1, 1); }
        public static Vector4 _001x(this Vector4 v) { return new Vector4(0, 0, 1, v.x); }
        public static Vector4 _001y(this Vector4 v) { return new Vector4(0, 0, 1, v.y); }
        public static Vector4 _001z(this Vector4 v) { return new Vector4(0, 0, 1, v.z); }
        public static Vector4 _001w(this Vector4 v) { return new Vector4(0, 0, 1, v.w); }
        /// <summary>
        /// Third slot now reads a component; _00xw with v = (1, 2, 3, 4) gives (0, 0, 1, 4).
        /// </summary>
        public static Vector4 _00x0(this Vector4 v) { return new Vector4(0, 0, v.x, 0); }
        public static Vector4 _00x1(this Vector4 v) { return new Vector4(0, 0, v.x, 1); }
        public static Vector4 _00xx(this Vector4 v) { return new Vector4(0, 0, v.x, v.x); }
        public static Vector4 _00xy(this Vector4 v) { return new Vector4(0, 0, v.x, v.y); }
        public static Vector4 _00xz(this Vector4 v) { return new Vector4(0, 0, v.x, v.z); }
        public static Vector4 _00xw(this Vector4 v) { return new Vector4(0, 0, v.x, v.w); }
        public static Vector4 _00y0(this Vector4 v) { return new Vector4(0, 0, v.y, 0); }
        public static Vector4 _00y1(this Vector4 v) { return new Vector4(0, 0, v.y, 1); }
        public static Vector4 _00yx(this Vector4 v) { return new Vector4(0, 0, v.y, v.x); }
        public static Vector4 _00yy(this Vector4 v) { return new Vector4(0, 0, v.y, v.y); }
        public static Vector4 _00yz(this Vector4 v) { return new Vector4(0, 0, v.y, v.z); }
        public static Vector4 _00yw(this Vector4 v) { return new Vector4(0, 0, v.y, v.w); }
        public static Vector4 _00z0(this Vector4 v) { return new Vector4(0, 0, v.z, 0); }
        public static Vector4 _00z1(this Vector4 v) { return new Vector4(0, 0, v.z, 1); }
        public static Vector4 _00zx(this Vector4 v) { return new Vector4(0, 0, v.z, v.x); }
        public static Vector4 _00zy(this Vector4 v) { return new Vector4(0, 0, v.z, v.y); }
        public static Vector4 _00zz(this Vector4 v) { return new Vector4(0, 0, v.z, v.z); }
        /// <summary>
        /// _00zw keeps z and w in their own positions and zeroes x and y, so v = (1, 2, 3, 4) gives
        /// (0, 0, 3, 4).
        /// </summary>
        public static Vector4 _00zw(this Vector4 v) { return new Vector4(0, 0, v.z, v.w); }
        public static Vector4 _00w0(this Vector4 v) { return new Vector4(0, 0, v.w, 0); }
        public static Vector4 _00w1(this Vector4 v) { return new Vector4(0, 0, v.w, 1); }
        public static Vector4 _00wx(this Vector4 v) { return new Vector4(0, 0, v.w, v.x); }
        public static Vector4 _00wy(this Vector4 v) { return new Vector4(0, 0, v.w, v.y); }
        public static Vector4 _00wz(this Vector4 v) { return new Vector4(0, 0, v.w, v.z); }
        public static Vector4 _00ww(this Vector4 v) { return new Vector4(0, 0, v.w, v.w); }
        /// <summary>
        /// Second slot fixed at 1; the last two slots cycle through 0, 1, x, y, z, w as before, so
        /// _0101 gives (0, 1, 0, 1) for any v.
        /// </summary>
        public static Vector4 _0100(this Vector4 v) { return new Vector4(0, 1, 0, 0); }
        public static Vector4 _0101(this Vector4 v) { return new Vector4(0, 1, 0, 1); }
        public static Vector4 _010x(this Vector4 v) { return new Vector4(0, 1, 0, v.x); }
        public static Vector4 _010y(this Vector4 v) { return new Vector4(0, 1, 0, v.y); }
        public static Vector4 _010z(this Vector4 v) { return new Vector4(0, 1, 0, v.z); }
        public static Vector4 _010w(this Vector4 v) { return new Vector4(0, 1, 0, v.w); }
        public static Vector4 _0110(this Vector4 v) { return new Vector4(0, 1, 1, 0); }
        public static Vector4 _0111(this Vector4 v) { return new Vector4(0, 1, 1, 1); }
        public static Vector4 _011x(this Vector4 v) { return new Vector4(0, 1, 1, v.x); }
        public static Vector4 _011y(this Vector4 v) { return new Vector4(0, 1, 1, v.y); }
        public static Vector4 _011z(this Vector4 v) { return new Vector4(0, 1, 1, v.z); }
        public static Vector4 _011w(this Vector4 v) { return new Vector4(0, 1, 1, v.w); }
        /// <summary>
        /// _01xw with v = (1, 2, 3, 4) gives (0, 1, 1, 4); the 1 in slot two is the constant, while
        /// the 1 in slot three is the input's x.
        /// </summary>
        public static Vector4 _01x0(this Vector4 v) { return new Vector4(0, 1, v.x, 0); }
        public static Vector4 _01x1(this Vector4 v) { return new Vector4(0, 1, v.x, 1); }
        public static Vector4 _01xx(this Vector4 v) { return new Vector4(0, 1, v.x, v.x); }
        public static Vector4 _01xy(this Vector4 v) { return new Vector4(0, 1, v.x, v.y); }
        public static Vector4 _01xz(this Vector4 v) { return new Vector4(0, 1, v.x, v.z); }
        public static Vector4 _01xw(this Vector4 v) { return new Vector4(0, 1, v.x, v.w); }
        public static Vector4 _01y0(this Vector4 v) { return new Vector4(0, 1, v.y, 0); }
        public static Vector4 _01y1(this Vector4 v) { return new Vector4(0, 1, v.y, 1); }
        public static Vector4 _01yx(this Vector4 v) { return new Vector4(0, 1, v.y, v.x); }
        public static Vector4 _01yy(this Vector4 v) { return new Vector4(0, 1, v.y, v.y); }
        public static Vector4 _01yz(this Vector4 v) { return new Vector4(0, 1, v.y, v.z); }
        public static Vector4 _01yw(this Vector4 v) { return new Vector4(0, 1, v.y, v.w); }
        public static Vector4 _01z0(this Vector4 v) { return new Vector4(0, 1, v.z, 0); }
        public static Vector4 _01z1(this Vector4 v) { return new Vector4(0, 1, v.z, 1); }
        public static Vector4 _01zx(this Vector4 v) { return new Vector4(0, 1, v.z, v.x); }
        public static Vector4 _01zy(this Vector4 v) { return new Vector4(0, 1, v.z, v.y); }
        public static Vector4 _01zz(this Vector4 v) { return new Vector4(0, 1, v.z, v.z); }
        public static Vector4 _01zw(this Vector4 v) { return new Vector4(0, 1, v.z, v.w); }
        public static Vector4 _01w0(this Vector4 v) { return new Vector4(0, 1, v.w, 0); }
        public static Vector4 _01w1(this Vector4 v) { return new Vector4(0, 1, v.w, 1); }
        public static Vector4 _01wx(this Vector4 v) { return new Vector4(0, 1, v.w, v.x); }
        public static Vector4 _01wy(this Vector4 v) { return new Vector4(0, 1, v.w, v.y); }
        public static Vector4 _01wz(this Vector4 v) { return new Vector4(0, 1, v.w, v.z); }
        public static Vector4 _01ww(this Vector4 v) { return new Vector4(0, 1, v.w, v.w); }
        /// <summary>
        /// Second slot reads x, which moves x out of its own position; _0x00 with v = (1, 2, 3, 4)
        /// gives (0, 1, 0, 0).
        /// </summary>
        public static Vector4 _0x00(this Vector4 v) { return new Vector4(0, v.x, 0, 0); }
        public static Vector4 _0x01(this Vector4 v) { return new Vector4(0, v.x, 0, 1); }
        public static Vector4 _0x0x(this Vector4 v) { return new Vector4(0, v.x, 0, v.x); }
        public static Vector4 _0x0y(this Vector4 v) { return new Vector4(0, v.x, 0, v.y); }
        public static Vector4 _0x0z(this Vector4 v) { return new Vector4(0, v.x, 0, v.z); }
        public static Vector4 _0x0w(this Vector4 v) { return new Vector4(0, v.x, 0, v.w); }
        public static Vector4 _0x10(this Vector4 v) { return new Vector4(0, v.x, 1, 0); }
        public static Vector4 _0x11(this Vector4 v) { return new Vector4(0, v.x, 1, 1); }
        public static Vector4 _0x1x(this Vector4 v) { return new Vector4(0, v.x, 1, v.x); }
        public static Vector4 _0x1y(this Vector4 v) { return new Vector4(0, v.x, 1, v.y); }
        public static Vector4 _0x1z(this Vector4 v) { return new Vector4(0, v.x, 1, v.z); }
        public static Vector4 _0x1w(this Vector4 v) { return new Vector4(0, v.x, 1, v.w); }
        public static Vector4 _0xx0(this Vector4 v) { return new Vector4(0, v.x, v.x, 0); }
        public static Vector4 _0xx1(this Vector4 v) { return new Vector4(0, v.x, v.x, 1); }
        public static Vector4 _0xxx(this Vector4 v) { return new Vector4(0, v.x, v.x, v.x); }
        public static Vector4 _0xxy(this Vector4 v) { return new Vector4(0, v.x, v.x, v.y); }
        public static Vector4 _0xxz(this Vector4 v) { return new Vector4(0, v.x, v.x, v.z); }
        public static Vector4 _0xxw(this Vector4 v) { return new Vector4(0, v.x, v.x, v.w); }
        public static Vector4 _0xy0(this Vector4 v) { return new Vector4(0, v.x, v.y, 0); }
        public static Vector4 _0xy1(this Vector4 v) { return new Vector4(0, v.x, v.y, 1); }
        public static Vector4 _0xyx(this Vector4 v) { return new Vector4(0, v.x, v.y, v.x); }
        public static Vector4 _0xyy(this Vector4 v) { return new Vector4(0, v.x, v.y, v.y); }
        /// <summary>
        /// _0xyz shifts each component one slot toward w, inserting 0 at the front and dropping w:
        /// v = (1, 2, 3, 4) gives (0, 1, 2, 3).
        /// </summary>
        public static Vector4 _0xyz(this Vector4 v) { return new Vector4(0, v.x, v.y, v.z); }
        public static Vector4 _0xyw(this Vector4 v) { return new Vector4(0, v.x, v.y, v.w); }
        public static Vector4 _0xz0(this Vector4 v) { return new Vector4(0, v.x, v.z, 0); }
        public static Vector4 _0xz1(this Vector4 v) { return new Vector4(0, v.x, v.z, 1); }
        public static Vector4 _0xzx(this Vector4 v) { return new Vector4(0, v.x, v.z, v.x); }
        public static Vector4 _0xzy(this Vector4 v) { return new Vector4(0, v.x, v.z, v.y); }
        public static Vector4 _0xzz(this Vector4 v) { return new Vector4(0, v.x, v.z, v.z); }
        public static Vector4 _0xzw(this Vector4 v) { return new Vector4(0, v.x, v.z, v.w); }
        public static Vector4 _0xw0(this Vector4 v) { return new Vector4(0, v.x, v.w, 0); }
        public static Vector4 _0xw1(this Vector4 v) { return new Vector4(0, v.x, v.w, 1); }
        public static Vector4 _0xwx(this Vector4 v) { return new Vector4(0, v.x, v.w, v.x); }
        public static Vector4 _0xwy(this Vector4 v) { return new Vector4(0, v.x, v.w, v.y); }
        public static Vector4 _0xwz(this Vector4 v) { return new Vector4(0, v.x, v.w, v.z); }
        public static Vector4 _0xww(this Vector4 v) { return new Vector4(0, v.x, v.w, v.w); }
        /// <summary>
        /// Second slot reads y, its own position, so names here keep y where the input had it;
        /// _0y0w gives (0, 2, 0, 4) for v = (1, 2, 3, 4).
        /// </summary>
        public static Vector4 _0y00(this Vector4 v) { return new Vector4(0, v.y, 0, 0); }
        public static Vector4 _0y01(this Vector4 v) { return new Vector4(0, v.y, 0, 1); }
        public static Vector4 _0y0x(this Vector4 v) { return new Vector4(0, v.y, 0, v.x); }
        public static Vector4 _0y0y(this Vector4 v) { return new Vector4(0, v.y, 0, v.y); }
        public static Vector4 _0y0z(this Vector4 v) { return new Vector4(0, v.y, 0, v.z); }
        public static Vector4 _0y0w(this Vector4 v) { return new Vector4(0, v.y, 0, v.w); }
        public static Vector4 _0y10(this Vector4 v) { return new Vector4(0, v.y, 1, 0); }
        public static Vector4 _0y11(this Vector4 v) { return new Vector4(0, v.y, 1, 1); }
        public static Vector4 _0y1x(this Vector4 v) { return new Vector4(0, v.y, 1, v.x); }
        public static Vector4 _0y1y(this Vector4 v) { return new Vector4(0, v.y, 1, v.y); }
        public static Vector4 _0y1z(this Vector4 v) { return new Vector4(0, v.y, 1, v.z); }
        public static Vector4 _0y1w(this Vector4 v) { return new Vector4(0, v.y, 1, v.w); }
        /// <summary>
        /// _0yx1 places y and x into slots two and three in swapped order and fixes w at 1: (0, 2,
        /// 1, 1) for v = (1, 2, 3, 4).
        /// </summary>
        public static Vector4 _0yx0(this Vector4 v) { return new Vector4(0, v.y, v.x, 0); }
        public static Vector4 _0yx1(this Vector4 v) { return new Vector4(0, v.y, v.x, 1); }
        public static Vector4 _0yxx(this Vector4 v) { return new Vector4(0, v.y, v.x, v.x); }
        public static Vector4 _0yxy(this Vector4 v) { return new Vector4(0, v.y, v.x, v.y); }
        public static Vector4 _0yxz(this Vector4 v) { return new Vector4(0, v.y, v.x, v.z); }
        public static Vector4 _0yxw(this Vector4 v) { return new Vector4(0, v.y, v.x, v.w); }
        public static Vector4 _0yy0(this Vector4 v) { return new Vector4(0, v.y, v.y, 0); }
        public static Vector4 _0yy1(this Vector4 v) { return new Vector4(0, v.y, v.y, 1); }
        public static Vector4 _0yyx(this Vector4 v) { return new Vector4(0, v.y, v.y, v.x); }
        public static Vector4 _0yyy(this Vector4 v) { return new Vector4(0, v.y, v.y, v.y); }
        public static Vector4 _0yyz(this Vector4 v) { return new Vector4(0, v.y, v.y, v.z); }
        public static Vector4 _0yyw(this Vector4 v) { return new Vector4(0, v.y, v.y, v.w); }
        public static Vector4 _0yz0(this Vector4 v) { return new Vector4(0, v.y, v.z, 0); }
        public static Vector4 _0yz1(this Vector4 v) { return new Vector4(0, v.y, v.z, 1); }
        public static Vector4 _0yzx(this Vector4 v) { return new Vector4(0, v.y, v.z, v.x); }
        public static Vector4 _0yzy(this Vector4 v) { return new Vector4(0, v.y, v.z, v.y); }
        public static Vector4 _0yzz(this Vector4 v) { return new Vector4(0, v.y, v.z, v.z); }
        /// <summary>
        /// Last name in this sequence; _0yzw returns a copy of v with only x replaced by 0, so v =
        /// (1, 2, 3, 4) gives (0, 2, 3, 4), and NaN or infinite values in y, z or w pass through
        /// unchanged because no arithmetic is done.
        /// </summary>
        public static Vector4 _0yzw(this Vector4 v) { return new Vector4(0, v.y, v.z, v.w); }
    }
}
