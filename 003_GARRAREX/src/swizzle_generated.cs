/*
 * Turns a list of Vector3 into a list of Vector4, building each output element from the input's x,
 * y or z or the constants 0 and 1, with the input's y always placed first. Each layout comes in
 * two forms. One allocates a new list sized to the input and appends to it. The other overwrites
 * the first v.Count slots of a list the caller passes in and returns that same list. The methods
 * keep no state, so they can be called in any order.
 */
using System;using System.Collections.Generic;using UnityEngine;namespace GARRAREX.Utils.Swizzles { public static partial class Swizzle {
//Vector4
public static List<Vector4> y0zz(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 0, v[i].z, v[i].z); } return r; }
/// <summary>
/// Allocating form: the list starts with capacity v.Count, so the appends never trigger regrowth,
/// and the result's Count equals v.Count. For example, an input of (2,3,4) gives (3,1,0,0). An
/// empty input returns an empty list, and a null input throws at v.Count before any allocation.
/// </summary>
public static List<Vector4> y100(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 0f, 0f)); } return r;}
/// <summary>
/// In-place form: it writes by index rather than appending, so r must already hold at least v.Count
/// elements. A shorter list makes the indexer throw ArgumentOutOfRangeException partway through,
/// and the slots written before that point keep their new values. Slots past v.Count keep their old
/// contents, and the returned list is r itself.
/// </summary>
public static List<Vector4> y100(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 0f, 0f); } return r; }
public static List<Vector4> y101(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 0f, 1f)); } return r;}
public static List<Vector4> y101(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 0f, 1f); } return r; }
/// <summary>
/// The input's x lands in the last component, after the two constants. For example, (2,3,4) becomes
/// (3,1,0,2), and the input's z is not read.
/// </summary>
public static List<Vector4> y10x(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 0f, v[i].x)); } return r;}
/// <summary>
/// If the allocating form is called once, this form can then refill the same list on later passes
/// with an input of the same length, and no further list is allocated.
/// </summary>
public static List<Vector4> y10x(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 0f, v[i].x); } return r; }
public static List<Vector4> y10y(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 0f, v[i].y)); } return r;}
public static List<Vector4> y10y(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 0f, v[i].y); } return r; }
public static List<Vector4> y10z(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 0f, v[i].z)); } return r;}
public static List<Vector4> y10z(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 0f, v[i].z); } return r; }
public static List<Vector4> y110(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 1f, 0f)); } return r;}
public static List<Vector4> y110(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 1f, 0f); } return r; }
/// <summary>
/// Only the input's y reaches the output, and the other three components are fixed. For example,
/// (5,-2,7) becomes (-2,1,1,1), so inputs that differ only in x or z give equal results.
/// </summary>
public static List<Vector4> y111(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 1f, 1f)); } return r;}
/// <summary>
/// Vector4 is a struct, so each r[i] assignment stores its own value, and no two slots share state.
/// </summary>
public static List<Vector4> y111(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 1f, 1f); } return r; }
public static List<Vector4> y11x(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 1f, v[i].x)); } return r;}
public static List<Vector4> y11x(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 1f, v[i].x); } return r; }
/// <summary>
/// The input's y is read twice, into the first and last components. For example, (5,-2,7) becomes
/// (-2,1,1,-2).
/// </summary>
public static List<Vector4> y11y(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 1f, v[i].y)); } return r;}
public static List<Vector4> y11y(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 1f, v[i].y); } return r; }
public static List<Vector4> y11z(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, 1f, v[i].z)); } return r;}
public static List<Vector4> y11z(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, 1f, v[i].z); } return r; }
/// <summary>
/// The input's x moves into the third component, and w is fixed at 0. For example, (2,3,4) becomes
/// (3,1,2,0).
/// </summary>
public static List<Vector4> y1x0(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].x, 0f)); } return r;}
public static List<Vector4> y1x0(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].x, 0f); } return r; }
public static List<Vector4> y1x1(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].x, 1f)); } return r;}
public static List<Vector4> y1x1(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].x, 1f); } return r; }
/// <summary>
/// The input's x fills both of the last two components. For example, (2,3,4) becomes (3,1,2,2).
/// </summary>
public static List<Vector4> y1xx(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].x, v[i].x)); } return r;}
public static List<Vector4> y1xx(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].x, v[i].x); } return r; }
public static List<Vector4> y1xy(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].x, v[i].y)); } return r;}
public static List<Vector4> y1xy(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].x, v[i].y); } return r; }
public static List<Vector4> y1xz(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].x, v[i].z)); } return r;}
public static List<Vector4> y1xz(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].x, v[i].z); } return r; }
/// <summary>
/// The input's y appears in both the first and third components. For example, (2,3,4) becomes
/// (3,1,3,0).
/// </summary>
public static List<Vector4> y1y0(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].y, 0f)); } return r;}
public static List<Vector4> y1y0(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].y, 0f); } return r; }
public static List<Vector4> y1y1(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].y, 1f)); } return r;}
public static List<Vector4> y1y1(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].y, 1f); } return r; }
public static List<Vector4> y1yx(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].y, v[i].x)); } return r;}
public static List<Vector4> y1yx(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].y, v[i].x); } return r; }
public static List<Vector4> y1yy(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].y, v[i].y)); } return r;}
public static List<Vector4> y1yy(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].y, v[i].y); } return r; }
/// <summary>
/// Here y and z sit in the last two components in that order. For example, (2,3,4) becomes
/// (3,1,3,4), and the input's x is dropped.
/// </summary>
public static List<Vector4> y1yz(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].y, v[i].z)); } return r;}
public static List<Vector4> y1yz(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].y, v[i].z); } return r; }
public static List<Vector4> y1z0(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].z, 0f)); } return r;}
public static List<Vector4> y1z0(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].z, 0f); } return r; }
public static List<Vector4> y1z1(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].z, 1f)); } return r;}
public static List<Vector4> y1z1(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].z, 1f); } return r; }
/// <summary>
/// The input's z comes before its x in the output. For example, (2,3,4) becomes (3,1,4,2), so the
/// two components are swapped relative to their input order.
/// </summary>
public static List<Vector4> y1zx(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].z, v[i].x)); } return r;}
/// <summary>
/// Each slot is built only from v[i] and constants, so no write depends on an earlier one. The
/// result is the same whatever order the loop visits the indices.
/// </summary>
public static List<Vector4> y1zx(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].z, v[i].x); } return r; }
public static List<Vector4> y1zy(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].z, v[i].y)); } return r;}
public static List<Vector4> y1zy(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].z, v[i].y); } return r; }
public static List<Vector4> y1zz(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 1f, v[i].z, v[i].z)); } return r;}
public static List<Vector4> y1zz(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 1f, v[i].z, v[i].z); } return r; }
/// <summary>
/// The first two components are the input's y and x, swapped, and the rest are zero. For example,
/// (2,3,4) becomes (3,2,0,0).
/// </summary>
public static List<Vector4> yx00(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 0f, 0f)); } return r;}
public static List<Vector4> yx00(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 0f, 0f); } return r; }
public static List<Vector4> yx01(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 0f, 1f)); } return r;}
public static List<Vector4> yx01(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 0f, 1f); } return r; }
public static List<Vector4> yx0x(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 0f, v[i].x)); } return r;}
public static List<Vector4> yx0x(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 0f, v[i].x); } return r; }
public static List<Vector4> yx0y(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 0f, v[i].y)); } return r;}
public static List<Vector4> yx0y(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 0f, v[i].y); } return r; }
/// <summary>
/// The input's y and x are swapped in front, a 0 follows, and z goes last. For example, (2,3,4)
/// becomes (3,2,0,4).
/// </summary>
public static List<Vector4> yx0z(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 0f, v[i].z)); } return r;}
public static List<Vector4> yx0z(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 0f, v[i].z); } return r; }
public static List<Vector4> yx10(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 1f, 0f)); } return r;}
public static List<Vector4> yx10(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1f, 0f); } return r; }
/// <summary>
/// The swapped y and x are followed by two 1s. For example, (2,3,4) becomes (3,2,1,1), and the
/// input's z is not used.
/// </summary>
public static List<Vector4> yx11(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 1f, 1f)); } return r;}
public static List<Vector4> yx11(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1f, 1f); } return r; }
public static List<Vector4> yx1x(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 1f, v[i].x)); } return r;}
public static List<Vector4> yx1x(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1f, v[i].x); } return r; }
/// <summary>
/// The input's y is placed in both the first and last components, around x and a 1. For example,
/// (2,3,4) becomes (3,2,1,3).
/// </summary>
public static List<Vector4> yx1y(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 1f, v[i].y)); } return r;}
public static List<Vector4> yx1y(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1f, v[i].y); } return r; }
public static List<Vector4> yx1z(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, 1f, v[i].z)); } return r;}
public static List<Vector4> yx1z(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, 1f, v[i].z); } return r; }
/// <summary>
/// The input's x fills the second and third components, and w is 0. For example, (2,3,4) becomes
/// (3,2,2,0).
/// </summary>
public static List<Vector4> yxx0(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, v[i].x, 0f)); } return r;}
public static List<Vector4> yxx0(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 0f); } return r; }
public static List<Vector4> yxx1(List<Vector3> v){ var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, v[i].x, v[i].x, 1f)); } return r;}
/// <summary>
/// Like every in-place form here, this one returns the list it was given. When v is empty, nothing
/// is written and r comes back unchanged, even if r is itself empty.
/// </summary>
public static List<Vector4> yxx1(List<Vector3> v, ref List<Vector4> r){ for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, v[i].x, v[i].x, 1f); } return r; }
} }
