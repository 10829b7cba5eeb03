/*
 * Converts arrays of Vector3 into arrays of Vector4. For each element it picks four components in
 * a fixed order from x, y and z, or from the constants 0 and 1, and every output here starts with
 * x. Most patterns come as a pair of overloads: one allocates a new result array the same length
 * as the input, and the other fills a caller-supplied array passed by ref and returns that same
 * array. The methods share no state and can be called in any order, since each reads only its
 * input and writes only its own result.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
    {
        
		/// <summary>
		/// Fill-in-place overload. The loop is bounded by v.Length, not r.Length, so r must hold at
		/// least v.Length elements or an IndexOutOfRangeException is thrown partway through,
		/// leaving earlier slots already written. Slots at or beyond v.Length keep their old
		/// values. r is never reassigned, so after the call the caller's variable still points to
		/// the same array that is returned. An empty v returns r unchanged, even if r is null. A
		/// null v throws on v.Length. Example: v[0] = (2, 5, 7) gives r[0] = (2, 2, 2, 2).
		/// </summary>
		public static Vector4[] xxxx(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].x); } return r; }
		/// <summary>
		/// Allocating overload. It builds a new array sized to v.Length, so it cannot go out of
		/// bounds and returns an empty array for an empty input. Each call allocates a new array.
		/// Reuse the ref overload below when calling per frame to avoid garbage. Example: (2, 5, 7)
		/// gives (2, 2, 2, 5).
		/// </summary>
		public static Vector4[] xxxy(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].y); }  return r; }
		public static Vector4[] xxxy(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].y); } return r; }
		/// <summary>
		/// The z component goes to w and y is skipped. Example: (2, 5, 7) gives (2, 2, 2, 7).
		/// </summary>
		public static Vector4[] xxxz(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].z); }  return r; }
		public static Vector4[] xxxz(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].z); } return r; }
		/// <summary>
		/// The literal 0.0f in w does not depend on the input, so every output w is 0 whatever v
		/// holds. Example: (2, 5, 7) gives (2, 2, 5, 0).
		/// </summary>
		public static Vector4[] xxy0(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 0.0f); }  return r; }
		public static Vector4[] xxy0(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 0.0f); } return r; }
		/// <summary>
		/// Same as xxy0 except w is the literal 1.0f. Example: (2, 5, 7) gives (2, 2, 5, 1).
		/// </summary>
		public static Vector4[] xxy1(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 1.0f); }  return r; }
		public static Vector4[] xxy1(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 1.0f); } return r; }
		/// <summary>
		/// x is read three times and y once, and z never reaches the output. Example: (2, 5, 7)
		/// gives (2, 2, 5, 2).
		/// </summary>
		public static Vector4[] xxyx(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].x); }  return r; }
		public static Vector4[] xxyx(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].x); } return r; }
		public static Vector4[] xxyy(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].y); }  return r; }
		public static Vector4[] xxyy(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].y); } return r; }
		/// <summary>
		/// All three input components survive, with x duplicated into the first two slots. Example:
		/// (2, 5, 7) gives (2, 2, 5, 7).
		/// </summary>
		public static Vector4[] xxyz(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].z); }  return r; }
		public static Vector4[] xxyz(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].z); } return r; }
		/// <summary>
		/// z moves into the third slot and w is fixed at 0. Example: (2, 5, 7) gives (2, 2, 7, 0).
		/// </summary>
		public static Vector4[] xxz0(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, 0.0f); }  return r; }
		public static Vector4[] xxz0(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, 0.0f); } return r; }
		public static Vector4[] xxz1(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, 1.0f); }  return r; }
		public static Vector4[] xxz1(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, 1.0f); } return r; }
		/// <summary>
		/// Example: (2, 5, 7) gives (2, 2, 7, 2), so z sits between two copies of x.
		/// </summary>
		public static Vector4[] xxzx(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].x); }  return r; }
		public static Vector4[] xxzx(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].x); } return r; }
		/// <summary>
		/// The order of y and z is reversed into the last two slots. Example: (2, 5, 7) gives (2,
		/// 2, 7, 5).
		/// </summary>
		public static Vector4[] xxzy(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].y); }  return r; }
		public static Vector4[] xxzy(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].y); } return r; }
		public static Vector4[] xxzz(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].z); }  return r; }
		public static Vector4[] xxzz(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].x, v[i].z, v[i].z); } return r; }
		/// <summary>
		/// Only x and y are copied, and both trailing components are the literal 0. Example: (2, 5,
		/// 7) gives (2, 5, 0, 0), so z is dropped.
		/// </summary>
		public static Vector4[] xy00(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, 0.0f); }  return r; }
		/// <summary>
		/// Same bounds rule as every ref overload: r needs at least v.Length slots, and the call
		/// writes nothing when v is empty.
		/// </summary>
		public static Vector4[] xy00(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, 0.0f); } return r; }
		/// <summary>
		/// Keeps x and y, sets z to 0 and w to 1. Example: (2, 5, 7) gives (2, 5, 0, 1).
		/// </summary>
		public static Vector4[] xy01(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, 1.0f); }  return r; }
		public static Vector4[] xy01(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, 1.0f); } return r; }
		/// <summary>
		/// The constant 0 takes the z slot and x is repeated in w. Example: (2, 5, 7) gives (2, 5,
		/// 0, 2).
		/// </summary>
		public static Vector4[] xy0x(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].x); }  return r; }
		public static Vector4[] xy0x(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].x); } return r; }
		public static Vector4[] xy0y(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].y); }  return r; }
		public static Vector4[] xy0y(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].y); } return r; }
		/// <summary>
		/// z is moved from the third slot to the fourth, with 0 filling the gap. Example: (2, 5, 7)
		/// gives (2, 5, 0, 7).
		/// </summary>
		public static Vector4[] xy0z(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].z); }  return r; }
		public static Vector4[] xy0z(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 0.0f, v[i].z); } return r; }
		/// <summary>
		/// The constants are the reverse of xy01: 1 in z, 0 in w. Example: (2, 5, 7) gives (2, 5,
		/// 1, 0).
		/// </summary>
		public static Vector4[] xy10(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, 0.0f); }  return r; }
		public static Vector4[] xy10(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, 0.0f); } return r; }
		/// <summary>
		/// Both trailing slots are 1. Example: (2, 5, 7) gives (2, 5, 1, 1).
		/// </summary>
		public static Vector4[] xy11(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, 1.0f); }  return r; }
		public static Vector4[] xy11(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, 1.0f); } return r; }
		public static Vector4[] xy1x(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].x); }  return r; }
		public static Vector4[] xy1x(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].x); } return r; }
		public static Vector4[] xy1y(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].y); }  return r; }
		public static Vector4[] xy1y(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].y); } return r; }
		/// <summary>
		/// The constant 1 takes the z slot and the input z moves to w. Example: (2, 5, 7) gives (2,
		/// 5, 1, 7).
		/// </summary>
		public static Vector4[] xy1z(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].z); }  return r; }
		public static Vector4[] xy1z(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, 1.0f, v[i].z); } return r; }
		/// <summary>
		/// Example: (2, 5, 7) gives (2, 5, 2, 0), with x copied again into the third slot.
		/// </summary>
		public static Vector4[] xyx0(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0.0f); }  return r; }
		public static Vector4[] xyx0(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0.0f); } return r; }
		public static Vector4[] xyx1(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1.0f); }  return r; }
		public static Vector4[] xyx1(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1.0f); } return r; }
		public static Vector4[] xyxx(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x); }  return r; }
		public static Vector4[] xyxx(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x); } return r; }
		/// <summary>
		/// The (x, y) pair is repeated in both halves. Example: (2, 5, 7) gives (2, 5, 2, 5).
		/// </summary>
		public static Vector4[] xyxy(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y); }  return r; }
		public static Vector4[] xyxy(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y); } return r; }
		public static Vector4[] xyxz(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].z); }  return r; }
		public static Vector4[] xyxz(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].z); } return r; }
		/// <summary>
		/// Example: (2, 5, 7) gives (2, 5, 5, 0), so y appears twice and z is dropped.
		/// </summary>
		public static Vector4[] xyy0(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0.0f); }  return r; }
		public static Vector4[] xyy0(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0.0f); } return r; }
		public static Vector4[] xyy1(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1.0f); }  return r; }
		public static Vector4[] xyy1(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1.0f); } return r; }
		public static Vector4[] xyyx(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x); }  return r; }
		public static Vector4[] xyyx(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x); } return r; }
		public static Vector4[] xyyy(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y); }  return r; }
		public static Vector4[] xyyy(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y); } return r; }
		public static Vector4[] xyyz(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].z); }  return r; }
		public static Vector4[] xyyz(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].z); } return r; }
		/// <summary>
		/// Copies the vector unchanged and appends w = 0. Under a 4x4 matrix multiply, w = 0 means
		/// the matrix's translation column adds nothing to the result. Example: (2, 5, 7) gives (2,
		/// 5, 7, 0).
		/// </summary>
		public static Vector4[] xyz0(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 0.0f); }  return r; }
		public static Vector4[] xyz0(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 0.0f); } return r; }
		/// <summary>
		/// Copies the vector unchanged and appends w = 1. Under a 4x4 matrix multiply, w = 1 means
		/// the translation column is added in full. Example: (2, 5, 7) gives (2, 5, 7, 1).
		/// </summary>
		public static Vector4[] xyz1(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 1.0f); }  return r; }
		/// <summary>
		/// In-place form of xyz1. Because it writes only the first v.Length slots, the same
		/// preallocated r can be reused across calls as long as v never grows past r.Length.
		/// </summary>
		public static Vector4[] xyz1(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, 1.0f); } return r; }
		/// <summary>
		/// All three components are kept and x is repeated in w. Example: (2, 5, 7) gives (2, 5, 7,
		/// 2).
		/// </summary>
		public static Vector4[] xyzx(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].x); }  return r; }
		public static Vector4[] xyzx(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].x); } return r; }
		public static Vector4[] xyzy(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].y); }  return r; }
		public static Vector4[] xyzy(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].y); } return r; }
		public static Vector4[] xyzz(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].z); }  return r; }
		public static Vector4[] xyzz(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].y, v[i].z, v[i].z); } return r; }
		/// <summary>
		/// Takes x and z and skips y. Both trailing slots are 0. Example: (2, 5, 7) gives (2, 7, 0,
		/// 0).
		/// </summary>
		public static Vector4[] xz00(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, 0.0f); }  return r; }
		public static Vector4[] xz00(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, 0.0f); } return r; }
		/// <summary>
		/// x and z go into the first two slots, followed by 0 then 1. Example: (2, 5, 7) gives (2,
		/// 7, 0, 1).
		/// </summary>
		public static Vector4[] xz01(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, 1.0f); }  return r; }
		public static Vector4[] xz01(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, 1.0f); } return r; }
		public static Vector4[] xz0x(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].x); }  return r; }
		public static Vector4[] xz0x(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].x); } return r; }
		/// <summary>
		/// y appears last, after the constant 0. Example: (2, 5, 7) gives (2, 7, 0, 5).
		/// </summary>
		public static Vector4[] xz0y(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].y); }  return r; }
		public static Vector4[] xz0y(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].y); } return r; }
		public static Vector4[] xz0z(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].z); }  return r; }
		public static Vector4[] xz0z(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 0.0f, v[i].z); } return r; }
		/// <summary>
		/// Example: (2, 5, 7) gives (2, 7, 1, 0), so y does not appear.
		/// </summary>
		public static Vector4[] xz10(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, 0.0f); }  return r; }
		public static Vector4[] xz10(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, 0.0f); } return r; }
		/// <summary>
		/// Example: (2, 5, 7) gives (2, 7, 1, 1).
		/// </summary>
		public static Vector4[] xz11(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, 1.0f); }  return r; }
		public static Vector4[] xz11(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, 1.0f); } return r; }
		/// <summary>
		/// Example: (2, 5, 7) gives (2, 7, 1, 2), with x read twice.
		/// </summary>
		public static Vector4[] xz1x(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, v[i].x); }  return r; }
		public static Vector4[] xz1x(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, v[i].x); } return r; }
		/// <summary>
		/// Every input component is used once, in the order x, z, constant 1, y. Example: (2, 5, 7)
		/// gives (2, 7, 1, 5).
		/// </summary>
		public static Vector4[] xz1y(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, v[i].y); }  return r; }
		public static Vector4[] xz1y(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, v[i].y); } return r; }
		/// <summary>
		/// z is read twice, around the constant 1. Example: (2, 5, 7) gives (2, 7, 1, 7).
		/// </summary>
		public static Vector4[] xz1z(Vector3[] v) {  Vector4[] r = new Vector4[v.Length];  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, v[i].z); }  return r; }
		/// <summary>
		/// In-place form of xz1z. It writes r[0] through r[v.Length - 1] and returns r itself, so
		/// the return value and the caller's array are the same object.
		/// </summary>
		public static Vector4[] xz1z(Vector3[] v, ref Vector4[] r) {  for (int i = 0; i < v.Length; i++) {  r[i] = new Vector4(v[i].x, v[i].z, 1.0f, v[i].z); } return r; }
    }
    
}
