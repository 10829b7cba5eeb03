/*
 * Builds Vector4 lists in which each output element comes from the input element at the same
 * index, using copies of its x, y, z or w components together with the constants 0 and 1. Every
 * result has 1 as its x component. Each shape except the last has two overloads: one allocates a
 * new list and appends to it, the other writes by index into a list the caller passes by ref and
 * returns that same list. No state is shared between calls. Input elements are read by value, so
 * the input list changes only when the caller also passes it as the target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Returns a new list of the same length as v, holding (1, 1, w, w) for each element; an
        /// input element (2, 3, 4, 5) becomes (1, 1, 5, 5). An empty v gives an empty list. A null
        /// v throws NullReferenceException at v.Count, because an extension method can be called on
        /// a null receiver.
        /// </summary>
        public static List<Vector4> _11ww(this List<Vector4> v)
        {
            // Setting the capacity to v.Count means no Add in the loop makes the list grow its
            // backing array. The count still starts at zero, so elements must be appended with
            // Add; indexing r here would throw.
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                // The indexer v[i] returns a copy of the struct, so reading .w twice reads the
                // same stored value and never writes back into v.
                r.Add(new Vector4(1, 1, v[i].w, v[i].w));
            }

            // The caller owns the returned list and it shares no storage with v, so later edits to
            // either list do not affect the other.
            return r;
        }

        /// <summary>
        /// Overwrites r[0] through r[v.Count - 1] with (1, 1, w, w) and returns the same r
        /// instance, so a buffer can be reused across calls without allocating. r must already hold
        /// at least v.Count elements, or the List indexer throws ArgumentOutOfRangeException; any
        /// elements written before the throw stay changed. Elements of r past v.Count keep their
        /// old values, so a longer r comes back with its earlier tail intact.
        /// </summary>
        public static List<Vector4> _11ww(this List<Vector4> v, ref List<Vector4> r)
        {
            // The loop bound comes from v, not r, so a shorter r fails partway. For example, with
            // v.Count 3 and r.Count 2, r[0] and r[1] are written and the throw comes at i = 2.
            for (int i = 0; i < v.Count; i++)
            {
                // Each output depends only on v[i], which is read before r[i] is assigned, so
                // passing the same list as both v and r transforms it in place element by element.
                r[i] = new Vector4(1, 1, v[i].w, v[i].w);
            }

            // The ref parameter is never reassigned, so this returns the caller's own list, which
            // lets the call be chained or used as an expression.
            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, 0, 0), so (2, 3, 4, 5) becomes (1, 2, 0, 0). Only the input
        /// x is read; y, z and w make no difference to the result.
        /// </summary>
        public static List<Vector4> _1x00(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 0, 0));
            }

            return r;
        }

        /// <summary>
        /// In-place form of the (1, x, 0, 0) mapping, with the same size rule as the other ref
        /// overloads: r needs at least v.Count elements, and anything past that index is left
        /// unchanged.
        /// </summary>
        public static List<Vector4> _1x00(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 0, 0);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, 0, 1), so (2, 3, 4, 5) becomes (1, 2, 0, 1); three of the
        /// four result components are constants.
        /// </summary>
        public static List<Vector4> _1x01(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 0, 1));
            }

            return r;
        }

        public static List<Vector4> _1x01(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 0, 1);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, 0, x), copying x into two slots, so (2, 3, 4, 5) becomes (1,
        /// 2, 0, 2).
        /// </summary>
        public static List<Vector4> _1x0x(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 0, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _1x0x(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 0, v[i].x);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, 0, y), so (2, 3, 4, 5) becomes (1, 2, 0, 3).
        /// </summary>
        public static List<Vector4> _1x0y(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 0, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _1x0y(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 0, v[i].y);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, 0, z), so (2, 3, 4, 5) becomes (1, 2, 0, 4).
        /// </summary>
        public static List<Vector4> _1x0z(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 0, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _1x0z(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 0, v[i].z);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, 0, w), so (2, 3, 4, 5) becomes (1, 2, 0, 5); the input w
        /// moves to the output w while y and z are dropped.
        /// </summary>
        public static List<Vector4> _1x0w(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 0, v[i].w));
            }

            return r;
        }

        public static List<Vector4> _1x0w(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 0, v[i].w);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, 1, 0), so (2, 3, 4, 5) becomes (1, 2, 1, 0). The result's z
        /// is the constant 1 here and reads nothing from the input.
        /// </summary>
        public static List<Vector4> _1x10(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 1, 0));
            }

            return r;
        }

        public static List<Vector4> _1x10(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 1, 0);
            }

            return r;
        }
    
        public static List<Vector4> _1x11(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 1, 1));
            }

            return r;
        }

        public static List<Vector4> _1x11(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 1, 1);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, 1, x), so (2, 3, 4, 5) becomes (1, 2, 1, 2).
        /// </summary>
        public static List<Vector4> _1x1x(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 1, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _1x1x(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 1, v[i].x);
            }

            return r;
        }
    
        public static List<Vector4> _1x1y(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 1, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _1x1y(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 1, v[i].y);
            }

            return r;
        }
    
        public static List<Vector4> _1x1z(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 1, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _1x1z(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 1, v[i].z);
            }

            return r;
        }
    
        public static List<Vector4> _1x1w(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, 1, v[i].w));
            }

            return r;
        }

        public static List<Vector4> _1x1w(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, 1, v[i].w);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, x, 0), so (2, 3, 4, 5) becomes (1, 2, 2, 0).
        /// </summary>
        public static List<Vector4> _1xx0(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].x, 0));
            }

            return r;
        }

        public static List<Vector4> _1xx0(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].x, 0);
            }

            return r;
        }
    
        public static List<Vector4> _1xx1(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].x, 1));
            }

            return r;
        }

        public static List<Vector4> _1xx1(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].x, 1);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, x, x), reading only the input x, so (2, 3, 4, 5) becomes (1,
        /// 2, 2, 2). Any input with x = 0 gives (1, 0, 0, 0), whatever its other components are.
        /// </summary>
        public static List<Vector4> _1xxx(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].x, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _1xxx(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].x, v[i].x);
            }

            return r;
        }
    
        public static List<Vector4> _1xxy(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].x, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _1xxy(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].x, v[i].y);
            }

            return r;
        }
    
        public static List<Vector4> _1xxz(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].x, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _1xxz(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].x, v[i].z);
            }

            return r;
        }
    
        public static List<Vector4> _1xxw(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].x, v[i].w));
            }

            return r;
        }

        public static List<Vector4> _1xxw(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].x, v[i].w);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, y, 0), so (2, 3, 4, 5) becomes (1, 2, 3, 0). The first two
        /// input components move one slot right behind the leading 1, and the input z and w are
        /// dropped.
        /// </summary>
        public static List<Vector4> _1xy0(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].y, 0));
            }

            return r;
        }

        public static List<Vector4> _1xy0(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].y, 0);
            }

            return r;
        }
    
        public static List<Vector4> _1xy1(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].y, 1));
            }

            return r;
        }

        public static List<Vector4> _1xy1(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].y, 1);
            }

            return r;
        }
    
        public static List<Vector4> _1xyx(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].y, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _1xyx(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].y, v[i].x);
            }

            return r;
        }
    
        public static List<Vector4> _1xyy(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].y, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _1xyy(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].y, v[i].y);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, y, z), which moves x, y and z one slot right and drops w, so
        /// (2, 3, 4, 5) becomes (1, 2, 3, 4).
        /// </summary>
        public static List<Vector4> _1xyz(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].y, v[i].z));
            }

            return r;
        }

        /// <summary>
        /// In the in-place form, when r and v are the same list, each element is rebuilt only from
        /// its own old value, so the shift never carries from one element into the next. For
        /// example, [(2, 3, 4, 5), (6, 7, 8, 9)] becomes [(1, 2, 3, 4), (1, 6, 7, 8)].
        /// </summary>
        public static List<Vector4> _1xyz(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].y, v[i].z);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, y, w), keeping w in place and dropping z, so (2, 3, 4, 5)
        /// becomes (1, 2, 3, 5).
        /// </summary>
        public static List<Vector4> _1xyw(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].y, v[i].w));
            }

            return r;
        }

        public static List<Vector4> _1xyw(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].y, v[i].w);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, z, 0), so (2, 3, 4, 5) becomes (1, 2, 4, 0).
        /// </summary>
        public static List<Vector4> _1xz0(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].z, 0));
            }

            return r;
        }

        public static List<Vector4> _1xz0(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].z, 0);
            }

            return r;
        }
    
        public static List<Vector4> _1xz1(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].z, 1));
            }

            return r;
        }

        public static List<Vector4> _1xz1(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].z, 1);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, z, x), so (2, 3, 4, 5) becomes (1, 2, 4, 2).
        /// </summary>
        public static List<Vector4> _1xzx(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].z, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _1xzx(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].z, v[i].x);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, z, y), placing z before y, so (2, 3, 4, 5) becomes (1, 2, 4,
        /// 3).
        /// </summary>
        public static List<Vector4> _1xzy(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].z, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _1xzy(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].z, v[i].y);
            }

            return r;
        }
    
        public static List<Vector4> _1xzz(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].z, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _1xzz(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].z, v[i].z);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, z, w), dropping only y, so (2, 3, 4, 5) becomes (1, 2, 4,
        /// 5).
        /// </summary>
        public static List<Vector4> _1xzw(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].z, v[i].w));
            }

            return r;
        }

        public static List<Vector4> _1xzw(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].z, v[i].w);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, w, 0), so (2, 3, 4, 5) becomes (1, 2, 5, 0).
        /// </summary>
        public static List<Vector4> _1xw0(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].w, 0));
            }

            return r;
        }

        public static List<Vector4> _1xw0(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].w, 0);
            }

            return r;
        }
    
        public static List<Vector4> _1xw1(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].w, 1));
            }

            return r;
        }

        public static List<Vector4> _1xw1(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].w, 1);
            }

            return r;
        }
    
        public static List<Vector4> _1xwx(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].w, v[i].x));
            }

            return r;
        }

        public static List<Vector4> _1xwx(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].w, v[i].x);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, w, y), so (2, 3, 4, 5) becomes (1, 2, 5, 3).
        /// </summary>
        public static List<Vector4> _1xwy(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].w, v[i].y));
            }

            return r;
        }

        public static List<Vector4> _1xwy(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].w, v[i].y);
            }

            return r;
        }
    
        public static List<Vector4> _1xwz(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].w, v[i].z));
            }

            return r;
        }

        public static List<Vector4> _1xwz(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].w, v[i].z);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, x, w, w), so (2, 3, 4, 5) becomes (1, 2, 5, 5).
        /// </summary>
        public static List<Vector4> _1xww(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].x, v[i].w, v[i].w));
            }

            return r;
        }

        /// <summary>
        /// In-place form of (1, x, w, w). r must hold at least v.Count elements, and the same list
        /// may be passed as both v and r.
        /// </summary>
        public static List<Vector4> _1xww(this List<Vector4> v, ref List<Vector4> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector4(1, v[i].x, v[i].w, v[i].w);
            }

            return r;
        }
    
        /// <summary>
        /// Maps each element to (1, y, 0, 0), putting y rather than x in the second slot, so (2, 3,
        /// 4, 5) becomes (1, 3, 0, 0). Like the other allocating forms, it returns a new list with
        /// one element per input element, or an empty list for empty input.
        /// </summary>
        public static List<Vector4> _1y00(this List<Vector4> v)
        {
            List<Vector4> r = new(v.Count);
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector4(1, v[i].y, 0, 0));
            }

            return r;
        }
    }
}
