/*
 * Builds new Vector4 values by choosing, for each of the four output slots in turn, one of the
 * input's x, y, z or w components or the constant 0 or 1. Every method is a stateless extension on
 * Vector4. The characters after the underscore name the output slots in order, so v._0zxy() yields
 * (0, v.z, v.x, v.y). Vector4 is a struct, so the receiver arrives as a copy and is never changed.
 * The methods are sorted so that each name position cycles through 0, 1, x, y, z, w, which makes a
 * wanted combination easy to find and a new one easy to place.
 */
using UnityEngine;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Vector4SwizzleExtensions
    {
        //=0
        public static Vector4 _0yw0(this Vector4 v) => new Vector4(0f, v.y, v.w, 0f);
        /// <summary>
        /// For v = (2, 3, 4, 5) this returns (0, 3, 5, 1). Slot one is the literal zero, slot two
        /// copies y, slot three copies w, and the last slot holds 1 where _0yw0 holds 0. That final
        /// digit is the only difference between the two methods.
        /// </summary>
        public static Vector4 _0yw1(this Vector4 v) => new Vector4(0f, v.y, v.w, 1f);
        public static Vector4 _0ywx(this Vector4 v) => new Vector4(0f, v.y, v.w, v.x);
        public static Vector4 _0ywy(this Vector4 v) => new Vector4(0f, v.y, v.w, v.y);
        public static Vector4 _0ywz(this Vector4 v) => new Vector4(0f, v.y, v.w, v.z);
        public static Vector4 _0yww(this Vector4 v) => new Vector4(0f, v.y, v.w, v.w);
        /// <summary>
        /// The leading underscore is required because a C# identifier cannot begin with a digit. A
        /// slot filled by a literal reads nothing from v, so _0z00 reads only z. For v = (2, 3, 4,
        /// 5) it gives (0, 4, 0, 0). An input whose x, y and w are NaN would still produce a clean
        /// result here, because those fields are never touched.
        /// </summary>
        public static Vector4 _0z00(this Vector4 v) => new Vector4(0f, v.z, 0f, 0f);
        public static Vector4 _0z01(this Vector4 v) => new Vector4(0f, v.z, 0f, 1f);
        public static Vector4 _0z0x(this Vector4 v) => new Vector4(0f, v.z, 0f, v.x);
        public static Vector4 _0z0y(this Vector4 v) => new Vector4(0f, v.z, 0f, v.y);
        public static Vector4 _0z0z(this Vector4 v) => new Vector4(0f, v.z, 0f, v.z);
        public static Vector4 _0z0w(this Vector4 v) => new Vector4(0f, v.z, 0f, v.w);
        /// <summary>
        /// The digits in a name stand only for the float literals 0f and 1f, never for components.
        /// So _0z11 applied to (2, 3, 4, 5) gives (0, 4, 1, 1), whatever the input's w holds.
        /// </summary>
        public static Vector4 _0z10(this Vector4 v) => new Vector4(0f, v.z, 1f, 0f);
        public static Vector4 _0z11(this Vector4 v) => new Vector4(0f, v.z, 1f, 1f);
        public static Vector4 _0z1x(this Vector4 v) => new Vector4(0f, v.z, 1f, v.x);
        public static Vector4 _0z1y(this Vector4 v) => new Vector4(0f, v.z, 1f, v.y);
        public static Vector4 _0z1z(this Vector4 v) => new Vector4(0f, v.z, 1f, v.z);
        public static Vector4 _0z1w(this Vector4 v) => new Vector4(0f, v.z, 1f, v.w);
        /// <summary>
        /// Slots may take components out of their original order: _0zx0 places z before x, so (2,
        /// 3, 4, 5) becomes (0, 4, 2, 0). Only field reads and the constructor are involved, with
        /// no arithmetic. Values therefore pass through bit for bit, and NaN, infinities and signed
        /// zeros reach the output unchanged.
        /// </summary>
        public static Vector4 _0zx0(this Vector4 v) => new Vector4(0f, v.z, v.x, 0f);
        public static Vector4 _0zx1(this Vector4 v) => new Vector4(0f, v.z, v.x, 1f);
        public static Vector4 _0zxx(this Vector4 v) => new Vector4(0f, v.z, v.x, v.x);
        public static Vector4 _0zxy(this Vector4 v) => new Vector4(0f, v.z, v.x, v.y);
        public static Vector4 _0zxz(this Vector4 v) => new Vector4(0f, v.z, v.x, v.z);
        public static Vector4 _0zxw(this Vector4 v) => new Vector4(0f, v.z, v.x, v.w);
        public static Vector4 _0zy0(this Vector4 v) => new Vector4(0f, v.z, v.y, 0f);
        public static Vector4 _0zy1(this Vector4 v) => new Vector4(0f, v.z, v.y, 1f);
        public static Vector4 _0zyx(this Vector4 v) => new Vector4(0f, v.z, v.y, v.x);
        public static Vector4 _0zyy(this Vector4 v) => new Vector4(0f, v.z, v.y, v.y);
        public static Vector4 _0zyz(this Vector4 v) => new Vector4(0f, v.z, v.y, v.z);
        public static Vector4 _0zyw(this Vector4 v) => new Vector4(0f, v.z, v.y, v.w);
        /// <summary>
        /// A component may fill more than one slot. _0zz0 copies z twice, so (2, 3, 4, 5) gives (0,
        /// 4, 4, 0). Nothing guards against repeats, and nothing needs to, since reading the same
        /// field twice has no side effect.
        /// </summary>
        public static Vector4 _0zz0(this Vector4 v) => new Vector4(0f, v.z, v.z, 0f);
        public static Vector4 _0zz1(this Vector4 v) => new Vector4(0f, v.z, v.z, 1f);
        public static Vector4 _0zzx(this Vector4 v) => new Vector4(0f, v.z, v.z, v.x);
        public static Vector4 _0zzy(this Vector4 v) => new Vector4(0f, v.z, v.z, v.y);
        public static Vector4 _0zzz(this Vector4 v) => new Vector4(0f, v.z, v.z, v.z);
        public static Vector4 _0zzw(this Vector4 v) => new Vector4(0f, v.z, v.z, v.w);
        /// <summary>
        /// The names in this run follow the same pattern as the y and z runs above: the third slot
        /// fixed at w and the fourth cycling 0, 1, x, y, z, w. So _0zwx on (2, 3, 4, 5) gives (0,
        /// 4, 5, 2).
        /// </summary>
        public static Vector4 _0zw0(this Vector4 v) => new Vector4(0f, v.z, v.w, 0f);
        public static Vector4 _0zw1(this Vector4 v) => new Vector4(0f, v.z, v.w, 1f);
        public static Vector4 _0zwx(this Vector4 v) => new Vector4(0f, v.z, v.w, v.x);
        public static Vector4 _0zwy(this Vector4 v) => new Vector4(0f, v.z, v.w, v.y);
        public static Vector4 _0zwz(this Vector4 v) => new Vector4(0f, v.z, v.w, v.z);
        public static Vector4 _0zww(this Vector4 v) => new Vector4(0f, v.z, v.w, v.w);
        /// <summary>
        /// From here the second slot copies w, and slots three and four again cycle through 0, 1,
        /// x, y, z, w. For example, _0w0y on (2, 3, 4, 5) yields (0, 5, 0, 3).
        /// </summary>
        public static Vector4 _0w00(this Vector4 v) => new Vector4(0f, v.w, 0f, 0f);
        public static Vector4 _0w01(this Vector4 v) => new Vector4(0f, v.w, 0f, 1f);
        public static Vector4 _0w0x(this Vector4 v) => new Vector4(0f, v.w, 0f, v.x);
        public static Vector4 _0w0y(this Vector4 v) => new Vector4(0f, v.w, 0f, v.y);
        public static Vector4 _0w0z(this Vector4 v) => new Vector4(0f, v.w, 0f, v.z);
        public static Vector4 _0w0w(this Vector4 v) => new Vector4(0f, v.w, 0f, v.w);
        public static Vector4 _0w10(this Vector4 v) => new Vector4(0f, v.w, 1f, 0f);
        public static Vector4 _0w11(this Vector4 v) => new Vector4(0f, v.w, 1f, 1f);
        public static Vector4 _0w1x(this Vector4 v) => new Vector4(0f, v.w, 1f, v.x);
        public static Vector4 _0w1y(this Vector4 v) => new Vector4(0f, v.w, 1f, v.y);
        public static Vector4 _0w1z(this Vector4 v) => new Vector4(0f, v.w, 1f, v.z);
        public static Vector4 _0w1w(this Vector4 v) => new Vector4(0f, v.w, 1f, v.w);
        /// <summary>
        /// _0wxy moves w ahead of x and y, so (2, 3, 4, 5) becomes (0, 5, 2, 3). The z value is
        /// dropped entirely, because no slot names it.
        /// </summary>
        public static Vector4 _0wx0(this Vector4 v) => new Vector4(0f, v.w, v.x, 0f);
        public static Vector4 _0wx1(this Vector4 v) => new Vector4(0f, v.w, v.x, 1f);
        public static Vector4 _0wxx(this Vector4 v) => new Vector4(0f, v.w, v.x, v.x);
        public static Vector4 _0wxy(this Vector4 v) => new Vector4(0f, v.w, v.x, v.y);
        public static Vector4 _0wxz(this Vector4 v) => new Vector4(0f, v.w, v.x, v.z);
        public static Vector4 _0wxw(this Vector4 v) => new Vector4(0f, v.w, v.x, v.w);
        public static Vector4 _0wy0(this Vector4 v) => new Vector4(0f, v.w, v.y, 0f);
        public static Vector4 _0wy1(this Vector4 v) => new Vector4(0f, v.w, v.y, 1f);
        /// <summary>
        /// Swaps may run against the input order in both late slots: _0wyx on (2, 3, 4, 5) gives
        /// (0, 5, 3, 2), with y and x reversed relative to the receiver.
        /// </summary>
        public static Vector4 _0wyx(this Vector4 v) => new Vector4(0f, v.w, v.y, v.x);
        public static Vector4 _0wyy(this Vector4 v) => new Vector4(0f, v.w, v.y, v.y);
        public static Vector4 _0wyz(this Vector4 v) => new Vector4(0f, v.w, v.y, v.z);
        public static Vector4 _0wyw(this Vector4 v) => new Vector4(0f, v.w, v.y, v.w);
        public static Vector4 _0wz0(this Vector4 v) => new Vector4(0f, v.w, v.z, 0f);
        public static Vector4 _0wz1(this Vector4 v) => new Vector4(0f, v.w, v.z, 1f);
        public static Vector4 _0wzx(this Vector4 v) => new Vector4(0f, v.w, v.z, v.x);
        public static Vector4 _0wzy(this Vector4 v) => new Vector4(0f, v.w, v.z, v.y);
        public static Vector4 _0wzz(this Vector4 v) => new Vector4(0f, v.w, v.z, v.z);
        public static Vector4 _0wzw(this Vector4 v) => new Vector4(0f, v.w, v.z, v.w);
        /// <summary>
        /// With w in both middle slots, the fourth character alone decides the tail. _0ww1 on (2,
        /// 3, 4, 5) gives (0, 5, 5, 1).
        /// </summary>
        public static Vector4 _0ww0(this Vector4 v) => new Vector4(0f, v.w, v.w, 0f);
        public static Vector4 _0ww1(this Vector4 v) => new Vector4(0f, v.w, v.w, 1f);
        public static Vector4 _0wwx(this Vector4 v) => new Vector4(0f, v.w, v.w, v.x);
        public static Vector4 _0wwy(this Vector4 v) => new Vector4(0f, v.w, v.w, v.y);
        public static Vector4 _0wwz(this Vector4 v) => new Vector4(0f, v.w, v.w, v.z);
        /// <summary>
        /// This method ignores x, y and z: (2, 3, 4, 5) and (9, 9, 9, 5) both produce (0, 5, 5, 5).
        /// It is the last entry whose first slot is 0.
        /// </summary>
        public static Vector4 _0www(this Vector4 v) => new Vector4(0f, v.w, v.w, v.w);
        //=1
        public static Vector4 _1000(this Vector4 v) => new Vector4(1f, 0f, 0f, 0f);
        /// <summary>
        /// From here on the first slot is the literal 1 rather than 0. _1001 reads no component at
        /// all, so it returns (1, 0, 0, 1) for every input; the receiver only selects the method.
        /// </summary>
        public static Vector4 _1001(this Vector4 v) => new Vector4(1f, 0f, 0f, 1f);
        public static Vector4 _100x(this Vector4 v) => new Vector4(1f, 0f, 0f, v.x);
        public static Vector4 _100y(this Vector4 v) => new Vector4(1f, 0f, 0f, v.y);
        public static Vector4 _100z(this Vector4 v) => new Vector4(1f, 0f, 0f, v.z);
        public static Vector4 _100w(this Vector4 v) => new Vector4(1f, 0f, 0f, v.w);
        /// <summary>
        /// Methods whose names contain only digits, such as _1010, ignore v in the same way. _101x
        /// is the first in this run to read a field: for (2, 3, 4, 5) it gives (1, 0, 1, 2).
        /// </summary>
        public static Vector4 _1010(this Vector4 v) => new Vector4(1f, 0f, 1f, 0f);
        public static Vector4 _1011(this Vector4 v) => new Vector4(1f, 0f, 1f, 1f);
        public static Vector4 _101x(this Vector4 v) => new Vector4(1f, 0f, 1f, v.x);
        public static Vector4 _101y(this Vector4 v) => new Vector4(1f, 0f, 1f, v.y);
        public static Vector4 _101z(this Vector4 v) => new Vector4(1f, 0f, 1f, v.z);
        public static Vector4 _101w(this Vector4 v) => new Vector4(1f, 0f, 1f, v.w);
        public static Vector4 _10x0(this Vector4 v) => new Vector4(1f, 0f, v.x, 0f);
        public static Vector4 _10x1(this Vector4 v) => new Vector4(1f, 0f, v.x, 1f);
        public static Vector4 _10xx(this Vector4 v) => new Vector4(1f, 0f, v.x, v.x);
        public static Vector4 _10xy(this Vector4 v) => new Vector4(1f, 0f, v.x, v.y);
        public static Vector4 _10xz(this Vector4 v) => new Vector4(1f, 0f, v.x, v.z);
        public static Vector4 _10xw(this Vector4 v) => new Vector4(1f, 0f, v.x, v.w);
        /// <summary>
        /// _10y0 keeps only y, in the third slot. For (2, 3, 4, 5) it returns (1, 0, 3, 0), while a
        /// change to x, z or w in the input leaves the result as it is.
        /// </summary>
        public static Vector4 _10y0(this Vector4 v) => new Vector4(1f, 0f, v.y, 0f);
        public static Vector4 _10y1(this Vector4 v) => new Vector4(1f, 0f, v.y, 1f);
        public static Vector4 _10yx(this Vector4 v) => new Vector4(1f, 0f, v.y, v.x);
        public static Vector4 _10yy(this Vector4 v) => new Vector4(1f, 0f, v.y, v.y);
        public static Vector4 _10yz(this Vector4 v) => new Vector4(1f, 0f, v.y, v.z);
        public static Vector4 _10yw(this Vector4 v) => new Vector4(1f, 0f, v.y, v.w);
        public static Vector4 _10z0(this Vector4 v) => new Vector4(1f, 0f, v.z, 0f);
        public static Vector4 _10z1(this Vector4 v) => new Vector4(1f, 0f, v.z, 1f);
        public static Vector4 _10zx(this Vector4 v) => new Vector4(1f, 0f, v.z, v.x);
        public static Vector4 _10zy(this Vector4 v) => new Vector4(1f, 0f, v.z, v.y);
        public static Vector4 _10zz(this Vector4 v) => new Vector4(1f, 0f, v.z, v.z);
        public static Vector4 _10zw(this Vector4 v) => new Vector4(1f, 0f, v.z, v.w);
        public static Vector4 _10w0(this Vector4 v) => new Vector4(1f, 0f, v.w, 0f);
        public static Vector4 _10w1(this Vector4 v) => new Vector4(1f, 0f, v.w, 1f);
        public static Vector4 _10wx(this Vector4 v) => new Vector4(1f, 0f, v.w, v.x);
        public static Vector4 _10wy(this Vector4 v) => new Vector4(1f, 0f, v.w, v.y);
        public static Vector4 _10wz(this Vector4 v) => new Vector4(1f, 0f, v.w, v.z);
        public static Vector4 _10ww(this Vector4 v) => new Vector4(1f, 0f, v.w, v.w);
        /// <summary>
        /// The first two slots are both 1 in this run, and the last two cycle. _110z on (2, 3, 4,
        /// 5) yields (1, 1, 0, 4).
        /// </summary>
        public static Vector4 _1100(this Vector4 v) => new Vector4(1f, 1f, 0f, 0f);
        public static Vector4 _1101(this Vector4 v) => new Vector4(1f, 1f, 0f, 1f);
        public static Vector4 _110x(this Vector4 v) => new Vector4(1f, 1f, 0f, v.x);
        public static Vector4 _110y(this Vector4 v) => new Vector4(1f, 1f, 0f, v.y);
        public static Vector4 _110z(this Vector4 v) => new Vector4(1f, 1f, 0f, v.z);
        public static Vector4 _110w(this Vector4 v) => new Vector4(1f, 1f, 0f, v.w);
        public static Vector4 _1110(this Vector4 v) => new Vector4(1f, 1f, 1f, 0f);
        /// <summary>
        /// Returns (1, 1, 1, 1) for any receiver, including one holding NaN or infinity, because no
        /// field is read.
        /// </summary>
        public static Vector4 _1111(this Vector4 v) => new Vector4(1f, 1f, 1f, 1f);
        public static Vector4 _111x(this Vector4 v) => new Vector4(1f, 1f, 1f, v.x);
        public static Vector4 _111y(this Vector4 v) => new Vector4(1f, 1f, 1f, v.y);
        public static Vector4 _111z(this Vector4 v) => new Vector4(1f, 1f, 1f, v.z);
        public static Vector4 _111w(this Vector4 v) => new Vector4(1f, 1f, 1f, v.w);
        public static Vector4 _11x0(this Vector4 v) => new Vector4(1f, 1f, v.x, 0f);
        public static Vector4 _11x1(this Vector4 v) => new Vector4(1f, 1f, v.x, 1f);
        public static Vector4 _11xx(this Vector4 v) => new Vector4(1f, 1f, v.x, v.x);
        public static Vector4 _11xy(this Vector4 v) => new Vector4(1f, 1f, v.x, v.y);
        public static Vector4 _11xz(this Vector4 v) => new Vector4(1f, 1f, v.x, v.z);
        public static Vector4 _11xw(this Vector4 v) => new Vector4(1f, 1f, v.x, v.w);
        /// <summary>
        /// _11yx on (2, 3, 4, 5) gives (1, 1, 3, 2). Only the two late slots carry input data, and
        /// they appear in reversed order.
        /// </summary>
        public static Vector4 _11y0(this Vector4 v) => new Vector4(1f, 1f, v.y, 0f);
        public static Vector4 _11y1(this Vector4 v) => new Vector4(1f, 1f, v.y, 1f);
        public static Vector4 _11yx(this Vector4 v) => new Vector4(1f, 1f, v.y, v.x);
        public static Vector4 _11yy(this Vector4 v) => new Vector4(1f, 1f, v.y, v.y);
        public static Vector4 _11yz(this Vector4 v) => new Vector4(1f, 1f, v.y, v.z);
        public static Vector4 _11yw(this Vector4 v) => new Vector4(1f, 1f, v.y, v.w);
        public static Vector4 _11z0(this Vector4 v) => new Vector4(1f, 1f, v.z, 0f);
        public static Vector4 _11z1(this Vector4 v) => new Vector4(1f, 1f, v.z, 1f);
        public static Vector4 _11zx(this Vector4 v) => new Vector4(1f, 1f, v.z, v.x);
        public static Vector4 _11zy(this Vector4 v) => new Vector4(1f, 1f, v.z, v.y);
        public static Vector4 _11zz(this Vector4 v) => new Vector4(1f, 1f, v.z, v.z);
        public static Vector4 _11zw(this Vector4 v) => new Vector4(1f, 1f, v.z, v.w);
        public static Vector4 _11w0(this Vector4 v) => new Vector4(1f, 1f, v.w, 0f);
        public static Vector4 _11w1(this Vector4 v) => new Vector4(1f, 1f, v.w, 1f);
        public static Vector4 _11wx(this Vector4 v) => new Vector4(1f, 1f, v.w, v.x);
        public static Vector4 _11wy(this Vector4 v) => new Vector4(1f, 1f, v.w, v.y);
        public static Vector4 _11wz(this Vector4 v) => new Vector4(1f, 1f, v.w, v.z);
        public static Vector4 _11ww(this Vector4 v) => new Vector4(1f, 1f, v.w, v.w);
        /// <summary>
        /// From here the second slot copies x. _1x0w on (2, 3, 4, 5) gives (1, 2, 0, 5), skipping y
        /// and z.
        /// </summary>
        public static Vector4 _1x00(this Vector4 v) => new Vector4(1f, v.x, 0f, 0f);
        public static Vector4 _1x01(this Vector4 v) => new Vector4(1f, v.x, 0f, 1f);
        public static Vector4 _1x0x(this Vector4 v) => new Vector4(1f, v.x, 0f, v.x);
        public static Vector4 _1x0y(this Vector4 v) => new Vector4(1f, v.x, 0f, v.y);
        public static Vector4 _1x0z(this Vector4 v) => new Vector4(1f, v.x, 0f, v.z);
        public static Vector4 _1x0w(this Vector4 v) => new Vector4(1f, v.x, 0f, v.w);
        public static Vector4 _1x10(this Vector4 v) => new Vector4(1f, v.x, 1f, 0f);
        public static Vector4 _1x11(this Vector4 v) => new Vector4(1f, v.x, 1f, 1f);
        public static Vector4 _1x1x(this Vector4 v) => new Vector4(1f, v.x, 1f, v.x);
        public static Vector4 _1x1y(this Vector4 v) => new Vector4(1f, v.x, 1f, v.y);
        public static Vector4 _1x1z(this Vector4 v) => new Vector4(1f, v.x, 1f, v.z);
        public static Vector4 _1x1w(this Vector4 v) => new Vector4(1f, v.x, 1f, v.w);
        public static Vector4 _1xx0(this Vector4 v) => new Vector4(1f, v.x, v.x, 0f);
        public static Vector4 _1xx1(this Vector4 v) => new Vector4(1f, v.x, v.x, 1f);
        /// <summary>
        /// x fills three slots here, so (2, 3, 4, 5) becomes (1, 2, 2, 2). The other three input
        /// components have no effect on the result.
        /// </summary>
        public static Vector4 _1xxx(this Vector4 v) => new Vector4(1f, v.x, v.x, v.x);
        public static Vector4 _1xxy(this Vector4 v) => new Vector4(1f, v.x, v.x, v.y);
        public static Vector4 _1xxz(this Vector4 v) => new Vector4(1f, v.x, v.x, v.z);
        public static Vector4 _1xxw(this Vector4 v) => new Vector4(1f, v.x, v.x, v.w);
        public static Vector4 _1xy0(this Vector4 v) => new Vector4(1f, v.x, v.y, 0f);
        public static Vector4 _1xy1(this Vector4 v) => new Vector4(1f, v.x, v.y, 1f);
        public static Vector4 _1xyx(this Vector4 v) => new Vector4(1f, v.x, v.y, v.x);
        public static Vector4 _1xyy(this Vector4 v) => new Vector4(1f, v.x, v.y, v.y);
        /// <summary>
        /// For (2, 3, 4, 5) this returns (1, 2, 3, 4). Each of x, y and z moves one slot toward the
        /// end, and w is dropped because no slot names it.
        /// </summary>
        public static Vector4 _1xyz(this Vector4 v) => new Vector4(1f, v.x, v.y, v.z);
        public static Vector4 _1xyw(this Vector4 v) => new Vector4(1f, v.x, v.y, v.w);
        public static Vector4 _1xz0(this Vector4 v) => new Vector4(1f, v.x, v.z, 0f);
        public static Vector4 _1xz1(this Vector4 v) => new Vector4(1f, v.x, v.z, 1f);
        public static Vector4 _1xzx(this Vector4 v) => new Vector4(1f, v.x, v.z, v.x);
        public static Vector4 _1xzy(this Vector4 v) => new Vector4(1f, v.x, v.z, v.y);
        public static Vector4 _1xzz(this Vector4 v) => new Vector4(1f, v.x, v.z, v.z);
        public static Vector4 _1xzw(this Vector4 v) => new Vector4(1f, v.x, v.z, v.w);
        /// <summary>
        /// _1xw0 places w directly after x: (2, 3, 4, 5) becomes (1, 2, 5, 0), and y and z are
        /// discarded.
        /// </summary>
        public static Vector4 _1xw0(this Vector4 v) => new Vector4(1f, v.x, v.w, 0f);
        public static Vector4 _1xw1(this Vector4 v) => new Vector4(1f, v.x, v.w, 1f);
        public static Vector4 _1xwx(this Vector4 v) => new Vector4(1f, v.x, v.w, v.x);
        public static Vector4 _1xwy(this Vector4 v) => new Vector4(1f, v.x, v.w, v.y);
        /// <summary>
        /// For (2, 3, 4, 5) this returns (1, 2, 5, 4), with w and z in swapped places relative to
        /// the input. It is the last method in this class declaration; the x run in the second slot
        /// stops at this name.
        /// </summary>
        public static Vector4 _1xwz(this Vector4 v) => new Vector4(1f, v.x, v.w, v.z);
    }
}
