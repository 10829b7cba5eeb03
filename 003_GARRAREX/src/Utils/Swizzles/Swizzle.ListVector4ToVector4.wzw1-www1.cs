/*
 * Maps each Vector4 in a list to a new Vector4 whose first component is always the source w, and
 * whose other three components are each a source component or the constant 0 or 1, as fixed by
 * each method. Every mapping comes in two overloads. One builds and returns a fresh list sized to
 * the input. The other overwrites the first v.Count entries of a caller-supplied list and returns
 * that same list. Neither form changes v unless the caller passes the same list as both v and r.
 */
namespace GARRAREX.Utils.Swizzles {
	public static partial class Swizzle {
		/// <summary>
		/// Builds a new list in which each input (x, y, z, w) becomes (w, z, w, 1), so (1, 2, 3, 4)
		/// becomes (4, 3, 4, 1). An empty input yields an empty list, and a null input throws when
		/// v.Count is read.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzw1(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			// The capacity is set to v.Count so the Add calls below fill the list without growing
			// its backing array. Count still starts at zero, so the code must use Add rather than
			// indexing.
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				// Vector4 is a struct, so each v[i] read returns a copy and the input list is
				// never modified. Components are copied without arithmetic, so a NaN or infinity
				// passes through unchanged.
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, 1.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes the same (w, z, w, 1) mapping into r instead of allocating. r must already hold
		/// at least v.Count elements, because List indexing past Count throws
		/// ArgumentOutOfRangeException rather than growing the list. Any entries of r past v.Count
		/// keep their old values.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzw1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				// All four components are read from v[i] before r[i] is assigned, and no earlier
				// index is read again. Passing the same list as v and r therefore rewrites it in
				// place with the same result as a separate output list.
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, 1.0f);
			}
			// r itself is never reassigned, so the returned reference is the caller's own list and
			// the call can be chained.
			return r;
		}
		/// <summary>
		/// Each element becomes (w, z, w, x), so (5, 6, 7, 8) maps to (8, 7, 8, 5) and x moves from
		/// the first slot to the last.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzwx(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, v [i].x));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, z, w, x) into r in place; r needs at least v.Count entries or the indexer
		/// throws.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzwx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, v [i].x);
			}
			return r;
		}
		/// <summary>
		/// Each (x, y, z, w) becomes (w, z, w, y); with (5, 6, 7, 8) the result is (8, 7, 8, 6).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzwy(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, v [i].y));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, z, w, y) into r[0] through r[v.Count - 1]; an empty v leaves r untouched and
		/// returns it as is.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzwy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, v [i].y);
			}
			return r;
		}
		/// <summary>
		/// Produces (w, z, w, z), repeating the w and z pair, so (5, 6, 7, 8) gives (8, 7, 8, 7).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzwz(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, v [i].z));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, z, w, z); the input's x and y never reach the output.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzwz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, v [i].z);
			}
			return r;
		}
		/// <summary>
		/// Produces (w, z, w, w), so three of the four output slots carry w: (5, 6, 7, 8) gives (8,
		/// 7, 8, 8).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzww(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, v [i].w));
			}
			return result;
		}
		/// <summary>
		/// Writes the same (w, z, w, w) mapping into the caller's list and returns that same list
		/// object.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wzww(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].z, v [i].w, v [i].w);
			}
			return r;
		}
		/// <summary>
		/// Both of the first two outputs are w and the last two are constant zero, so (5, 6, 7, 8)
		/// gives (8, 8, 0, 0).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww00(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, 0.0f));
			}
			return result;
		}
		/// <summary>
		/// Fills r with (w, w, 0, 0); only w is read from each input element.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww00(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 0, 1); (5, 6, 7, 8) gives (8, 8, 0, 1) whatever x, y and z
		/// are.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww01(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, 1.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, 0, 1) into existing slots of r. If r is shorter than v, the loop throws
		/// partway through, after the earlier slots have already been overwritten.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww01(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 0, x), so (5, 6, 7, 8) gives (8, 8, 0, 5).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww0x(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, v [i].x));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, 0, x); entries of a longer r beyond v.Count stay as they were.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww0x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, v [i].x);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 0, y), so (5, 6, 7, 8) gives (8, 8, 0, 6).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww0y(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, v [i].y));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, 0, y) in place. v and r may be the same list, because each slot reads only
		/// its own input element.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww0y(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, v [i].y);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 0, z), so (5, 6, 7, 8) gives (8, 8, 0, 7).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww0z(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, v [i].z));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, 0, z) into r and returns it.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww0z(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, v [i].z);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 0, w): the third slot is zero and the other three are w, so
		/// (5, 6, 7, 8) gives (8, 8, 0, 8).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww0w(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, v [i].w));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, 0, w) into r. A null v throws at v.Count, but a null r throws only once
		/// the loop body runs, so an empty v with a null r just returns null.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww0w(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 0.0f, v [i].w);
			}
			return r;
		}
		/// <summary>
		/// The third output is fixed at 1 and the fourth at 0, so (5, 6, 7, 8) gives (8, 8, 1, 0).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww10(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, 0.0f));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, 1, 0), reading only w from the input.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww10(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 1, 1), so only the first two outputs depend on the input:
		/// (5, 6, 7, 8) gives (8, 8, 1, 1).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww11(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, 1.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, 1, 1) in place; the written vectors differ from one another only in their
		/// first two slots.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww11(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 1, x), so (5, 6, 7, 8) gives (8, 8, 1, 5).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww1x(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, v [i].x));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, 1, x) into r. r needs a Count of at least v.Count; a list given only a
		/// capacity, like the one the allocating overloads build before calling Add, has Count zero
		/// and would throw here.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww1x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, v [i].x);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 1, y), so (5, 6, 7, 8) gives (8, 8, 1, 6).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww1y(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, v [i].y));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, 1, y) and returns the same list.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww1y(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, v [i].y);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 1, z), so (5, 6, 7, 8) gives (8, 8, 1, 7).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww1z(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, v [i].z));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, 1, z) in place over the first v.Count entries of r.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww1z(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, v [i].z);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, 1, w), so (5, 6, 7, 8) gives (8, 8, 1, 8).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww1w(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, v [i].w));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, 1, w) into r and returns it.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> ww1w(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, 1.0f, v [i].w);
			}
			return r;
		}
		/// <summary>
		/// x is copied into the third slot and the fourth is zero, so (5, 6, 7, 8) gives (8, 8, 5,
		/// 0).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwx0(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, 0.0f));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, x, 0).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwx0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, x, 1), so (5, 6, 7, 8) gives (8, 8, 5, 1).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwx1(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, 1.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, x, 1) in place; entries of r at index v.Count and beyond are not touched.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwx1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, x, x), with w and x each appearing twice, so (5, 6, 7, 8)
		/// gives (8, 8, 5, 5).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwxx(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, v [i].x));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, x, x) into r.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwxx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, v [i].x);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, x, y), so (5, 6, 7, 8) gives (8, 8, 5, 6) and z is dropped.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwxy(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, v [i].y));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, x, y) in place. Because slot i reads only v[i], using the same list for v
		/// and r still gives the same output.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwxy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, v [i].y);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, x, z), so (5, 6, 7, 8) gives (8, 8, 5, 7).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwxz(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, v [i].z));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, x, z).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwxz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, v [i].z);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, x, w), so (5, 6, 7, 8) gives (8, 8, 5, 8).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwxw(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, v [i].w));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, x, w) into r and returns it.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwxw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].x, v [i].w);
			}
			return r;
		}
		/// <summary>
		/// y goes into the third slot and the fourth is zero, so (5, 6, 7, 8) gives (8, 8, 6, 0).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwy0(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, 0.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, y, 0) in place over the first v.Count entries of r.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwy0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, y, 1), so (5, 6, 7, 8) gives (8, 8, 6, 1).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwy1(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, 1.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, y, 1) into r.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwy1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, y, x), with x and y swapped at the end, so (5, 6, 7, 8)
		/// gives (8, 8, 6, 5).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwyx(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, v [i].x));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, y, x).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwyx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, v [i].x);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, y, y), so (5, 6, 7, 8) gives (8, 8, 6, 6).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwyy(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, v [i].y));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, y, y) in place.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwyy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, v [i].y);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, y, z), so (5, 6, 7, 8) gives (8, 8, 6, 7) and x is dropped.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwyz(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, v [i].z));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, y, z) into r; the returned reference is r itself, not a copy.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwyz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, v [i].z);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, y, w), so (5, 6, 7, 8) gives (8, 8, 6, 8).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwyw(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, v [i].w));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, y, w).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwyw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].y, v [i].w);
			}
			return r;
		}
		/// <summary>
		/// z goes into the third slot and the fourth is zero, so (5, 6, 7, 8) gives (8, 8, 7, 0).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwz0(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, 0.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, z, 0) in place over the first v.Count entries of r.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwz0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, z, 1), so (5, 6, 7, 8) gives (8, 8, 7, 1).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwz1(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, 1.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, z, 1) into r.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwz1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, 1.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, z, x), so (5, 6, 7, 8) gives (8, 8, 7, 5).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwzx(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, v [i].x));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, z, x).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwzx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, v [i].x);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, z, y), so (5, 6, 7, 8) gives (8, 8, 7, 6).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwzy(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, v [i].y));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, z, y) in place.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwzy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, v [i].y);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, z, z), so (5, 6, 7, 8) gives (8, 8, 7, 7).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwzz(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, v [i].z));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, z, z) into r.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwzz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, v [i].z);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, z, w), so (5, 6, 7, 8) gives (8, 8, 7, 8).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwzw(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, v [i].w));
			}
			return result;
		}
		/// <summary>
		/// Overwrites r with (w, w, z, w).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> wwzw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].z, v [i].w);
			}
			return r;
		}
		/// <summary>
		/// w fills the first three slots and the fourth is zero, so (5, 6, 7, 8) gives (8, 8, 8,
		/// 0).
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> www0(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].w, 0.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, w, 0) in place.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> www0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].w, 0.0f);
			}
			return r;
		}
		/// <summary>
		/// Each element becomes (w, w, w, 1), so (5, 6, 7, 8) gives (8, 8, 8, 1). The returned list
		/// has exactly v.Count elements, in input order.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> www1(System.Collections.Generic.List<UnityEngine.Vector4> v) {
			System.Collections.Generic.List<UnityEngine.Vector4> result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++) {
				result.Add (new UnityEngine.Vector4(v [i].w, v [i].w, v [i].w, 1.0f));
			}
			return result;
		}
		/// <summary>
		/// Writes (w, w, w, 1) into the first v.Count slots of r and returns the same list.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Vector4> www1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) {
			for (int i = 0; i < v.Count; i++) {
				r [i] = new UnityEngine.Vector4(v [i].w, v [i].w, v [i].w, 1.0f);
			}
			return r;
		}
	}
}
