/*
 * Maps each Vector4 in a list to a new Vector4 whose four slots are filled, in the order the
 * method name spells them, from that element's x, y, z, w or from the constants 0 and 1. Each
 * pattern comes in two overloads with the same loop. The one-argument form allocates and returns a
 * new list sized to the input. The ref form overwrites the first v.Count slots of a list the
 * caller already sized and returns that same list. Neither form writes to v (unless v is also
 * passed as r), and an empty v produces no elements.
 */
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// For input (1,2,3,4) the output element is (2,3,1,4). The first three components rotate
        /// one slot left and w keeps its place, so every input component appears exactly once.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzxw(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            // Sizing the capacity to v.Count means Add never has to grow the buffer, but Count
            // still starts at 0, which is why the loop appends rather than assigning tmp[i]. A
            // null v throws NullReferenceException here, before anything is allocated.
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            // The bound is v.Count on every pass. An empty v skips the loop entirely and yields an
            // empty, non-null list.
            for (int i = 0; i < v.Count; ++i)
            {
                // v[i] returns a copy of the struct, and the constructor reads its components from
                // that copy. Output index i always corresponds to input index i, so order is
                // preserved.
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].x, v[i].w));
            }
            // The returned list is a separate object from v, so later edits to either list do not
            // show up in the other.
            return tmp;
        }
        /// <summary>
        /// This overload writes the same shuffle into the caller's list r instead of allocating. r
        /// must already hold at least v.Count elements, because the indexer setter replaces items
        /// and cannot add them. A shorter r throws ArgumentOutOfRangeException partway through,
        /// leaving the earlier slots already overwritten. Slots of r at index v.Count and beyond
        /// are left untouched.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzxw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            // The loop is driven by v.Count, not r.Count. If r is null and v is empty, the loop
            // never runs and null is returned without any exception.
            for (int i = 0; i < v.Count; ++i)
            {
                // All four constructor arguments are read from v[i] before r[i] is assigned, and
                // each output depends only on its own index. Passing the same list as both v and r
                // therefore reorders it in place correctly: (1,2,3,4) becomes (2,3,1,4).
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].x, v[i].w);
            }
            // Returns the very list object passed in. The method never assigns r itself, so the
            // caller's variable still refers to the same list, now holding the shuffled values.
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,2,0). y is copied into two slots, and x and w are
        /// never read, so changing them has no effect on the output.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzy0(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                // The last slot is the literal 0.0f, not a value taken from the input, so an input
                // w of 4 still produces w = 0.
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, 0.0f));
            }
            return tmp;
        }
        /// <summary>
        /// In-place variant of yzy0. It needs r.Count &gt;= v.Count. If r is v, the original x and
        /// w of every element are lost, because nothing in the output keeps them.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzy0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,2,1). It differs from yzy0 only in the constant
        /// 1.0f placed in the w slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzy1(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, 1.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Overwrites r[0..v.Count-1] with (y, z, y, 1) per element and returns r. It has the same
        /// size requirement as the other ref overloads.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzy1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,2,1). The x component moves to the last slot and
        /// w is discarded. This matches yzy1 here only because x happens to be 1.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzyx(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, v[i].x));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, z, y, x) into r index by index. Aliasing v and r is safe, because each
        /// element is rebuilt only from its own original value.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzyx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,2,2). Three of the four slots carry y.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzyy(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, v[i].y));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yzyy. If v is empty, r is returned unchanged, whatever its length.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzyy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,2,3). The (y, z) pair is written twice, once in
        /// each half of the vector.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzyz(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, v[i].z));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, z, y, z) into the existing slots of r. A too-short r fails at the first index
        /// past r.Count - 1.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzyz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,2,4). The y slot is reused in the third position,
        /// and w stays where it was.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzyw(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, v[i].w));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yzyw. It returns the same r it received, after overwriting its first v.Count
        /// entries.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzyw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].y, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,3,0). z is duplicated and the last slot is forced
        /// to zero.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzz0(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, 0.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, z, z, 0) per element into r. Elements of r past v.Count keep their old
        /// values.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzz0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,3,1). This is the yzz0 pattern with 1.0f in the
        /// last slot instead of 0.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzz1(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, 1.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yzz1. r must be pre-filled to at least v.Count elements, because the setter
        /// does not append.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzz1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,3,1). It equals yzz1 here only because x is 1;
        /// with x = 5 the last slot would be 5.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzzx(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, v[i].x));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, z, z, x) into r. In-place use on v is correct, since x is captured from v[i]
        /// before r[i] is replaced.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzzx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,3,2). The outer slots hold y and the inner two
        /// hold z.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzzy(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, v[i].y));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yzzy. It overwrites each r[i] with a freshly built struct, because an
        /// element stored in a List cannot be edited field by field.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzzy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,3,3). z fills the last three slots.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzzz(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, v[i].z));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, z, z, z) into r and returns it. An empty v leaves r untouched.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzzz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,3,4). Only x is dropped, with z taking its place
        /// in the third slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzzw(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, v[i].w));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yzzw. It has the same preconditions: r non-null when v is non-empty, and
        /// r.Count &gt;= v.Count.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzzw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].z, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,4,0). y, z and w each shift one slot left, x is
        /// discarded, and the freed slot becomes zero.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzw0(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, 0.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, z, w, 0) into r per element. If r is v, every original x is lost.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzw0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,4,1). It has the same left shift as yzw0 but
        /// fills the vacated slot with 1.0f.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzw1(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, 1.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yzw1. It returns the caller's list with the first v.Count entries replaced.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzw1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,4,1), a full left rotation of all four
        /// components. Applying it four times in a row restores the original vector.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzwx(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, v[i].x));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, z, w, x) into r. Because it is a pure rotation, running it in place on v
        /// loses no data.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzwx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,4,2). y is repeated in the last slot and x is not
        /// used.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzwy(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, v[i].y));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yzwy. A shorter r throws after the earlier indices have already been
        /// written.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzwy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,4,3). z appears in both the second and the last
        /// slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzwz(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, v[i].z));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, z, w, z) per element into the existing slots of r.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzwz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,3,4,4). w fills the last two slots.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzww(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, v[i].w));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yzww. Entries of r beyond v.Count are left as they were.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yzww(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].z, v[i].w, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,0,0). Only y and w are read, and both remaining
        /// slots are the constant 0.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw00(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, 0.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, 0, 0) into r. Any x and z held in r are overwritten, not kept.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw00(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,0,1). It differs from yw00 only in the 1.0f in
        /// the last slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw01(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, 1.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yw01. It needs r.Count &gt;= v.Count.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw01(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,0,1). This matches yw01 only because x is 1; with
        /// x = 9 the last slot is 9.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw0x(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, v[i].x));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, 0, x) into r. Aliasing with v works, since x is read before r[i] is
        /// assigned.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw0x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,0,2). y appears in the first and last slots
        /// around a fixed zero.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw0y(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, v[i].y));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yw0y. It returns the same r instance.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw0y(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,0,3). z moves to the last slot and the third slot
        /// is zero.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw0z(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, v[i].z));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, 0, z) per element. If v is empty, r comes back unchanged.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw0z(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,0,4). w is written into both the second and the
        /// last slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw0w(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, v[i].w));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yw0w. It has the same size and non-null requirements on r as the other ref
        /// overloads.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw0w(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 0.0f, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,0). The constants are placed 1 then 0 in the
        /// last two slots.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw10(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, 0.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, 1, 0) into r and returns it.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw10(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,1). The last two slots are both the constant
        /// 1.0f.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw11(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, 1.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yw11. r must already contain at least v.Count elements.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw11(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,1). The constant 1 and x coincide here; with x
        /// = 7 the result would be (2,4,1,7).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw1x(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, v[i].x));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, 1, x) into r index by index.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw1x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,2). y is repeated in the last slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw1y(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, v[i].y));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yw1y. Slots of r past v.Count keep their old values.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw1y(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,3). z ends up in the last slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw1z(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, v[i].z));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, 1, z) into r and returns the same list.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw1z(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,4). w is duplicated around the constant 1.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw1w(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, v[i].w));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of yw1w. A short r throws ArgumentOutOfRangeException at the first missing
        /// index.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> yw1w(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, 1.0f, v[i].w);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,0). x takes the third slot and the last slot is
        /// zero.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywx0(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, 0.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, x, 0) into r. In-place use on v discards every original z.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywx0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, 0.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,1). Here the third slot comes from x rather
        /// than a constant as in yw11, so x = 6 gives (2,4,6,1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywx1(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, 1.0f));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of ywx1. It returns r after overwriting its first v.Count entries.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywx1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, 1.0f);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,1). x fills the last two slots.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywxx(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, v[i].x));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, x, x) per element into r.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywxx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, v[i].x);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,2). y appears in the first and last slots.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywxy(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, v[i].y));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of ywxy. It has the same preconditions on r as the other ref overloads.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywxy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, v[i].y);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,3). All four components appear exactly once, so
        /// the vector is only reordered and no value is lost.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywxz(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, v[i].z));
            }
            return tmp;
        }
        /// <summary>
        /// Writes (y, w, x, z) into r. As a pure reordering, in-place use on v keeps all of the
        /// data.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywxz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, v[i].z);
            }
            return r;
        }
        /// <summary>
        /// For input (1,2,3,4) the result is (2,4,1,4). w is written into both the second and the
        /// last slot, and z is not read.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywxw(System.Collections.Generic.List<UnityEngine.Vector4> v)
        {
            System.Collections.Generic.List<UnityEngine.Vector4> tmp = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
            for (int i = 0; i < v.Count; ++i)
            {
                tmp.Add(new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, v[i].w));
            }
            return tmp;
        }
        /// <summary>
        /// Ref form of ywxw. It overwrites r[0..v.Count-1] with (y, w, x, w) and returns the same
        /// list object.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> ywxw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
        {
            for (int i = 0; i < v.Count; ++i)
            {
                r[i] = new UnityEngine.Vector4(v[i].y, v[i].w, v[i].x, v[i].w);
            }
            return r;
        }
    }
}
