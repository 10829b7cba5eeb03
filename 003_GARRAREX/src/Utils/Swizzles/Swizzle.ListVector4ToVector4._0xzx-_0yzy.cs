/*
 * Builds lists of Vector4 values by taking each input element and producing a new vector. In every
 * method here the first component is the constant 0, and each later component is either copied
 * from the element's x, y, z or w or fixed at 0 or 1. Most patterns come as a pair. One overload
 * allocates a fresh list sized to the input and appends the results in order. The other overwrites
 * the leading slots of a list the caller supplies and returns that same list. No method keeps
 * state between calls, and the method name spells the output components in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
   {
    /// <summary>
    /// Writes into r through its indexer instead of appending, so r must already hold at least
    /// v.Count elements. A shorter r throws ArgumentOutOfRangeException at the first missing slot,
    /// after the earlier slots have already been overwritten. Slots past v.Count keep their old
    /// values, r.Count never changes, and the returned reference is the list that was passed in.
    /// </summary>
    public static List<Vector4> _0xzx( List<Vector4> v, ref List<Vector4> r)    {
        // Passing the same list as both v and r swizzles it in place. Every component of element i
        // is read into the constructor arguments before slot i is assigned, and no later index
        // reads an earlier slot.
        for(int i = 0; i < v.Count; i++) {
            // Example: the element (1, 2, 3, 4) becomes (0, 1, 3, 1). x is read twice, for the
            // second and the fourth component.
            r[i] = new Vector4(0, v[i].x, v[i].z, v[i].x);
        }
        return r;
    }
    
    /// <summary>
    /// Returns a new list with exactly v.Count elements in input order. An empty input gives an
    /// empty list, and a null input throws at v.Count before anything is allocated.
    /// </summary>
    public static List<Vector4> _0xzy( List<Vector4> v)    {
        // Presetting the capacity to v.Count lets every Add run without the list regrowing its
        // backing array.
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Vector4 is a struct, so each v[i] returns a copy and the input list is only read,
            // never modified. Example: (1, 2, 3, 4) gives (0, 1, 3, 2).
            r.Add(new Vector4(0, v[i].x, v[i].z, v[i].y));
        }
        return r;
    }
    
    /// <summary>
    /// Same mapping as the allocating overload above, but stored into existing slots. The size rule
    /// for r and the in-place behaviour described for _0xzx apply here too.
    /// </summary>
    public static List<Vector4> _0xzy( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].x, v[i].z, v[i].y);
        }
        return r;
    }
    
    public static List<Vector4> _0xzz( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // z fills both the third and the fourth component. Example: (1, 2, 3, 4) gives (0, 1,
            // 3, 3).
            r.Add(new Vector4(0, v[i].x, v[i].z, v[i].z));
        }
        return r;
    }
    
    /// <summary>
    /// r must have at least v.Count slots. With an empty v the loop body never runs and r comes
    /// back untouched.
    /// </summary>
    public static List<Vector4> _0xzz( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].x, v[i].z, v[i].z);
        }
        return r;
    }
    
    public static List<Vector4> _0xzw( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // All four input components are kept except y, which is replaced by the leading 0
            // shift. Example: (1, 2, 3, 4) gives (0, 1, 3, 4).
            r.Add(new Vector4(0, v[i].x, v[i].z, v[i].w));
        }
        return r;
    }
    
    /// <summary>
    /// Overwrites only indices 0 through v.Count - 1, so any longer tail of r keeps whatever it
    /// held before the call.
    /// </summary>
    public static List<Vector4> _0xzw( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].x, v[i].z, v[i].w);
        }
        return r;
    }
    
    public static List<Vector4> _0xw0( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // The fourth component is the literal 0 and does not depend on the input. Example: (1,
            // 2, 3, 4) gives (0, 1, 4, 0).
            r.Add(new Vector4(0, v[i].x, v[i].w, 0));
        }
        return r;
    }
    
    public static List<Vector4> _0xw0( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            // Writes the same vector as the allocating overload for each index. Reusing one
            // preallocated r across calls avoids creating a new list every time.
            r[i] = new Vector4(0, v[i].x, v[i].w, 0);
        }
        return r;
    }
    
    public static List<Vector4> _0xw1( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // The constant 1 in the last slot is independent of the input w. Example: (5, 6, 7, 8)
            // gives (0, 5, 8, 1).
            r.Add(new Vector4(0, v[i].x, v[i].w, 1));
        }
        return r;
    }
    
    /// <summary>
    /// A null r throws at the first assignment, but only when v is non-empty. With v empty, a null
    /// r is returned as is.
    /// </summary>
    public static List<Vector4> _0xw1( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].x, v[i].w, 1);
        }
        return r;
    }
    
    public static List<Vector4> _0xwx( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // x appears twice and w once, and y and z are dropped. Example: (1, 2, 3, 4) gives (0,
            // 1, 4, 1).
            r.Add(new Vector4(0, v[i].x, v[i].w, v[i].x));
        }
        return r;
    }
    
    public static List<Vector4> _0xwx( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            // Calling this with the same list as v and r is safe for ordering, because x and w of
            // element i are read before slot i is replaced.
            r[i] = new Vector4(0, v[i].x, v[i].w, v[i].x);
        }
        return r;
    }
    
    public static List<Vector4> _0xwy( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 1, 4, 2), reversing the order in which w and y
            // appear relative to the input.
            r.Add(new Vector4(0, v[i].x, v[i].w, v[i].y));
        }
        return r;
    }
    
    public static List<Vector4> _0xwy( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            // The ref parameter is never reassigned, so the caller's variable still refers to the
            // same list after the call.
            r[i] = new Vector4(0, v[i].x, v[i].w, v[i].y);
        }
        return r;
    }
    
    public static List<Vector4> _0xwz( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 1, 4, 3).
            r.Add(new Vector4(0, v[i].x, v[i].w, v[i].z));
        }
        return r;
    }
    
    public static List<Vector4> _0xwz( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].x, v[i].w, v[i].z);
        }
        return r;
    }
    
    public static List<Vector4> _0xww( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // w is duplicated into the last two components. Example: (1, 2, 3, 4) gives (0, 1, 4,
            // 4).
            r.Add(new Vector4(0, v[i].x, v[i].w, v[i].w));
        }
        return r;
    }
    
    public static List<Vector4> _0xww( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            // Throws on the first out-of-range index if r has fewer elements than v, leaving the
            // earlier slots already updated.
            r[i] = new Vector4(0, v[i].x, v[i].w, v[i].w);
        }
        return r;
    }
    
    public static List<Vector4> _0y00( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Keeps only y, placed in the second slot, with every other component zero. Example:
            // (1, 2, 3, 4) gives (0, 2, 0, 0).
            r.Add(new Vector4(0, v[i].y, 0, 0));
        }
        return r;
    }
    
    public static List<Vector4> _0y00( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 0, 0);
        }
        return r;
    }
    
    public static List<Vector4> _0y01( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 0, 1), combining the constants 0 and 1 with a
            // single input component.
            r.Add(new Vector4(0, v[i].y, 0, 1));
        }
        return r;
    }
    
    public static List<Vector4> _0y01( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 0, 1);
        }
        return r;
    }
    
    public static List<Vector4> _0y0x( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 0, 1), the same result as _0y01 only because x
            // happens to equal 1 here. A different x shows the difference.
            r.Add(new Vector4(0, v[i].y, 0, v[i].x));
        }
        return r;
    }
    
    public static List<Vector4> _0y0x( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 0, v[i].x);
        }
        return r;
    }
    
    public static List<Vector4> _0y0y( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // y fills the second and fourth slots. Example: (1, 2, 3, 4) gives (0, 2, 0, 2).
            r.Add(new Vector4(0, v[i].y, 0, v[i].y));
        }
        return r;
    }
    
    public static List<Vector4> _0y0y( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 0, v[i].y);
        }
        return r;
    }
    
    public static List<Vector4> _0y0z( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 0, 3).
            r.Add(new Vector4(0, v[i].y, 0, v[i].z));
        }
        return r;
    }
    
    public static List<Vector4> _0y0z( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 0, v[i].z);
        }
        return r;
    }
    
    public static List<Vector4> _0y0w( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 0, 4).
            r.Add(new Vector4(0, v[i].y, 0, v[i].w));
        }
        return r;
    }
    
    public static List<Vector4> _0y0w( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 0, v[i].w);
        }
        return r;
    }
    
    public static List<Vector4> _0y10( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // The third component is the constant 1. Example: (1, 2, 3, 4) gives (0, 2, 1, 0).
            r.Add(new Vector4(0, v[i].y, 1, 0));
        }
        return r;
    }
    
    public static List<Vector4> _0y10( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 1, 0);
        }
        return r;
    }
    
    public static List<Vector4> _0y11( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 1), with only y taken from the input.
            r.Add(new Vector4(0, v[i].y, 1, 1));
        }
        return r;
    }
    
    public static List<Vector4> _0y11( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 1, 1);
        }
        return r;
    }
    
    public static List<Vector4> _0y1x( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 1). Here the final 1 comes from x, not from a
            // constant.
            r.Add(new Vector4(0, v[i].y, 1, v[i].x));
        }
        return r;
    }
    
    public static List<Vector4> _0y1x( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 1, v[i].x);
        }
        return r;
    }
    
    public static List<Vector4> _0y1y( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 2).
            r.Add(new Vector4(0, v[i].y, 1, v[i].y));
        }
        return r;
    }
    
    public static List<Vector4> _0y1y( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 1, v[i].y);
        }
        return r;
    }
    
    public static List<Vector4> _0y1z( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 3).
            r.Add(new Vector4(0, v[i].y, 1, v[i].z));
        }
        return r;
    }
    
    public static List<Vector4> _0y1z( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 1, v[i].z);
        }
        return r;
    }
    
    public static List<Vector4> _0y1w( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 4).
            r.Add(new Vector4(0, v[i].y, 1, v[i].w));
        }
        return r;
    }
    
    public static List<Vector4> _0y1w( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, 1, v[i].w);
        }
        return r;
    }
    
    public static List<Vector4> _0yx0( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // y and x are swapped into the second and third slots. Example: (1, 2, 3, 4) gives (0,
            // 2, 1, 0).
            r.Add(new Vector4(0, v[i].y, v[i].x, 0));
        }
        return r;
    }
    
    public static List<Vector4> _0yx0( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].x, 0);
        }
        return r;
    }
    
    public static List<Vector4> _0yx1( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 1), where the third component is x and the
            // fourth is the constant 1.
            r.Add(new Vector4(0, v[i].y, v[i].x, 1));
        }
        return r;
    }
    
    public static List<Vector4> _0yx1( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].x, 1);
        }
        return r;
    }
    
    public static List<Vector4> _0yxx( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 1), reading x twice per element.
            r.Add(new Vector4(0, v[i].y, v[i].x, v[i].x));
        }
        return r;
    }
    
    public static List<Vector4> _0yxx( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].x, v[i].x);
        }
        return r;
    }
    
    public static List<Vector4> _0yxy( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            r.Add(new Vector4(0, v[i].y, v[i].x, v[i].y));
        }
        return r;
    }
    
    public static List<Vector4> _0yxy( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].x, v[i].y);
        }
        return r;
    }
    
    public static List<Vector4> _0yxz( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 3).
            r.Add(new Vector4(0, v[i].y, v[i].x, v[i].z));
        }
        return r;
    }
    
    public static List<Vector4> _0yxz( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].x, v[i].z);
        }
        return r;
    }
    
    public static List<Vector4> _0yxw( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 1, 4). x and y are swapped, w is kept, and z is
            // dropped.
            r.Add(new Vector4(0, v[i].y, v[i].x, v[i].w));
        }
        return r;
    }
    
    public static List<Vector4> _0yxw( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].x, v[i].w);
        }
        return r;
    }
    
    public static List<Vector4> _0yy0( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 2, 0).
            r.Add(new Vector4(0, v[i].y, v[i].y, 0));
        }
        return r;
    }
    
    public static List<Vector4> _0yy0( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].y, 0);
        }
        return r;
    }
    
    public static List<Vector4> _0yy1( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            r.Add(new Vector4(0, v[i].y, v[i].y, 1));
        }
        return r;
    }
    
    public static List<Vector4> _0yy1( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].y, 1);
        }
        return r;
    }
    
    public static List<Vector4> _0yyx( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            r.Add(new Vector4(0, v[i].y, v[i].y, v[i].x));
        }
        return r;
    }
    
    public static List<Vector4> _0yyx( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].y, v[i].x);
        }
        return r;
    }
    
    public static List<Vector4> _0yyy( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Broadcasts y into three slots after the leading 0. Example: (1, 2, 3, 4) gives (0,
            // 2, 2, 2).
            r.Add(new Vector4(0, v[i].y, v[i].y, v[i].y));
        }
        return r;
    }
    
    public static List<Vector4> _0yyy( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            // Like the other ref overloads, this assumes r.Count is at least v.Count and leaves
            // r's length and trailing slots unchanged.
            r[i] = new Vector4(0, v[i].y, v[i].y, v[i].y);
        }
        return r;
    }
    
    public static List<Vector4> _0yyz( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            r.Add(new Vector4(0, v[i].y, v[i].y, v[i].z));
        }
        return r;
    }
    
    public static List<Vector4> _0yyz( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].y, v[i].z);
        }
        return r;
    }
    
    public static List<Vector4> _0yyw( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            r.Add(new Vector4(0, v[i].y, v[i].y, v[i].w));
        }
        return r;
    }
    
    public static List<Vector4> _0yyw( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].y, v[i].w);
        }
        return r;
    }
    
    public static List<Vector4> _0yz0( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 3, 0).
            r.Add(new Vector4(0, v[i].y, v[i].z, 0));
        }
        return r;
    }
    
    public static List<Vector4> _0yz0( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].z, 0);
        }
        return r;
    }
    
    public static List<Vector4> _0yz1( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 3, 1).
            r.Add(new Vector4(0, v[i].y, v[i].z, 1));
        }
        return r;
    }
    
    public static List<Vector4> _0yz1( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].z, 1);
        }
        return r;
    }
    
    public static List<Vector4> _0yzx( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Rotates x to the end after y and z. Example: (1, 2, 3, 4) gives (0, 2, 3, 1).
            r.Add(new Vector4(0, v[i].y, v[i].z, v[i].x));
        }
        return r;
    }
    
    public static List<Vector4> _0yzx( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            r[i] = new Vector4(0, v[i].y, v[i].z, v[i].x);
        }
        return r;
    }
    
    public static List<Vector4> _0yzy( List<Vector4> v)    {
        var r = new List<Vector4>(v.Count);
        for(int i = 0; i < v.Count; i++) {
            // Example: (1, 2, 3, 4) gives (0, 2, 3, 2).
            r.Add(new Vector4(0, v[i].y, v[i].z, v[i].y));
        }
        return r;
    }
    
    public static List<Vector4> _0yzy( List<Vector4> v, ref List<Vector4> r)    {
        for(int i = 0; i < v.Count; i++) {
            // The last method in this part follows the same write-in-place rule as the rest: r
            // needs at least v.Count slots, and the list returned is r itself.
            r[i] = new Vector4(0, v[i].y, v[i].z, v[i].y);
        }
        return r;
    }
  }
}
