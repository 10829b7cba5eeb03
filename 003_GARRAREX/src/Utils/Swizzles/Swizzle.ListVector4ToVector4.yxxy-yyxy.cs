/*
 * Builds lists of UnityEngine.Vector4 in which each output vector is made from one input vector's
 * x, y, z and w, or the constants 0 and 1, placed in a fixed order per method. Every mapping has
 * two overloads that share one per-element expression. One allocates and returns a new list the
 * same length as the input. The other overwrites the first v.Count slots of a caller-supplied list
 * and returns that same list. Neither overload changes the input list, and in this part every
 * result takes y as its first component, followed by x or y.
 */
namespace GARRAREX.Utils.Swizzles
{
    using System.Collections.Generic; 
    public static partial class Swizzle
    {
        /// <summary>
        /// Allocating overload: produces one output vector per input element, in input order.
        /// Taking x=5, y=6, z=7, w=8, the output is (6,5,5,6); z and w are never read.
        /// </summary>
        public static List<UnityEngine.Vector4> yxxy(   List<UnityEngine.Vector4> v           )
        { 
            // Sizing the capacity to v.Count means the Add calls below never grow the list's
            // storage. An empty input gives an empty list, and a null v throws at v.Count.
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                // Vector4 is a struct, so each v[i] read returns a copy of the element, and
                // building the new vector leaves the input untouched.
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].x, v[i].y ));
            }
            return r;
        }
        /// <summary>
        /// Overwriting overload: the List indexer setter never grows a list, so r must already hold
        /// at least v.Count elements or an ArgumentOutOfRangeException is thrown partway through.
        /// Slots of r past v.Count keep their old values. The returned list is the same r that was
        /// passed in.
        /// </summary>
        public static List<UnityEngine.Vector4> yxxy(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                // Passing the same list as both v and r rearranges it in place, because slot i is
                // read in full before it is written and later passes read only later slots.
                // (5,6,7,8) becomes (6,5,5,6).
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].x, v[i].y );
            }
            return r;
        }
        /// <summary>
        /// Copies z into the last slot, so (5,6,7,8) gives (6,5,5,7); w is dropped.
        /// </summary>
        public static List<UnityEngine.Vector4> yxxz(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].x, v[i].z ));
            }
            return r;
        }
        /// <summary>
        /// Writes the same values as the allocating form into r[0] to r[v.Count-1].
        /// </summary>
        public static List<UnityEngine.Vector4> yxxz(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].x, v[i].z );
            }
            return r;
        }
        /// <summary>
        /// Keeps w in place and repeats x in the third slot, so (5,6,7,8) gives (6,5,5,8).
        /// </summary>
        public static List<UnityEngine.Vector4> yxxw(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].x, v[i].w ));
            }
            return r;
        }
        /// <summary>
        /// In-place form of the mapping above; r needs at least v.Count slots.
        /// </summary>
        public static List<UnityEngine.Vector4> yxxw(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].x, v[i].w );
            }
            return r;
        }
        /// <summary>
        /// The fourth component is the constant 0 rather than an input value, so (5,6,7,8) gives
        /// (6,5,6,0).
        /// </summary>
        public static List<UnityEngine.Vector4> yxy0(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, 0f ));
            }
            return r;
        }
        /// <summary>
        /// Same mapping written into r. A shorter r throws once i reaches r.Count.
        /// </summary>
        public static List<UnityEngine.Vector4> yxy0(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, 0f );
            }
            return r;
        }
        /// <summary>
        /// Same as the previous mapping but with the constant 1 in the last slot: (5,6,7,8) gives
        /// (6,5,6,1).
        /// </summary>
        public static List<UnityEngine.Vector4> yxy1(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, 1f ));
            }
            return r;
        }
        /// <summary>
        /// Overwrites r element by element with those values and returns r.
        /// </summary>
        public static List<UnityEngine.Vector4> yxy1(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, 1f );
            }
            return r;
        }
        /// <summary>
        /// Alternates y and x, so (5,6,7,8) gives (6,5,6,5); z and w are ignored.
        /// </summary>
        public static List<UnityEngine.Vector4> yxyx(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, v[i].x ));
            }
            return r;
        }
        /// <summary>
        /// Writes the alternating pattern into the existing slots of r.
        /// </summary>
        public static List<UnityEngine.Vector4> yxyx(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, v[i].x );
            }
            return r;
        }
        /// <summary>
        /// Only x and y are read, and y fills three slots: (5,6,7,8) gives (6,5,6,6).
        /// </summary>
        public static List<UnityEngine.Vector4> yxyy(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, v[i].y ));
            }
            return r;
        }
        /// <summary>
        /// Same result stored into r; elements of r past v.Count are kept.
        /// </summary>
        public static List<UnityEngine.Vector4> yxyy(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, v[i].y );
            }
            return r;
        }
        /// <summary>
        /// Puts z last, so (5,6,7,8) gives (6,5,6,7).
        /// </summary>
        public static List<UnityEngine.Vector4> yxyz(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, v[i].z ));
            }
            return r;
        }
        /// <summary>
        /// In-place variant that returns the list it was given.
        /// </summary>
        public static List<UnityEngine.Vector4> yxyz(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, v[i].z );
            }
            return r;
        }
        /// <summary>
        /// Keeps w last and replaces z with y: (5,6,7,8) gives (6,5,6,8).
        /// </summary>
        public static List<UnityEngine.Vector4> yxyw(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, v[i].w ));
            }
            return r;
        }
        /// <summary>
        /// Writes those vectors into r; r must be at least as long as v.
        /// </summary>
        public static List<UnityEngine.Vector4> yxyw(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].y, v[i].w );
            }
            return r;
        }
        /// <summary>
        /// Only the first two slots are exchanged, z stays third and w is replaced by 0: (5,6,7,8)
        /// gives (6,5,7,0).
        /// </summary>
        public static List<UnityEngine.Vector4> yxz0(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, 0f ));
            }
            return r;
        }
        /// <summary>
        /// Same values written over r[i] for each index of v.
        /// </summary>
        public static List<UnityEngine.Vector4> yxz0(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, 0f );
            }
            return r;
        }
        /// <summary>
        /// Like the previous mapping but ends in the constant 1: (5,6,7,8) gives (6,5,7,1).
        /// </summary>
        public static List<UnityEngine.Vector4> yxz1(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, 1f ));
            }
            return r;
        }
        /// <summary>
        /// Overwrites the first v.Count slots of r.
        /// </summary>
        public static List<UnityEngine.Vector4> yxz1(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, 1f );
            }
            return r;
        }
        /// <summary>
        /// Copies x into the last slot after z: (5,6,7,8) gives (6,5,7,5).
        /// </summary>
        public static List<UnityEngine.Vector4> yxzx(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, v[i].x ));
            }
            return r;
        }
        /// <summary>
        /// Same mapping stored into r and returned.
        /// </summary>
        public static List<UnityEngine.Vector4> yxzx(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, v[i].x );
            }
            return r;
        }
        /// <summary>
        /// Repeats y in the last slot: (5,6,7,8) gives (6,5,7,6).
        /// </summary>
        public static List<UnityEngine.Vector4> yxzy(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, v[i].y ));
            }
            return r;
        }
        /// <summary>
        /// In-place form; a null r throws on the first write if v is not empty.
        /// </summary>
        public static List<UnityEngine.Vector4> yxzy(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, v[i].y );
            }
            return r;
        }
        /// <summary>
        /// z fills both trailing slots: (5,6,7,8) gives (6,5,7,7).
        /// </summary>
        public static List<UnityEngine.Vector4> yxzz(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, v[i].z ));
            }
            return r;
        }
        /// <summary>
        /// Writes the values into r; an empty v leaves r unchanged.
        /// </summary>
        public static List<UnityEngine.Vector4> yxzz(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, v[i].z );
            }
            return r;
        }
        /// <summary>
        /// Exchanges only x and y and keeps z and w in place: (5,6,7,8) gives (6,5,7,8).
        /// </summary>
        public static List<UnityEngine.Vector4> yxzw(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, v[i].w ));
            }
            return r;
        }
        /// <summary>
        /// Same exchange written into r. With r equal to v, this swaps x and y within each element
        /// of that list.
        /// </summary>
        public static List<UnityEngine.Vector4> yxzw(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].z, v[i].w );
            }
            return r;
        }
        /// <summary>
        /// Moves w to the third slot and sets the fourth to 0: (5,6,7,8) gives (6,5,8,0).
        /// </summary>
        public static List<UnityEngine.Vector4> yxw0(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, 0f ));
            }
            return r;
        }
        /// <summary>
        /// Stores that mapping into r element by element.
        /// </summary>
        public static List<UnityEngine.Vector4> yxw0(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, 0f );
            }
            return r;
        }
        /// <summary>
        /// Same as the previous mapping but with the constant 1 last: (5,6,7,8) gives (6,5,8,1).
        /// </summary>
        public static List<UnityEngine.Vector4> yxw1(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, 1f ));
            }
            return r;
        }
        /// <summary>
        /// Overwrites r[i] for each index of v and returns r.
        /// </summary>
        public static List<UnityEngine.Vector4> yxw1(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, 1f );
            }
            return r;
        }
        /// <summary>
        /// Ends with x after w: (5,6,7,8) gives (6,5,8,5); z is unused.
        /// </summary>
        public static List<UnityEngine.Vector4> yxwx(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, v[i].x ));
            }
            return r;
        }
        /// <summary>
        /// In-place variant writing into the caller's list.
        /// </summary>
        public static List<UnityEngine.Vector4> yxwx(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, v[i].x );
            }
            return r;
        }
        /// <summary>
        /// Ends with y after w: (5,6,7,8) gives (6,5,8,6).
        /// </summary>
        public static List<UnityEngine.Vector4> yxwy(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, v[i].y ));
            }
            return r;
        }
        /// <summary>
        /// Same values placed into r; r keeps its count.
        /// </summary>
        public static List<UnityEngine.Vector4> yxwy(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, v[i].y );
            }
            return r;
        }
        /// <summary>
        /// Reverses each pair, (x,y) and (z,w): (5,6,7,8) gives (6,5,8,7).
        /// </summary>
        public static List<UnityEngine.Vector4> yxwz(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, v[i].z ));
            }
            return r;
        }
        /// <summary>
        /// Writes the pair-reversed vectors into r. With r equal to v it reverses both pairs of
        /// each element in place.
        /// </summary>
        public static List<UnityEngine.Vector4> yxwz(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, v[i].z );
            }
            return r;
        }
        /// <summary>
        /// w fills both trailing slots: (5,6,7,8) gives (6,5,8,8).
        /// </summary>
        public static List<UnityEngine.Vector4> yxww(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, v[i].w ));
            }
            return r;
        }
        /// <summary>
        /// Stores that mapping in r, which must hold at least v.Count elements.
        /// </summary>
        public static List<UnityEngine.Vector4> yxww(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].x, v[i].w, v[i].w );
            }
            return r;
        }
        /// <summary>
        /// Only y is read, and the last two slots are 0: (5,6,7,8) gives (6,6,0,0).
        /// </summary>
        public static List<UnityEngine.Vector4> yy00(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 0f, 0f ));
            }
            return r;
        }
        /// <summary>
        /// In-place form of the y-only mapping.
        /// </summary>
        public static List<UnityEngine.Vector4> yy00(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 0f, 0f );
            }
            return r;
        }
        /// <summary>
        /// Reads only y and ends with the constants 0 and 1: (5,6,7,8) gives (6,6,0,1).
        /// </summary>
        public static List<UnityEngine.Vector4> yy01(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 0f, 1f ));
            }
            return r;
        }
        /// <summary>
        /// Writes those vectors over r's first v.Count slots.
        /// </summary>
        public static List<UnityEngine.Vector4> yy01(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 0f, 1f );
            }
            return r;
        }
        /// <summary>
        /// Puts 0 third and x last: (5,6,7,8) gives (6,6,0,5).
        /// </summary>
        public static List<UnityEngine.Vector4> yy0x(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 0f, v[i].x ));
            }
            return r;
        }
        /// <summary>
        /// Same mapping stored into r and returned.
        /// </summary>
        public static List<UnityEngine.Vector4> yy0x(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 0f, v[i].x );
            }
            return r;
        }
        /// <summary>
        /// y fills three slots around a 0: (5,6,7,8) gives (6,6,0,6).
        /// </summary>
        public static List<UnityEngine.Vector4> yy0y(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 0f, v[i].y ));
            }
            return r;
        }
        /// <summary>
        /// Overwrites r element by element with those values.
        /// </summary>
        public static List<UnityEngine.Vector4> yy0y(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 0f, v[i].y );
            }
            return r;
        }
        /// <summary>
        /// Ends with z after the 0: (5,6,7,8) gives (6,6,0,7).
        /// </summary>
        public static List<UnityEngine.Vector4> yy0z(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 0f, v[i].z ));
            }
            return r;
        }
        /// <summary>
        /// In-place variant; a shorter r throws an ArgumentOutOfRangeException.
        /// </summary>
        public static List<UnityEngine.Vector4> yy0z(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 0f, v[i].z );
            }
            return r;
        }
        /// <summary>
        /// Keeps w last and sets the third slot to 0: (5,6,7,8) gives (6,6,0,8).
        /// </summary>
        public static List<UnityEngine.Vector4> yy0w(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 0f, v[i].w ));
            }
            return r;
        }
        /// <summary>
        /// Writes the values into r and returns it.
        /// </summary>
        public static List<UnityEngine.Vector4> yy0w(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 0f, v[i].w );
            }
            return r;
        }
        /// <summary>
        /// Constant 1 then constant 0 after two copies of y: (5,6,7,8) gives (6,6,1,0).
        /// </summary>
        public static List<UnityEngine.Vector4> yy10(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 1f, 0f ));
            }
            return r;
        }
        /// <summary>
        /// Stores that mapping into r's existing slots.
        /// </summary>
        public static List<UnityEngine.Vector4> yy10(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 1f, 0f );
            }
            return r;
        }
        /// <summary>
        /// Both trailing slots are the constant 1: (5,6,7,8) gives (6,6,1,1).
        /// </summary>
        public static List<UnityEngine.Vector4> yy11(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 1f, 1f ));
            }
            return r;
        }
        /// <summary>
        /// Same values written over r for each index of v.
        /// </summary>
        public static List<UnityEngine.Vector4> yy11(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 1f, 1f );
            }
            return r;
        }
        /// <summary>
        /// Puts 1 third and x last: (5,6,7,8) gives (6,6,1,5).
        /// </summary>
        public static List<UnityEngine.Vector4> yy1x(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 1f, v[i].x ));
            }
            return r;
        }
        /// <summary>
        /// In-place form; r's elements past v.Count keep their old values.
        /// </summary>
        public static List<UnityEngine.Vector4> yy1x(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 1f, v[i].x );
            }
            return r;
        }
        /// <summary>
        /// y appears three times around the constant 1: (5,6,7,8) gives (6,6,1,6).
        /// </summary>
        public static List<UnityEngine.Vector4> yy1y(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 1f, v[i].y ));
            }
            return r;
        }
        /// <summary>
        /// Overwrites r with those vectors and returns it.
        /// </summary>
        public static List<UnityEngine.Vector4> yy1y(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 1f, v[i].y );
            }
            return r;
        }
        /// <summary>
        /// Ends with z after the constant 1: (5,6,7,8) gives (6,6,1,7).
        /// </summary>
        public static List<UnityEngine.Vector4> yy1z(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 1f, v[i].z ));
            }
            return r;
        }
        /// <summary>
        /// Same mapping stored into the caller's list.
        /// </summary>
        public static List<UnityEngine.Vector4> yy1z(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 1f, v[i].z );
            }
            return r;
        }
        /// <summary>
        /// Keeps w last after the constant 1: (5,6,7,8) gives (6,6,1,8).
        /// </summary>
        public static List<UnityEngine.Vector4> yy1w(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, 1f, v[i].w ));
            }
            return r;
        }
        /// <summary>
        /// Writes those values into r[0] to r[v.Count-1].
        /// </summary>
        public static List<UnityEngine.Vector4> yy1w(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, 1f, v[i].w );
            }
            return r;
        }
        /// <summary>
        /// Places x third and 0 last: (5,6,7,8) gives (6,6,5,0).
        /// </summary>
        public static List<UnityEngine.Vector4> yyx0(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, v[i].x, 0f ));
            }
            return r;
        }
        /// <summary>
        /// In-place variant of that mapping.
        /// </summary>
        public static List<UnityEngine.Vector4> yyx0(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, v[i].x, 0f );
            }
            return r;
        }
        /// <summary>
        /// Same as the previous mapping but with 1 last: (5,6,7,8) gives (6,6,5,1).
        /// </summary>
        public static List<UnityEngine.Vector4> yyx1(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, v[i].x, 1f ));
            }
            return r;
        }
        /// <summary>
        /// Stores those vectors into r and returns r.
        /// </summary>
        public static List<UnityEngine.Vector4> yyx1(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, v[i].x, 1f );
            }
            return r;
        }
        /// <summary>
        /// Two copies of y then two of x: (5,6,7,8) gives (6,6,5,5).
        /// </summary>
        public static List<UnityEngine.Vector4> yyxx(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, v[i].x, v[i].x ));
            }
            return r;
        }
        /// <summary>
        /// Same values written over r; with r equal to v each element is replaced in place.
        /// </summary>
        public static List<UnityEngine.Vector4> yyxx(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, v[i].x, v[i].x );
            }
            return r;
        }
        /// <summary>
        /// Only x and y are read, ending with y: (5,6,7,8) gives (6,6,5,6).
        /// </summary>
        public static List<UnityEngine.Vector4> yyxy(   List<UnityEngine.Vector4> v           )
        { 
            List<UnityEngine.Vector4> r = new List<UnityEngine.Vector4>(v.Count);
            for (int i = 0;i < v.Count;++i)
            {
                r.Add(new UnityEngine.Vector4( v[i].y, v[i].y, v[i].x, v[i].y ));
            }
            return r;
        }
        /// <summary>
        /// Overwrites r's first v.Count slots with that mapping and returns the same list.
        /// </summary>
        public static List<UnityEngine.Vector4> yyxy(   List<UnityEngine.Vector4> v ,       ref List<UnityEngine.Vector4> r )
        { 
            for (int i = 0;i < v.Count;++i)
            {
                r[i] = new UnityEngine.Vector4( v[i].y, v[i].y, v[i].x, v[i].y );
            }
            return r;
        }
    }
}
