/*
 * Builds new Vector4 values by rearranging, repeating or replacing the components of an input
 * Vector4, as extension methods called like v._1yzw(). Each method reads v and returns a new
 * vector. The four characters of the method name, read left to right, give the source of each
 * output slot: v.x, v.y, v.z, v.w, or the constant 0 or 1. No method keeps state or depends on
 * another, and no call order is needed. Vector4 is a struct passed by value, so the caller's
 * vector is never changed. Names that start with the constant 1 carry a leading underscore because
 * a C# identifier cannot begin with a digit.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Vector4SwizzleExtensions
    {
        /// <summary>
        /// With v = (2, 3, 4, 5) this returns (1, 2, 5, 5): the constant 1 goes to x, v.x goes to
        /// y, and v.w fills both z and w. The integer literal 1 converts implicitly to the float
        /// parameter, so the result holds exactly 1.0f.
        /// </summary>
        public static Vector4 _1xww(this Vector4 v){return new Vector4(1, v.x, v.w, v.w);}
        /// <summary>
        /// Starts the run of methods whose second output is v.y. Within each run the third and
        /// fourth name characters step through 0, 1, x, y, z, w in that order, which shows where to
        /// find or insert a combination. For v = (2, 3, 4, 5) this gives (1, 3, 0, 0).
        /// </summary>
        public static Vector4 _1y00(this Vector4 v){return new Vector4(1, v.y, 0, 0);}
        public static Vector4 _1y01(this Vector4 v){return new Vector4(1, v.y, 0, 1);}
        public static Vector4 _1y0x(this Vector4 v){return new Vector4(1, v.y, 0, v.x);}
        public static Vector4 _1y0y(this Vector4 v){return new Vector4(1, v.y, 0, v.y);}
        public static Vector4 _1y0z(this Vector4 v){return new Vector4(1, v.y, 0, v.z);}
        public static Vector4 _1y0w(this Vector4 v){return new Vector4(1, v.y, 0, v.w);}
        /// <summary>
        /// Same as the 0 group above, but with 1 as the third output, so (2, 3, 4, 5) gives (1, 3,
        /// 1, 0). Adjacent lines differ only in their fourth argument, so a copy-edit slip shows up
        /// as a last name letter that does not match the last argument.
        /// </summary>
        public static Vector4 _1y10(this Vector4 v){return new Vector4(1, v.y, 1, 0);}
        public static Vector4 _1y11(this Vector4 v){return new Vector4(1, v.y, 1, 1);}
        public static Vector4 _1y1x(this Vector4 v){return new Vector4(1, v.y, 1, v.x);}
        public static Vector4 _1y1y(this Vector4 v){return new Vector4(1, v.y, 1, v.y);}
        public static Vector4 _1y1z(this Vector4 v){return new Vector4(1, v.y, 1, v.z);}
        public static Vector4 _1y1w(this Vector4 v){return new Vector4(1, v.y, 1, v.w);}
        /// <summary>
        /// From here the third output is a component of v rather than a constant. For v = (2, 3, 4,
        /// 5) this returns (1, 3, 2, 0), which puts v.x after v.y behind the leading 1.
        /// </summary>
        public static Vector4 _1yx0(this Vector4 v){return new Vector4(1, v.y, v.x, 0);}
        public static Vector4 _1yx1(this Vector4 v){return new Vector4(1, v.y, v.x, 1);}
        public static Vector4 _1yxx(this Vector4 v){return new Vector4(1, v.y, v.x, v.x);}
        public static Vector4 _1yxy(this Vector4 v){return new Vector4(1, v.y, v.x, v.y);}
        public static Vector4 _1yxz(this Vector4 v){return new Vector4(1, v.y, v.x, v.z);}
        public static Vector4 _1yxw(this Vector4 v){return new Vector4(1, v.y, v.x, v.w);}
        /// <summary>
        /// Repeating a source component is allowed: v.y is read twice and written to both the y and
        /// z slots. With v = (2, 3, 4, 5) the result is (1, 3, 3, 0).
        /// </summary>
        public static Vector4 _1yy0(this Vector4 v){return new Vector4(1, v.y, v.y, 0);}
        public static Vector4 _1yy1(this Vector4 v){return new Vector4(1, v.y, v.y, 1);}
        public static Vector4 _1yyx(this Vector4 v){return new Vector4(1, v.y, v.y, v.x);}
        public static Vector4 _1yyy(this Vector4 v){return new Vector4(1, v.y, v.y, v.y);}
        public static Vector4 _1yyz(this Vector4 v){return new Vector4(1, v.y, v.y, v.z);}
        public static Vector4 _1yyw(this Vector4 v){return new Vector4(1, v.y, v.y, v.w);}
        /// <summary>
        /// For v = (2, 3, 4, 5) this returns (1, 3, 4, 0). The _1yzw member of this group keeps y,
        /// z and w in place and only overwrites x with 1.
        /// </summary>
        public static Vector4 _1yz0(this Vector4 v){return new Vector4(1, v.y, v.z, 0);}
        public static Vector4 _1yz1(this Vector4 v){return new Vector4(1, v.y, v.z, 1);}
        public static Vector4 _1yzx(this Vector4 v){return new Vector4(1, v.y, v.z, v.x);}
        public static Vector4 _1yzy(this Vector4 v){return new Vector4(1, v.y, v.z, v.y);}
        public static Vector4 _1yzz(this Vector4 v){return new Vector4(1, v.y, v.z, v.z);}
        public static Vector4 _1yzw(this Vector4 v){return new Vector4(1, v.y, v.z, v.w);}
        /// <summary>
        /// Last group with v.y second, here with v.w as the third output, so (2, 3, 4, 5) maps to
        /// (1, 3, 5, 0). Every argument is a plain field read with no arithmetic, so NaN or
        /// infinity in v passes unchanged into the matching output slot.
        /// </summary>
        public static Vector4 _1yw0(this Vector4 v){return new Vector4(1, v.y, v.w, 0);}
        public static Vector4 _1yw1(this Vector4 v){return new Vector4(1, v.y, v.w, 1);}
        public static Vector4 _1ywx(this Vector4 v){return new Vector4(1, v.y, v.w, v.x);}
        public static Vector4 _1ywy(this Vector4 v){return new Vector4(1, v.y, v.w, v.y);}
        public static Vector4 _1ywz(this Vector4 v){return new Vector4(1, v.y, v.w, v.z);}
        public static Vector4 _1yww(this Vector4 v){return new Vector4(1, v.y, v.w, v.w);}
        /// <summary>
        /// The second output switches to v.z, and the same 0, 1, x, y, z, w cycle of the last two
        /// characters repeats. For v = (2, 3, 4, 5) this returns (1, 4, 0, 0).
        /// </summary>
        public static Vector4 _1z00(this Vector4 v){return new Vector4(1, v.z, 0, 0);}
        public static Vector4 _1z01(this Vector4 v){return new Vector4(1, v.z, 0, 1);}
        public static Vector4 _1z0x(this Vector4 v){return new Vector4(1, v.z, 0, v.x);}
        public static Vector4 _1z0y(this Vector4 v){return new Vector4(1, v.z, 0, v.y);}
        public static Vector4 _1z0z(this Vector4 v){return new Vector4(1, v.z, 0, v.z);}
        public static Vector4 _1z0w(this Vector4 v){return new Vector4(1, v.z, 0, v.w);}
        public static Vector4 _1z10(this Vector4 v){return new Vector4(1, v.z, 1, 0);}
        public static Vector4 _1z11(this Vector4 v){return new Vector4(1, v.z, 1, 1);}
        public static Vector4 _1z1x(this Vector4 v){return new Vector4(1, v.z, 1, v.x);}
        public static Vector4 _1z1y(this Vector4 v){return new Vector4(1, v.z, 1, v.y);}
        public static Vector4 _1z1z(this Vector4 v){return new Vector4(1, v.z, 1, v.z);}
        public static Vector4 _1z1w(this Vector4 v){return new Vector4(1, v.z, 1, v.w);}
        /// <summary>
        /// For v = (2, 3, 4, 5) this gives (1, 4, 2, 0): v.x moves two places right and v.y is
        /// dropped entirely.
        /// </summary>
        public static Vector4 _1zx0(this Vector4 v){return new Vector4(1, v.z, v.x, 0);}
        public static Vector4 _1zx1(this Vector4 v){return new Vector4(1, v.z, v.x, 1);}
        public static Vector4 _1zxx(this Vector4 v){return new Vector4(1, v.z, v.x, v.x);}
        public static Vector4 _1zxy(this Vector4 v){return new Vector4(1, v.z, v.x, v.y);}
        public static Vector4 _1zxz(this Vector4 v){return new Vector4(1, v.z, v.x, v.z);}
        public static Vector4 _1zxw(this Vector4 v){return new Vector4(1, v.z, v.x, v.w);}
        public static Vector4 _1zy0(this Vector4 v){return new Vector4(1, v.z, v.y, 0);}
        public static Vector4 _1zy1(this Vector4 v){return new Vector4(1, v.z, v.y, 1);}
        public static Vector4 _1zyx(this Vector4 v){return new Vector4(1, v.z, v.y, v.x);}
        public static Vector4 _1zyy(this Vector4 v){return new Vector4(1, v.z, v.y, v.y);}
        public static Vector4 _1zyz(this Vector4 v){return new Vector4(1, v.z, v.y, v.z);}
        public static Vector4 _1zyw(this Vector4 v){return new Vector4(1, v.z, v.y, v.w);}
        public static Vector4 _1zz0(this Vector4 v){return new Vector4(1, v.z, v.z, 0);}
        public static Vector4 _1zz1(this Vector4 v){return new Vector4(1, v.z, v.z, 1);}
        public static Vector4 _1zzx(this Vector4 v){return new Vector4(1, v.z, v.z, v.x);}
        public static Vector4 _1zzy(this Vector4 v){return new Vector4(1, v.z, v.z, v.y);}
        /// <summary>
        /// Broadcasts v.z into the last three slots, so (2, 3, 4, 5) becomes (1, 4, 4, 4).
        /// </summary>
        public static Vector4 _1zzz(this Vector4 v){return new Vector4(1, v.z, v.z, v.z);}
        public static Vector4 _1zzw(this Vector4 v){return new Vector4(1, v.z, v.z, v.w);}
        public static Vector4 _1zw0(this Vector4 v){return new Vector4(1, v.z, v.w, 0);}
        public static Vector4 _1zw1(this Vector4 v){return new Vector4(1, v.z, v.w, 1);}
        public static Vector4 _1zwx(this Vector4 v){return new Vector4(1, v.z, v.w, v.x);}
        public static Vector4 _1zwy(this Vector4 v){return new Vector4(1, v.z, v.w, v.y);}
        public static Vector4 _1zwz(this Vector4 v){return new Vector4(1, v.z, v.w, v.z);}
        public static Vector4 _1zww(this Vector4 v){return new Vector4(1, v.z, v.w, v.w);}
        /// <summary>
        /// The second output becomes v.w, which begins the final block of names starting with 1.
        /// For v = (2, 3, 4, 5) this returns (1, 5, 0, 0).
        /// </summary>
        public static Vector4 _1w00(this Vector4 v){return new Vector4(1, v.w, 0, 0);}
        public static Vector4 _1w01(this Vector4 v){return new Vector4(1, v.w, 0, 1);}
        public static Vector4 _1w0x(this Vector4 v){return new Vector4(1, v.w, 0, v.x);}
        public static Vector4 _1w0y(this Vector4 v){return new Vector4(1, v.w, 0, v.y);}
        public static Vector4 _1w0z(this Vector4 v){return new Vector4(1, v.w, 0, v.z);}
        public static Vector4 _1w0w(this Vector4 v){return new Vector4(1, v.w, 0, v.w);}
        public static Vector4 _1w10(this Vector4 v){return new Vector4(1, v.w, 1, 0);}
        public static Vector4 _1w11(this Vector4 v){return new Vector4(1, v.w, 1, 1);}
        public static Vector4 _1w1x(this Vector4 v){return new Vector4(1, v.w, 1, v.x);}
        public static Vector4 _1w1y(this Vector4 v){return new Vector4(1, v.w, 1, v.y);}
        public static Vector4 _1w1z(this Vector4 v){return new Vector4(1, v.w, 1, v.z);}
        public static Vector4 _1w1w(this Vector4 v){return new Vector4(1, v.w, 1, v.w);}
        /// <summary>
        /// Maps (2, 3, 4, 5) to (1, 5, 2, 0). Nothing here clamps or normalises, so large or
        /// negative components pass through as given.
        /// </summary>
        public static Vector4 _1wx0(this Vector4 v){return new Vector4(1, v.w, v.x, 0);}
        public static Vector4 _1wx1(this Vector4 v){return new Vector4(1, v.w, v.x, 1);}
        public static Vector4 _1wxx(this Vector4 v){return new Vector4(1, v.w, v.x, v.x);}
        public static Vector4 _1wxy(this Vector4 v){return new Vector4(1, v.w, v.x, v.y);}
        public static Vector4 _1wxz(this Vector4 v){return new Vector4(1, v.w, v.x, v.z);}
        public static Vector4 _1wxw(this Vector4 v){return new Vector4(1, v.w, v.x, v.w);}
        public static Vector4 _1wy0(this Vector4 v){return new Vector4(1, v.w, v.y, 0);}
        public static Vector4 _1wy1(this Vector4 v){return new Vector4(1, v.w, v.y, 1);}
        public static Vector4 _1wyx(this Vector4 v){return new Vector4(1, v.w, v.y, v.x);}
        public static Vector4 _1wyy(this Vector4 v){return new Vector4(1, v.w, v.y, v.y);}
        public static Vector4 _1wyz(this Vector4 v){return new Vector4(1, v.w, v.y, v.z);}
        public static Vector4 _1wyw(this Vector4 v){return new Vector4(1, v.w, v.y, v.w);}
        public static Vector4 _1wz0(this Vector4 v){return new Vector4(1, v.w, v.z, 0);}
        public static Vector4 _1wz1(this Vector4 v){return new Vector4(1, v.w, v.z, 1);}
        public static Vector4 _1wzx(this Vector4 v){return new Vector4(1, v.w, v.z, v.x);}
        public static Vector4 _1wzy(this Vector4 v){return new Vector4(1, v.w, v.z, v.y);}
        public static Vector4 _1wzz(this Vector4 v){return new Vector4(1, v.w, v.z, v.z);}
        public static Vector4 _1wzw(this Vector4 v){return new Vector4(1, v.w, v.z, v.w);}
        public static Vector4 _1ww0(this Vector4 v){return new Vector4(1, v.w, v.w, 0);}
        public static Vector4 _1ww1(this Vector4 v){return new Vector4(1, v.w, v.w, 1);}
        public static Vector4 _1wwx(this Vector4 v){return new Vector4(1, v.w, v.w, v.x);}
        public static Vector4 _1wwy(this Vector4 v){return new Vector4(1, v.w, v.w, v.y);}
        public static Vector4 _1wwz(this Vector4 v){return new Vector4(1, v.w, v.w, v.z);}
        /// <summary>
        /// Broadcasts v.w into the last three slots, so (2, 3, 4, 5) becomes (1, 5, 5, 5). This
        /// closes the methods with a leading 1; the next block uses v.x as the first output.
        /// </summary>
        public static Vector4 _1www(this Vector4 v){return new Vector4(1, v.w, v.w, v.w);}
        /// <summary>
        /// The first output is now v.x instead of a constant, so the name needs no underscore. For
        /// v = (2, 3, 4, 5) this returns (2, 0, 0, 0), keeping only x and zeroing the rest.
        /// </summary>
        public static Vector4 x000(this Vector4 v){return new Vector4(v.x, 0, 0, 0);}
        public static Vector4 x001(this Vector4 v){return new Vector4(v.x, 0, 0, 1);}
        public static Vector4 x00x(this Vector4 v){return new Vector4(v.x, 0, 0, v.x);}
        public static Vector4 x00y(this Vector4 v){return new Vector4(v.x, 0, 0, v.y);}
        public static Vector4 x00z(this Vector4 v){return new Vector4(v.x, 0, 0, v.z);}
        public static Vector4 x00w(this Vector4 v){return new Vector4(v.x, 0, 0, v.w);}
        /// <summary>
        /// With 1 as the third output, (2, 3, 4, 5) becomes (2, 0, 1, 0).
        /// </summary>
        public static Vector4 x010(this Vector4 v){return new Vector4(v.x, 0, 1, 0);}
        public static Vector4 x011(this Vector4 v){return new Vector4(v.x, 0, 1, 1);}
        public static Vector4 x01x(this Vector4 v){return new Vector4(v.x, 0, 1, v.x);}
        public static Vector4 x01y(this Vector4 v){return new Vector4(v.x, 0, 1, v.y);}
        public static Vector4 x01z(this Vector4 v){return new Vector4(v.x, 0, 1, v.z);}
        public static Vector4 x01w(this Vector4 v){return new Vector4(v.x, 0, 1, v.w);}
        /// <summary>
        /// v.x may appear more than once, so (2, 3, 4, 5) maps to (2, 0, 2, 0).
        /// </summary>
        public static Vector4 x0x0(this Vector4 v){return new Vector4(v.x, 0, v.x, 0);}
        public static Vector4 x0x1(this Vector4 v){return new Vector4(v.x, 0, v.x, 1);}
        public static Vector4 x0xx(this Vector4 v){return new Vector4(v.x, 0, v.x, v.x);}
        public static Vector4 x0xy(this Vector4 v){return new Vector4(v.x, 0, v.x, v.y);}
        public static Vector4 x0xz(this Vector4 v){return new Vector4(v.x, 0, v.x, v.z);}
        public static Vector4 x0xw(this Vector4 v){return new Vector4(v.x, 0, v.x, v.w);}
        public static Vector4 x0y0(this Vector4 v){return new Vector4(v.x, 0, v.y, 0);}
        public static Vector4 x0y1(this Vector4 v){return new Vector4(v.x, 0, v.y, 1);}
        public static Vector4 x0yx(this Vector4 v){return new Vector4(v.x, 0, v.y, v.x);}
        public static Vector4 x0yy(this Vector4 v){return new Vector4(v.x, 0, v.y, v.y);}
        /// <summary>
        /// Shifts y and z one place right and zeroes y, so (2, 3, 4, 5) becomes (2, 0, 3, 4) and
        /// v.w is discarded.
        /// </summary>
        public static Vector4 x0yz(this Vector4 v){return new Vector4(v.x, 0, v.y, v.z);}
        public static Vector4 x0yw(this Vector4 v){return new Vector4(v.x, 0, v.y, v.w);}
        public static Vector4 x0z0(this Vector4 v){return new Vector4(v.x, 0, v.z, 0);}
        public static Vector4 x0z1(this Vector4 v){return new Vector4(v.x, 0, v.z, 1);}
        public static Vector4 x0zx(this Vector4 v){return new Vector4(v.x, 0, v.z, v.x);}
        public static Vector4 x0zy(this Vector4 v){return new Vector4(v.x, 0, v.z, v.y);}
        public static Vector4 x0zz(this Vector4 v){return new Vector4(v.x, 0, v.z, v.z);}
        public static Vector4 x0zw(this Vector4 v){return new Vector4(v.x, 0, v.z, v.w);}
        public static Vector4 x0w0(this Vector4 v){return new Vector4(v.x, 0, v.w, 0);}
        public static Vector4 x0w1(this Vector4 v){return new Vector4(v.x, 0, v.w, 1);}
        public static Vector4 x0wx(this Vector4 v){return new Vector4(v.x, 0, v.w, v.x);}
        public static Vector4 x0wy(this Vector4 v){return new Vector4(v.x, 0, v.w, v.y);}
        public static Vector4 x0wz(this Vector4 v){return new Vector4(v.x, 0, v.w, v.z);}
        public static Vector4 x0ww(this Vector4 v){return new Vector4(v.x, 0, v.w, v.w);}
        /// <summary>
        /// The second output is fixed at 1 while the same third and fourth cycle repeats, so (2, 3,
        /// 4, 5) becomes (2, 1, 0, 0).
        /// </summary>
        public static Vector4 x100(this Vector4 v){return new Vector4(v.x, 1, 0, 0);}
        public static Vector4 x101(this Vector4 v){return new Vector4(v.x, 1, 0, 1);}
        public static Vector4 x10x(this Vector4 v){return new Vector4(v.x, 1, 0, v.x);}
        public static Vector4 x10y(this Vector4 v){return new Vector4(v.x, 1, 0, v.y);}
        public static Vector4 x10z(this Vector4 v){return new Vector4(v.x, 1, 0, v.z);}
        public static Vector4 x10w(this Vector4 v){return new Vector4(v.x, 1, 0, v.w);}
        public static Vector4 x110(this Vector4 v){return new Vector4(v.x, 1, 1, 0);}
        /// <summary>
        /// Keeps v.x and sets the other three outputs to 1, so (2, 3, 4, 5) gives (2, 1, 1, 1).
        /// </summary>
        public static Vector4 x111(this Vector4 v){return new Vector4(v.x, 1, 1, 1);}
        public static Vector4 x11x(this Vector4 v){return new Vector4(v.x, 1, 1, v.x);}
        public static Vector4 x11y(this Vector4 v){return new Vector4(v.x, 1, 1, v.y);}
        public static Vector4 x11z(this Vector4 v){return new Vector4(v.x, 1, 1, v.z);}
        public static Vector4 x11w(this Vector4 v){return new Vector4(v.x, 1, 1, v.w);}
        public static Vector4 x1x0(this Vector4 v){return new Vector4(v.x, 1, v.x, 0);}
        public static Vector4 x1x1(this Vector4 v){return new Vector4(v.x, 1, v.x, 1);}
        public static Vector4 x1xx(this Vector4 v){return new Vector4(v.x, 1, v.x, v.x);}
        public static Vector4 x1xy(this Vector4 v){return new Vector4(v.x, 1, v.x, v.y);}
        public static Vector4 x1xz(this Vector4 v){return new Vector4(v.x, 1, v.x, v.z);}
        public static Vector4 x1xw(this Vector4 v){return new Vector4(v.x, 1, v.x, v.w);}
        public static Vector4 x1y0(this Vector4 v){return new Vector4(v.x, 1, v.y, 0);}
        public static Vector4 x1y1(this Vector4 v){return new Vector4(v.x, 1, v.y, 1);}
        public static Vector4 x1yx(this Vector4 v){return new Vector4(v.x, 1, v.y, v.x);}
        public static Vector4 x1yy(this Vector4 v){return new Vector4(v.x, 1, v.y, v.y);}
        public static Vector4 x1yz(this Vector4 v){return new Vector4(v.x, 1, v.y, v.z);}
        public static Vector4 x1yw(this Vector4 v){return new Vector4(v.x, 1, v.y, v.w);}
        public static Vector4 x1z0(this Vector4 v){return new Vector4(v.x, 1, v.z, 0);}
        public static Vector4 x1z1(this Vector4 v){return new Vector4(v.x, 1, v.z, 1);}
        public static Vector4 x1zx(this Vector4 v){return new Vector4(v.x, 1, v.z, v.x);}
        public static Vector4 x1zy(this Vector4 v){return new Vector4(v.x, 1, v.z, v.y);}
        public static Vector4 x1zz(this Vector4 v){return new Vector4(v.x, 1, v.z, v.z);}
        /// <summary>
        /// Replaces only y with 1 and keeps the rest in place, so (2, 3, 4, 5) becomes (2, 1, 4,
        /// 5).
        /// </summary>
        public static Vector4 x1zw(this Vector4 v){return new Vector4(v.x, 1, v.z, v.w);}
        public static Vector4 x1w0(this Vector4 v){return new Vector4(v.x, 1, v.w, 0);}
        public static Vector4 x1w1(this Vector4 v){return new Vector4(v.x, 1, v.w, 1);}
        public static Vector4 x1wx(this Vector4 v){return new Vector4(v.x, 1, v.w, v.x);}
        public static Vector4 x1wy(this Vector4 v){return new Vector4(v.x, 1, v.w, v.y);}
        public static Vector4 x1wz(this Vector4 v){return new Vector4(v.x, 1, v.w, v.z);}
        public static Vector4 x1ww(this Vector4 v){return new Vector4(v.x, 1, v.w, v.w);}
        /// <summary>
        /// The second output is v.x itself. For v = (2, 3, 4, 5) this returns (2, 2, 0, 0).
        /// </summary>
        public static Vector4 xx00(this Vector4 v){return new Vector4(v.x, v.x, 0, 0);}
        public static Vector4 xx01(this Vector4 v){return new Vector4(v.x, v.x, 0, 1);}
        /// <summary>
        /// Three of the four outputs come from v.x, so (2, 3, 4, 5) becomes (2, 2, 0, 2). In the 0,
        /// 1, x, y, z, w order the next name is xx0y, so a method that keeps this sequence goes
        /// right after this one.
        /// </summary>
        public static Vector4 xx0x(this Vector4 v){return new Vector4(v.x, v.x, 0, v.x);}
    }
}
