/*
 * Builds rearranged copies of Vector4 lists: every output element takes the input's x as its first
 * component and z or w as its second, and fills the last two slots from input components or the
 * constants 0 and 1. Each mapping comes as a pair of overloads. One allocates and returns a fresh
 * list of equal length. The other overwrites the leading slots of a list supplied by the caller
 * and returns that same list. No method keeps state, so calls can come in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector4 = UnityEngine.Vector4;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		/// <summary>
		/// Returns a new list whose element i is (v[i].x, v[i].z, 1, v[i].z), so (1, 2, 3, 4)
		/// becomes (1, 3, 1, 3). Capacity is preset to v.Count so that Add never has to regrow the
		/// backing array. An empty input gives an empty list, and v itself is left untouched.
		/// </summary>
		public static List<Vector4> xz1z(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				// The whole Vector4 is rebuilt from scratch, so input y and w are discarded and
				// the constant 1 always lands in the third slot.
				result.Add(new Vector4(v[i].x, v[i].z, 1.000000f, v[i].z));
			}
			return result;
		}

		/// <summary>
		/// Writes the same mapping into r instead of allocating. r must already hold at least
		/// v.Count elements, because the List indexer throws ArgumentOutOfRangeException rather
		/// than growing, and by then the earlier slots are already overwritten. Slots at v.Count
		/// and beyond keep their old values. The returned reference is r itself.
		/// </summary>
		public static List<Vector4> xz1z(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				// All constructor arguments are read from v[i] before r[i] is stored, and only
				// index i is touched, so passing the same list as v and r still gives the correct
				// result.
				r[i] = new Vector4(v[i].x, v[i].z, 1.000000f, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Same as xz1z except that the fourth slot takes v[i].w: (1, 2, 3, 4) becomes (1, 3, 1,
		/// 4).
		/// </summary>
		public static List<Vector4> xz1w(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, 1.000000f, v[i].w));
			}
			return result;
		}

		/// <summary>
		/// In-place form; r needs at least v.Count existing slots, as in every ref overload here.
		/// </summary>
		public static List<Vector4> xz1w(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, 1.000000f, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Copies x into the first and third slots and zeroes the fourth: (1, 2, 3, 4) becomes (1,
		/// 3, 1, 0).
		/// </summary>
		public static List<Vector4> xzx0(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].x, 0.000000f));
			}
			return result;
		}

		public static List<Vector4> xzx0(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].x, 0.000000f);
			}
			return r;
		}

		/// <summary>
		/// Gives (1, 3, 1, 1) for (1, 2, 3, 4). This matches xzxx only because x is 1 in that
		/// example; for (5, 2, 3, 4) the two give (5, 3, 5, 1) and (5, 3, 5, 5).
		/// </summary>
		public static List<Vector4> xzx1(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].x, 1.000000f));
			}
			return result;
		}

		public static List<Vector4> xzx1(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].x, 1.000000f);
			}
			return r;
		}

		/// <summary>
		/// Places x in three of the four slots: (1, 2, 3, 4) becomes (1, 3, 1, 1).
		/// </summary>
		public static List<Vector4> xzxx(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].x, v[i].x));
			}
			return result;
		}

		public static List<Vector4> xzxx(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 1, 2); y survives only in the fourth slot.
		/// </summary>
		public static List<Vector4> xzxy(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].x, v[i].y));
			}
			return result;
		}

		public static List<Vector4> xzxy(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Repeats the (x, z) pair twice: (1, 2, 3, 4) becomes (1, 3, 1, 3).
		/// </summary>
		public static List<Vector4> xzxz(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].x, v[i].z));
			}
			return result;
		}

		public static List<Vector4> xzxz(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 1, 4); y is dropped and x is duplicated.
		/// </summary>
		public static List<Vector4> xzxw(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].x, v[i].w));
			}
			return result;
		}

		public static List<Vector4> xzxw(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].x, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Moves y into the third slot and zeroes the fourth: (1, 2, 3, 4) becomes (1, 3, 2, 0).
		/// </summary>
		public static List<Vector4> xzy0(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].y, 0.000000f));
			}
			return result;
		}

		public static List<Vector4> xzy0(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].y, 0.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 2, 1), with the constant 1 in place of w.
		/// </summary>
		public static List<Vector4> xzy1(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].y, 1.000000f));
			}
			return result;
		}

		public static List<Vector4> xzy1(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].y, 1.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 2, 1). The result matches xzy1 here only because x is 1.
		/// </summary>
		public static List<Vector4> xzyx(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].y, v[i].x));
			}
			return result;
		}

		public static List<Vector4> xzyx(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 2, 2); y fills both trailing slots.
		/// </summary>
		public static List<Vector4> xzyy(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].y, v[i].y));
			}
			return result;
		}

		public static List<Vector4> xzyy(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 2, 3); z appears in the second and fourth slots.
		/// </summary>
		public static List<Vector4> xzyz(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].y, v[i].z));
			}
			return result;
		}

		public static List<Vector4> xzyz(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Swaps y and z and keeps x and w: (1, 2, 3, 4) becomes (1, 3, 2, 4). It is one of the two
		/// mappings in this set that use each input component exactly once; xzwy is the other.
		/// </summary>
		public static List<Vector4> xzyw(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].y, v[i].w));
			}
			return result;
		}

		/// <summary>
		/// Because each element is fully read before it is stored, passing v as r swaps y and z in
		/// place with no temporary list.
		/// </summary>
		public static List<Vector4> xzyw(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].y, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 3, 0); z fills the second and third slots.
		/// </summary>
		public static List<Vector4> xzz0(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].z, 0.000000f));
			}
			return result;
		}

		public static List<Vector4> xzz0(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].z, 0.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 3, 1).
		/// </summary>
		public static List<Vector4> xzz1(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].z, 1.000000f));
			}
			return result;
		}

		public static List<Vector4> xzz1(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].z, 1.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 3, 1); x moves to the fourth slot as well as the first.
		/// </summary>
		public static List<Vector4> xzzx(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].z, v[i].x));
			}
			return result;
		}

		public static List<Vector4> xzzx(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 3, 2).
		/// </summary>
		public static List<Vector4> xzzy(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].z, v[i].y));
			}
			return result;
		}

		public static List<Vector4> xzzy(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Broadcasts z into the last three slots: (1, 2, 3, 4) becomes (1, 3, 3, 3).
		/// </summary>
		public static List<Vector4> xzzz(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].z, v[i].z));
			}
			return result;
		}

		public static List<Vector4> xzzz(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 3, 4); only y is lost, and it is replaced by a second z.
		/// </summary>
		public static List<Vector4> xzzw(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].z, v[i].w));
			}
			return result;
		}

		public static List<Vector4> xzzw(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].z, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Shifts w into the third slot and zeroes the fourth: (1, 2, 3, 4) becomes (1, 3, 4, 0).
		/// </summary>
		public static List<Vector4> xzw0(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].w, 0.000000f));
			}
			return result;
		}

		public static List<Vector4> xzw0(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].w, 0.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 4, 1).
		/// </summary>
		public static List<Vector4> xzw1(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].w, 1.000000f));
			}
			return result;
		}

		public static List<Vector4> xzw1(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].w, 1.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 4, 1). The result equals xzw1 here only because x is 1.
		/// </summary>
		public static List<Vector4> xzwx(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].w, v[i].x));
			}
			return result;
		}

		public static List<Vector4> xzwx(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].w, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Uses every input component exactly once: (1, 2, 3, 4) becomes (1, 3, 4, 2).
		/// </summary>
		public static List<Vector4> xzwy(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].w, v[i].y));
			}
			return result;
		}

		/// <summary>
		/// In-place form. The aliased call with r equal to v is supported for the same reason as in
		/// xzyw.
		/// </summary>
		public static List<Vector4> xzwy(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].w, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 4, 3).
		/// </summary>
		public static List<Vector4> xzwz(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].w, v[i].z));
			}
			return result;
		}

		public static List<Vector4> xzwz(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].w, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 3, 4, 4); w fills both trailing slots.
		/// </summary>
		public static List<Vector4> xzww(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].z, v[i].w, v[i].w));
			}
			return result;
		}

		public static List<Vector4> xzww(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].z, v[i].w, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Keeps only x and w and zeroes the rest: (1, 2, 3, 4) becomes (1, 4, 0, 0).
		/// </summary>
		public static List<Vector4> xw00(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 0.000000f, 0.000000f));
			}
			return result;
		}

		public static List<Vector4> xw00(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 0.000000f, 0.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 0, 1).
		/// </summary>
		public static List<Vector4> xw01(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 0.000000f, 1.000000f));
			}
			return result;
		}

		public static List<Vector4> xw01(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 0.000000f, 1.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 0, 1); x is repeated in the fourth slot.
		/// </summary>
		public static List<Vector4> xw0x(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 0.000000f, v[i].x));
			}
			return result;
		}

		public static List<Vector4> xw0x(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 0.000000f, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 0, 2).
		/// </summary>
		public static List<Vector4> xw0y(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 0.000000f, v[i].y));
			}
			return result;
		}

		public static List<Vector4> xw0y(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 0.000000f, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 0, 3).
		/// </summary>
		public static List<Vector4> xw0z(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 0.000000f, v[i].z));
			}
			return result;
		}

		public static List<Vector4> xw0z(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 0.000000f, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 0, 4); w appears in both the second and fourth slots.
		/// </summary>
		public static List<Vector4> xw0w(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 0.000000f, v[i].w));
			}
			return result;
		}

		public static List<Vector4> xw0w(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 0.000000f, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Puts 1 in the third slot and 0 in the fourth: (1, 2, 3, 4) becomes (1, 4, 1, 0).
		/// </summary>
		public static List<Vector4> xw10(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 1.000000f, 0.000000f));
			}
			return result;
		}

		public static List<Vector4> xw10(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 1.000000f, 0.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 1, 1). Both trailing slots are constant regardless of input.
		/// </summary>
		public static List<Vector4> xw11(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 1.000000f, 1.000000f));
			}
			return result;
		}

		public static List<Vector4> xw11(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 1.000000f, 1.000000f);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 1, 1). It differs from xw11 once x is not 1: (5, 2, 3, 4)
		/// becomes (5, 4, 1, 5).
		/// </summary>
		public static List<Vector4> xw1x(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 1.000000f, v[i].x));
			}
			return result;
		}

		public static List<Vector4> xw1x(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 1.000000f, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 1, 2).
		/// </summary>
		public static List<Vector4> xw1y(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 1.000000f, v[i].y));
			}
			return result;
		}

		public static List<Vector4> xw1y(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 1.000000f, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (1, 2, 3, 4) becomes (1, 4, 1, 3); the constant 1 sits between w and z.
		/// </summary>
		public static List<Vector4> xw1z(List<Vector4> v)
		{
			List<Vector4> result = new List<Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				result.Add(new Vector4(v[i].x, v[i].w, 1.000000f, v[i].z));
			}
			return result;
		}

		/// <summary>
		/// In-place form. As with every ref overload, r is returned unchanged in identity, and any
		/// element past v.Count is left as it was.
		/// </summary>
		public static List<Vector4> xw1z(List<Vector4> v, ref List<Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector4(v[i].x, v[i].w, 1.000000f, v[i].z);
			}
			return r;
		}
	}
}
