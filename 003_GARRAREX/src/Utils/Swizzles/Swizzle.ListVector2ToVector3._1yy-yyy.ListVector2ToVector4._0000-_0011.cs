/*
 * Builds lists of Unity Vector3 and Vector4 values from a list of Vector2, one output element per
 * input element. Each output component is copied from the input's x or y, or is the constant 0 or
 * 1. Most mappings come as a pair of overloads: one allocates a new list sized to the input count
 * and appends in order, and the other overwrites the first v.Count slots of a list the caller
 * supplies and returns that same list. The methods share no state and need no call order. A null v
 * throws on its first Count read; an empty v yields an empty list or leaves r untouched.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
    /// <summary>
    /// Maps each (x, y) to (1, y, y), dropping x, so (3, 7) becomes (1, 7, 7). The new list gets
    /// capacity v.Count up front so appending never has to grow it. Order is kept, so result[i]
    /// always comes from v[i].
    /// </summary>
    public static List<Vector3> _1yy( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    // Indexing a List of structs returns a copy of the element, so reading v[i].y twice never
    // changes v; each read is its own indexer call.
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(1,v[i].y,v[i].y));
    }

    return result;
    }

    /// <summary>
    /// Writes the same (1, y, y) mapping into r instead of allocating. r must already hold at least
    /// v.Count elements, because the List indexer only replaces existing slots and throws
    /// ArgumentOutOfRangeException at or past Count. A list created with only a capacity has Count
    /// zero and fails on the first write. Slots of r from index v.Count onward keep their old
    /// values.
    /// </summary>
    public static  List<Vector3> _1yy( List<Vector2> v, ref  List<Vector3> r)
    {
    // If r is shorter than v, the loop throws part way through, and the entries already written
    // before the failing index stay overwritten.
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(1,v[i].y,v[i].y);
    }
    // r is never reassigned, so the returned reference is the same list object the caller passed
    // in, and the call can be used inside an expression.
    return r;
    }
    /// <summary>
    /// Keeps x in the X slot and zeroes the other two, so (4, -2) becomes (4, 0, 0); y is never
    /// read.
    /// </summary>
    public static List<Vector3> x00( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,0,0));
    }

    return result;
    }

    /// <summary>
    /// In-place form of the (x, 0, 0) mapping, with the same rule that r.Count must be at least
    /// v.Count.
    /// </summary>
    public static  List<Vector3> x00( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,0,0);
    }
    return r;
    }
    /// <summary>
    /// Sets Z to the constant 1 and Y to 0 around the input x, so (4, -2) becomes (4, 0, 1).
    /// </summary>
    public static List<Vector3> x01( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,0,1));
    }

    return result;
    }

    public static  List<Vector3> x01( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,0,1);
    }
    return r;
    }
    /// <summary>
    /// Copies x into both X and Z with Y fixed at 0, so (4, -2) becomes (4, 0, 4).
    /// </summary>
    public static List<Vector3> x0x( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,0,v[i].x));
    }

    return result;
    }

    public static  List<Vector3> x0x( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,0,v[i].x);
    }
    return r;
    }
    /// <summary>
    /// Moves the input y into Z and sets Y to 0, so (2, 5) becomes (2, 0, 5).
    /// </summary>
    public static List<Vector3> x0y( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,0,v[i].y));
    }

    return result;
    }

    /// <summary>
    /// Overwrites r[0] through r[v.Count - 1] with (x, 0, y) and leaves later entries of r as they
    /// were.
    /// </summary>
    public static  List<Vector3> x0y( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,0,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Fixes Y at 1 and Z at 0, so (2, 5) becomes (2, 1, 0); only x is read.
    /// </summary>
    public static List<Vector3> x10( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,1,0));
    }

    return result;
    }

    public static  List<Vector3> x10( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,1,0);
    }
    return r;
    }
    public static List<Vector3> x11( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,1,1));
    }

    return result;
    }

    public static  List<Vector3> x11( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,1,1);
    }
    return r;
    }
    /// <summary>
    /// Copies x into both X and Z around a Y of 1, so (2, 5) becomes (2, 1, 2).
    /// </summary>
    public static List<Vector3> x1x( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,1,v[i].x));
    }

    return result;
    }

    public static  List<Vector3> x1x( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,1,v[i].x);
    }
    return r;
    }
    /// <summary>
    /// Puts the input x and y into X and Z with Y fixed at 1, so (2, 5) becomes (2, 1, 5).
    /// </summary>
    public static List<Vector3> x1y( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,1,v[i].y));
    }

    return result;
    }

    public static  List<Vector3> x1y( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,1,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Duplicates x into X and Y and zeroes Z, so (2, 5) becomes (2, 2, 0).
    /// </summary>
    public static List<Vector3> xx0( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,v[i].x,0));
    }

    return result;
    }

    public static  List<Vector3> xx0( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,v[i].x,0);
    }
    return r;
    }
    public static List<Vector3> xx1( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,v[i].x,1));
    }

    return result;
    }

    public static  List<Vector3> xx1( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,v[i].x,1);
    }
    return r;
    }
    /// <summary>
    /// Copies x into all three components, so (2, 5) becomes (2, 2, 2); y never affects the output.
    /// </summary>
    public static List<Vector3> xxx( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,v[i].x,v[i].x));
    }

    return result;
    }

    public static  List<Vector3> xxx( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,v[i].x,v[i].x);
    }
    return r;
    }
    /// <summary>
    /// Duplicates x into X and Y and puts y in Z, so (2, 5) becomes (2, 2, 5).
    /// </summary>
    public static List<Vector3> xxy( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,v[i].x,v[i].y));
    }

    return result;
    }

    public static  List<Vector3> xxy( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,v[i].x,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Keeps x and y in place and appends Z = 0, so (2, 5) becomes (2, 5, 0).
    /// </summary>
    public static List<Vector3> xy0( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,v[i].y,0));
    }

    return result;
    }

    public static  List<Vector3> xy0( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,v[i].y,0);
    }
    return r;
    }
    /// <summary>
    /// Keeps x and y in place and appends Z = 1, so (2, 5) becomes (2, 5, 1).
    /// </summary>
    public static List<Vector3> xy1( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,v[i].y,1));
    }

    return result;
    }

    /// <summary>
    /// In-place form of (x, y, 1); it needs r.Count of at least v.Count and returns r itself.
    /// </summary>
    public static  List<Vector3> xy1( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,v[i].y,1);
    }
    return r;
    }
    public static List<Vector3> xyx( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,v[i].y,v[i].x));
    }

    return result;
    }

    public static  List<Vector3> xyx( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,v[i].y,v[i].x);
    }
    return r;
    }
    public static List<Vector3> xyy( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].x,v[i].y,v[i].y));
    }

    return result;
    }

    public static  List<Vector3> xyy( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].x,v[i].y,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Moves y into X and zeroes the rest, so (2, 5) becomes (5, 0, 0); x is never read.
    /// </summary>
    public static List<Vector3> y00( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,0,0));
    }

    return result;
    }

    public static  List<Vector3> y00( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,0,0);
    }
    return r;
    }
    public static List<Vector3> y01( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,0,1));
    }

    return result;
    }

    public static  List<Vector3> y01( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,0,1);
    }
    return r;
    }
    /// <summary>
    /// Swaps the two inputs across the zero Y slot, so (2, 5) becomes (5, 0, 2).
    /// </summary>
    public static List<Vector3> y0x( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,0,v[i].x));
    }

    return result;
    }

    public static  List<Vector3> y0x( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,0,v[i].x);
    }
    return r;
    }
    public static List<Vector3> y0y( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,0,v[i].y));
    }

    return result;
    }

    public static  List<Vector3> y0y( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,0,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Puts y in X with the constants 1 and 0 after it, so (2, 5) becomes (5, 1, 0).
    /// </summary>
    public static List<Vector3> y10( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,1,0));
    }

    return result;
    }

    public static  List<Vector3> y10( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,1,0);
    }
    return r;
    }
    public static List<Vector3> y11( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,1,1));
    }

    return result;
    }

    public static  List<Vector3> y11( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,1,1);
    }
    return r;
    }
    /// <summary>
    /// Puts y in X and x in Z around a Y of 1, so (2, 5) becomes (5, 1, 2).
    /// </summary>
    public static List<Vector3> y1x( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,1,v[i].x));
    }

    return result;
    }

    public static  List<Vector3> y1x( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,1,v[i].x);
    }
    return r;
    }
    public static List<Vector3> y1y( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,1,v[i].y));
    }

    return result;
    }

    public static  List<Vector3> y1y( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,1,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Swaps x and y and appends Z = 0, so (2, 5) becomes (5, 2, 0).
    /// </summary>
    public static List<Vector3> yx0( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,v[i].x,0));
    }

    return result;
    }

    public static  List<Vector3> yx0( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,v[i].x,0);
    }
    return r;
    }
    /// <summary>
    /// Swaps x and y and appends Z = 1, so (2, 5) becomes (5, 2, 1).
    /// </summary>
    public static List<Vector3> yx1( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,v[i].x,1));
    }

    return result;
    }

    public static  List<Vector3> yx1( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,v[i].x,1);
    }
    return r;
    }
    /// <summary>
    /// Puts y first and then x twice, so (2, 5) becomes (5, 2, 2).
    /// </summary>
    public static List<Vector3> yxx( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,v[i].x,v[i].x));
    }

    return result;
    }

    public static  List<Vector3> yxx( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,v[i].x,v[i].x);
    }
    return r;
    }
    /// <summary>
    /// Repeats y around x, so (2, 5) becomes (5, 2, 5).
    /// </summary>
    public static List<Vector3> yxy( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,v[i].x,v[i].y));
    }

    return result;
    }

    public static  List<Vector3> yxy( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,v[i].x,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Duplicates y into X and Y and zeroes Z, so (2, 5) becomes (5, 5, 0).
    /// </summary>
    public static List<Vector3> yy0( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,v[i].y,0));
    }

    return result;
    }

    public static  List<Vector3> yy0( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,v[i].y,0);
    }
    return r;
    }
    public static List<Vector3> yy1( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,v[i].y,1));
    }

    return result;
    }

    public static  List<Vector3> yy1( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,v[i].y,1);
    }
    return r;
    }
    /// <summary>
    /// Duplicates y into X and Y and puts x in Z, so (2, 5) becomes (5, 5, 2).
    /// </summary>
    public static List<Vector3> yyx( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,v[i].y,v[i].x));
    }

    return result;
    }

    public static  List<Vector3> yyx( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,v[i].y,v[i].x);
    }
    return r;
    }
    /// <summary>
    /// Copies y into all three components, so (2, 5) becomes (5, 5, 5); x never affects the output.
    /// </summary>
    public static List<Vector3> yyy( List <Vector2> v)
    {
    List<Vector3> result = new  List<Vector3>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector3(v[i].y,v[i].y,v[i].y));
    }

    return result;
    }

    /// <summary>
    /// In-place form of (y, y, y); entries of r past v.Count are left unchanged.
    /// </summary>
    public static  List<Vector3> yyy( List<Vector2> v, ref  List<Vector3> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector3(v[i].y,v[i].y,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Reads only v.Count and no component of v, so the result is v.Count zero vectors: the input's
    /// values cannot change the output, only its length.
    /// </summary>
    public static List<Vector4> _0000( List <Vector2> v)
    {
    List<Vector4> result = new  List<Vector4>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        // A fresh Vector4 is built on each pass and stored by value, so no two entries of the list
        // share state.
        result.Add(new Vector4(0,0,0,0));
    }

    return result;
    }

    /// <summary>
    /// Overwrites r[0] through r[v.Count - 1] with zero vectors. As with every in-place form, r
    /// needs at least v.Count elements, or the indexer throws.
    /// </summary>
    public static  List<Vector4> _0000( List<Vector2> v, ref  List<Vector4> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector4(0,0,0,0);
    }
    return r;
    }
    /// <summary>
    /// Gives v.Count copies of (0, 0, 0, 1) and uses v only for its length.
    /// </summary>
    public static List<Vector4> _0001( List <Vector2> v)
    {
    List<Vector4> result = new  List<Vector4>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector4(0,0,0,1));
    }

    return result;
    }

    public static  List<Vector4> _0001( List<Vector2> v, ref  List<Vector4> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector4(0,0,0,1);
    }
    return r;
    }
    /// <summary>
    /// Only W takes input, from x, so (2, 5) becomes (0, 0, 0, 2).
    /// </summary>
    public static List<Vector4> _000x( List <Vector2> v)
    {
    List<Vector4> result = new  List<Vector4>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector4(0,0,0,v[i].x));
    }

    return result;
    }

    public static  List<Vector4> _000x( List<Vector2> v, ref  List<Vector4> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector4(0,0,0,v[i].x);
    }
    return r;
    }
    /// <summary>
    /// Only W takes input, from y, so (2, 5) becomes (0, 0, 0, 5).
    /// </summary>
    public static List<Vector4> _000y( List <Vector2> v)
    {
    List<Vector4> result = new  List<Vector4>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector4(0,0,0,v[i].y));
    }

    return result;
    }

    /// <summary>
    /// In-place form of (0, 0, 0, y); it returns the caller's list after writing the first v.Count
    /// slots.
    /// </summary>
    public static  List<Vector4> _000y( List<Vector2> v, ref  List<Vector4> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector4(0,0,0,v[i].y);
    }
    return r;
    }
    /// <summary>
    /// Gives v.Count copies of (0, 0, 1, 0); the components of v are never read.
    /// </summary>
    public static List<Vector4> _0010( List <Vector2> v)
    {
    List<Vector4> result = new  List<Vector4>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector4(0,0,1,0));
    }

    return result;
    }

    public static  List<Vector4> _0010( List<Vector2> v, ref  List<Vector4> r)
    {
    for (int i = 0; i < v.Count; ++i)
    {
        r[i] = new Vector4(0,0,1,0);
    }
    return r;
    }
    /// <summary>
    /// Builds a new list of v.Count copies of (0, 0, 1, 1). Like the other all-constant forms, it
    /// reads v only for its length, so an empty v gives an empty list.
    /// </summary>
    public static List<Vector4> _0011( List <Vector2> v)
    {
    List<Vector4> result = new  List<Vector4>(v.Count);
    for (int i = 0; i < v.Count; ++i)
    {
        result.Add(new Vector4(0,0,1,1));
    }

    return result;
    }
    }
}
