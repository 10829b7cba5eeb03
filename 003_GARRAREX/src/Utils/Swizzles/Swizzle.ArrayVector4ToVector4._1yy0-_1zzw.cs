/*
 * Builds Vector4 arrays in which every output element has 1 as its x. Its y, z and w are each
 * taken from a component of the input element at the same index, or set to 0 or 1. Every mapping
 * comes in two overloads: one allocates a new array of v.Length and returns it, and the other
 * writes into a caller-supplied r and returns that same reference. No state is shared between
 * methods, so calls need no order. The input array is only read; each output element depends only
 * on the input element at its own index.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
	public static partial class Swizzle {
		/// <summary>
		/// Example with v[i] = (2,3,4,5): the result is (1,3,3,0). An empty v gives an empty result
		/// array. A null v throws NullReferenceException at v.Length before anything is allocated.
		/// </summary>
		public static Vector4[] _1yy0(Vector4[] v) {
			// A new array on every call means the caller owns the result outright. The ref
			// overload below avoids this allocation by filling a buffer the caller already holds.
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				// No arithmetic is applied, so NaN, infinities and signed zeros in the chosen
				// components reach the output unchanged.
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// The caller's r must hold at least v.Length elements. If it is shorter, an
		/// IndexOutOfRangeException stops the loop part way, and the slots before the failing index
		/// are already overwritten. Slots beyond v.Length keep their old values. The method never
		/// reassigns r, so the caller's variable still refers to the same array afterwards.
		/// </summary>
		public static Vector4[] _1yy0(Vector4[] v, ref Vector4[] r) {
			// The loop is bounded by v.Length and not by r.Length, so r's size is never checked up
			// front.
			for(int i = 0; i < v.Length; i++) {
				// All four constructor arguments are read from v[i] before r[i] is stored. Passing
				// the same array as both v and r therefore works element by element without
				// corrupting later reads.
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, 0.0f);
			}
			// Returning r lets the call be used as an expression, although the caller's buffer
			// already holds the result.
			return r;
		}
		/// <summary>
		/// Same as _1yy0 but with w fixed at 1, so (2,3,4,5) becomes (1,3,3,1).
		/// </summary>
		public static Vector4[] _1yy1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// If r is null and v is not empty, the first store throws NullReferenceException. If r is
		/// null and v is empty, the loop never runs and null is returned.
		/// </summary>
		public static Vector4[] _1yy1(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// The input x moves into the last slot, so (2,3,4,5) becomes (1,3,3,2).
		/// </summary>
		public static Vector4[] _1yyx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, v[i].x);
			}
			return r;
		}
		public static Vector4[] _1yyx(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// The input y fills all three trailing slots, so (2,3,4,5) becomes (1,3,3,3).
		/// </summary>
		public static Vector4[] _1yyy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, v[i].y);
			}
			return r;
		}
		public static Vector4[] _1yyy(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,3,4).
		/// </summary>
		public static Vector4[] _1yyz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, v[i].z);
			}
			return r;
		}
		public static Vector4[] _1yyz(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// The input w is kept in place, so (2,3,4,5) becomes (1,3,3,5).
		/// </summary>
		public static Vector4[] _1yyw(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, v[i].w);
			}
			return r;
		}
		public static Vector4[] _1yyw(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].y, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,4,0): y and z stay in place and w is cleared.
		/// </summary>
		public static Vector4[] _1yz0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, 0.0f);
			}
			return r;
		}
		public static Vector4[] _1yz0(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,4,1): y and z stay in place and w is forced to 1.
		/// </summary>
		public static Vector4[] _1yz1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, 1.0f);
			}
			return r;
		}
		public static Vector4[] _1yz1(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// x rotates to the end, so (2,3,4,5) becomes (1,3,4,2).
		/// </summary>
		public static Vector4[] _1yzx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] _1yzx(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,4,3).
		/// </summary>
		public static Vector4[] _1yzy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, v[i].y);
			}
			return r;
		}
		public static Vector4[] _1yzy(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,4,4).
		/// </summary>
		public static Vector4[] _1yzz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, v[i].z);
			}
			return r;
		}
		public static Vector4[] _1yzz(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// Only x is replaced, so (2,3,4,5) becomes (1,3,4,5). The result is a copy of v with each
		/// x set to 1.
		/// </summary>
		public static Vector4[] _1yzw(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// When v and r are the same array, this call sets every x to 1 in place and leaves y, z
		/// and w as they were.
		/// </summary>
		public static Vector4[] _1yzw(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].z, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// The input w moves into the z slot, so (2,3,4,5) becomes (1,3,5,0).
		/// </summary>
		public static Vector4[] _1yw0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, 0.0f);
			}
			return r;
		}
		public static Vector4[] _1yw0(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,5,1).
		/// </summary>
		public static Vector4[] _1yw1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, 1.0f);
			}
			return r;
		}
		public static Vector4[] _1yw1(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,5,2).
		/// </summary>
		public static Vector4[] _1ywx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, v[i].x);
			}
			return r;
		}
		public static Vector4[] _1ywx(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,5,3).
		/// </summary>
		public static Vector4[] _1ywy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, v[i].y);
			}
			return r;
		}
		public static Vector4[] _1ywy(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// z and w trade places, so (2,3,4,5) becomes (1,3,5,4).
		/// </summary>
		public static Vector4[] _1ywz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, v[i].z);
			}
			return r;
		}
		public static Vector4[] _1ywz(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,3,5,5).
		/// </summary>
		public static Vector4[] _1yww(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, v[i].w);
			}
			return r;
		}
		public static Vector4[] _1yww(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].y, v[i].w, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// From here on the output y is taken from the input z instead of y. Example: (2,3,4,5)
		/// becomes (1,4,0,0).
		/// </summary>
		public static Vector4[] _1z00(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// Same buffer rules as the other ref overloads: r must have at least v.Length elements,
		/// and any extra elements are left untouched.
		/// </summary>
		public static Vector4[] _1z00(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,0,1).
		/// </summary>
		public static Vector4[] _1z01(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, 1.0f);
			}
			return r;
		}
		public static Vector4[] _1z01(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,0,2).
		/// </summary>
		public static Vector4[] _1z0x(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, v[i].x);
			}
			return r;
		}
		public static Vector4[] _1z0x(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,0,3).
		/// </summary>
		public static Vector4[] _1z0y(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, v[i].y);
			}
			return r;
		}
		public static Vector4[] _1z0y(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,0,4).
		/// </summary>
		public static Vector4[] _1z0z(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, v[i].z);
			}
			return r;
		}
		public static Vector4[] _1z0z(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,0,5).
		/// </summary>
		public static Vector4[] _1z0w(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, v[i].w);
			}
			return r;
		}
		public static Vector4[] _1z0w(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 0.0f, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,1,0).
		/// </summary>
		public static Vector4[] _1z10(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, 0.0f);
			}
			return r;
		}
		public static Vector4[] _1z10(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// Only the input z affects the result, so (2,3,4,5) becomes (1,4,1,1) and any input with z
		/// = 4 gives the same output.
		/// </summary>
		public static Vector4[] _1z11(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, 1.0f);
			}
			return r;
		}
		public static Vector4[] _1z11(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,1,2).
		/// </summary>
		public static Vector4[] _1z1x(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, v[i].x);
			}
			return r;
		}
		public static Vector4[] _1z1x(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,1,3).
		/// </summary>
		public static Vector4[] _1z1y(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, v[i].y);
			}
			return r;
		}
		public static Vector4[] _1z1y(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,1,4).
		/// </summary>
		public static Vector4[] _1z1z(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, v[i].z);
			}
			return r;
		}
		public static Vector4[] _1z1z(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,1,5).
		/// </summary>
		public static Vector4[] _1z1w(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, v[i].w);
			}
			return r;
		}
		public static Vector4[] _1z1w(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, 1.0f, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,2,0).
		/// </summary>
		public static Vector4[] _1zx0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, 0.0f);
			}
			return r;
		}
		public static Vector4[] _1zx0(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,2,1).
		/// </summary>
		public static Vector4[] _1zx1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, 1.0f);
			}
			return r;
		}
		public static Vector4[] _1zx1(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,2,2).
		/// </summary>
		public static Vector4[] _1zxx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, v[i].x);
			}
			return r;
		}
		public static Vector4[] _1zxx(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// x, y and z are rotated into the last three slots, so (2,3,4,5) becomes (1,4,2,3).
		/// </summary>
		public static Vector4[] _1zxy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, v[i].y);
			}
			return r;
		}
		public static Vector4[] _1zxy(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,2,4).
		/// </summary>
		public static Vector4[] _1zxz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, v[i].z);
			}
			return r;
		}
		public static Vector4[] _1zxz(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,2,5).
		/// </summary>
		public static Vector4[] _1zxw(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, v[i].w);
			}
			return r;
		}
		public static Vector4[] _1zxw(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].x, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,3,0).
		/// </summary>
		public static Vector4[] _1zy0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, 0.0f);
			}
			return r;
		}
		public static Vector4[] _1zy0(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,3,1).
		/// </summary>
		public static Vector4[] _1zy1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, 1.0f);
			}
			return r;
		}
		public static Vector4[] _1zy1(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// x, y and z appear in reverse order after the constant, so (2,3,4,5) becomes (1,4,3,2).
		/// </summary>
		public static Vector4[] _1zyx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// In place with v and r the same array, x is still read before it is overwritten, because
		/// the whole element is read first.
		/// </summary>
		public static Vector4[] _1zyx(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,3,3).
		/// </summary>
		public static Vector4[] _1zyy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, v[i].y);
			}
			return r;
		}
		public static Vector4[] _1zyy(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,3,4).
		/// </summary>
		public static Vector4[] _1zyz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, v[i].z);
			}
			return r;
		}
		public static Vector4[] _1zyz(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,3,5).
		/// </summary>
		public static Vector4[] _1zyw(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, v[i].w);
			}
			return r;
		}
		public static Vector4[] _1zyw(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].y, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,4,0).
		/// </summary>
		public static Vector4[] _1zz0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, 0.0f);
			}
			return r;
		}
		public static Vector4[] _1zz0(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,4,1).
		/// </summary>
		public static Vector4[] _1zz1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, 1.0f);
			}
			return r;
		}
		public static Vector4[] _1zz1(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,4,2).
		/// </summary>
		public static Vector4[] _1zzx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] _1zzx(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,4,3).
		/// </summary>
		public static Vector4[] _1zzy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, v[i].y);
			}
			return r;
		}
		public static Vector4[] _1zzy(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// The input z fills all three trailing slots, so (2,3,4,5) becomes (1,4,4,4).
		/// </summary>
		public static Vector4[] _1zzz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, v[i].z);
			}
			return r;
		}
		public static Vector4[] _1zzz(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// For (2,3,4,5) the result is (1,4,4,5).
		/// </summary>
		public static Vector4[] _1zzw(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];

			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// As with every ref overload here, a too-short r leaves a partly written buffer when the
		/// exception is thrown, so callers reusing buffers should size r to at least v.Length.
		/// </summary>
		public static Vector4[] _1zzw(Vector4[] v, ref Vector4[] r) {
			for(int i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1.0f, v[i].z, v[i].z, v[i].w);
			}
			return r;
		}
	}
}
