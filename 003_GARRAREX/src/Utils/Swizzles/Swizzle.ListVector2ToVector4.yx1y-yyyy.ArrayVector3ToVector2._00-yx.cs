/*
 * Builds swizzled copies of Unity vectors in bulk. Each method walks its source collection once
 * and builds, for element i, a new vector whose components are the source's x, y or z in the order
 * the method name spells, with 0 and 1 standing for those constants. Methods over List<Vector2>
 * produce List<Vector4>, and methods over Vector3[] produce Vector2[]. Most names come in two
 * forms: one allocates and returns a fresh collection sized to the input, and the other overwrites
 * the leading elements of a caller-supplied r and returns that same object. The methods share no
 * state and do not call one another.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (y, x, 1, y) of each v element into the matching slot of r, so v[0]=(2,5) gives
        /// r[0]=(5,2,1,5). r must already hold at least v.Count elements, because the List indexer
        /// throws ArgumentOutOfRangeException for an index at or past r.Count and does not grow the
        /// list. Slots past v.Count keep their old values.
        /// </summary>
        public static List<Vector4> yx1y(List<Vector2> v, ref List<Vector4> r)
        {
            // The bound is v.Count, not r.Count. An empty v skips the loop and returns r
            // untouched, even when r is null. A null v throws NullReferenceException here.
            for (int index=0; index<v.Count; index++)
            {
                // Vector4 is a struct, so the whole element is replaced. The List indexer returns
                // a copy, so assigning a single component of r[index] in place would not compile.
                r[index]=	new Vector4(v[index].y,v[index].x,1f,v[index].y);
            }
                // Returns the same list object the caller passed in, so the call can be used as an
                // expression. No new list is allocated on this path.
                return r;
        }

        /// <summary>
        /// Allocating form: builds a new list holding (y, x, x, 0) per element, so (3,7) gives
        /// (7,3,3,0). The result always has exactly v.Count elements, and an empty v yields an
        /// empty list.
        /// </summary>
        public static List<Vector4> yxx0(List<Vector2> v)
        {
            // Passing v.Count as the capacity reserves room up front, so the Adds below never make
            // the list regrow. Count still starts at 0, which is why Add is used here instead of
            // the indexer.
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].x,v[index].x,0f));
            }
                return r;
        }

        /// <summary>
        /// Produces the same values as the allocating overload but writes them into r. r is neither
        /// cleared nor resized, so its Count must already cover v.Count.
        /// </summary>
        public static List<Vector4> yxx0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].x,v[index].x,0f);
            }
                return r;
        }

        /// <summary>
        /// Puts the constant 1 in w after y, x, x, so (3,7) becomes (7,3,3,1).
        /// </summary>
        public static List<Vector4> yxx1(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].x,v[index].x,1f));
            }
                return r;
        }

        /// <summary>
        /// Writes into r in place. If r is shorter than v, the exception comes partway through,
        /// after the earlier slots have already been overwritten.
        /// </summary>
        public static List<Vector4> yxx1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].x,v[index].x,1f);
            }
                return r;
        }

        /// <summary>
        /// Follows y with three copies of x, so (4,9) becomes (9,4,4,4).
        /// </summary>
        public static List<Vector4> yxxx(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].x,v[index].x,v[index].x));
            }
                return r;
        }

        public static List<Vector4> yxxx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].x,v[index].x,v[index].x);
            }
                return r;
        }

        /// <summary>
        /// Places y at both ends with x twice in between, so (4,9) becomes (9,4,4,9).
        /// </summary>
        public static List<Vector4> yxxy(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].x,v[index].x,v[index].y));
            }
                return r;
        }

        public static List<Vector4> yxxy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].x,v[index].x,v[index].y);
            }
                return r;
        }

        /// <summary>
        /// Alternates y and x, then ends in 0, so (1,6) becomes (6,1,6,0).
        /// </summary>
        public static List<Vector4> yxy0(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].x,v[index].y,0f));
            }
                return r;
        }

        public static List<Vector4> yxy0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].x,v[index].y,0f);
            }
                return r;
        }

        /// <summary>
        /// Gives (6,1,6,1) for (1,6): y, x, y, then the constant 1.
        /// </summary>
        public static List<Vector4> yxy1(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].x,v[index].y,1f));
            }
                return r;
        }

        public static List<Vector4> yxy1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].x,v[index].y,1f);
            }
                return r;
        }

        /// <summary>
        /// Repeats the swapped (y, x) pair twice, so (1,2) becomes (2,1,2,1).
        /// </summary>
        public static List<Vector4> yxyx(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].x,v[index].y,v[index].x));
            }
                return r;
        }

        public static List<Vector4> yxyx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].x,v[index].y,v[index].x);
            }
                return r;
        }

        /// <summary>
        /// Gives (y, x, y, y), so (1,2) becomes (2,1,2,2).
        /// </summary>
        public static List<Vector4> yxyy(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].x,v[index].y,v[index].y));
            }
                return r;
        }

        public static List<Vector4> yxyy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].x,v[index].y,v[index].y);
            }
                return r;
        }

        /// <summary>
        /// Reads only y from each element, so (1,2) becomes (2,2,0,0).
        /// </summary>
        public static List<Vector4> yy00(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,0f,0f));
            }
                return r;
        }

        public static List<Vector4> yy00(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,0f,0f);
            }
                return r;
        }

        /// <summary>
        /// Duplicates y and ends in the constants 0 and 1, so (3,5) becomes (5,5,0,1).
        /// </summary>
        public static List<Vector4> yy01(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,0f,1f));
            }
                return r;
        }

        public static List<Vector4> yy01(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,0f,1f);
            }
                return r;
        }

        /// <summary>
        /// Puts x in w, after the constant 0 in z, so (3,5) becomes (5,5,0,3).
        /// </summary>
        public static List<Vector4> yy0x(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,0f,v[index].x));
            }
                return r;
        }

        public static List<Vector4> yy0x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,0f,v[index].x);
            }
                return r;
        }

        /// <summary>
        /// Repeats y in x, y and w around a zero z, so (3,5) becomes (5,5,0,5).
        /// </summary>
        public static List<Vector4> yy0y(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,0f,v[index].y));
            }
                return r;
        }

        public static List<Vector4> yy0y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,0f,v[index].y);
            }
                return r;
        }

        /// <summary>
        /// Duplicates y and then writes the constants 1 and 0, so (3,5) becomes (5,5,1,0).
        /// </summary>
        public static List<Vector4> yy10(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,1f,0f));
            }
                return r;
        }

        public static List<Vector4> yy10(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,1f,0f);
            }
                return r;
        }

        /// <summary>
        /// Gives (5,5,1,1) for (3,5). Both trailing components are fixed at 1.
        /// </summary>
        public static List<Vector4> yy11(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,1f,1f));
            }
                return r;
        }

        public static List<Vector4> yy11(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,1f,1f);
            }
                return r;
        }

        /// <summary>
        /// Puts the constant 1 in z and x in w, so (3,5) becomes (5,5,1,3).
        /// </summary>
        public static List<Vector4> yy1x(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,1f,v[index].x));
            }
                return r;
        }

        public static List<Vector4> yy1x(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,1f,v[index].x);
            }
                return r;
        }

        /// <summary>
        /// Sets the constant 1 in z and y everywhere else, so (3,5) becomes (5,5,1,5).
        /// </summary>
        public static List<Vector4> yy1y(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,1f,v[index].y));
            }
                return r;
        }

        public static List<Vector4> yy1y(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,1f,v[index].y);
            }
                return r;
        }

        /// <summary>
        /// Duplicates y, then writes x and 0, so (3,8) becomes (8,8,3,0).
        /// </summary>
        public static List<Vector4> yyx0(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,v[index].x,0f));
            }
                return r;
        }

        public static List<Vector4> yyx0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,v[index].x,0f);
            }
                return r;
        }

        /// <summary>
        /// Gives (8,8,3,1) for (3,8), with x third and the constant 1 last.
        /// </summary>
        public static List<Vector4> yyx1(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,v[index].x,1f));
            }
                return r;
        }

        public static List<Vector4> yyx1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,v[index].x,1f);
            }
                return r;
        }

        /// <summary>
        /// Writes each source component twice, y first, so (3,8) becomes (8,8,3,3).
        /// </summary>
        public static List<Vector4> yyxx(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,v[index].x,v[index].x));
            }
                return r;
        }

        public static List<Vector4> yyxx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,v[index].x,v[index].x);
            }
                return r;
        }

        /// <summary>
        /// Places x in z only, so (3,8) becomes (8,8,3,8).
        /// </summary>
        public static List<Vector4> yyxy(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,v[index].x,v[index].y));
            }
                return r;
        }

        public static List<Vector4> yyxy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,v[index].x,v[index].y);
            }
                return r;
        }

        /// <summary>
        /// Copies y into three components and ends in 0, so (3,8) becomes (8,8,8,0).
        /// </summary>
        public static List<Vector4> yyy0(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,v[index].y,0f));
            }
                return r;
        }

        public static List<Vector4> yyy0(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,v[index].y,0f);
            }
                return r;
        }

        /// <summary>
        /// Gives (8,8,8,1) for (3,8).
        /// </summary>
        public static List<Vector4> yyy1(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,v[index].y,1f));
            }
                return r;
        }

        public static List<Vector4> yyy1(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,v[index].y,1f);
            }
                return r;
        }

        /// <summary>
        /// Copies y into x, y and z and puts x last, so (3,8) becomes (8,8,8,3).
        /// </summary>
        public static List<Vector4> yyyx(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,v[index].y,v[index].x));
            }
                return r;
        }

        public static List<Vector4> yyyx(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,v[index].y,v[index].x);
            }
                return r;
        }

        /// <summary>
        /// Broadcasts y into all four components, so (3,8) becomes (8,8,8,8) and x is never read.
        /// </summary>
        public static List<Vector4> yyyy(List<Vector2> v)
        {
            List<Vector4> r=new List<Vector4>(v.Count);
            for (int index=0; index<v.Count; index++)
            {
                r.Add(new Vector4(v[index].y,v[index].y,v[index].y,v[index].y));
            }
                return r;
        }

        /// <summary>
        /// Fills the first v.Count slots of r with the broadcast y value. The remaining slots are
        /// left as they were.
        /// </summary>
        public static List<Vector4> yyyy(List<Vector2> v, ref List<Vector4> r)
        {
            for (int index=0; index<v.Count; index++)
            {
                r[index]=	new Vector4(v[index].y,v[index].y,v[index].y,v[index].y);
            }
                return r;
        }

        /// <summary>
        /// From here on, the methods take Vector3[] and return Vector2[]. This one uses only
        /// v.Length and never reads the component values of v, so the result is v.Length copies of
        /// (0,0). The leading underscore keeps the name a valid C# identifier, since identifiers
        /// cannot begin with a digit.
        /// </summary>
        public static Vector2[] _00(Vector3[] v)
        {
            // The array size is fixed at creation to match v. An empty v skips the loop and
            // returns a zero-length array. A null v throws NullReferenceException on Length.
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,0f);
            }
                return r;
        }

        /// <summary>
        /// Fills the first v.Length slots of r with (0,0). r.Length must be at least v.Length, or
        /// IndexOutOfRangeException is thrown partway, after the earlier slots have been written.
        /// </summary>
        public static Vector2[] _00(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,0f);
            }
                return r;
        }

        /// <summary>
        /// Uses only the length of v, so every entry becomes (0,1) whatever v holds.
        /// </summary>
        public static Vector2[] _01(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,1f);
            }
                return r;
        }

        /// <summary>
        /// Writes (0,1) into each of r's first v.Length slots and returns r itself.
        /// </summary>
        public static Vector2[] _01(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,1f);
            }
                return r;
        }

        /// <summary>
        /// Moves the source x into the second component after a constant 0, so (5,6,7) becomes
        /// (0,5).
        /// </summary>
        public static Vector2[] _0x(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,v[i].x);
            }
                return r;
        }

        public static Vector2[] _0x(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,v[i].x);
            }
                return r;
        }

        /// <summary>
        /// Gives (0,6) for (5,6,7): the source y moves to the second slot.
        /// </summary>
        public static Vector2[] _0y(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,v[i].y);
            }
                return r;
        }

        public static Vector2[] _0y(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,v[i].y);
            }
                return r;
        }

        /// <summary>
        /// Keeps only z, placed second, so (5,6,7) becomes (0,7).
        /// </summary>
        public static Vector2[] _0z(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,v[i].z);
            }
                return r;
        }

        /// <summary>
        /// The body only writes elements of r, so after the call the caller's variable still refers
        /// to the same array, which is also the return value.
        /// </summary>
        public static Vector2[] _0z(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(0f,v[i].z);
            }
                return r;
        }

        /// <summary>
        /// Uses only v.Length, so every entry becomes (1,0).
        /// </summary>
        public static Vector2[] _10(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,0f);
            }
                return r;
        }

        public static Vector2[] _10(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,0f);
            }
                return r;
        }

        /// <summary>
        /// Uses only v.Length, so every entry becomes (1,1).
        /// </summary>
        public static Vector2[] _11(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,1f);
            }
                return r;
        }

        public static Vector2[] _11(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,1f);
            }
                return r;
        }

        /// <summary>
        /// Puts the constant 1 first and the source x second, so (5,6,7) becomes (1,5).
        /// </summary>
        public static Vector2[] _1x(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,v[i].x);
            }
                return r;
        }

        public static Vector2[] _1x(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,v[i].x);
            }
                return r;
        }

        /// <summary>
        /// Gives (1,6) for (5,6,7).
        /// </summary>
        public static Vector2[] _1y(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,v[i].y);
            }
                return r;
        }

        public static Vector2[] _1y(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,v[i].y);
            }
                return r;
        }

        /// <summary>
        /// Gives (1,7) for (5,6,7), so only z is read from the source.
        /// </summary>
        public static Vector2[] _1z(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,v[i].z);
            }
                return r;
        }

        public static Vector2[] _1z(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(1f,v[i].z);
            }
                return r;
        }

        /// <summary>
        /// Keeps x in place and zeroes the second component, so (5,6,7) becomes (5,0) and y and z
        /// are dropped.
        /// </summary>
        public static Vector2[] x0(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,0f);
            }
                return r;
        }

        public static Vector2[] x0(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,0f);
            }
                return r;
        }

        /// <summary>
        /// Gives (5,1) for (5,6,7): x, then the constant 1.
        /// </summary>
        public static Vector2[] x1(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,1f);
            }
                return r;
        }

        public static Vector2[] x1(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,1f);
            }
                return r;
        }

        /// <summary>
        /// Copies x into both components, so (5,6,7) becomes (5,5).
        /// </summary>
        public static Vector2[] xx(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,v[i].x);
            }
                return r;
        }

        public static Vector2[] xx(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,v[i].x);
            }
                return r;
        }

        /// <summary>
        /// Drops z and keeps x and y where they are, so (5,6,7) becomes (5,6). For each element
        /// this matches Unity's implicit Vector3-to-Vector2 conversion.
        /// </summary>
        public static Vector2[] xy(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,v[i].y);
            }
                return r;
        }

        public static Vector2[] xy(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,v[i].y);
            }
                return r;
        }

        /// <summary>
        /// Skips y and pairs x with z, so (5,6,7) becomes (5,7).
        /// </summary>
        public static Vector2[] xz(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,v[i].z);
            }
                return r;
        }

        public static Vector2[] xz(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].x,v[i].z);
            }
                return r;
        }

        /// <summary>
        /// Moves y into the first component and zeroes the second, so (5,6,7) becomes (6,0).
        /// </summary>
        public static Vector2[] y0(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].y,0f);
            }
                return r;
        }

        public static Vector2[] y0(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].y,0f);
            }
                return r;
        }

        /// <summary>
        /// Gives (6,1) for (5,6,7).
        /// </summary>
        public static Vector2[] y1(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].y,1f);
            }
                return r;
        }

        public static Vector2[] y1(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].y,1f);
            }
                return r;
        }

        /// <summary>
        /// Swaps x and y and drops z, so (5,6,7) becomes (6,5).
        /// </summary>
        public static Vector2[] yx(Vector3[] v)
        {
            Vector2[] r=new Vector2[v.Length];
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].y,v[i].x);
            }
                return r;
        }

        /// <summary>
        /// v is a Vector3[] and r a Vector2[], so they can never be the same array. Writing r[i]
        /// therefore cannot change a value of v that a later iteration reads.
        /// </summary>
        public static Vector2[] yx(Vector3[] v, ref Vector2[] r)
        {
            for (int i=0; i<v.Length; i++)
            {
                r[i]=	new Vector2(v[i].y,v[i].x);
            }
                return r;
        }
    }
}
