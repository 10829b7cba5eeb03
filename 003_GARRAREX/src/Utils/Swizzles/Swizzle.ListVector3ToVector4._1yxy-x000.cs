/*
 * Converts lists of UnityEngine.Vector3 into lists of UnityEngine.Vector4, building each output
 * element from a fixed pattern of the source's x, y and z components and the constants 0 and 1.
 * Most patterns come as a pair of static methods: one allocates and returns a new list, and the
 * other overwrites a list the caller supplies through ref. Each call reads v from index 0 to
 * v.Count - 1 and writes output index i from input index i. There is no shared state between
 * calls. The only ordering need is that a list passed as r already holds enough elements.
 */
using System.Collections.Generic;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		/// <summary>
		/// Builds a new list whose element i is (1, v[i].y, v[i].x, v[i].y), and z never reaches
		/// the output. With v = [(2, 3, 4)] the result is [(1, 3, 2, 3)]. The input list is only
		/// read, and an empty v gives an empty list.
		/// </summary>
		public static List<UnityEngine.Vector4> _1yxy(List<UnityEngine.Vector3> v)
		{
			// Setting the capacity to v.Count lets the Add calls below fill the list without
			// regrowing. Count still starts at zero, so elements must be appended rather than
			// assigned by index. A null v throws a NullReferenceException here, before anything is
			// built.
			var r = new List<UnityEngine.Vector4>(v.Count);
			// Elements are produced in input order, so output index i always matches input index
			// i.
			for (int i = 0; i < v.Count; i++)
			{
				// The int literal 1 converts to 1f for the Vector4 constructor. y is read twice,
				// once for the second component and once for the fourth.
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].x, v[i].y));
			}
			return r;
		}
		/// <summary>
		/// Overwrites r[0] through r[v.Count - 1] in place instead of allocating. r must already
		/// hold at least v.Count elements, because the List indexer throws
		/// ArgumentOutOfRangeException for an index at or past Count. Entries past v.Count keep
		/// their old values. If v is empty, r is returned untouched, even when it is null.
		/// </summary>
		public static List<UnityEngine.Vector4> _1yxy(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			// The loop bound comes from v, not r. A longer r is only partly rewritten, and a
			// shorter r throws partway through, after the earlier slots have already been
			// overwritten.
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].x, v[i].y);
			}
			// Returns the same list object the caller passed. r is never reassigned, so the
			// caller's variable still refers to that list after the call.
			return r;
		}

		/// <summary>
		/// Keeps all three inputs in a new order after the leading 1: (2, 3, 4) becomes (1, 3, 2,
		/// 4).
		/// </summary>
		public static List<UnityEngine.Vector4> _1yxz(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].x, v[i].z));
			}
			return r;
		}
		/// <summary>
		/// Writes the same values as the allocating _1yxz into r. A list produced once by that
		/// overload has the right Count and can be passed here on later calls with an input of the
		/// same length.
		/// </summary>
		public static List<UnityEngine.Vector4> _1yxz(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].x, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Puts y in both middle slots and drops x and z: (2, 3, 4) becomes (1, 3, 3, 0).
		/// </summary>
		public static List<UnityEngine.Vector4> _1yy0(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].y, 0));
			}
			return r;
		}
		/// <summary>
		/// Same values as _1yy0, written into r by index. r's Count is not changed, so it must be
		/// sized before the call.
		/// </summary>
		public static List<UnityEngine.Vector4> _1yy0(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].y, 0);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 3, 3, 1). Only y is taken from each input vector.
		/// </summary>
		public static List<UnityEngine.Vector4> _1yy1(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].y, 1));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1yy1(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].y, 1);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 3, 3, 2): x moves to the last component and z is dropped.
		/// </summary>
		public static List<UnityEngine.Vector4> _1yyx(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].y, v[i].x));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1yyx(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].y, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Copies y into the last three components: (2, 3, 4) becomes (1, 3, 3, 3).
		/// </summary>
		public static List<UnityEngine.Vector4> _1yyy(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].y, v[i].y));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1yyy(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].y, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 3, 3, 4), and x is dropped.
		/// </summary>
		public static List<UnityEngine.Vector4> _1yyz(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].y, v[i].z));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1yyz(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Carries y and z over in order and appends 0: (2, 3, 4) becomes (1, 3, 4, 0).
		/// </summary>
		public static List<UnityEngine.Vector4> _1yz0(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].z, 0));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1yz0(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].z, 0);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 3, 4, 1).
		/// </summary>
		public static List<UnityEngine.Vector4> _1yz1(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].z, 1));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1yz1(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].z, 1);
			}
			return r;
		}

		/// <summary>
		/// Keeps every input component in rotated order after the leading 1: (2, 3, 4) becomes (1,
		/// 3, 4, 2).
		/// </summary>
		public static List<UnityEngine.Vector4> _1yzx(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].z, v[i].x));
			}
			return r;
		}
		/// <summary>
		/// Same rotation as _1yzx, written into r. Each slot receives a new Vector4 value, and
		/// Vector4 is a struct, so no two slots share state.
		/// </summary>
		public static List<UnityEngine.Vector4> _1yzx(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].z, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 3, 4, 3).
		/// </summary>
		public static List<UnityEngine.Vector4> _1yzy(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].z, v[i].y));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1yzy(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].z, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 3, 4, 4).
		/// </summary>
		public static List<UnityEngine.Vector4> _1yzz(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].y, v[i].z, v[i].z));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1yzz(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].y, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// From here on the second component comes from z instead of y. Only z is taken, followed
		/// by two zeros: (2, 3, 4) becomes (1, 4, 0, 0).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z00(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 0, 0));
			}
			return r;
		}
		/// <summary>
		/// Same values as _1z00, written into r. Inputs that differ only in x or y produce equal
		/// elements.
		/// </summary>
		public static List<UnityEngine.Vector4> _1z00(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 0, 0);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 0, 1).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z01(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 0, 1));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z01(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 0, 1);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 0, 2).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z0x(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 0, v[i].x));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z0x(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 0, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 0, 3).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z0y(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 0, v[i].y));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z0y(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 0, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 0, 4).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z0z(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 0, v[i].z));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z0z(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 0, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 1, 0).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z10(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 1, 0));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z10(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 1, 0);
			}
			return r;
		}

		/// <summary>
		/// Three of the four components are constants: (2, 3, 4) becomes (1, 4, 1, 1).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z11(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 1, 1));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z11(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 1, 1);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 1, 2).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z1x(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 1, v[i].x));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z1x(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 1, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 1, 3).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z1y(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 1, v[i].y));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z1y(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 1, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 1, 4).
		/// </summary>
		public static List<UnityEngine.Vector4> _1z1z(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, 1, v[i].z));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1z1z(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, 1, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 2, 0).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zx0(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].x, 0));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zx0(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].x, 0);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 2, 1).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zx1(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].x, 1));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zx1(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].x, 1);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 2, 2).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zxx(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].x, v[i].x));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zxx(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].x, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Keeps every input component after the leading 1: (2, 3, 4) becomes (1, 4, 2, 3).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zxy(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].x, v[i].y));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zxy(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].x, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 2, 4).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zxz(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].x, v[i].z));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zxz(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].x, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 3, 0).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zy0(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].y, 0));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zy0(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].y, 0);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 3, 1).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zy1(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].y, 1));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zy1(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].y, 1);
			}
			return r;
		}

		/// <summary>
		/// Reverses the input after the leading 1: (2, 3, 4) becomes (1, 4, 3, 2).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zyx(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].y, v[i].x));
			}
			return r;
		}
		/// <summary>
		/// Same reversal as _1zyx, written in place. Slots at or past v.Count keep whatever they
		/// held before.
		/// </summary>
		public static List<UnityEngine.Vector4> _1zyx(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].y, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 3, 3).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zyy(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].y, v[i].y));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zyy(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].y, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 3, 4).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zyz(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].y, v[i].z));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zyz(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 4, 0).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zz0(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].z, 0));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zz0(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].z, 0);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 4, 1).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zz1(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].z, 1));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zz1(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].z, 1);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 4, 2).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zzx(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].z, v[i].x));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zzx(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].z, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// (2, 3, 4) becomes (1, 4, 4, 3).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zzy(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].z, v[i].y));
			}
			return r;
		}
		public static List<UnityEngine.Vector4> _1zzy(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].z, v[i].y);
			}
			return r;
		}

		/// <summary>
		/// Copies z into the last three components: (2, 3, 4) becomes (1, 4, 4, 4).
		/// </summary>
		public static List<UnityEngine.Vector4> _1zzz(List<UnityEngine.Vector3> v)
		{
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(1, v[i].z, v[i].z, v[i].z));
			}
			return r;
		}
		/// <summary>
		/// Writes the same values as _1zzz into r and returns r. It throws partway through if r is
		/// shorter than v.
		/// </summary>
		public static List<UnityEngine.Vector4> _1zzz(List<UnityEngine.Vector3> v, ref List<UnityEngine.Vector4> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new UnityEngine.Vector4(1, v[i].z, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// The first component is copied from x instead of being the constant 1, and the other
		/// three are zero. So (2, 3, 4) becomes (2, 0, 0, 0).
		/// </summary>
		public static List<UnityEngine.Vector4> x000(List<UnityEngine.Vector3> v)
		{
			// As in the other allocating forms, the result is a new list and v is only read. An
			// empty v gives an empty list.
			var r = new List<UnityEngine.Vector4>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new UnityEngine.Vector4(v[i].x, 0, 0, 0));
			}
			return r;
		}
	}
}
