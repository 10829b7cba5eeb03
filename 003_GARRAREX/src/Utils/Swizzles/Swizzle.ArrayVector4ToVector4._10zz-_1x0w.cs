/*
 * Builds, for each Vector4 in an input array, a new Vector4 whose components are each either a
 * fixed 0 or 1 or a copy of the input element's x, y, z or w, storing result i at index i. Every
 * method here sets x to 1, and the four characters after the underscore match, in order, what the
 * code writes into x, y, z and w. Most names come as a pair of overloads. One allocates and
 * returns a fresh array as long as the input. The other writes into a caller-supplied array passed
 * by ref and returns it. No state is shared, so calls may come in any order.
 */
namespace GARRAREX.Utils.Swizzles
{
	using UnityEngine;

    public static partial class Swizzle
	{
		/// <summary>
		/// Allocating form. The result has exactly v.Length elements, so an empty input yields an
		/// empty array, and a null input throws NullReferenceException when v.Length is read. For
		/// v[i] = (2, 3, 4, 5) the output element is (1, 0, 4, 4), because z feeds both of the last
		/// two slots.
		/// </summary>
		public static Vector4[] _10zz (Vector4[] v)
		{
			// A new array per call means the input is left untouched and two calls never share
			// result storage.
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				// Vector4 is a struct, so each slot holds its own value, and later edits to a
				// result element do not reach v.
				result[i] = new Vector4(1f, 0f, v[i].z, v[i].z);
			}
			return result;
		}
		/// <summary>
		/// In-place form. r is only written, never reallocated, so it must already hold at least
		/// v.Length elements. Otherwise the indexer throws IndexOutOfRangeException partway
		/// through, after earlier slots have already been overwritten. Slots of r at index v.Length
		/// and beyond keep their old values. Returning r lets the call be assigned or chained like
		/// the allocating overload.
		/// </summary>
		public static Vector4[] _10zz (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				// Passing the same array as both v and r still gives the right result. Element i
				// is read before slot i is written, and no later iteration reads a slot that has
				// already been written.
				r[i] = new Vector4(1f, 0f, v[i].z, v[i].z);
			}
			// r is never reassigned inside the method, so the ref keyword leaves the caller's
			// variable pointing at the same array it passed in.
			return r;
		}

		/// <summary>
		/// Keeps the input's z and w in place and overwrites x and y with 1 and 0, so (2, 3, 4, 5)
		/// becomes (1, 0, 4, 5).
		/// </summary>
		public static Vector4[] _10zw (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 0f, v[i].z, v[i].w);
			}
			return result;
		}
		public static Vector4[] _10zw (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 0f, v[i].z, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// The input's w moves into the z slot and the output's w is the constant 0, so (2, 3, 4,
		/// 5) gives (1, 0, 5, 0).
		/// </summary>
		public static Vector4[] _10w0 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 0f, v[i].w, 0f);
			}
			return result;
		}
		public static Vector4[] _10w0 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 0f, v[i].w, 0f);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4, 5) gives (1, 0, 5, 1). The final 1 comes from the constant, not from the
		/// input, so it is 1 for every element.
		/// </summary>
		public static Vector4[] _10w1 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 0f, v[i].w, 1f);
			}
			return result;
		}
		public static Vector4[] _10w1 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 0f, v[i].w, 1f);
			}
			return r;
		}

		/// <summary>
		/// Components are reordered, not just copied: the output's w takes the input's x, so (2, 3,
		/// 4, 5) becomes (1, 0, 5, 2).
		/// </summary>
		public static Vector4[] _10wx (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 0f, v[i].w, v[i].x);
			}
			return result;
		}
		public static Vector4[] _10wx (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 0f, v[i].w, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4, 5) gives (1, 0, 5, 3): w lands in z and y lands in w.
		/// </summary>
		public static Vector4[] _10wy (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 0f, v[i].w, v[i].y);
			}
			return result;
		}
		public static Vector4[] _10wy (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 0f, v[i].w, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Relative to the input, z and w trade places, so (2, 3, 4, 5) gives (1, 0, 5, 4).
		/// </summary>
		public static Vector4[] _10wz (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 0f, v[i].w, v[i].z);
			}
			return result;
		}
		public static Vector4[] _10wz (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 0f, v[i].w, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// The input's w fills both trailing slots, so (2, 3, 4, 5) gives (1, 0, 5, 5).
		/// </summary>
		public static Vector4[] _10ww (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 0f, v[i].w, v[i].w);
			}
			return result;
		}
		public static Vector4[] _10ww (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 0f, v[i].w, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// The elements of v are never read; only v.Length matters. Every output element is (1, 1,
		/// 0, 0) whatever the input holds, and an empty input still yields an empty array.
		/// </summary>
		public static Vector4[] _1100 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 0f, 0f);
			}
			return result;
		}
		/// <summary>
		/// Fills the first v.Length slots of r with (1, 1, 0, 0). The contents of v have no effect,
		/// only its length.
		/// </summary>
		public static Vector4[] _1100 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 0f, 0f);
			}
			return r;
		}

		/// <summary>
		/// Also constant-only: each element becomes (1, 1, 0, 1), and v supplies just the count.
		/// </summary>
		public static Vector4[] _1101 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 0f, 1f);
			}
			return result;
		}
		public static Vector4[] _1101 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 0f, 1f);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4, 5) gives (1, 1, 0, 2): the input's x moves into the output's w.
		/// </summary>
		public static Vector4[] _110x (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 0f, v[i].x);
			}
			return result;
		}
		public static Vector4[] _110x (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 0f, v[i].x);
			}
			return r;
		}

		public static Vector4[] _110y (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 0f, v[i].y);
			}
			return result;
		}
		public static Vector4[] _110y (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 0f, v[i].y);
			}
			return r;
		}

		public static Vector4[] _110z (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 0f, v[i].z);
			}
			return result;
		}
		public static Vector4[] _110z (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 0f, v[i].z);
			}
			return r;
		}

		public static Vector4[] _110w (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 0f, v[i].w);
			}
			return result;
		}
		public static Vector4[] _110w (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 0f, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Constant-only again. Every element is (1, 1, 1, 0), independent of the values in v.
		/// </summary>
		public static Vector4[] _1110 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 1f, 0f);
			}
			return result;
		}
		public static Vector4[] _1110 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 1f, 0f);
			}
			return r;
		}

		/// <summary>
		/// Every element becomes (1, 1, 1, 1). v contributes only its length, in this overload and
		/// in the ref overload below.
		/// </summary>
		public static Vector4[] _1111 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 1f, 1f);
			}
			return result;
		}
		public static Vector4[] _1111 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 1f, 1f);
			}
			return r;
		}

		/// <summary>
		/// Three constant ones followed by the input's x, so (2, 3, 4, 5) gives (1, 1, 1, 2).
		/// </summary>
		public static Vector4[] _111x (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 1f, v[i].x);
			}
			return result;
		}
		public static Vector4[] _111x (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 1f, v[i].x);
			}
			return r;
		}

		public static Vector4[] _111y (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 1f, v[i].y);
			}
			return result;
		}
		public static Vector4[] _111y (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 1f, v[i].y);
			}
			return r;
		}

		public static Vector4[] _111z (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 1f, v[i].z);
			}
			return result;
		}
		public static Vector4[] _111z (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 1f, v[i].z);
			}
			return r;
		}

		public static Vector4[] _111w (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, 1f, v[i].w);
			}
			return result;
		}
		public static Vector4[] _111w (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, 1f, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// The input's x moves into the z slot and w is fixed at 0, so (2, 3, 4, 5) gives (1, 1, 2,
		/// 0).
		/// </summary>
		public static Vector4[] _11x0 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].x, 0f);
			}
			return result;
		}
		public static Vector4[] _11x0 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].x, 0f);
			}
			return r;
		}

		public static Vector4[] _11x1 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].x, 1f);
			}
			return result;
		}
		public static Vector4[] _11x1 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].x, 1f);
			}
			return r;
		}

		/// <summary>
		/// One input component can fill more than one slot. Here x fills both z and w, so (2, 3, 4,
		/// 5) gives (1, 1, 2, 2).
		/// </summary>
		public static Vector4[] _11xx (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].x, v[i].x);
			}
			return result;
		}
		public static Vector4[] _11xx (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].x, v[i].x);
			}
			return r;
		}

		public static Vector4[] _11xy (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].x, v[i].y);
			}
			return result;
		}
		public static Vector4[] _11xy (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].x, v[i].y);
			}
			return r;
		}

		public static Vector4[] _11xz (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].x, v[i].z);
			}
			return result;
		}
		public static Vector4[] _11xz (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].x, v[i].z);
			}
			return r;
		}

		public static Vector4[] _11xw (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].x, v[i].w);
			}
			return result;
		}
		public static Vector4[] _11xw (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].x, v[i].w);
			}
			return r;
		}

		public static Vector4[] _11y0 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].y, 0f);
			}
			return result;
		}
		public static Vector4[] _11y0 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].y, 0f);
			}
			return r;
		}

		public static Vector4[] _11y1 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].y, 1f);
			}
			return result;
		}
		public static Vector4[] _11y1 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].y, 1f);
			}
			return r;
		}

		/// <summary>
		/// The input's x and y appear in reverse order in the last two slots, so (2, 3, 4, 5) gives
		/// (1, 1, 3, 2).
		/// </summary>
		public static Vector4[] _11yx (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].y, v[i].x);
			}
			return result;
		}
		public static Vector4[] _11yx (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].y, v[i].x);
			}
			return r;
		}

		public static Vector4[] _11yy (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].y, v[i].y);
			}
			return result;
		}
		public static Vector4[] _11yy (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].y, v[i].y);
			}
			return r;
		}

		public static Vector4[] _11yz (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].y, v[i].z);
			}
			return result;
		}
		public static Vector4[] _11yz (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4, 5) gives (1, 1, 3, 5): y shifts into z and w stays where it was.
		/// </summary>
		public static Vector4[] _11yw (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].y, v[i].w);
			}
			return result;
		}
		public static Vector4[] _11yw (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].y, v[i].w);
			}
			return r;
		}

		public static Vector4[] _11z0 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].z, 0f);
			}
			return result;
		}
		public static Vector4[] _11z0 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].z, 0f);
			}
			return r;
		}

		public static Vector4[] _11z1 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].z, 1f);
			}
			return result;
		}
		public static Vector4[] _11z1 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].z, 1f);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4, 5) gives (1, 1, 4, 2): z stays in place and x moves into w.
		/// </summary>
		public static Vector4[] _11zx (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].z, v[i].x);
			}
			return result;
		}
		public static Vector4[] _11zx (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].z, v[i].x);
			}
			return r;
		}

		public static Vector4[] _11zy (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].z, v[i].y);
			}
			return result;
		}
		public static Vector4[] _11zy (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].z, v[i].y);
			}
			return r;
		}

		public static Vector4[] _11zz (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].z, v[i].z);
			}
			return result;
		}
		public static Vector4[] _11zz (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Only x and y are replaced. The input's z and w pass through unchanged, so (2, 3, 4, 5)
		/// becomes (1, 1, 4, 5).
		/// </summary>
		public static Vector4[] _11zw (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].z, v[i].w);
			}
			return result;
		}
		public static Vector4[] _11zw (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].z, v[i].w);
			}
			return r;
		}

		public static Vector4[] _11w0 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].w, 0f);
			}
			return result;
		}
		public static Vector4[] _11w0 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].w, 0f);
			}
			return r;
		}

		public static Vector4[] _11w1 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].w, 1f);
			}
			return result;
		}
		public static Vector4[] _11w1 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].w, 1f);
			}
			return r;
		}

		public static Vector4[] _11wx (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].w, v[i].x);
			}
			return result;
		}
		public static Vector4[] _11wx (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].w, v[i].x);
			}
			return r;
		}

		public static Vector4[] _11wy (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].w, v[i].y);
			}
			return result;
		}
		public static Vector4[] _11wy (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].w, v[i].y);
			}
			return r;
		}

		public static Vector4[] _11wz (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].w, v[i].z);
			}
			return result;
		}
		public static Vector4[] _11wz (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].w, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// The input's w is copied into both z and w, so (2, 3, 4, 5) gives (1, 1, 5, 5).
		/// </summary>
		public static Vector4[] _11ww (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, 1f, v[i].w, v[i].w);
			}
			return result;
		}
		public static Vector4[] _11ww (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, 1f, v[i].w, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// The input's x now moves into the output's y slot, with z and w fixed at 0, so (2, 3, 4,
		/// 5) gives (1, 2, 0, 0).
		/// </summary>
		public static Vector4[] _1x00 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, v[i].x, 0f, 0f);
			}
			return result;
		}
		public static Vector4[] _1x00 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, v[i].x, 0f, 0f);
			}
			return r;
		}

		public static Vector4[] _1x01 (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, v[i].x, 0f, 1f);
			}
			return result;
		}
		public static Vector4[] _1x01 (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, v[i].x, 0f, 1f);
			}
			return r;
		}

		/// <summary>
		/// The input's x fills both y and w around a constant 0, so (2, 3, 4, 5) gives (1, 2, 0,
		/// 2).
		/// </summary>
		public static Vector4[] _1x0x (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, v[i].x, 0f, v[i].x);
			}
			return result;
		}
		public static Vector4[] _1x0x (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, v[i].x, 0f, v[i].x);
			}
			return r;
		}

		public static Vector4[] _1x0y (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, v[i].x, 0f, v[i].y);
			}
			return result;
		}
		public static Vector4[] _1x0y (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, v[i].x, 0f, v[i].y);
			}
			return r;
		}

		public static Vector4[] _1x0z (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, v[i].x, 0f, v[i].z);
			}
			return result;
		}
		public static Vector4[] _1x0z (Vector4[] v, ref Vector4[] r)
		{
			for (var i = 0; i < v.Length; i++) {
				r[i] = new Vector4(1f, v[i].x, 0f, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4, 5) gives (1, 2, 0, 5): x shifts into y, z is 0, and w passes through. Like the
		/// other allocating forms, it returns a new array of v.Length elements and leaves v
		/// unchanged.
		/// </summary>
		public static Vector4[] _1x0w (Vector4[] v)
		{
			var result = new Vector4[v.Length];
			for (var i = 0; i < v.Length; i++) {
				result[i] = new Vector4(1f, v[i].x, 0f, v[i].w);
			}
			return result;
		}
	}
}
