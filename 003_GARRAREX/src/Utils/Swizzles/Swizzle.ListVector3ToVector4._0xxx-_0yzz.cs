/*
 * Converts each Vector3 in a list into a Vector4 whose first component is always 0. The other
 * three components are copied from the input's x, y and z, or set to the constants 0 or 1. Each
 * mapping comes in two forms: one allocates and fills a new list, and the other overwrites the
 * first v.Count slots of a list the caller supplies and returns that same list. Both forms walk
 * the input once in index order, so output index i always comes from input index i. Neither form
 * modifies the input list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		// Triple Component Swizzles
		public static List<Vector4> _0xxx(List<Vector3> v)
		{
			// The capacity is set to v.Count up front so the Add calls below never force the
			// backing array to grow. Count still starts at 0 and reaches v.Count after the loop. A
			// null v throws here, when Count is read.
			var r = new List<Vector4>(v.Count);
			// An empty input skips the loop and yields an empty list, not null.
			for (var i = 0; i < v.Count; i++) {
				// Vector4 is a struct, so each element stored is an independent value. For input
				// (1, 2, 3) this stores (0, 1, 1, 1), ignoring the input's y and z.
				r.Add(new Vector4(0, v[i].x, v[i].x, v[i].x));
			}
			return r;
		}

		/// <summary>
		/// In this reuse overload, r is taken by ref, but the body only assigns to r's elements and
		/// never to r itself. The caller's variable therefore still refers to the same list
		/// afterwards.
		/// </summary>
		public static List<Vector4> _0xxx(List<Vector3> v, ref List<Vector4> r)
		{
			// r must already hold at least v.Count elements, because the List indexer cannot
			// append. A shorter r throws ArgumentOutOfRangeException part-way through, after
			// earlier slots have already been overwritten. Slots at or beyond v.Count keep their
			// old values, and r's Count never changes.
			for (var i = 0; i < v.Count; i++) {
				// This uses the same component layout as the allocating overload above, so both
				// forms produce identical values for the same input.
				r[i] = new Vector4(0, v[i].x, v[i].x, v[i].x);
			}
			// Returning the same list that was passed in lets the call be used inline, for example
			// as an argument to another call.
			return r;
		}

		public static List<Vector4> _0xxy(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// For input (1, 2, 3) this gives (0, 1, 1, 2): x fills two slots and z is dropped.
				r.Add(new Vector4(0, v[i].x, v[i].x, v[i].y));
			}
			return r;
		}

		public static List<Vector4> _0xxy(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].x, v[i].y);
			}
			return r;
		}

		public static List<Vector4> _0xxz(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// For input (1, 2, 3) this gives (0, 1, 1, 3), so y is the component dropped here.
				r.Add(new Vector4(0, v[i].x, v[i].x, v[i].z));
			}
			return r;
		}

		public static List<Vector4> _0xxz(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].x, v[i].z);
			}
			return r;
		}

		public static List<Vector4> _0xy0(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// The literals 0 and 1 are ints, converted implicitly to float by the Vector4
				// constructor. For input (1, 2, 3) this gives (0, 1, 2, 0), with z discarded.
				r.Add(new Vector4(0, v[i].x, v[i].y, 0));
			}
			return r;
		}

		public static List<Vector4> _0xy0(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].y, 0);
			}
			return r;
		}

		public static List<Vector4> _0xy1(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// The fourth component is fixed at 1 whatever z holds, so (1, 2, 3) becomes (0, 1,
				// 2, 1).
				r.Add(new Vector4(0, v[i].x, v[i].y, 1));
			}
			return r;
		}

		public static List<Vector4> _0xy1(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].y, 1);
			}
			return r;
		}

		public static List<Vector4> _0xyx(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].x, v[i].y, v[i].x));
			}
			return r;
		}

		public static List<Vector4> _0xyx(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].y, v[i].x);
			}
			return r;
		}

		public static List<Vector4> _0xyy(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].x, v[i].y, v[i].y));
			}
			return r;
		}

		public static List<Vector4> _0xyy(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].y, v[i].y);
			}
			return r;
		}

		public static List<Vector4> _0xyz(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// Keeps all three input components in their original order, shifted one place
				// behind the leading 0: (1, 2, 3) becomes (0, 1, 2, 3).
				r.Add(new Vector4(0, v[i].x, v[i].y, v[i].z));
			}
			return r;
		}

		public static List<Vector4> _0xyz(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				// The in-place form writes the same shifted values, so afterwards r[i] equals (0,
				// v[i].x, v[i].y, v[i].z) for every i below v.Count.
				r[i] = new Vector4(0, v[i].x, v[i].y, v[i].z);
			}
			return r;
		}

		public static List<Vector4> _0xz0(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// y is dropped and z moves into the third slot, so (1, 2, 3) becomes (0, 1, 3, 0).
				r.Add(new Vector4(0, v[i].x, v[i].z, 0));
			}
			return r;
		}

		public static List<Vector4> _0xz0(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].z, 0);
			}
			return r;
		}

		public static List<Vector4> _0xz1(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].x, v[i].z, 1));
			}
			return r;
		}

		public static List<Vector4> _0xz1(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].z, 1);
			}
			return r;
		}

		public static List<Vector4> _0xzx(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].x, v[i].z, v[i].x));
			}
			return r;
		}

		public static List<Vector4> _0xzx(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].z, v[i].x);
			}
			return r;
		}

		public static List<Vector4> _0xzy(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// y and z swap places relative to the input: (1, 2, 3) becomes (0, 1, 3, 2).
				r.Add(new Vector4(0, v[i].x, v[i].z, v[i].y));
			}
			return r;
		}

		public static List<Vector4> _0xzy(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].z, v[i].y);
			}
			return r;
		}

		public static List<Vector4> _0xzz(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].x, v[i].z, v[i].z));
			}
			return r;
		}

		public static List<Vector4> _0xzz(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].x, v[i].z, v[i].z);
			}
			return r;
		}

		public static List<Vector4> _0y00(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// Only y survives, so (1, 2, 3) becomes (0, 2, 0, 0). Inputs that differ only in x
				// or z map to equal vectors.
				r.Add(new Vector4(0, v[i].y, 0, 0));
			}
			return r;
		}

		public static List<Vector4> _0y00(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 0, 0);
			}
			return r;
		}

		public static List<Vector4> _0y01(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, 0, 1));
			}
			return r;
		}

		public static List<Vector4> _0y01(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 0, 1);
			}
			return r;
		}

		public static List<Vector4> _0y0x(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// The input's x lands in the last slot behind a constant 0: (1, 2, 3) becomes (0,
				// 2, 0, 1).
				r.Add(new Vector4(0, v[i].y, 0, v[i].x));
			}
			return r;
		}

		public static List<Vector4> _0y0x(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 0, v[i].x);
			}
			return r;
		}

		public static List<Vector4> _0y0y(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, 0, v[i].y));
			}
			return r;
		}

		public static List<Vector4> _0y0y(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 0, v[i].y);
			}
			return r;
		}

		public static List<Vector4> _0y0z(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, 0, v[i].z));
			}
			return r;
		}

		public static List<Vector4> _0y0z(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 0, v[i].z);
			}
			return r;
		}

		public static List<Vector4> _0y10(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// The constant 1 sits in the third slot here rather than the fourth, so (1, 2, 3)
				// becomes (0, 2, 1, 0).
				r.Add(new Vector4(0, v[i].y, 1, 0));
			}
			return r;
		}

		public static List<Vector4> _0y10(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 1, 0);
			}
			return r;
		}

		public static List<Vector4> _0y11(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, 1, 1));
			}
			return r;
		}

		public static List<Vector4> _0y11(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 1, 1);
			}
			return r;
		}

		public static List<Vector4> _0y1x(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// For input (4, 5, 6) this gives (0, 5, 1, 4). The third slot is the constant 1
				// and the fourth is x.
				r.Add(new Vector4(0, v[i].y, 1, v[i].x));
			}
			return r;
		}

		public static List<Vector4> _0y1x(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 1, v[i].x);
			}
			return r;
		}

		public static List<Vector4> _0y1y(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, 1, v[i].y));
			}
			return r;
		}

		public static List<Vector4> _0y1y(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 1, v[i].y);
			}
			return r;
		}

		public static List<Vector4> _0y1z(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, 1, v[i].z));
			}
			return r;
		}

		public static List<Vector4> _0y1z(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, 1, v[i].z);
			}
			return r;
		}

		public static List<Vector4> _0yx0(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// For input (4, 5, 6) this gives (0, 5, 4, 0). With input (1, 2, 3) the result
				// matches the constant-1 variant above, because x happens to be 1.
				r.Add(new Vector4(0, v[i].y, v[i].x, 0));
			}
			return r;
		}

		public static List<Vector4> _0yx0(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].x, 0);
			}
			return r;
		}

		public static List<Vector4> _0yx1(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].x, 1));
			}
			return r;
		}

		public static List<Vector4> _0yx1(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].x, 1);
			}
			return r;
		}

		public static List<Vector4> _0yxx(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].x, v[i].x));
			}
			return r;
		}

		public static List<Vector4> _0yxx(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].x, v[i].x);
			}
			return r;
		}

		public static List<Vector4> _0yxy(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].x, v[i].y));
			}
			return r;
		}

		public static List<Vector4> _0yxy(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].x, v[i].y);
			}
			return r;
		}

		public static List<Vector4> _0yxz(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// x and y trade places while z stays last: (1, 2, 3) becomes (0, 2, 1, 3).
				r.Add(new Vector4(0, v[i].y, v[i].x, v[i].z));
			}
			return r;
		}

		public static List<Vector4> _0yxz(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].x, v[i].z);
			}
			return r;
		}

		public static List<Vector4> _0yy0(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].y, 0));
			}
			return r;
		}

		public static List<Vector4> _0yy0(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].y, 0);
			}
			return r;
		}

		public static List<Vector4> _0yy1(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].y, 1));
			}
			return r;
		}

		public static List<Vector4> _0yy1(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].y, 1);
			}
			return r;
		}

		public static List<Vector4> _0yyx(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].y, v[i].x));
			}
			return r;
		}

		public static List<Vector4> _0yyx(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].y, v[i].x);
			}
			return r;
		}

		public static List<Vector4> _0yyy(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// y is copied into the last three slots, so (1, 2, 3) becomes (0, 2, 2, 2) and x
				// and z have no effect.
				r.Add(new Vector4(0, v[i].y, v[i].y, v[i].y));
			}
			return r;
		}

		public static List<Vector4> _0yyy(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].y, v[i].y);
			}
			return r;
		}

		public static List<Vector4> _0yyz(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].y, v[i].z));
			}
			return r;
		}

		public static List<Vector4> _0yyz(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].y, v[i].z);
			}
			return r;
		}

		public static List<Vector4> _0yz0(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].z, 0));
			}
			return r;
		}

		public static List<Vector4> _0yz0(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				// x is dropped and the fourth slot is zeroed, so (1, 2, 3) becomes (0, 2, 3, 0).
				r[i] = new Vector4(0, v[i].y, v[i].z, 0);
			}
			return r;
		}

		public static List<Vector4> _0yz1(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].z, 1));
			}
			return r;
		}

		public static List<Vector4> _0yz1(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].z, 1);
			}
			return r;
		}

		public static List<Vector4> _0yzx(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// The input components are rotated so that x comes last: (1, 2, 3) becomes (0, 2,
				// 3, 1).
				r.Add(new Vector4(0, v[i].y, v[i].z, v[i].x));
			}
			return r;
		}

		public static List<Vector4> _0yzx(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].z, v[i].x);
			}
			return r;
		}

		public static List<Vector4> _0yzy(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				r.Add(new Vector4(0, v[i].y, v[i].z, v[i].y));
			}
			return r;
		}

		public static List<Vector4> _0yzy(List<Vector3> v, ref List<Vector4> r)
		{
			for (var i = 0; i < v.Count; i++) {
				r[i] = new Vector4(0, v[i].y, v[i].z, v[i].y);
			}
			return r;
		}

		public static List<Vector4> _0yzz(List<Vector3> v)
		{
			var r = new List<Vector4>(v.Count);
			for (var i = 0; i < v.Count; i++) {
				// z fills both of the last two slots and x is dropped, so (1, 2, 3) becomes (0, 2,
				// 3, 3).
				r.Add(new Vector4(0, v[i].y, v[i].z, v[i].z));
			}
			// The returned list belongs to the caller. Because Vector3 and Vector4 are structs
			// whose values were copied into it, later edits to v do not change it.
			return r;
		}
	}
}
