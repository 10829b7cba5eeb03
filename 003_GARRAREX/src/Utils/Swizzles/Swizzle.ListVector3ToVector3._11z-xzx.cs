/*
 * Builds lists of Vector3 from a source list. Each output component is either taken from the
 * matching input vector or set to the constant 0 or 1. There is one method per pattern, and its
 * name spells the output x, y and z in order. A leading underscore is used when the pattern starts
 * with a digit, since C# names can't. Each pattern has up to two overloads. One allocates a fresh
 * list the same length as the input and never changes the input. The other overwrites the first
 * v.Count slots of a caller-supplied list and returns that same list. No state is kept between
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	/// <summary>
	/// Use these so that I can actually remember what swizzles I'm using.
	/// </summary>
	public static partial class Swizzle
	{
		/// <summary>
		/// Allocating form. It reads only z, so an input of (4, 9, 2) yields (1, 1, 2). An empty
		/// input gives an empty list, and a null input throws at v.Count.
		/// </summary>
		public static List<Vector3> _11z(List<Vector3> v)
		{
			// Capacity is set to v.Count up front so the Add calls below never need to grow the
			// backing array.
			List<Vector3> outV = new List<Vector3>(v.Count);
			// Walks the input in order, so output index i always comes from input index i.
			for (int i = 0; i < v.Count; i++)
			{
				// Vector3 is a struct, so v[i] hands back a copy and the new vector shares nothing
				// with the input list.
				outV.Add(new Vector3(1, 1, v[i].z));
			}

			// The returned list is new and owned by the caller, so later edits to v do not reach
			// it.
			return outV;
		}

		/// <summary>
		/// In-place form. r must already hold at least v.Count elements, because the List indexer
		/// throws ArgumentOutOfRangeException on a missing slot rather than appending. Slots past
		/// v.Count keep their old values.
		/// </summary>
		public static List<Vector3> _11z(List<Vector3> v, ref List<Vector3> r)
		{
			// If v is empty the loop does nothing and r comes back unchanged, even when r is null.
			for (int i = 0; i < v.Count; i++)
			{
				// The right-hand vector is built from v[i] before r[i] is written. So passing the
				// same list as both v and r rewrites it element by element without spoiling later
				// reads.
				r[i] = new Vector3(1, 1, v[i].z);
			}

			// r is returned as given. The ref parameter is never reassigned, so the caller's
			// variable still points at the same list and the return value only allows chaining.
			return r;
		}

		/// <summary>
		/// Moves x into the y slot: (4, 9, 2) becomes (1, 4, 0).
		/// </summary>
		public static List<Vector3> _1x0(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].x, 0));
			}

			return outV;
		}

		/// <summary>
		/// If r is shorter than v, this throws partway through and leaves the earlier slots of r
		/// already overwritten.
		/// </summary>
		public static List<Vector3> _1x0(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].x, 0);
			}

			return r;
		}

		/// <summary>
		/// Pads around x with ones: (4, 9, 2) becomes (1, 4, 1).
		/// </summary>
		public static List<Vector3> _1x1(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].x, 1));
			}

			return outV;
		}

		public static List<Vector3> _1x1(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].x, 1);
			}

			return r;
		}

		/// <summary>
		/// Copies x into both the y and z slots, dropping the original y and z: (4, 9, 2) becomes
		/// (1, 4, 4).
		/// </summary>
		public static List<Vector3> _1xx(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].x, v[i].x));
			}

			return outV;
		}

		public static List<Vector3> _1xx(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].x, v[i].x);
			}

			return r;
		}

		/// <summary>
		/// Shifts x and y one slot right behind a leading 1 and discards z: (4, 9, 2) becomes (1,
		/// 4, 9).
		/// </summary>
		public static List<Vector3> _1xy(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].x, v[i].y));
			}

			return outV;
		}

		public static List<Vector3> _1xy(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].x, v[i].y);
			}

			return r;
		}

		/// <summary>
		/// Keeps x and z but moves x to the y slot: (4, 9, 2) becomes (1, 4, 2).
		/// </summary>
		public static List<Vector3> _1xz(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].x, v[i].z));
			}

			return outV;
		}

		public static List<Vector3> _1xz(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].x, v[i].z);
			}

			return r;
		}

		/// <summary>
		/// Only y is read: (4, 9, 2) becomes (1, 9, 0).
		/// </summary>
		public static List<Vector3> _1y0(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].y, 0));
			}

			return outV;
		}

		public static List<Vector3> _1y0(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].y, 0);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (1, 9, 1).
		/// </summary>
		public static List<Vector3> _1y1(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].y, 1));
			}

			return outV;
		}

		public static List<Vector3> _1y1(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].y, 1);
			}

			return r;
		}

		/// <summary>
		/// Puts y then x into the last two slots, reversing their order: (4, 9, 2) becomes (1, 9,
		/// 4).
		/// </summary>
		public static List<Vector3> _1yx(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].y, v[i].x));
			}

			return outV;
		}

		public static List<Vector3> _1yx(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].y, v[i].x);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (1, 9, 9).
		/// </summary>
		public static List<Vector3> _1yy(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].y, v[i].y));
			}

			return outV;
		}

		public static List<Vector3> _1yy(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].y, v[i].y);
			}

			return r;
		}

		/// <summary>
		/// Replaces only x with 1 and leaves y and z in place: (4, 9, 2) becomes (1, 9, 2).
		/// </summary>
		public static List<Vector3> _1yz(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].y, v[i].z));
			}

			return outV;
		}

		public static List<Vector3> _1yz(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].y, v[i].z);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (1, 2, 0).
		/// </summary>
		public static List<Vector3> _1z0(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].z, 0));
			}

			return outV;
		}

		public static List<Vector3> _1z0(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].z, 0);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (1, 2, 1).
		/// </summary>
		public static List<Vector3> _1z1(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].z, 1));
			}

			return outV;
		}

		public static List<Vector3> _1z1(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].z, 1);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (1, 2, 4).
		/// </summary>
		public static List<Vector3> _1zx(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].z, v[i].x));
			}

			return outV;
		}

		public static List<Vector3> _1zx(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].z, v[i].x);
			}

			return r;
		}

		/// <summary>
		/// Puts z then y into the last two slots: (4, 9, 2) becomes (1, 2, 9).
		/// </summary>
		public static List<Vector3> _1zy(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].z, v[i].y));
			}

			return outV;
		}

		public static List<Vector3> _1zy(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].z, v[i].y);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (1, 2, 2).
		/// </summary>
		public static List<Vector3> _1zz(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(1, v[i].z, v[i].z));
			}

			return outV;
		}

		public static List<Vector3> _1zz(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(1, v[i].z, v[i].z);
			}

			return r;
		}

		/// <summary>
		/// Keeps x and zeroes the rest, projecting each vector onto the x axis: (4, 9, 2) becomes
		/// (4, 0, 0).
		/// </summary>
		public static List<Vector3> x00(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 0, 0));
			}

			return outV;
		}

		/// <summary>
		/// Only x is read from each element, so the result of each slot depends on v[i] alone, even
		/// when r and v are the same list.
		/// </summary>
		public static List<Vector3> x00(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 0, 0);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (4, 0, 1).
		/// </summary>
		public static List<Vector3> x01(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 0, 1));
			}

			return outV;
		}

		public static List<Vector3> x01(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 0, 1);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (4, 0, 4).
		/// </summary>
		public static List<Vector3> x0x(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 0, v[i].x));
			}

			return outV;
		}

		public static List<Vector3> x0x(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 0, v[i].x);
			}

			return r;
		}

		/// <summary>
		/// Moves y into the z slot and clears y: (4, 9, 2) becomes (4, 0, 9).
		/// </summary>
		public static List<Vector3> x0y(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 0, v[i].y));
			}

			return outV;
		}

		public static List<Vector3> x0y(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 0, v[i].y);
			}

			return r;
		}

		/// <summary>
		/// Flattens each vector onto the x-z plane by zeroing y: (4, 9, 2) becomes (4, 0, 2).
		/// </summary>
		public static List<Vector3> x0z(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 0, v[i].z));
			}

			return outV;
		}

		public static List<Vector3> x0z(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 0, v[i].z);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (4, 1, 0).
		/// </summary>
		public static List<Vector3> x10(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 1, 0));
			}

			return outV;
		}

		public static List<Vector3> x10(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 1, 0);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (4, 1, 1).
		/// </summary>
		public static List<Vector3> x11(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 1, 1));
			}

			return outV;
		}

		public static List<Vector3> x11(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 1, 1);
			}

			return r;
		}

		public static List<Vector3> x1x(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 1, v[i].x));
			}

			return outV;
		}

		public static List<Vector3> x1x(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 1, v[i].x);
			}

			return r;
		}

		public static List<Vector3> x1y(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 1, v[i].y));
			}

			return outV;
		}

		public static List<Vector3> x1y(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 1, v[i].y);
			}

			return r;
		}

		/// <summary>
		/// Sets y to 1 while keeping x and z: (4, 9, 2) becomes (4, 1, 2).
		/// </summary>
		public static List<Vector3> x1z(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, 1, v[i].z));
			}

			return outV;
		}

		public static List<Vector3> x1z(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, 1, v[i].z);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (4, 4, 0).
		/// </summary>
		public static List<Vector3> xx0(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].x, 0));
			}

			return outV;
		}

		public static List<Vector3> xx0(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].x, 0);
			}

			return r;
		}

		public static List<Vector3> xx1(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].x, 1));
			}

			return outV;
		}

		public static List<Vector3> xx1(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].x, 1);
			}

			return r;
		}

		/// <summary>
		/// Broadcasts x into all three slots: (4, 9, 2) becomes (4, 4, 4).
		/// </summary>
		public static List<Vector3> xxx(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].x, v[i].x));
			}

			return outV;
		}

		public static List<Vector3> xxx(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].x, v[i].x);
			}

			return r;
		}

		public static List<Vector3> xxy(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].x, v[i].y));
			}

			return outV;
		}

		public static List<Vector3> xxy(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].x, v[i].y);
			}

			return r;
		}

		public static List<Vector3> xxz(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].x, v[i].z));
			}

			return outV;
		}

		public static List<Vector3> xxz(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].x, v[i].z);
			}

			return r;
		}

		/// <summary>
		/// Zeroes z while keeping x and y, flattening onto the x-y plane: (4, 9, 2) becomes (4, 9,
		/// 0).
		/// </summary>
		public static List<Vector3> xy0(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].y, 0));
			}

			return outV;
		}

		public static List<Vector3> xy0(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].y, 0);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (4, 9, 1).
		/// </summary>
		public static List<Vector3> xy1(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].y, 1));
			}

			return outV;
		}

		public static List<Vector3> xy1(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].y, 1);
			}

			return r;
		}

		public static List<Vector3> xyx(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].y, v[i].x));
			}

			return outV;
		}

		public static List<Vector3> xyx(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].y, v[i].x);
			}

			return r;
		}

		public static List<Vector3> xyy(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].y, v[i].y));
			}

			return outV;
		}

		public static List<Vector3> xyy(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].y, v[i].y);
			}

			return r;
		}

		/// <summary>
		/// Identity pattern. The result holds equal vectors in a new list, so it works as a shallow
		/// copy of v.
		/// </summary>
		public static List<Vector3> xyz(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].y, v[i].z));
			}

			return outV;
		}

		/// <summary>
		/// Identity pattern in place. When r and v are the same list, each slot is rewritten with
		/// its own value. When they differ, it copies v into the front of r.
		/// </summary>
		public static List<Vector3> xyz(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].y, v[i].z);
			}

			return r;
		}

		/// <summary>
		/// Moves z into the y slot and clears z: (4, 9, 2) becomes (4, 2, 0).
		/// </summary>
		public static List<Vector3> xz0(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].z, 0));
			}

			return outV;
		}

		public static List<Vector3> xz0(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].z, 0);
			}

			return r;
		}

		/// <summary>
		/// (4, 9, 2) becomes (4, 2, 1).
		/// </summary>
		public static List<Vector3> xz1(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				outV.Add(new Vector3(v[i].x, v[i].z, 1));
			}

			return outV;
		}

		public static List<Vector3> xz1(List<Vector3> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].x, v[i].z, 1);
			}

			return r;
		}

		/// <summary>
		/// Allocating form: (4, 9, 2) becomes (4, 2, 4).
		/// </summary>
		public static List<Vector3> xzx(List<Vector3> v)
		{
			List<Vector3> outV = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				// x is read from the same element for both the first and third slots, and z fills
				// the middle.
				outV.Add(new Vector3(v[i].x, v[i].z, v[i].x));
			}

			return outV;
		}
	}
}
