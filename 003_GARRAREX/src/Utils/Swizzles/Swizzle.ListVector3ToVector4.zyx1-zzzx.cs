/*
 * Converts lists of Vector3 into lists of Vector4 one element at a time. Each method name lists,
 * from first to fourth, what goes into each output slot: x, y and z copy that component of the
 * input vector, and 0 or 1 write that literal. Every swizzle comes as a pair. The one-argument
 * form allocates a new list sized to the input and appends one result per element, in input order.
 * The ref form overwrites the first v.Count entries of a list the caller supplies and returns that
 * same list. Neither form writes to the input list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {

  public static partial class Swizzle {
    /// <summary>
    /// Name letters map to output slots in order, so zyx1 turns (1, 2, 3) into (3, 2, 1, 1): z
    /// moves to the first slot, y stays, x moves to the third, and the last slot is the literal 1.
    /// An empty input yields an empty list, and a null input throws on v.Count before anything is
    /// allocated.
    /// </summary>
    public static List<Vector4> zyx1(List<Vector3> v) {
      // Passing v.Count as the capacity lets every Add fit without the list regrowing. Count still
      // starts at zero, so results must be appended with Add rather than assigned by index.
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        // Each v[i] read returns a copy of the struct, so the input list is only read, never
        // written.
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].x, 1));
      }

      // The list is new and belongs to the caller; its Count equals v.Count and element i comes
      // from v[i].
      return retval;
    }

    /// <summary>
    /// In-place form: r must already hold at least v.Count elements, because the List indexer
    /// throws ArgumentOutOfRangeException for an index at or past r.Count instead of growing the
    /// list. If r is longer, entries from index v.Count onward keep their old values. No list is
    /// allocated, which is the only difference in effect from the one-argument form.
    /// </summary>
    public static List<Vector4> zyx1(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        // The whole Vector4 at slot i is replaced, since Vector4 is a struct and a List indexer
        // hands back a copy, so its fields cannot be set in place.
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].x, 1));
      }

      // The body never reassigns r, so the returned reference is the same list the caller passed
      // in, and callers can use either one.
      return r;
    }

    /// <summary>
    /// Here the last slot copies x rather than writing a literal: (5, 2, 3) gives (3, 2, 5, 5),
    /// while zyx1 would give (3, 2, 5, 1).
    /// </summary>
    public static List<Vector4> zyxx(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].x, v[i].x));
      }

      return retval;
    }

    /// <summary>
    /// Same contract as the other ref forms: r.Count must be at least v.Count, and r itself is
    /// returned.
    /// </summary>
    public static List<Vector4> zyxx(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].x, v[i].x));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) becomes (3, 2, 1, 2), with y in both the second and fourth slots.
    /// </summary>
    public static List<Vector4> zyxy(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].x, v[i].y));
      }

      return retval;
    }

    /// <summary>
    /// Writes stop at index v.Count - 1, so any extra tail in r is left as it was.
    /// </summary>
    public static List<Vector4> zyxy(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].x, v[i].y));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) becomes (3, 2, 1, 3), so the first and last slots always hold the same value.
    /// </summary>
    public static List<Vector4> zyxz(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].x, v[i].z));
      }

      return retval;
    }

    public static List<Vector4> zyxz(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].x, v[i].z));
      }

      return r;
    }

    /// <summary>
    /// A 0 in the name writes the literal 0, not a component: (1, 2, 3) becomes (3, 2, 2, 0), and x
    /// is dropped.
    /// </summary>
    public static List<Vector4> zyy0(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].y, 0));
      }

      return retval;
    }

    public static List<Vector4> zyy0(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].y, 0));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) becomes (6, 5, 5, 1); the trailing literal 1 is the only change from zyy0.
    /// </summary>
    public static List<Vector4> zyy1(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].y, 1));
      }

      return retval;
    }

    public static List<Vector4> zyy1(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].y, 1));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 2, 2, 1), where the final 1 is copied from x and follows the input.
    /// </summary>
    public static List<Vector4> zyyx(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].y, v[i].x));
      }

      return retval;
    }

    public static List<Vector4> zyyx(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].y, v[i].x));
      }

      return r;
    }

    /// <summary>
    /// Only z and y reach the output: (1, 2, 3) gives (3, 2, 2, 2).
    /// </summary>
    public static List<Vector4> zyyy(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].y, v[i].y));
      }

      return retval;
    }

    /// <summary>
    /// With an empty v the loop body never runs, so r is returned exactly as it was passed, even
    /// when it is null.
    /// </summary>
    public static List<Vector4> zyyy(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].y, v[i].y));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 2, 2, 3), so the slots read the same forwards and backwards.
    /// </summary>
    public static List<Vector4> zyyz(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].y, v[i].z));
      }

      return retval;
    }

    public static List<Vector4> zyyz(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].y, v[i].z));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 2, 3, 0); z fills both the first and third slots.
    /// </summary>
    public static List<Vector4> zyz0(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].z, 0));
      }

      return retval;
    }

    public static List<Vector4> zyz0(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].z, 0));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 2, 3, 1).
    /// </summary>
    public static List<Vector4> zyz1(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].z, 1));
      }

      return retval;
    }

    public static List<Vector4> zyz1(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].z, 1));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 5, 6, 4); the last slot copies x.
    /// </summary>
    public static List<Vector4> zyzx(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].z, v[i].x));
      }

      return retval;
    }

    public static List<Vector4> zyzx(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].z, v[i].x));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 2, 3, 2), alternating z and y.
    /// </summary>
    public static List<Vector4> zyzy(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].z, v[i].y));
      }

      return retval;
    }

    public static List<Vector4> zyzy(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].z, v[i].y));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 2, 3, 3); y appears only in the second slot.
    /// </summary>
    public static List<Vector4> zyzz(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].y, v[i].z, v[i].z));
      }

      return retval;
    }

    public static List<Vector4> zyzz(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].y, v[i].z, v[i].z));
      }

      return r;
    }

    /// <summary>
    /// Two literal slots: (1, 2, 3) gives (3, 3, 0, 0), so only z contributes and x and y are
    /// ignored.
    /// </summary>
    public static List<Vector4> zz00(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 0, 0));
      }

      return retval;
    }

    /// <summary>
    /// Because only z is read, inputs that differ only in x or y write identical values into r.
    /// </summary>
    public static List<Vector4> zz00(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 0, 0));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 3, 0, 1).
    /// </summary>
    public static List<Vector4> zz01(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 0, 1));
      }

      return retval;
    }

    public static List<Vector4> zz01(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 0, 1));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 0, 4); the literal 0 sits in the third slot and x is copied into the
    /// last.
    /// </summary>
    public static List<Vector4> zz0x(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 0, v[i].x));
      }

      return retval;
    }

    public static List<Vector4> zz0x(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 0, v[i].x));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 0, 5).
    /// </summary>
    public static List<Vector4> zz0y(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 0, v[i].y));
      }

      return retval;
    }

    public static List<Vector4> zz0y(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 0, v[i].y));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 3, 0, 3); z fills three of the four slots.
    /// </summary>
    public static List<Vector4> zz0z(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 0, v[i].z));
      }

      return retval;
    }

    public static List<Vector4> zz0z(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 0, v[i].z));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 3, 1, 0); the 1 here is the literal in the third slot, not a copy of x.
    /// </summary>
    public static List<Vector4> zz10(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 1, 0));
      }

      return retval;
    }

    /// <summary>
    /// Same contract as the other ref forms; the literals are written on every call, so stale
    /// values in those slots of r are always replaced.
    /// </summary>
    public static List<Vector4> zz10(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 1, 0));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 3, 1, 1), with both trailing slots literal.
    /// </summary>
    public static List<Vector4> zz11(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 1, 1));
      }

      return retval;
    }

    public static List<Vector4> zz11(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 1, 1));
      }

      return r;
    }

    /// <summary>
    /// (7, 8, 9) gives (9, 9, 1, 7): the third slot is the literal 1, and the fourth is copied from
    /// x.
    /// </summary>
    public static List<Vector4> zz1x(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 1, v[i].x));
      }

      return retval;
    }

    public static List<Vector4> zz1x(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 1, v[i].x));
      }

      return r;
    }

    /// <summary>
    /// (7, 8, 9) gives (9, 9, 1, 8).
    /// </summary>
    public static List<Vector4> zz1y(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 1, v[i].y));
      }

      return retval;
    }

    public static List<Vector4> zz1y(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 1, v[i].y));
      }

      return r;
    }

    /// <summary>
    /// (7, 8, 9) gives (9, 9, 1, 9).
    /// </summary>
    public static List<Vector4> zz1z(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, 1, v[i].z));
      }

      return retval;
    }

    public static List<Vector4> zz1z(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, 1, v[i].z));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 3, 1, 0); the 1 in the third slot is copied from x.
    /// </summary>
    public static List<Vector4> zzx0(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].x, 0));
      }

      return retval;
    }

    public static List<Vector4> zzx0(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].x, 0));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 4, 1).
    /// </summary>
    public static List<Vector4> zzx1(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].x, 1));
      }

      return retval;
    }

    /// <summary>
    /// Like every ref form, this needs r.Count of at least v.Count before the call.
    /// </summary>
    public static List<Vector4> zzx1(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].x, 1));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 4, 4); y is not used.
    /// </summary>
    public static List<Vector4> zzxx(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].x, v[i].x));
      }

      return retval;
    }

    public static List<Vector4> zzxx(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].x, v[i].x));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 3, 1, 2): every component appears, with z doubled at the front.
    /// </summary>
    public static List<Vector4> zzxy(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].x, v[i].y));
      }

      return retval;
    }

    public static List<Vector4> zzxy(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].x, v[i].y));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 4, 6).
    /// </summary>
    public static List<Vector4> zzxz(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].x, v[i].z));
      }

      return retval;
    }

    public static List<Vector4> zzxz(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].x, v[i].z));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 5, 0); x is dropped.
    /// </summary>
    public static List<Vector4> zzy0(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].y, 0));
      }

      return retval;
    }

    public static List<Vector4> zzy0(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].y, 0));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 5, 1).
    /// </summary>
    public static List<Vector4> zzy1(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].y, 1));
      }

      return retval;
    }

    public static List<Vector4> zzy1(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].y, 1));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 3, 2, 1): the input in reverse order, with z repeated first.
    /// </summary>
    public static List<Vector4> zzyx(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].y, v[i].x));
      }

      return retval;
    }

    public static List<Vector4> zzyx(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].y, v[i].x));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 5, 5), two pairs.
    /// </summary>
    public static List<Vector4> zzyy(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].y, v[i].y));
      }

      return retval;
    }

    /// <summary>
    /// Returns r itself, so the caller's list now holds the pairs written here.
    /// </summary>
    public static List<Vector4> zzyy(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].y, v[i].y));
      }

      return r;
    }

    /// <summary>
    /// (4, 5, 6) gives (6, 6, 5, 6).
    /// </summary>
    public static List<Vector4> zzyz(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].y, v[i].z));
      }

      return retval;
    }

    public static List<Vector4> zzyz(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].y, v[i].z));
      }

      return r;
    }

    /// <summary>
    /// Copies z into the first three slots: (1, 2, 3) gives (3, 3, 3, 0).
    /// </summary>
    public static List<Vector4> zzz0(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].z, 0));
      }

      return retval;
    }

    public static List<Vector4> zzz0(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].z, 0));
      }

      return r;
    }

    /// <summary>
    /// (1, 2, 3) gives (3, 3, 3, 1).
    /// </summary>
    public static List<Vector4> zzz1(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].z, 1));
      }

      return retval;
    }

    public static List<Vector4> zzz1(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].z, 1));
      }

      return r;
    }

    /// <summary>
    /// (7, 8, 9) gives (9, 9, 9, 7); the last slot copies x.
    /// </summary>
    public static List<Vector4> zzzx(List<Vector3> v) {
      List<Vector4> retval = new List<Vector4>(v.Count);
      for (int i = 0; i < v.Count; i++) {
        retval.Add(new Vector4(v[i].z, v[i].z, v[i].z, v[i].x));
      }

      return retval;
    }

    /// <summary>
    /// As in each ref form, the loop is bounded by v.Count, not r.Count. A shorter r therefore
    /// throws partway through, after the earlier slots have already been overwritten.
    /// </summary>
    public static List<Vector4> zzzx(List<Vector3> v, ref List<Vector4> r) {
      for (int i = 0; i < v.Count; i++) {
        r[i] = (new Vector4(v[i].z, v[i].z, v[i].z, v[i].x));
      }

      return r;
    }
  }
}
