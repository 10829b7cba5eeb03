/*
 * Converts arrays of Unity Vector3 into arrays of Vector4 by rearranging components. Each output
 * element is built only from the input element at the same index, using its x, y or z, or the
 * literal 0 or 1. The four characters of a method's name give, in order, the x, y, z and w values
 * it writes. Most layouts come in two overloads: one allocates and returns a new array, and one
 * fills a caller-supplied array passed by ref. The two overloads share no state, so calls need no
 * particular order.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle {
		/// <summary>
		/// Fills the caller's array instead of allocating, which lets a buffer be reused across
		/// calls. r must be non-null and at least v.Length long; a shorter r throws
		/// IndexOutOfRangeException partway through, after the earlier slots have already been
		/// written. Slots at index v.Length and above are left as they were.
		/// </summary>
		public static Vector4[] yy11(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				// Input (2, 5, 7) becomes (5, 5, 1, 1): y fills both x and y, and z and w are the
				// constant 1.
				r[i] = new Vector4(v[i].y, v[i].y, 1, 1);
			}
			// r is never reassigned, so the caller's variable still points to the same array and
			// the return value is that same reference. The return only makes calls chainable.
			return r;
		}
		/// <summary>
		/// Allocating form: the result always has exactly v.Length elements. An empty input gives
		/// an empty array, and a null input throws NullReferenceException when v.Length is read.
		/// </summary>
		public static Vector4[] yy1x(Vector3[] v) {
			// A fresh array on every call means the result never shares storage with earlier
			// results, at the cost of one allocation per call.
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				// Input (2, 5, 7) becomes (5, 5, 1, 2): the source x moves to w, and the source z
				// is dropped.
				r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// Same mapping as the allocating yy1x, written into r. With an empty v the loop body never
		/// runs, so r is returned untouched, even if r is null.
		/// </summary>
		public static Vector4[] yy1x(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				// Vector4 is a struct, so this stores the values themselves in the slot. Later
				// changes to v do not reach r.
				r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].x);
			}
			// Because the same array comes back, assigning the result to another variable aliases
			// r rather than copying it.
			return r;
		}
		/// <summary>
		/// y is read three times, once each for x, y and w. Input (2, 5, 7) becomes (5, 5, 1, 5).
		/// </summary>
		public static Vector4[] yy1y(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].y);
			}
			return r;
		}
		public static Vector4[] yy1y(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// The w slot takes z, so input (2, 5, 7) gives (5, 5, 1, 7). No arithmetic is done, so the
		/// floats pass through exactly.
		/// </summary>
		public static Vector4[] yy1z(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].z);
			}
			return r;
		}
		public static Vector4[] yy1z(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, 1, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// The third slot now takes the source x instead of a constant, and w is 0.
		/// </summary>
		public static Vector4[] yyx0(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				// Input (2, 5, 7) becomes (5, 5, 2, 0).
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, 0);
			}
			return r;
		}
		public static Vector4[] yyx0(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, 0);
			}
			return r;
		}
		public static Vector4[] yyx1(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, 1);
			}
			return r;
		}
		public static Vector4[] yyx1(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, 1);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 5, 2, 2), so the source x appears twice and z not at all.
		/// </summary>
		public static Vector4[] yyxx(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].x);
			}
			return r;
		}
		public static Vector4[] yyxx(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].x);
			}
			return r;
		}
		public static Vector4[] yyxy(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].y);
			}
			return r;
		}
		public static Vector4[] yyxy(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].y);
			}
			return r;
		}
		public static Vector4[] yyxz(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].z);
			}
			return r;
		}
		public static Vector4[] yyxz(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// Three copies of y with w fixed at 0. Input (2, 5, 7) becomes (5, 5, 5, 0).
		/// </summary>
		public static Vector4[] yyy0(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 0);
			}
			return r;
		}
		public static Vector4[] yyy0(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 0);
			}
			return r;
		}
		public static Vector4[] yyy1(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 1);
			}
			return r;
		}
		public static Vector4[] yyy1(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 1);
			}
			return r;
		}
		public static Vector4[] yyyx(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].x);
			}
			return r;
		}
		public static Vector4[] yyyx(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// Broadcasts y into all four components. Input (2, 5, 7) becomes (5, 5, 5, 5).
		/// </summary>
		public static Vector4[] yyyy(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// Reuses r in place. Any values it held in the first v.Length slots are overwritten, not
		/// merged.
		/// </summary>
		public static Vector4[] yyyy(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].y);
			}
			return r;
		}
		public static Vector4[] yyyz(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].z);
			}
			return r;
		}
		public static Vector4[] yyyz(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 5, 7, 0).
		/// </summary>
		public static Vector4[] yyz0(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 0);
			}
			return r;
		}
		public static Vector4[] yyz0(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 0);
			}
			return r;
		}
		public static Vector4[] yyz1(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 1);
			}
			return r;
		}
		public static Vector4[] yyz1(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 1);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 5, 7, 2): the source x is carried into w.
		/// </summary>
		public static Vector4[] yyzx(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] yyzx(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] yyzy(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].y);
			}
			return r;
		}
		public static Vector4[] yyzy(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].y);
			}
			return r;
		}
		public static Vector4[] yyzz(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].z);
			}
			return r;
		}
		public static Vector4[] yyzz(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// From here on, the second output slot takes z instead of y, so y and z keep their
		/// relative order in the first two slots.
		/// </summary>
		public static Vector4[] yz00(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				// Input (2, 5, 7) becomes (5, 7, 0, 0), and the source x is discarded.
				r[i] = new Vector4(v[i].y, v[i].z, 0, 0);
			}
			return r;
		}
		public static Vector4[] yz00(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, 0);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 7, 0, 1).
		/// </summary>
		public static Vector4[] yz01(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, 1);
			}
			return r;
		}
		public static Vector4[] yz01(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, 1);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 7, 0, 2). The zero sits in the third slot and x moves to w.
		/// </summary>
		public static Vector4[] yz0x(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].x);
			}
			return r;
		}
		public static Vector4[] yz0x(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].x);
			}
			return r;
		}
		public static Vector4[] yz0y(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].y);
			}
			return r;
		}
		public static Vector4[] yz0y(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].y);
			}
			return r;
		}
		public static Vector4[] yz0z(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].z);
			}
			return r;
		}
		public static Vector4[] yz0z(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// The constants 1 and 0 fill z and w. Input (2, 5, 7) becomes (5, 7, 1, 0).
		/// </summary>
		public static Vector4[] yz10(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, 0);
			}
			return r;
		}
		public static Vector4[] yz10(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, 0);
			}
			return r;
		}
		public static Vector4[] yz11(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, 1);
			}
			return r;
		}
		public static Vector4[] yz11(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, 1);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 7, 1, 2).
		/// </summary>
		public static Vector4[] yz1x(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].x);
			}
			return r;
		}
		public static Vector4[] yz1x(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].x);
			}
			return r;
		}
		public static Vector4[] yz1y(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].y);
			}
			return r;
		}
		public static Vector4[] yz1y(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].y);
			}
			return r;
		}
		public static Vector4[] yz1z(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].z);
			}
			return r;
		}
		public static Vector4[] yz1z(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// Rotates the components one place left and pads w with 0. Input (2, 5, 7) becomes (5, 7,
		/// 2, 0).
		/// </summary>
		public static Vector4[] yzx0(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				// All three source components are used once, so no input data is lost, only
				// reordered.
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 0);
			}
			return r;
		}
		public static Vector4[] yzx0(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 0);
			}
			return r;
		}
		/// <summary>
		/// Same rotation as yzx0, but w is 1. Input (2, 5, 7) becomes (5, 7, 2, 1).
		/// </summary>
		public static Vector4[] yzx1(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 1);
			}
			return r;
		}
		public static Vector4[] yzx1(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 1);
			}
			return r;
		}
		public static Vector4[] yzxx(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].x);
			}
			return r;
		}
		public static Vector4[] yzxx(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].x);
			}
			return r;
		}
		public static Vector4[] yzxy(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].y);
			}
			return r;
		}
		public static Vector4[] yzxy(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].y);
			}
			return r;
		}
		public static Vector4[] yzxz(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].z);
			}
			return r;
		}
		public static Vector4[] yzxz(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// y is written to both the first and third slots. Input (2, 5, 7) becomes (5, 7, 5, 0).
		/// </summary>
		public static Vector4[] yzy0(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, 0);
			}
			return r;
		}
		public static Vector4[] yzy0(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, 0);
			}
			return r;
		}
		public static Vector4[] yzy1(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, 1);
			}
			return r;
		}
		public static Vector4[] yzy1(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, 1);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 7, 5, 2).
		/// </summary>
		public static Vector4[] yzyx(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].x);
			}
			return r;
		}
		public static Vector4[] yzyx(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].x);
			}
			return r;
		}
		public static Vector4[] yzyy(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].y);
			}
			return r;
		}
		public static Vector4[] yzyy(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// Repeats the (y, z) pair twice. Input (2, 5, 7) becomes (5, 7, 5, 7).
		/// </summary>
		public static Vector4[] yzyz(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].z);
			}
			return r;
		}
		public static Vector4[] yzyz(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].y, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 7, 7, 0).
		/// </summary>
		public static Vector4[] yzz0(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, 0);
			}
			return r;
		}
		public static Vector4[] yzz0(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, 0);
			}
			return r;
		}
		public static Vector4[] yzz1(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, 1);
			}
			return r;
		}
		public static Vector4[] yzz1(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, 1);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 7, 7, 2).
		/// </summary>
		public static Vector4[] yzzx(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] yzzx(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] yzzy(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].y);
			}
			return r;
		}
		public static Vector4[] yzzy(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (5, 7, 7, 7).
		/// </summary>
		public static Vector4[] yzzz(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].z);
			}
			return r;
		}
		public static Vector4[] yzzz(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].y, v[i].z, v[i].z, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// From here on, the first output slot takes z. z000 keeps only z and zeroes the rest.
		/// </summary>
		public static Vector4[] z000(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				// Input (2, 5, 7) becomes (7, 0, 0, 0).
				r[i] = new Vector4(v[i].z, 0, 0, 0);
			}
			return r;
		}
		public static Vector4[] z000(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].z, 0, 0, 0);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (7, 0, 0, 1). Only the w constant differs from z000.
		/// </summary>
		public static Vector4[] z001(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].z, 0, 0, 1);
			}
			return r;
		}
		public static Vector4[] z001(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].z, 0, 0, 1);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (7, 0, 0, 2): z goes first and x goes last.
		/// </summary>
		public static Vector4[] z00x(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].z, 0, 0, v[i].x);
			}
			return r;
		}
		public static Vector4[] z00x(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].z, 0, 0, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// Input (2, 5, 7) becomes (7, 0, 0, 5).
		/// </summary>
		public static Vector4[] z00y(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].z, 0, 0, v[i].y);
			}
			return r;
		}
		public static Vector4[] z00y(Vector3[] v, ref Vector4[] r) {
			for (int i=0; i<v.Length; i++) {
				r[i] = new Vector4(v[i].z, 0, 0, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// Allocating form: it returns a new array of v.Length elements and leaves v unchanged.
		/// </summary>
		public static Vector4[] z00z(Vector3[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int i=0; i<v.Length; i++) {
				// z is written to both x and w. Input (2, 5, 7) becomes (7, 0, 0, 7).
				r[i] = new Vector4(v[i].z, 0, 0, v[i].z);
			}
			return r;
		}
	}
}
