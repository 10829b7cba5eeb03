/*
 * Converts each element of a List<Vector4> into a Vector3 by picking components in the order
 * spelled by the method name, with the digits 0 and 1 written as literal constants. For example,
 * yz1 turns (x,y,z,w) into (y,z,1). Most patterns come in two forms. One allocates and fills a new
 * list with Add. The other overwrites an existing list through its indexer and hands that same
 * list back. The methods share no state and need no call order, and each reads the source list
 * without changing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		#region V4 -> V3
		/// <summary>
		/// Builds a new list whose capacity is set to v.Count up front, so the Add calls never grow
		/// the backing array. Each element keeps y, x and z in swapped order and drops w, so
		/// (1,2,3,4) becomes (2,1,3). A null v throws NullReferenceException at v.Count, and an
		/// empty v gives an empty list.
		/// </summary>
		public static List<Vector3> yxz(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].x, v[i].z));
			}
			return r;
		}

		/// <summary>
		/// Writes through the indexer instead of Add, so r must already hold at least v.Count
		/// entries. If r is shorter, the indexer throws ArgumentOutOfRangeException partway
		/// through, after the earlier slots have already been overwritten. Entries of r past
		/// v.Count keep their old values. The list passed in is the one returned, so a caller can
		/// refill one buffer repeatedly without allocating new lists.
		/// </summary>
		public static List<Vector3> yxz(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].x, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Same swap as yxz, but the third slot takes w instead of z, so (1,2,3,4) becomes (2,1,4).
		/// </summary>
		public static List<Vector3> yxw(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].x, v[i].w));
			}
			return r;
		}

		/// <summary>
		/// In-place form of yxw, with the same rule that r must be at least as long as v.
		/// </summary>
		public static List<Vector3> yxw(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].x, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// A digit in the name becomes a literal component. Here z is fixed at 0 while y fills both
		/// of the first two slots, so (1,2,3,4) becomes (2,2,0).
		/// </summary>
		public static List<Vector3> yy0(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].y, 0));
			}
			return r;
		}

		/// <summary>
		/// Overwrites r[i] for each i below v.Count, and the third component of each overwritten
		/// slot ends up 0 whatever r held there before.
		/// </summary>
		public static List<Vector3> yy0(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].y, 0);
			}
			return r;
		}

		/// <summary>
		/// Like yy0 but with z fixed at 1, so (1,2,3,4) becomes (2,2,1).
		/// </summary>
		public static List<Vector3> yy1(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].y, 1));
			}
			return r;
		}

		public static List<Vector3> yy1(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].y, 1);
			}
			return r;
		}

		public static List<Vector3> yyx(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].y, v[i].x));
			}
			return r;
		}

		public static List<Vector3> yyx(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].y, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Copies y into all three components, so (1,2,3,4) becomes (2,2,2).
		/// </summary>
		public static List<Vector3> yyy(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].y, v[i].y));
			}
			return r;
		}

		public static List<Vector3> yyy(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].y, v[i].y);
			}
			return r;
		}

		public static List<Vector3> yyz(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].y, v[i].z));
			}
			return r;
		}

		public static List<Vector3> yyz(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].y, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Duplicates y and appends w, so (1,2,3,4) becomes (2,2,4).
		/// </summary>
		public static List<Vector3> yyw(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].y, v[i].w));
			}
			return r;
		}

		public static List<Vector3> yyw(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].y, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Takes y and z as the first two components and sets the third to 0, so (1,2,3,4) becomes
		/// (2,3,0).
		/// </summary>
		public static List<Vector3> yz0(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].z, 0));
			}
			return r;
		}

		public static List<Vector3> yz0(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].z, 0);
			}
			return r;
		}

		public static List<Vector3> yz1(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].z, 1));
			}
			return r;
		}

		public static List<Vector3> yz1(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].z, 1);
			}
			return r;
		}

		/// <summary>
		/// Takes y, z and x, so (1,2,3,4) becomes (2,3,1).
		/// </summary>
		public static List<Vector3> yzx(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].z, v[i].x));
			}
			return r;
		}

		public static List<Vector3> yzx(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].z, v[i].x);
			}
			return r;
		}

		public static List<Vector3> yzy(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].z, v[i].y));
			}
			return r;
		}

		public static List<Vector3> yzy(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].z, v[i].y);
			}
			return r;
		}

		public static List<Vector3> yzz(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].z, v[i].z));
			}
			return r;
		}

		public static List<Vector3> yzz(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].z, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Drops x and keeps the last three components in order, so (1,2,3,4) becomes (2,3,4).
		/// </summary>
		public static List<Vector3> yzw(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].z, v[i].w));
			}
			return r;
		}

		/// <summary>
		/// In-place form of yzw. An empty v leaves r untouched and returns it as is.
		/// </summary>
		public static List<Vector3> yzw(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].z, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Takes y and w and sets the third component to 0, so (1,2,3,4) becomes (2,4,0).
		/// </summary>
		public static List<Vector3> yw0(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].w, 0));
			}
			return r;
		}

		public static List<Vector3> yw0(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].w, 0);
			}
			return r;
		}

		public static List<Vector3> yw1(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].w, 1));
			}
			return r;
		}

		public static List<Vector3> yw1(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].w, 1);
			}
			return r;
		}

		/// <summary>
		/// Takes y, w and x, so (1,2,3,4) becomes (2,4,1).
		/// </summary>
		public static List<Vector3> ywx(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].w, v[i].x));
			}
			return r;
		}

		public static List<Vector3> ywx(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].w, v[i].x);
			}
			return r;
		}

		public static List<Vector3> ywy(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].w, v[i].y));
			}
			return r;
		}

		public static List<Vector3> ywy(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].w, v[i].y);
			}
			return r;
		}

		public static List<Vector3> ywz(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].w, v[i].z));
			}
			return r;
		}

		public static List<Vector3> ywz(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].w, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Takes y and then w twice, so (1,2,3,4) becomes (2,4,4).
		/// </summary>
		public static List<Vector3> yww(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].y, v[i].w, v[i].w));
			}
			return r;
		}

		public static List<Vector3> yww(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].y, v[i].w, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Only z survives, in the first slot, and both other slots are 0, so (1,2,3,4) becomes
		/// (3,0,0).
		/// </summary>
		public static List<Vector3> z00(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 0, 0));
			}
			return r;
		}

		/// <summary>
		/// Overwrites every one of the first v.Count slots of r entirely, so no component of an old
		/// value is kept.
		/// </summary>
		public static List<Vector3> z00(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 0, 0);
			}
			return r;
		}

		public static List<Vector3> z01(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 0, 1));
			}
			return r;
		}

		public static List<Vector3> z01(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 0, 1);
			}
			return r;
		}

		/// <summary>
		/// The constant can sit in the middle slot. Here y is forced to 0 and z moves to x, so
		/// (1,2,3,4) becomes (3,0,1).
		/// </summary>
		public static List<Vector3> z0x(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 0, v[i].x));
			}
			return r;
		}

		public static List<Vector3> z0x(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 0, v[i].x);
			}
			return r;
		}

		public static List<Vector3> z0y(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 0, v[i].y));
			}
			return r;
		}

		public static List<Vector3> z0y(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 0, v[i].y);
			}
			return r;
		}

		public static List<Vector3> z0z(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 0, v[i].z));
			}
			return r;
		}

		public static List<Vector3> z0z(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 0, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Takes z, then 0, then w, so (1,2,3,4) becomes (3,0,4).
		/// </summary>
		public static List<Vector3> z0w(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 0, v[i].w));
			}
			return r;
		}

		public static List<Vector3> z0w(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 0, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Places z first, then the literals 1 and 0, so (1,2,3,4) becomes (3,1,0).
		/// </summary>
		public static List<Vector3> z10(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 1, 0));
			}
			return r;
		}

		public static List<Vector3> z10(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 1, 0);
			}
			return r;
		}

		/// <summary>
		/// Places z first and fills both other slots with 1, so (1,2,3,4) becomes (3,1,1).
		/// </summary>
		public static List<Vector3> z11(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 1, 1));
			}
			return r;
		}

		public static List<Vector3> z11(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 1, 1);
			}
			return r;
		}

		public static List<Vector3> z1x(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 1, v[i].x));
			}
			return r;
		}

		public static List<Vector3> z1x(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 1, v[i].x);
			}
			return r;
		}

		public static List<Vector3> z1y(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 1, v[i].y));
			}
			return r;
		}

		public static List<Vector3> z1y(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 1, v[i].y);
			}
			return r;
		}

		public static List<Vector3> z1z(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 1, v[i].z));
			}
			return r;
		}

		public static List<Vector3> z1z(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 1, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Takes z, then 1, then w, so (1,2,3,4) becomes (3,1,4).
		/// </summary>
		public static List<Vector3> z1w(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, 1, v[i].w));
			}
			return r;
		}

		public static List<Vector3> z1w(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, 1, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Takes z and x and sets the third component to 0, so (1,2,3,4) becomes (3,1,0).
		/// </summary>
		public static List<Vector3> zx0(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, v[i].x, 0));
			}
			return r;
		}

		public static List<Vector3> zx0(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, v[i].x, 0);
			}
			return r;
		}

		public static List<Vector3> zx1(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, v[i].x, 1));
			}
			return r;
		}

		public static List<Vector3> zx1(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, v[i].x, 1);
			}
			return r;
		}

		public static List<Vector3> zxx(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, v[i].x, v[i].x));
			}
			return r;
		}

		public static List<Vector3> zxx(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, v[i].x, v[i].x);
			}
			return r;
		}

		/// <summary>
		/// Rotates the first three components one step, so (1,2,3,4) becomes (3,1,2) and w is
		/// dropped.
		/// </summary>
		public static List<Vector3> zxy(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, v[i].x, v[i].y));
			}
			return r;
		}

		/// <summary>
		/// In-place rotation. Because r is a separate list of a different element type, writing
		/// r[i] never changes the v[i] still being read.
		/// </summary>
		public static List<Vector3> zxy(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, v[i].x, v[i].y);
			}
			return r;
		}

		public static List<Vector3> zxz(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, v[i].x, v[i].z));
			}
			return r;
		}

		public static List<Vector3> zxz(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, v[i].x, v[i].z);
			}
			return r;
		}

		/// <summary>
		/// Takes z, x and w, so (1,2,3,4) becomes (3,1,4).
		/// </summary>
		public static List<Vector3> zxw(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, v[i].x, v[i].w));
			}
			return r;
		}

		public static List<Vector3> zxw(List<Vector4> v, ref List<Vector3> r)
		{
			for (int i = 0; i < v.Count; i++)
			{
				r[i] = new Vector3(v[i].z, v[i].x, v[i].w);
			}
			return r;
		}

		/// <summary>
		/// Reverses y and z into the first two slots and sets the third to 0, so (1,2,3,4) becomes
		/// (3,2,0). A null or empty v behaves as in the other allocating forms.
		/// </summary>
		public static List<Vector3> zy0(List<Vector4> v)
		{
			List<Vector3> r = new List<Vector3>(v.Count);
			for (int i = 0; i < v.Count; i++)
			{
				r.Add(new Vector3(v[i].z, v[i].y, 0));
			}
			return r;
		}
		#endregion
	}
}
