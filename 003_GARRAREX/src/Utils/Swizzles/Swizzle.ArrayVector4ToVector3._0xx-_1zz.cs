/*
 * Builds Vector3 arrays from Vector4 arrays element by element. Each method name spells the three
 * output components in order: a 0 or 1 is a constant, and an x, y, z or w copies that component of
 * the input element at the same index. Every pattern comes as a pair of overloads. One allocates a
 * fresh array sized to the input; the other writes into a caller-supplied array and returns that
 * same array. No state is kept between calls, the input array is only read, and in both forms the
 * loop runs over the input's length.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	/// <summary>
	/// Class for methods that allow shader-esqe usage of Vector4 objects
	/// </summary>
	public static partial class Swizzle
	{
		/// <summary>
		/// Allocating form: output index i always comes from input index i, so order and count are
		/// preserved. For v[i] = (2, 3, 4, 5) the result element is (0, 2, 2), because x feeds both
		/// the second and third slots. A null v throws NullReferenceException on v.Length; an empty
		/// v yields an empty array rather than null.
		/// </summary>
		public static Vector3[] _0xx(Vector4[] v)
		{
			// Sizing the result from v.Length guarantees every write in the loop lands in bounds,
			// so this overload cannot fail on output size.
			Vector3[] r = new Vector3[v.Length];
			// Each pass builds a new Vector3 from the fields of one Vector4. Vector4 is a struct,
			// so v is only read and later changes to v do not reach the result.
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].x, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Reuse form: fills r in place instead of allocating, which helps when the same conversion
		/// runs repeatedly on arrays of the same size. The method never reassigns r, so the
		/// caller's variable keeps the same array before and after the call. Returning r as well
		/// lets the call be used inside an expression.
		/// </summary>
		public static Vector3[] _0xx(Vector4[] v, ref Vector3[] r)
		{
			// The bound comes from v, not r. If r is shorter than v, writing past its end throws
			// IndexOutOfRangeException after the earlier slots have already been overwritten. If r
			// is longer, the slots from v.Length onward keep their old contents. With an empty v,
			// r comes back untouched.
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].x, v[i].x);
			}
			// This is the same reference the caller passed in, not a copy, so writes to the
			// returned array are visible through the caller's own variable.
			return r;
		}

		/// <summary>
		/// The first slot is fixed at 0 and the input's x and y move up one place. For v[i] = (2,
		/// 3, 4, 5) the output is (0, 2, 3). The input's z and w are dropped.
		/// </summary>
		public static Vector3[] _0xy(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].x, v[i].y);
			}
			return r;
		}

		public static Vector3[] _0xy(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].x, v[i].y);
			}
			return r;
		}

		public static Vector3[] _0xz(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].x, v[i].z);
			}
			return r;
		}

		public static Vector3[] _0xz(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].x, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Skips y and z and pairs x with w behind a zero. For v[i] = (2, 3, 4, 5) the output is
		/// (0, 2, 5).
		/// </summary>
		public static Vector3[] _0xw(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].x, v[i].w);
			}
			return r;
		}

		public static Vector3[] _0xw(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].x, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Only the input's y survives, in the middle slot, with zero on either side. For v[i] =
		/// (2, 3, 4, 5) the output is (0, 3, 0).
		/// </summary>
		public static Vector3[] _0y0(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, 0.0f);
			}
			return r;
		}

		public static Vector3[] _0y0(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, 0.0f);
			}
			return r;
		}

		/// <summary>
		/// A 1 in the last position is a constant like the leading digit, not a component. For v[i]
		/// = (2, 3, 4, 5) the output is (0, 3, 1).
		/// </summary>
		public static Vector3[] _0y1(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, 1.0f);
			}
			return r;
		}

		public static Vector3[] _0y1(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, 1.0f);
			}
			return r;
		}

		/// <summary>
		/// Component order in the name is kept exactly, so swapped letters reverse the input's
		/// order. For v[i] = (2, 3, 4, 5) the output is (0, 3, 2).
		/// </summary>
		public static Vector3[] _0yx(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, v[i].x);
			}
			return r;
		}

		public static Vector3[] _0yx(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, v[i].x);
			}
			return r;
		}

		public static Vector3[] _0yy(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, v[i].y);
			}
			return r;
		}

		public static Vector3[] _0yy(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, v[i].y);
			}
			return r;
		}

		public static Vector3[] _0yz(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, v[i].z);
			}
			return r;
		}

		public static Vector3[] _0yz(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Reads y and w and skips z. For v[i] = (2, 3, 4, 5) the output is (0, 3, 5).
		/// </summary>
		public static Vector3[] _0yw(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, v[i].w);
			}
			return r;
		}

		public static Vector3[] _0yw(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].y, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// The input's z sits alone in the middle slot. For v[i] = (2, 3, 4, 5) the output is (0,
		/// 4, 0).
		/// </summary>
		public static Vector3[] _0z0(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, 0.0f);
			}
			return r;
		}

		public static Vector3[] _0z0(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, 0.0f);
			}
			return r;
		}

		public static Vector3[] _0z1(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, 1.0f);
			}
			return r;
		}

		public static Vector3[] _0z1(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, 1.0f);
			}
			return r;
		}

		public static Vector3[] _0zx(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, v[i].x);
			}
			return r;
		}

		public static Vector3[] _0zx(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, v[i].x);
			}
			return r;
		}

		public static Vector3[] _0zy(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, v[i].y);
			}
			return r;
		}

		public static Vector3[] _0zy(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, v[i].y);
			}
			return r;
		}

		public static Vector3[] _0zz(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, v[i].z);
			}
			return r;
		}

		public static Vector3[] _0zz(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, v[i].z);
			}
			return r;
		}

		public static Vector3[] _0zw(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, v[i].w);
			}
			return r;
		}

		public static Vector3[] _0zw(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].z, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// w moves into the middle slot between two zeros. For v[i] = (2, 3, 4, 5) the output is
		/// (0, 5, 0).
		/// </summary>
		public static Vector3[] _0w0(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, 0.0f);
			}
			return r;
		}

		public static Vector3[] _0w0(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, 0.0f);
			}
			return r;
		}

		/// <summary>
		/// For v[i] = (2, 3, 4, 5) the output is (0, 5, 1). Both constants stay fixed whatever w
		/// holds, including NaN or infinity, which pass through only in the middle slot.
		/// </summary>
		public static Vector3[] _0w1(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, 1.0f);
			}
			return r;
		}

		public static Vector3[] _0w1(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, 1.0f);
			}
			return r;
		}

		public static Vector3[] _0wx(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, v[i].x);
			}
			return r;
		}

		public static Vector3[] _0wx(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, v[i].x);
			}
			return r;
		}

		public static Vector3[] _0wy(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, v[i].y);
			}
			return r;
		}

		public static Vector3[] _0wy(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, v[i].y);
			}
			return r;
		}

		public static Vector3[] _0wz(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, v[i].z);
			}
			return r;
		}

		public static Vector3[] _0wz(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, v[i].z);
			}
			return r;
		}

		public static Vector3[] _0ww(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, v[i].w);
			}
			return r;
		}

		public static Vector3[] _0ww(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(0.0f, v[i].w, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Uses nothing from v but its length. Every element becomes (1, 0, 0) regardless of the
		/// input values, so an array of three Vector4s gives three identical vectors.
		/// </summary>
		public static Vector3[] _100(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, 0.0f);
			}
			return r;
		}

		/// <summary>
		/// Like the allocating constant form, but it overwrites only the first v.Length slots of r
		/// with (1, 0, 0). The input values are never read.
		/// </summary>
		public static Vector3[] _100(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, 0.0f);
			}
			return r;
		}

		/// <summary>
		/// Another input-independent pattern. Each element becomes (1, 0, 1), and v only decides
		/// how many are produced.
		/// </summary>
		public static Vector3[] _101(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, 1.0f);
			}
			return r;
		}

		public static Vector3[] _101(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, 1.0f);
			}
			return r;
		}

		/// <summary>
		/// Two constants come first and the input fills only the last slot. For v[i] = (2, 3, 4, 5)
		/// the output is (1, 0, 2).
		/// </summary>
		public static Vector3[] _10x(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, v[i].x);
			}
			return r;
		}

		public static Vector3[] _10x(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, v[i].x);
			}
			return r;
		}

		public static Vector3[] _10y(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, v[i].y);
			}
			return r;
		}

		public static Vector3[] _10y(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, v[i].y);
			}
			return r;
		}

		public static Vector3[] _10z(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, v[i].z);
			}
			return r;
		}

		public static Vector3[] _10z(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, v[i].z);
			}
			return r;
		}

		public static Vector3[] _10w(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, v[i].w);
			}
			return r;
		}

		public static Vector3[] _10w(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 0.0f, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Ignores the input's contents. Each element becomes (1, 1, 0), with v setting only the
		/// count.
		/// </summary>
		public static Vector3[] _110(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, 0.0f);
			}
			return r;
		}

		public static Vector3[] _110(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, 0.0f);
			}
			return r;
		}

		/// <summary>
		/// Produces a run of all-ones vectors, one per input element, whatever the inputs hold.
		/// </summary>
		public static Vector3[] _111(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, 1.0f);
			}
			return r;
		}

		public static Vector3[] _111(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, 1.0f);
			}
			return r;
		}

		/// <summary>
		/// For v[i] = (2, 3, 4, 5) the output is (1, 1, 2). Only x is read from each element.
		/// </summary>
		public static Vector3[] _11x(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, v[i].x);
			}
			return r;
		}

		public static Vector3[] _11x(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, v[i].x);
			}
			return r;
		}

		public static Vector3[] _11y(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, v[i].y);
			}
			return r;
		}

		public static Vector3[] _11y(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, v[i].y);
			}
			return r;
		}

		public static Vector3[] _11z(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, v[i].z);
			}
			return r;
		}

		public static Vector3[] _11z(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, v[i].z);
			}
			return r;
		}

		public static Vector3[] _11w(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, v[i].w);
			}
			return r;
		}

		public static Vector3[] _11w(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, 1.0f, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// The leading 1 replaces what a 0 gives in the matching _0 patterns. For v[i] = (2, 3, 4,
		/// 5) the output is (1, 2, 0).
		/// </summary>
		public static Vector3[] _1x0(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, 0.0f);
			}
			return r;
		}

		public static Vector3[] _1x0(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, 0.0f);
			}
			return r;
		}

		/// <summary>
		/// Wraps the input's x between two constant ones. For v[i] = (2, 3, 4, 5) the output is (1,
		/// 2, 1).
		/// </summary>
		public static Vector3[] _1x1(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, 1.0f);
			}
			return r;
		}

		public static Vector3[] _1x1(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, 1.0f);
			}
			return r;
		}

		/// <summary>
		/// Repeats x in two slots after a constant one. For v[i] = (2, 3, 4, 5) the output is (1,
		/// 2, 2).
		/// </summary>
		public static Vector3[] _1xx(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, v[i].x);
			}
			return r;
		}

		public static Vector3[] _1xx(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Places x and y after a constant one. For v[i] = (2, 3, 4, 5) the output is (1, 2, 3).
		/// </summary>
		public static Vector3[] _1xy(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, v[i].y);
			}
			return r;
		}

		public static Vector3[] _1xy(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, v[i].y);
			}
			return r;
		}

		public static Vector3[] _1xz(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, v[i].z);
			}
			return r;
		}

		public static Vector3[] _1xz(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, v[i].z);
			}
			return r;
		}

		public static Vector3[] _1xw(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, v[i].w);
			}
			return r;
		}

		public static Vector3[] _1xw(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].x, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// For v[i] = (2, 3, 4, 5) the output is (1, 3, 0). The input's x, z and w are discarded.
		/// </summary>
		public static Vector3[] _1y0(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, 0.0f);
			}
			return r;
		}

		public static Vector3[] _1y0(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, 0.0f);
			}
			return r;
		}

		public static Vector3[] _1y1(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, 1.0f);
			}
			return r;
		}

		public static Vector3[] _1y1(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, 1.0f);
			}
			return r;
		}

		public static Vector3[] _1yx(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, v[i].x);
			}
			return r;
		}

		public static Vector3[] _1yx(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, v[i].x);
			}
			return r;
		}

		public static Vector3[] _1yy(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, v[i].y);
			}
			return r;
		}

		public static Vector3[] _1yy(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, v[i].y);
			}
			return r;
		}

		public static Vector3[] _1yz(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, v[i].z);
			}
			return r;
		}

		public static Vector3[] _1yz(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Takes y and w, skipping z, after a constant one. For v[i] = (2, 3, 4, 5) the output is
		/// (1, 3, 5).
		/// </summary>
		public static Vector3[] _1yw(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, v[i].w);
			}
			return r;
		}

		public static Vector3[] _1yw(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].y, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// For v[i] = (2, 3, 4, 5) the output is (1, 4, 0). Only the input's z is read.
		/// </summary>
		public static Vector3[] _1z0(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, 0.0f);
			}
			return r;
		}

		public static Vector3[] _1z0(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, 0.0f);
			}
			return r;
		}

		public static Vector3[] _1z1(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, 1.0f);
			}
			return r;
		}

		public static Vector3[] _1z1(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, 1.0f);
			}
			return r;
		}

		/// <summary>
		/// Reverses z and x relative to their order in the Vector4. For v[i] = (2, 3, 4, 5) the
		/// output is (1, 4, 2).
		/// </summary>
		public static Vector3[] _1zx(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, v[i].x);
			}
			return r;
		}

		public static Vector3[] _1zx(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, v[i].x);
			}
			return r;
		}

		public static Vector3[] _1zy(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, v[i].y);
			}
			return r;
		}

		public static Vector3[] _1zy(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Repeats z in both trailing slots. For v[i] = (2, 3, 4, 5) the output is (1, 4, 4).
		/// </summary>
		public static Vector3[] _1zz(Vector4[] v)
		{
			Vector3[] r = new Vector3[v.Length];
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Same in-place rules as the other reuse overloads. r must hold at least v.Length
		/// elements, and any slots beyond that are left as they were.
		/// </summary>
		public static Vector3[] _1zz(Vector4[] v, ref Vector3[] r)
		{
			for(int i = 0; i < v.Length; ++i) {
				r[i] = new Vector3(1.0f, v[i].z, v[i].z);
			}
			return r;
		}
	}
}
