/*
 * Rearranges every element of a Vector3 array into a Vector4 by a fixed four-slot pattern. Each
 * slot takes the source x, y or z, or the constant 0 or 1, in the order the method name spells
 * after the underscore. Each pattern comes as a pair of overloads. One allocates a fresh result
 * array of the input's length; the other fills a caller-supplied array and returns that same
 * reference. Both only loop over the input by index and share no state, so calls can be made in
 * any order and no method depends on another.
 */
namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle{

		/// <summary>
		/// Fills the caller's array in place, mapping (x, y, z) to (0, z, y, x), so (1, 2, 3)
		/// becomes (0, 3, 2, 1). r must hold at least v.Length elements or the write throws
		/// IndexOutOfRangeException. Any slots past v.Length keep their old contents.
		/// </summary>
		public static UnityEngine.Vector4[] _0zyx(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			// The loop bound comes from v alone. An empty v writes nothing and returns r
			// unchanged, even when r is null. A non-empty v with a null r throws on the first
			// write, and a null v throws here.
			for (int i = 0; i < v.Length; i += 1) {
				// Vector4 is a struct, so each slot receives its own value, and later changes to v
				// do not reach r.
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].y, v[i].x);
			}
			// r is never reassigned, so the returned reference and the caller's variable are the
			// array passed in. Returning it lets the call be used as an expression.
			return r;
		}

		/// <summary>
		/// Allocating form of the (0, z, y, y) pattern, which duplicates y into the last two slots,
		/// so (1, 2, 3) gives (0, 3, 2, 2).
		/// </summary>
		public static UnityEngine.Vector4[] _0zyy ( UnityEngine.Vector3[] v)
		{
			// Sizing the result from v.Length gives one output per input. An empty v yields an
			// empty array rather than null, and a null v throws here before any work.
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				// Elements of v are only read by index i, so the input array is left unchanged.
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].y, v[i].y);
			}
			// The new array belongs to the caller; the method keeps no reference to it.
			return r;
		}

		/// <summary>
		/// Same mapping as the allocating overload, but it writes into r so a caller can reuse one
		/// buffer across calls instead of allocating each time. r needs a length of at least
		/// v.Length.
		/// </summary>
		public static UnityEngine.Vector4[] _0zyy (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].y, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Repeats z in the second and fourth slots, so (1, 2, 3) becomes (0, 3, 2, 3).
		/// </summary>
		public static UnityEngine.Vector4[] _0zyz ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// In-place variant of the pattern above. Its results match the allocating form element for
		/// element when r is long enough.
		/// </summary>
		public static UnityEngine.Vector4[] _0zyz (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Keeps only z, placed in the middle two slots between zeros, so (1, 2, 3) becomes (0, 3,
		/// 3, 0). x and y are never read.
		/// </summary>
		public static UnityEngine.Vector4[] _0zz0 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, 0f);
			}
			return r;
		}

		/// <summary>
		/// Overwrites the first v.Length slots of r with (0, z, z, 0), whatever those slots held
		/// before.
		/// </summary>
		public static UnityEngine.Vector4[] _0zz0 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, 0f);
			}
			return r;
		}

		/// <summary>
		/// Ends with the constant 1 instead of 0, so (1, 2, 3) becomes (0, 3, 3, 1).
		/// </summary>
		public static UnityEngine.Vector4[] _0zz1 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, 1f);
			}
			return r;
		}

		/// <summary>
		/// A too-short r throws partway through, leaving the earlier slots already overwritten.
		/// </summary>
		public static UnityEngine.Vector4[] _0zz1 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, 1f);
			}
			return r;
		}

		/// <summary>
		/// Places x last after two copies of z, so (5, 2, 3) becomes (0, 3, 3, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _0zzx ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// In-place (0, z, z, x). y is not read, so inputs that differ only in y produce identical
		/// outputs.
		/// </summary>
		public static UnityEngine.Vector4[] _0zzx (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Places y last after two copies of z, so (4, 5, 6) becomes (0, 6, 6, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _0zzy ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Writes (0, z, z, y) into r; any extra length r has beyond v.Length is left as it was.
		/// </summary>
		public static UnityEngine.Vector4[] _0zzy (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Broadcasts z into the last three slots, so (4, 5, 6) becomes (0, 6, 6, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _0zzz ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// In-place z broadcast with a leading 0; the result does not depend on x or y.
		/// </summary>
		public static UnityEngine.Vector4[] _0zzz (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (0f, v[i].z, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Constant pattern that reads no components of v, only v.Length. Each result element is
		/// (1, 0, 0, 0), and the output length still matches the input.
		/// </summary>
		public static UnityEngine.Vector4[] _1000 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				// The contents of v have no effect here; a v of three elements and a v of three
				// zero vectors give the same result.
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, 0f);
			}
			return r;
		}

		/// <summary>
		/// In-place constant fill that overwrites the first v.Length slots of r with (1, 0, 0, 0),
		/// whatever they held before.
		/// </summary>
		public static UnityEngine.Vector4[] _1000 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, 0f);
			}
			return r;
		}

		/// <summary>
		/// Constant (1, 0, 0, 1) for every element; v supplies only the count.
		/// </summary>
		public static UnityEngine.Vector4[] _1001 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, 1f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _1001 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, 1f);
			}
			return r;
		}

		/// <summary>
		/// Mixes a source value into the constant 1, 0, 0 prefix, so (4, 5, 6) becomes (1, 0, 0,
		/// 4).
		/// </summary>
		public static UnityEngine.Vector4[] _100x ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, v[i].x);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _100x (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Same prefix with y last, so (4, 5, 6) becomes (1, 0, 0, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _100y ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, v[i].y);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _100y (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Same prefix with z last, so (4, 5, 6) becomes (1, 0, 0, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _100z ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, v[i].z);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _100z (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 0f, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Constant (1, 0, 1, 0) per element, sized by v.Length only.
		/// </summary>
		public static UnityEngine.Vector4[] _1010 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _1010 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, 0f);
			}
			return r;
		}

		/// <summary>
		/// Constant (1, 0, 1, 1) per element; no component of v is read.
		/// </summary>
		public static UnityEngine.Vector4[] _1011 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, 1f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _1011 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, 1f);
			}
			return r;
		}

		/// <summary>
		/// Appends x to the constant 1, 0, 1, so (4, 5, 6) becomes (1, 0, 1, 4).
		/// </summary>
		public static UnityEngine.Vector4[] _101x ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, v[i].x);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _101x (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Appends y, so (4, 5, 6) becomes (1, 0, 1, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _101y ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, v[i].y);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _101y (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Appends z, so (4, 5, 6) becomes (1, 0, 1, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _101z ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, v[i].z);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _101z (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, 1f, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Puts x in the third slot and 0 last, so (4, 5, 6) becomes (1, 0, 4, 0).
		/// </summary>
		public static UnityEngine.Vector4[] _10x0 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10x0 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, 0f);
			}
			return r;
		}

		/// <summary>
		/// Same as the pattern above but with 1 last, so (4, 5, 6) becomes (1, 0, 4, 1).
		/// </summary>
		public static UnityEngine.Vector4[] _10x1 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, 1f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10x1 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, 1f);
			}
			return r;
		}

		/// <summary>
		/// Duplicates x into both trailing slots, so (4, 5, 6) becomes (1, 0, 4, 4).
		/// </summary>
		public static UnityEngine.Vector4[] _10xx ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, v[i].x);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10xx (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Carries x and y in their original order, so (4, 5, 6) becomes (1, 0, 4, 5); z is
		/// ignored.
		/// </summary>
		public static UnityEngine.Vector4[] _10xy ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, v[i].y);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10xy (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Carries x and z, skipping y, so (4, 5, 6) becomes (1, 0, 4, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _10xz ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, v[i].z);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10xz (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].x, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Puts y in the third slot with 0 last, so (4, 5, 6) becomes (1, 0, 5, 0).
		/// </summary>
		public static UnityEngine.Vector4[] _10y0 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10y0 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10y1 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, 1f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10y1 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, 1f);
			}
			return r;
		}

		/// <summary>
		/// Reverses x and y, so (4, 5, 6) becomes (1, 0, 5, 4).
		/// </summary>
		public static UnityEngine.Vector4[] _10yx ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, v[i].x);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10yx (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Duplicates y, so (4, 5, 6) becomes (1, 0, 5, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _10yy ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, v[i].y);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10yy (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Carries y then z, so (4, 5, 6) becomes (1, 0, 5, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _10yz ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, v[i].z);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10yz (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Puts z in the third slot with 0 last, so (4, 5, 6) becomes (1, 0, 6, 0).
		/// </summary>
		public static UnityEngine.Vector4[] _10z0 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10z0 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10z1 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, 1f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10z1 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, 1f);
			}
			return r;
		}

		/// <summary>
		/// Puts z before x, so (4, 5, 6) becomes (1, 0, 6, 4).
		/// </summary>
		public static UnityEngine.Vector4[] _10zx ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, v[i].x);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10zx (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Puts z before y, so (4, 5, 6) becomes (1, 0, 6, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _10zy ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, v[i].y);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10zy (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Duplicates z into both trailing slots, so (4, 5, 6) becomes (1, 0, 6, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _10zz ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, v[i].z);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _10zz (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 0f, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Constant (1, 1, 0, 0) per element; only v.Length matters.
		/// </summary>
		public static UnityEngine.Vector4[] _1100 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _1100 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _1101 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, 1f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _1101 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, 1f);
			}
			return r;
		}

		/// <summary>
		/// Appends x to the constant 1, 1, 0, so (4, 5, 6) becomes (1, 1, 0, 4).
		/// </summary>
		public static UnityEngine.Vector4[] _110x ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, v[i].x);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _110x (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Appends y, so (4, 5, 6) becomes (1, 1, 0, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _110y ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, v[i].y);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _110y (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Appends z, so (4, 5, 6) becomes (1, 1, 0, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _110z ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, v[i].z);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _110z (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 0f, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Constant (1, 1, 1, 0) per element, regardless of v's components.
		/// </summary>
		public static UnityEngine.Vector4[] _1110 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _1110 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, 0f);
			}
			return r;
		}

		/// <summary>
		/// Every element becomes (1, 1, 1, 1); the output depends on v only through its length.
		/// </summary>
		public static UnityEngine.Vector4[] _1111 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, 1f);
			}
			return r;
		}

		/// <summary>
		/// Fills the first v.Length slots of r with all ones; an empty v leaves r untouched.
		/// </summary>
		public static UnityEngine.Vector4[] _1111 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, 1f);
			}
			return r;
		}

		/// <summary>
		/// Appends x to three ones, so (4, 5, 6) becomes (1, 1, 1, 4).
		/// </summary>
		public static UnityEngine.Vector4[] _111x ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, v[i].x);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _111x (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Appends y, so (4, 5, 6) becomes (1, 1, 1, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _111y ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, v[i].y);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _111y (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Appends z, so (4, 5, 6) becomes (1, 1, 1, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _111z ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, v[i].z);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _111z (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, 1f, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Puts x in the third slot after two ones, with 0 last, so (4, 5, 6) becomes (1, 1, 4, 0).
		/// </summary>
		public static UnityEngine.Vector4[] _11x0 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _11x0 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, 0f);
			}
			return r;
		}

		/// <summary>
		/// Same with 1 last, so (4, 5, 6) becomes (1, 1, 4, 1).
		/// </summary>
		public static UnityEngine.Vector4[] _11x1 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, 1f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _11x1 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, 1f);
			}
			return r;
		}

		/// <summary>
		/// Duplicates x, so (4, 5, 6) becomes (1, 1, 4, 4).
		/// </summary>
		public static UnityEngine.Vector4[] _11xx ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, v[i].x);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _11xx (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Carries x and y in order, so (4, 5, 6) becomes (1, 1, 4, 5).
		/// </summary>
		public static UnityEngine.Vector4[] _11xy ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, v[i].y);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _11xy (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Carries x and z, so (4, 5, 6) becomes (1, 1, 4, 6).
		/// </summary>
		public static UnityEngine.Vector4[] _11xz ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, v[i].z);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _11xz (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].x, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Puts y third with 0 last, so (4, 5, 6) becomes (1, 1, 5, 0).
		/// </summary>
		public static UnityEngine.Vector4[] _11y0 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].y, 0f);
			}
			return r;
		}

		public static UnityEngine.Vector4[] _11y0 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].y, 0f);
			}
			return r;
		}

		/// <summary>
		/// Puts y third with 1 last, so (4, 5, 6) becomes (1, 1, 5, 1).
		/// </summary>
		public static UnityEngine.Vector4[] _11y1 ( UnityEngine.Vector3[] v)
		{
			var r = new UnityEngine.Vector4[v.Length];
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].y, 1f);
			}
			return r;
		}

		/// <summary>
		/// In-place (1, 1, y, 1). As with every ref overload here, r must be at least v.Length
		/// long, and the same array comes back.
		/// </summary>
		public static UnityEngine.Vector4[] _11y1 (UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
			for (int i = 0; i < v.Length; i += 1) {
				r[i] = new UnityEngine.Vector4 (1f, 1f, v[i].y, 1f);
			}
			return r;
		}
	}

}
