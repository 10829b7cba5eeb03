/*
 * Builds arrays of Unity Vector4 values from arrays of Vector2, one output element for each input
 * element at the same index. Each of the four output components is either a literal 0 or 1 or a
 * copy of the source x or y. The method name spells the components x, y, z, w in order after the
 * leading underscore, so _0yx1 turns (2,5) into (0,5,2,1). Every pattern comes in two overloads:
 * one allocates a fresh array sized to the input, and the other writes into a caller-supplied
 * array and returns that same array, so repeated calls can reuse one buffer. No method keeps state
 * between calls.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
namespace GARRAREX.Utils.Swizzles {
public static partial class Swizzle {
/// <summary>
/// The leading underscore is needed because a C# identifier cannot start with a digit; the four
/// characters after it give the output components in order. For v = {(3,7)} the result is
/// {(0,1,1,3)}, and the y of each input is not used.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _011x (Vector2[] v) {
    // The output length always equals the input length. An empty input yields an empty array, and
    // a null input throws NullReferenceException when Length is read, before anything is
    // allocated.
    var point = new Vector4[v.Length];
    // The index i is used for both arrays, so output element i depends only on input element i and
    // the order of elements is preserved.
    for (int i = 0; i < v.Length; i++) {
      // Vector4 is a struct, so each assignment stores the four floats directly in the array slot
      // with no per-element object. The integer literals 0 and 1 convert implicitly to float.
      point[i] =  new Vector4( 0, 1, 1, v[i].x);
    }
    return point;
  }
/// <summary>
/// Fills the caller's array instead of allocating one. r must be non-null and hold at least
/// v.Length elements; otherwise the first out-of-range write throws IndexOutOfRangeException, and
/// the slots before it have already been overwritten.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _011x (Vector2[] v, ref Vector4[] r) {
    // The loop bound comes from v, not r. A buffer longer than the input is only overwritten up to
    // v.Length, and the slots after that keep whatever they held before.
    for (int i = 0; i < v.Length; i++) {
      // Each slot is replaced whole, so any earlier contents of r[i], including its y and z, are
      // discarded rather than merged.
      r[i] =  new Vector4( 0, 1, 1, v[i].x);
    }
    // r is never reassigned, so the returned reference is the same array the caller passed in.
    // Returning it lets the call be used inside an expression or chained.
    return r;
  }
/// <summary>
/// Same layout as _011x except that w comes from y: for example (3,7) becomes (0,1,1,7) and x is
/// unused.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _011y (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, 1, v[i].y);
    }
    return point;
  }
/// <summary>
/// In-place form of _011y, with the same length rule for r: at least v.Length slots, and the extra
/// slots are left untouched.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _011y (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, 1, v[i].y);
    }
    return r;
  }
/// <summary>
/// Only z carries source data, taken from x. For example (4,-2) becomes (0,1,4,0).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01x0 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, v[i].x, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01x0 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, v[i].x, 0);
    }
    return r;
  }
/// <summary>
/// Like _01x0 but w is fixed at 1, so (4,-2) becomes (0,1,4,1).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01x1 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, v[i].x, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01x1 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, v[i].x, 1);
    }
    return r;
  }
/// <summary>
/// x is duplicated into both z and w, so (6,9) becomes (0,1,6,6) and y is ignored.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01xx (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, v[i].x, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01xx (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, v[i].x, v[i].x);
    }
    return r;
  }
/// <summary>
/// Copies the whole source vector into z and w in its original order, so (6,9) becomes (0,1,6,9).
/// _01yx below stores the same two values swapped.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01xy (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, v[i].x, v[i].y);
    }
    return point;
  }
/// <summary>
/// In-place form of _01xy. Both source components reach the output, so r[i] after the call is
/// (0,1,v[i].x,v[i].y) for every i below v.Length.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01xy (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, v[i].x, v[i].y);
    }
    return r;
  }
/// <summary>
/// z takes y and w is 0, so (6,9) becomes (0,1,9,0).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01y0 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, v[i].y, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01y0 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, v[i].y, 0);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01y1 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, v[i].y, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01y1 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, v[i].y, 1);
    }
    return r;
  }
/// <summary>
/// The source components are swapped on the way out: (6,9) becomes (0,1,9,6).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01yx (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, v[i].y, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01yx (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, v[i].y, v[i].x);
    }
    return r;
  }
/// <summary>
/// y is duplicated into z and w, so (6,9) becomes (0,1,9,9) and x is not read.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01yy (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, 1, v[i].y, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _01yy (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, 1, v[i].y, v[i].y);
    }
    return r;
  }
/// <summary>
/// From here on the second component carries source data. Here only y is filled, from x, so (8,1)
/// becomes (0,8,0,0).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x00 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, 0, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x00 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, 0, 0);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x01 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, 0, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x01 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, 0, 1);
    }
    return r;
  }
/// <summary>
/// x lands in both y and w with z held at 0, so (8,1) becomes (0,8,0,8).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x0x (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, 0, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x0x (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, 0, v[i].x);
    }
    return r;
  }
/// <summary>
/// x goes to y and source y goes to w, with z left at 0 between them: (8,1) becomes (0,8,0,1).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x0y (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, 0, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x0y (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, 0, v[i].y);
    }
    return r;
  }
/// <summary>
/// z is the constant 1 and w is 0, so (8,1) becomes (0,8,1,0).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x10 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, 1, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x10 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, 1, 0);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x11 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, 1, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x11 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, 1, 1);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x1x (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, 1, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x1x (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, 1, v[i].x);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x1y (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, 1, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0x1y (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, 1, v[i].y);
    }
    return r;
  }
/// <summary>
/// x is written twice, into y and z, so (2.5,4) becomes (0,2.5,2.5,0).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xx0 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, v[i].x, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xx0 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, v[i].x, 0);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xx1 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, v[i].x, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xx1 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, v[i].x, 1);
    }
    return r;
  }
/// <summary>
/// x fills the last three components, so (2.5,4) becomes (0,2.5,2.5,2.5) and y is unused.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xxx (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, v[i].x, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xxx (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, v[i].x, v[i].x);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xxy (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, v[i].x, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xxy (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, v[i].x, v[i].y);
    }
    return r;
  }
/// <summary>
/// The source vector is shifted up by one component and padded with 0 on both sides: (1.5,2.5)
/// becomes (0,1.5,2.5,0).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xy0 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, v[i].y, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xy0 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, v[i].y, 0);
    }
    return r;
  }
/// <summary>
/// Same shift as _0xy0 but w is 1, so (1.5,2.5) becomes (0,1.5,2.5,1).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xy1 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, v[i].y, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xy1 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, v[i].y, 1);
    }
    return r;
  }
/// <summary>
/// x appears twice, in y and w, with y of the source between them: (1.5,2.5) becomes
/// (0,1.5,2.5,1.5).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xyx (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, v[i].y, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xyx (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, v[i].y, v[i].x);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xyy (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].x, v[i].y, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0xyy (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].x, v[i].y, v[i].y);
    }
    return r;
  }
/// <summary>
/// Only the output y is set, and it comes from source y: (8,1) becomes (0,1,0,0).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y00 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, 0, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y00 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, 0, 0);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y01 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, 0, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y01 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, 0, 1);
    }
    return r;
  }
/// <summary>
/// Source y goes to output y and source x goes to w, so (8,1) becomes (0,1,0,8).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y0x (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, 0, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y0x (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, 0, v[i].x);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y0y (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, 0, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y0y (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, 0, v[i].y);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y10 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, 1, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y10 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, 1, 0);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y11 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, 1, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y11 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, 1, 1);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y1x (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, 1, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y1x (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, 1, v[i].x);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y1y (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, 1, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0y1y (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, 1, v[i].y);
    }
    return r;
  }
/// <summary>
/// The source is shifted up by one component and its order is reversed, so (1.5,2.5) becomes
/// (0,2.5,1.5,0).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yx0 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, v[i].x, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yx0 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, v[i].x, 0);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yx1 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, v[i].x, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yx1 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, v[i].x, 1);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yxx (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, v[i].x, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yxx (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, v[i].x, v[i].x);
    }
    return r;
  }
/// <summary>
/// Alternates the source components after the leading 0: (1.5,2.5) becomes (0,2.5,1.5,2.5).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yxy (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, v[i].x, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yxy (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, v[i].x, v[i].y);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yy0 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, v[i].y, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yy0 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, v[i].y, 0);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yy1 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, v[i].y, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yy1 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, v[i].y, 1);
    }
    return r;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yyx (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, v[i].y, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yyx (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, v[i].y, v[i].x);
    }
    return r;
  }
/// <summary>
/// y fills the last three components, so (1.5,2.5) becomes (0,2.5,2.5,2.5) and x is not read.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yyy (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 0, v[i].y, v[i].y, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _0yyy (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 0, v[i].y, v[i].y, v[i].y);
    }
    return r;
  }
/// <summary>
/// Reads only v.Length and never its elements, so every output element is (1,0,0,0) whatever the
/// input holds. v must still be non-null, because its Length is read.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _1000 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      // The same constant is built on every pass, so the loop only serves to give the result
      // v.Length copies of it.
      point[i] =  new Vector4( 1, 0, 0, 0);
    }
    return point;
  }
/// <summary>
/// Sets the first v.Length slots of r to (1,0,0,0) and leaves the rest alone. The Vector2 values
/// themselves have no effect on r.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _1000 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 1, 0, 0, 0);
    }
    return r;
  }
/// <summary>
/// Another constant pattern: each of the v.Length outputs is (1,0,0,1), independent of the input
/// values.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _1001 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 1, 0, 0, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _1001 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 1, 0, 0, 1);
    }
    return r;
  }
/// <summary>
/// The first three components are fixed and only w comes from the source, so (5,3) becomes
/// (1,0,0,5).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _100x (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 1, 0, 0, v[i].x);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _100x (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 1, 0, 0, v[i].x);
    }
    return r;
  }
/// <summary>
/// As _100x but w is taken from y, so (5,3) becomes (1,0,0,3).
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _100y (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 1, 0, 0, v[i].y);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _100y (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 1, 0, 0, v[i].y);
    }
    return r;
  }
/// <summary>
/// Constant (1,0,1,0) for each index; the input is used only to decide how many elements are
/// produced.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _1010 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 1, 0, 1, 0);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _1010 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 1, 0, 1, 0);
    }
    return r;
  }
/// <summary>
/// Constant (1,0,1,1) for each index, with the same null and length rules as _1000.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _1011 (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 1, 0, 1, 1);
    }
    return point;
  }
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _1011 (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 1, 0, 1, 1);
    }
    return r;
  }
/// <summary>
/// Three fixed components followed by x: (5,3) becomes (1,0,1,5), and an empty input yields an
/// empty array.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _101x (Vector2[] v) {
    var point = new Vector4[v.Length];
    for (int i = 0; i < v.Length; i++) {
      point[i] =  new Vector4( 1, 0, 1, v[i].x);
    }
    return point;
  }
/// <summary>
/// In-place form of _101x. r must have at least v.Length slots, and the value returned is r itself.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Vector4[] _101x (Vector2[] v, ref Vector4[] r) {
    for (int i = 0; i < v.Length; i++) {
      r[i] =  new Vector4( 1, 0, 1, v[i].x);
    }
    return r;
  }
}
}
