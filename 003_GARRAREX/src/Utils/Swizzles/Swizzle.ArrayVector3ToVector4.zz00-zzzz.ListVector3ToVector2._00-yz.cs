/*
 * Builds new sequences by rearranging the components of each Vector3. The Vector3[] to Vector4[]
 * methods put the input's z in the first two output slots and fill the last two from x, y, z or
 * the constants 0 and 1. The List<Vector3> to List<Vector2> methods build two-component results
 * from the same choices. Element i of the output depends only on element i of the input, and no
 * state is kept between calls. Most shapes come as a pair: one overload allocates a fresh result
 * sized to the input, and the other writes into a result the caller supplies and returns it, so
 * one buffer can be reused without allocating again. Each method name spells the output components
 * in order; for example, zzx1 yields (z, z, x, 1).
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		/// <summary>
		/// Writes into the caller's array in place rather than allocating. r must hold at least
		/// v.Length elements, or an IndexOutOfRangeException is thrown after the earlier slots have
		/// already been overwritten. Slots at and past v.Length keep their old values. The ref
		/// parameter is never reassigned, so the returned array is the same object the caller
		/// passed. For v[0] = (1, 2, 3), slot 0 becomes (3, 3, 0, 0).
		/// </summary>
		public static Vector4[]  zz00(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f,      0f); } return r; }
		
		/// <summary>
		/// Allocates a result exactly v.Length long, so an empty input gives an empty array, and a
		/// null input fails on v.Length before anything is created. The input array is only read:
		/// (4, 5, 6) becomes (6, 6, 0, 1).
		/// </summary>
		public static Vector4[]  zz01(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f,      1f); }    return r; }
		/// <summary>
		/// Follows the same in-place rule as the other ref overloads: r's length must reach
		/// v.Length, and any extra tail of r is left as it was.
		/// </summary>
		public static Vector4[]  zz01(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f,      1f); } return r; }
		
		/// <summary>
		/// The fourth slot copies x, so (4, 5, 6) maps to (6, 6, 0, 4).
		/// </summary>
		public static Vector4[]  zz0x(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f, v[i].x); }    return r; }
		/// <summary>
		/// Vector4 is a struct, so each slot receives its own value, and later changes to v do not
		/// reach r.
		/// </summary>
		public static Vector4[]  zz0x(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f, v[i].x); } return r; }
		
		/// <summary>
		/// y lands in the last slot: (4, 5, 6) maps to (6, 6, 0, 5).
		/// </summary>
		public static Vector4[]  zz0y(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f, v[i].y); }    return r; }
		public static Vector4[]  zz0y(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f, v[i].y); } return r; }
		
		/// <summary>
		/// z appears three times in the output, so (4, 5, 6) gives (6, 6, 0, 6).
		/// </summary>
		public static Vector4[]  zz0z(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f, v[i].z); }    return r; }
		public static Vector4[]  zz0z(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      0f, v[i].z); } return r; }
		
		/// <summary>
		/// The constants are swapped compared with zz01: the third slot is 1 and the fourth is 0,
		/// giving (6, 6, 1, 0) for (4, 5, 6).
		/// </summary>
		public static Vector4[]  zz10(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f,      0f); }    return r; }
		public static Vector4[]  zz10(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f,      0f); } return r; }
		
		/// <summary>
		/// Only z of each input element affects the result, and x and y are ignored, so (4, 5, 6)
		/// and (0, 0, 6) both give (6, 6, 1, 1).
		/// </summary>
		public static Vector4[]  zz11(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f,      1f); }    return r; }
		public static Vector4[]  zz11(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f,      1f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (6, 6, 1, 4): the constant 1 sits in the third slot and x in the
		/// fourth.
		/// </summary>
		public static Vector4[]  zz1x(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f, v[i].x); }    return r; }
		public static Vector4[]  zz1x(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f, v[i].x); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (6, 6, 1, 5).
		/// </summary>
		public static Vector4[]  zz1y(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f, v[i].y); }    return r; }
		public static Vector4[]  zz1y(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f, v[i].y); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (6, 6, 1, 6); only z reaches the output.
		/// </summary>
		public static Vector4[]  zz1z(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f, v[i].z); }    return r; }
		public static Vector4[]  zz1z(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z,      1f, v[i].z); } return r; }
		
		/// <summary>
		/// From here on, the third slot takes an input component instead of a constant: (4, 5, 6)
		/// gives (6, 6, 4, 0).
		/// </summary>
		public static Vector4[]  zzx0(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x,      0f); }    return r; }
		public static Vector4[]  zzx0(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x,      0f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) gives (6, 6, 4, 1).
		/// </summary>
		public static Vector4[]  zzx1(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x,      1f); }    return r; }
		public static Vector4[]  zzx1(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x,      1f); } return r; }
		
		/// <summary>
		/// x fills both trailing slots: (4, 5, 6) gives (6, 6, 4, 4).
		/// </summary>
		public static Vector4[]  zzxx(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].x); }    return r; }
		public static Vector4[]  zzxx(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].x); } return r; }
		
		/// <summary>
		/// Every input component survives here, so x and y can be read back from the third and
		/// fourth slots: (4, 5, 6) becomes (6, 6, 4, 5).
		/// </summary>
		public static Vector4[]  zzxy(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].y); }    return r; }
		public static Vector4[]  zzxy(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].y); } return r; }
		
		/// <summary>
		/// y is dropped, and z fills three slots: (4, 5, 6) gives (6, 6, 4, 6).
		/// </summary>
		public static Vector4[]  zzxz(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].z); }    return r; }
		public static Vector4[]  zzxz(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].x, v[i].z); } return r; }
		
		/// <summary>
		/// (4, 5, 6) gives (6, 6, 5, 0).
		/// </summary>
		public static Vector4[]  zzy0(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y,      0f); }    return r; }
		public static Vector4[]  zzy0(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y,      0f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) gives (6, 6, 5, 1).
		/// </summary>
		public static Vector4[]  zzy1(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y,      1f); }    return r; }
		public static Vector4[]  zzy1(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y,      1f); } return r; }
		
		/// <summary>
		/// x and y appear in reverse order compared with zzxy: (4, 5, 6) becomes (6, 6, 5, 4).
		/// </summary>
		public static Vector4[]  zzyx(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].x); }    return r; }
		public static Vector4[]  zzyx(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].x); } return r; }
		
		/// <summary>
		/// (4, 5, 6) gives (6, 6, 5, 5).
		/// </summary>
		public static Vector4[]  zzyy(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].y); }    return r; }
		public static Vector4[]  zzyy(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].y); } return r; }
		
		/// <summary>
		/// (4, 5, 6) gives (6, 6, 5, 6).
		/// </summary>
		public static Vector4[]  zzyz(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].z); }    return r; }
		public static Vector4[]  zzyz(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].y, v[i].z); } return r; }
		
		/// <summary>
		/// The first three slots all repeat z: (4, 5, 6) gives (6, 6, 6, 0).
		/// </summary>
		public static Vector4[]  zzz0(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z,      0f); }    return r; }
		public static Vector4[]  zzz0(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z,      0f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) gives (6, 6, 6, 1).
		/// </summary>
		public static Vector4[]  zzz1(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z,      1f); }    return r; }
		public static Vector4[]  zzz1(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z,      1f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) gives (6, 6, 6, 4).
		/// </summary>
		public static Vector4[]  zzzx(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z, v[i].x); }    return r; }
		public static Vector4[]  zzzx(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z, v[i].x); } return r; }
		
		/// <summary>
		/// (4, 5, 6) gives (6, 6, 6, 5).
		/// </summary>
		public static Vector4[]  zzzy(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z, v[i].y); }    return r; }
		public static Vector4[]  zzzy(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z, v[i].y); } return r; }
		
		/// <summary>
		/// All four slots equal the input's z: (4, 5, 6) gives (6, 6, 6, 6).
		/// </summary>
		public static Vector4[]  zzzz(Vector3[] v)                  {     Vector4[] r = new Vector4[v.Length]; for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z, v[i].z); }    return r; }
		/// <summary>
		/// If r is longer than v, its extra tail keeps its previous contents.
		/// </summary>
		public static Vector4[]  zzzz(Vector3[] v, ref Vector4[] r) { for (int i = 0; i < v.Length; i++) { r[i] = new Vector4(v[i].z, v[i].z, v[i].z, v[i].z); } return r; }
		
		/// <summary>
		/// The list starts with capacity v.Count but a count of zero, and each Add raises Count
		/// until it equals v.Count. v is used only for its Count, so every element is (0, 0)
		/// whatever the input holds.
		/// </summary>
		public static List<Vector2> _00(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(0f, 0f));  }      return r; }
		/// <summary>
		/// Uses the list indexer, which checks against Count, not Capacity. r must already contain
		/// at least v.Count items, so a list created with only a capacity throws
		/// ArgumentOutOfRangeException on the first write. Items past v.Count are kept.
		/// </summary>
		public static List<Vector2> _00(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(0f, 0f); } return r; }
		
		/// <summary>
		/// As with _00, the output depends only on how many elements v has, and each entry is (0,
		/// 1).
		/// </summary>
		public static List<Vector2> _01(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(0f, 1f));  }      return r; }
		public static List<Vector2> _01(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(0f, 1f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (0, 4).
		/// </summary>
		public static List<Vector2> _0x(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(0f, v[i].x)); }      return r; }
		/// <summary>
		/// r is filled in place, and the list returned is the same object the caller passed.
		/// </summary>
		public static List<Vector2> _0x(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(0f, v[i].x); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (0, 5).
		/// </summary>
		public static List<Vector2> _0y(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(0f, v[i].y)); }      return r; }
		public static List<Vector2> _0y(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(0f, v[i].y); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (0, 6).
		/// </summary>
		public static List<Vector2> _0z(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(0f, v[i].z)); }      return r; }
		public static List<Vector2> _0z(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(0f, v[i].z); } return r; }
		
		/// <summary>
		/// Each entry is (1, 0) regardless of the input values; an empty v gives an empty list.
		/// </summary>
		public static List<Vector2> _10(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(1f, 0f));  }      return r; }
		public static List<Vector2> _10(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(1f, 0f); } return r; }
		
		/// <summary>
		/// Each entry is (1, 1), and only v.Count matters.
		/// </summary>
		public static List<Vector2> _11(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(1f, 1f));  }      return r; }
		public static List<Vector2> _11(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(1f, 1f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (1, 4).
		/// </summary>
		public static List<Vector2> _1x(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(1f, v[i].x)); }      return r; }
		public static List<Vector2> _1x(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(1f, v[i].x); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (1, 5).
		/// </summary>
		public static List<Vector2> _1y(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(1f, v[i].y)); }      return r; }
		public static List<Vector2> _1y(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(1f, v[i].y); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (1, 6).
		/// </summary>
		public static List<Vector2> _1z(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(1f, v[i].z)); }      return r; }
		public static List<Vector2> _1z(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(1f, v[i].z); } return r; }
		
		/// <summary>
		/// From here on, the first slot comes from the input: (4, 5, 6) maps to (4, 0).
		/// </summary>
		public static List<Vector2> x0(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].x, 0f)); }      return r; }
		public static List<Vector2> x0(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].x, 0f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (4, 1).
		/// </summary>
		public static List<Vector2> x1(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].x, 1f)); }      return r; }
		public static List<Vector2> x1(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].x, 1f); } return r; }
		
		/// <summary>
		/// x is duplicated: (4, 5, 6) maps to (4, 4).
		/// </summary>
		public static List<Vector2> xx(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].x, v[i].x)); }      return r; }
		public static List<Vector2> xx(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].x, v[i].x); } return r; }
		
		/// <summary>
		/// Keeps x and y in order and drops z: (4, 5, 6) maps to (4, 5).
		/// </summary>
		public static List<Vector2> xy(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].x, v[i].y)); }      return r; }
		public static List<Vector2> xy(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].x, v[i].y); } return r; }
		
		/// <summary>
		/// Drops y: (4, 5, 6) maps to (4, 6).
		/// </summary>
		public static List<Vector2> xz(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].x, v[i].z)); }      return r; }
		public static List<Vector2> xz(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].x, v[i].z); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (5, 0).
		/// </summary>
		public static List<Vector2> y0(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].y, 0f)); }      return r; }
		public static List<Vector2> y0(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].y, 0f); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (5, 1).
		/// </summary>
		public static List<Vector2> y1(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].y, 1f)); }      return r; }
		public static List<Vector2> y1(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].y, 1f); } return r; }
		
		/// <summary>
		/// Swaps x and y: (4, 5, 6) maps to (5, 4).
		/// </summary>
		public static List<Vector2> yx(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].y, v[i].x)); }      return r; }
		public static List<Vector2> yx(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].y, v[i].x); } return r; }
		
		/// <summary>
		/// (4, 5, 6) maps to (5, 5).
		/// </summary>
		public static List<Vector2> yy(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].y, v[i].y)); }      return r; }
		public static List<Vector2> yy(List<Vector3> v, ref List<Vector2> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector2(v[i].y, v[i].y); } return r; }
		
		/// <summary>
		/// Returns a new list and leaves the input untouched: (4, 5, 6) maps to (5, 6). A null v
		/// throws at v.Count before the list is created.
		/// </summary>
		public static List<Vector2> yz(List<Vector3> v)                      {     List<Vector2> r = new List<Vector2>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector2(v[i].y, v[i].z)); }      return r; }
	}
}
