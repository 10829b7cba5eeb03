/*
 * Rearranges the components of every Vector4 in a list, one element at a time, into new Vector4
 * values whose four slots are filled from the input's x, y, z or w or from the constants 0 and 1.
 * Each mapping comes as a pair of overloads: one allocates and returns a fresh list, and the other
 * overwrites an existing list by index and returns that same list. The two overloads of a pair
 * build identical vectors, so either can be used as long as the caller meets the sized-target
 * requirement of the second. No state is shared between calls, and every method works only on its
 * arguments.
 */
using System.Collections.Generic;
using UnityEngine;


namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		/// <summary>
		/// Builds a new list sized up front to v.Count, so the Add calls never regrow it; for input
		/// (1, 2, 3, 4) each element becomes (4, 1, 3, 3). An empty v gives an empty list, and a
		/// null v throws when v.Count is read.
		/// </summary>
		public static List<Vector4> w1zz(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, 1f, v[i].z, v[i].z));
			return result;
        }
		/// <summary>
		/// Overwrites r[0] to r[v.Count - 1] and returns the same list object. r must already hold
		/// at least v.Count elements, because the List indexer setter throws
		/// ArgumentOutOfRangeException instead of appending. Elements of r past v.Count keep their
		/// old values. r is never reassigned, so the ref only passes the caller's variable through.
		/// </summary>
		public static List<Vector4> w1zz(List<Vector4> v, ref List<Vector4> r)
		{
			// Passing the same list as both v and r works, because each v[i] is fully read into
			// the constructor arguments before r[i] is written, and later steps read only higher
			// indexes that have not been written yet.
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].z);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 3, 4); w is read twice, into the first and last slots, and y
		/// is dropped.
		/// </summary>
		public static List<Vector4> w1zw(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, 1f, v[i].z, v[i].w));
			return result;
        }
		/// <summary>
		/// Same mapping as the allocating w1zw, written by index into r. If r has fewer elements
		/// than v, the loop throws partway, and the earlier slots of r stay overwritten.
		/// </summary>
		public static List<Vector4> w1zw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].w);
			return r;
 }
		/// <summary>
		/// The 0 in the last slot is set whatever the input holds; (1, 2, 3, 4) becomes (4, 1, 4,
		/// 0), so x, y and z are all discarded.
		/// </summary>
		public static List<Vector4> w1w0(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, 1f, v[i].w, 0f));
			return result;
        }
		public static List<Vector4> w1w0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1f, v[i].w, 0f);
			return r;
 }
		/// <summary>
		/// Only w survives: (1, 2, 3, 4) becomes (4, 1, 4, 1), so any two inputs with equal w give
		/// equal outputs.
		/// </summary>
		public static List<Vector4> w1w1(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, 1f, v[i].w, 1f));
			return result;
        }
		public static List<Vector4> w1w1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1f, v[i].w, 1f);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 4, 1). This matches w1w1 only because x is 1 here; (5, 2, 3,
		/// 4) gives (4, 1, 4, 5).
		/// </summary>
		public static List<Vector4> w1wx(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, 1f, v[i].w, v[i].x));
			return result;
        }
		public static List<Vector4> w1wx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].x);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 4, 2), carrying y into the last slot.
		/// </summary>
		public static List<Vector4> w1wy(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, 1f, v[i].w, v[i].y));
			return result;
        }
		public static List<Vector4> w1wy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].y);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 4, 3), carrying z into the last slot.
		/// </summary>
		public static List<Vector4> w1wz(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, 1f, v[i].w, v[i].z));
			return result;
        }
		public static List<Vector4> w1wz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].z);
			return r;
 }
		/// <summary>
		/// w fills three of the four slots: (1, 2, 3, 4) becomes (4, 1, 4, 4).
		/// </summary>
		public static List<Vector4> w1ww(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, 1f, v[i].w, v[i].w));
			return result;
        }
		public static List<Vector4> w1ww(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].w);
			return r;
 }
		/// <summary>
		/// The second slot takes x rather than the constant 1. (1, 2, 3, 4) becomes (4, 1, 0, 0),
		/// and (7, 2, 3, 4) becomes (4, 7, 0, 0).
		/// </summary>
		public static List<Vector4> wx00(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 0f, 0f));
			return result;
        }
		public static List<Vector4> wx00(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 0f, 0f);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 0, 1); the trailing 1 is a literal, not a copy of x.
		/// </summary>
		public static List<Vector4> wx01(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 0f, 1f));
			return result;
        }
		public static List<Vector4> wx01(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 0f, 1f);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 0, 5), with x in both the second and fourth slots.
		/// </summary>
		public static List<Vector4> wx0x(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 0f, v[i].x));
			return result;
        }
		public static List<Vector4> wx0x(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].x);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 0, 2).
		/// </summary>
		public static List<Vector4> wx0y(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 0f, v[i].y));
			return result;
        }
		public static List<Vector4> wx0y(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].y);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 0, 3).
		/// </summary>
		public static List<Vector4> wx0z(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 0f, v[i].z));
			return result;
        }
		public static List<Vector4> wx0z(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].z);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 0, 4), with w at both ends.
		/// </summary>
		public static List<Vector4> wx0w(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 0f, v[i].w));
			return result;
        }
		public static List<Vector4> wx0w(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].w);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 1, 0); the last two slots are constants.
		/// </summary>
		public static List<Vector4> wx10(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 1f, 0f));
			return result;
        }
		public static List<Vector4> wx10(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 1f, 0f);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 1, 1); y and z are ignored.
		/// </summary>
		public static List<Vector4> wx11(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 1f, 1f));
			return result;
        }
		public static List<Vector4> wx11(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 1f, 1f);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 1, 5).
		/// </summary>
		public static List<Vector4> wx1x(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 1f, v[i].x));
			return result;
        }
		public static List<Vector4> wx1x(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 1f, v[i].x);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 1, 2).
		/// </summary>
		public static List<Vector4> wx1y(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 1f, v[i].y));
			return result;
        }
		public static List<Vector4> wx1y(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 1f, v[i].y);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 1, 3).
		/// </summary>
		public static List<Vector4> wx1z(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 1f, v[i].z));
			return result;
        }
		public static List<Vector4> wx1z(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 1f, v[i].z);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 1, 4).
		/// </summary>
		public static List<Vector4> wx1w(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, 1f, v[i].w));
			return result;
        }
		public static List<Vector4> wx1w(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, 1f, v[i].w);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 5, 0), with x copied into two adjacent slots.
		/// </summary>
		public static List<Vector4> wxx0(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].x, 0f));
			return result;
        }
		public static List<Vector4> wxx0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].x, 0f);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 5, 1).
		/// </summary>
		public static List<Vector4> wxx1(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].x, 1f));
			return result;
        }
		public static List<Vector4> wxx1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].x, 1f);
			return r;
 }
		/// <summary>
		/// x fills every slot but the first: (5, 2, 3, 4) becomes (4, 5, 5, 5).
		/// </summary>
		public static List<Vector4> wxxx(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].x, v[i].x));
			return result;
        }
		public static List<Vector4> wxxx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].x);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 5, 2).
		/// </summary>
		public static List<Vector4> wxxy(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].x, v[i].y));
			return result;
        }
		public static List<Vector4> wxxy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].y);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 5, 3).
		/// </summary>
		public static List<Vector4> wxxz(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].x, v[i].z));
			return result;
        }
		public static List<Vector4> wxxz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].z);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 5, 4).
		/// </summary>
		public static List<Vector4> wxxw(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].x, v[i].w));
			return result;
        }
		public static List<Vector4> wxxw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].x, v[i].w);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 2, 0); z is dropped and the last slot is zeroed.
		/// </summary>
		public static List<Vector4> wxy0(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].y, 0f));
			return result;
        }
		public static List<Vector4> wxy0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].y, 0f);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 2, 1), where the final 1 is the constant.
		/// </summary>
		public static List<Vector4> wxy1(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].y, 1f));
			return result;
        }
		public static List<Vector4> wxy1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].y, 1f);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 2, 5).
		/// </summary>
		public static List<Vector4> wxyx(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].y, v[i].x));
			return result;
        }
		public static List<Vector4> wxyx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].x);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 2, 2).
		/// </summary>
		public static List<Vector4> wxyy(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].y, v[i].y));
			return result;
        }
		public static List<Vector4> wxyy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].y);
			return r;
 }
		/// <summary>
		/// Moves each component up one slot, with w wrapping to the front: (1, 2, 3, 4) becomes (4,
		/// 1, 2, 3). Applying it four times gives back the original vector.
		/// </summary>
		public static List<Vector4> wxyz(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].y, v[i].z));
			return result;
        }
		/// <summary>
		/// With r and v as the same list, this rotates every element in place, which the
		/// read-then-write order at each index allows.
		/// </summary>
		public static List<Vector4> wxyz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].z);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 2, 4).
		/// </summary>
		public static List<Vector4> wxyw(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].y, v[i].w));
			return result;
        }
		public static List<Vector4> wxyw(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].y, v[i].w);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 3, 0), with y dropped.
		/// </summary>
		public static List<Vector4> wxz0(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].z, 0f));
			return result;
        }
		public static List<Vector4> wxz0(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].z, 0f);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 3, 1).
		/// </summary>
		public static List<Vector4> wxz1(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].z, 1f));
			return result;
        }
		public static List<Vector4> wxz1(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].z, 1f);
			return r;
 }
		/// <summary>
		/// (5, 2, 3, 4) becomes (4, 5, 3, 5).
		/// </summary>
		public static List<Vector4> wxzx(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].z, v[i].x));
			return result;
        }
		public static List<Vector4> wxzx(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].x);
			return r;
 }
		/// <summary>
		/// Uses each input component once and adds no constants, so it only reorders: (1, 2, 3, 4)
		/// becomes (4, 1, 3, 2).
		/// </summary>
		public static List<Vector4> wxzy(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].z, v[i].y));
			return result;
        }
		public static List<Vector4> wxzy(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].y);
			return r;
 }
		/// <summary>
		/// (1, 2, 3, 4) becomes (4, 1, 3, 3).
		/// </summary>
		public static List<Vector4> wxzz(List<Vector4> v)
		{ var result = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++)
				result.Add(new Vector4(v[i].w, v[i].x, v[i].z, v[i].z));
			return result;
        }
		/// <summary>
		/// Like the other by-index overloads, this returns r itself, so the returned list and the
		/// caller's r are one object, and later edits through either show in both.
		/// </summary>
		public static List<Vector4> wxzz(List<Vector4> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++)
				r[i] = new Vector4(v[i].w, v[i].x, v[i].z, v[i].z);
			return r;
 }
	}
}
