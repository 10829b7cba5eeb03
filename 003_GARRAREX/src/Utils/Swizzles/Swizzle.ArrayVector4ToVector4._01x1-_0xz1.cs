/*
 * Builds new Vector4 arrays from Vector4 arrays. Each output element takes some of its components
 * from the input element at the same index and fills the other slots with the constants 0 or 1.
 * Every transform here comes as a pair of overloads. One allocates a fresh result array of
 * v.Length. The other writes into a caller-supplied array r and returns that same reference, so
 * one buffer can be reused with no new allocation. Both overloads read only v[i] when writing
 * r[i], so index order is kept and no state is shared between calls. In every method here, the
 * first output component is the constant 0.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// With v[i] = (2,3,4,5), this gives (0,1,2,1): input x moves to the third slot, and y, z
        /// and w are dropped. The result has v.Length elements, so an empty input gives an empty
        /// array. A null v throws NullReferenceException at v.Length.
        /// </summary>
        public static Vector4[] _01x1(Vector4[] v)
        {
            // A new array on each call means the input array is never written to, and the caller
            // owns the returned array outright.
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Vector4 is a struct, so this stores a value copy; later writes to r[i] do not
                // reach v[i]. Float values, including NaN and infinities, pass through unchanged.
                r[i] = new Vector4(0, 1, v[i].x, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Gives the same output as the one-argument overload, written into r instead of a new
        /// array. r must have at least v.Length elements, or indexing throws
        /// IndexOutOfRangeException. A null r throws once v is non-empty. Elements of r past
        /// v.Length keep their old values.
        /// </summary>
        public static Vector4[] _01x1(Vector4[] v, ref Vector4[] r)
        {
            // The loop bound comes from v, not from r, so a longer r is only partly overwritten.
            for (int i = 0; i < v.Length; i++)
            {
                // Only v[i] is read before r[i] is written, so passing the same array as both v
                // and r rewrites it in place with the correct result for every element.
                r[i] = new Vector4(0, 1, v[i].x, 1);
            }
        
            // r is never reassigned, so this returns the caller's own array; the return value only
            // allows the call to be used inline.
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,2,2): input x is copied into both of the last two slots.
        /// </summary>
        public static Vector4[] _01xx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].x);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,x,x) transform. With an empty v, nothing is written and r
        /// comes back untouched.
        /// </summary>
        public static Vector4[] _01xx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].x);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,2,3): x and y each move two slots to the right, behind
        /// the constants 0 and 1, and z and w are discarded.
        /// </summary>
        public static Vector4[] _01xy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].y);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,x,y) into r. This works in place when r is the same array as v, because x
        /// and y are read before the element is replaced.
        /// </summary>
        public static Vector4[] _01xy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].y);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,2,4); input y and w do not appear in the result.
        /// </summary>
        public static Vector4[] _01xz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].z);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,x,z) transform. r.Length must be at least v.Length.
        /// </summary>
        public static Vector4[] _01xz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].z);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,2,5): w keeps its own slot while x moves to the third.
        /// </summary>
        public static Vector4[] _01xw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].w);
            }
        
            return r;
        }

        /// <summary>
        /// Fills r with (0,1,x,w) for each index below v.Length and leaves any later elements
        /// alone.
        /// </summary>
        public static Vector4[] _01xw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].x, v[i].w);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,3,0): only input y survives, in the third slot.
        /// </summary>
        public static Vector4[] _01y0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, 0);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,y,0) transform; the loop is driven by v.Length.
        /// </summary>
        public static Vector4[] _01y0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, 0);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,3,1); the second and fourth slots are both the constant
        /// 1.
        /// </summary>
        public static Vector4[] _01y1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,y,1) into r and returns r. A shorter r throws partway through, after the
        /// earlier elements have already been written.
        /// </summary>
        public static Vector4[] _01y1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, 1);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,3,2): x and y land in reverse order in the last two
        /// slots.
        /// </summary>
        public static Vector4[] _01yx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].x);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the reversed-pair transform. Aliasing v and r still works, because
        /// both y and x are read from v[i] before r[i] is assigned.
        /// </summary>
        public static Vector4[] _01yx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].x);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,3,3): input y is duplicated into the third and fourth
        /// slots.
        /// </summary>
        public static Vector4[] _01yy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].y);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,y,y) into r, element by element, up to v.Length.
        /// </summary>
        public static Vector4[] _01yy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].y);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,3,4): y and z each move one slot to the right, and x and
        /// w are discarded.
        /// </summary>
        public static Vector4[] _01yz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].z);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,y,z) transform. It needs r.Length &gt;= v.Length.
        /// </summary>
        public static Vector4[] _01yz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].z);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,3,5): w stays in place and y fills the third slot.
        /// </summary>
        public static Vector4[] _01yw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].w);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,y,w) into r and returns the same reference the caller passed in.
        /// </summary>
        public static Vector4[] _01yw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].y, v[i].w);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,4,0): z keeps its own third slot, and every other slot is
        /// a constant.
        /// </summary>
        public static Vector4[] _01z0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, 0);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,z,0) transform; elements of r beyond v.Length are not
        /// cleared.
        /// </summary>
        public static Vector4[] _01z0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, 0);
            }
        
            return r;
        }

        /// <summary>
        /// With (2,3,4,5) this gives (0,1,4,1); only z is taken from the input.
        /// </summary>
        public static Vector4[] _01z1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,z,1) into r. An empty v leaves r exactly as it was.
        /// </summary>
        public static Vector4[] _01z1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, 1);
            }
        
            return r;
        }

        /// <summary>
        /// With (2,3,4,5) this gives (0,1,4,2): z keeps its slot and x is moved into the fourth
        /// slot.
        /// </summary>
        public static Vector4[] _01zx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].x);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,z,x) transform. Works in place when r and v are the same
        /// array.
        /// </summary>
        public static Vector4[] _01zx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].x);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,4,3): z keeps its slot and y moves two slots to the
        /// right.
        /// </summary>
        public static Vector4[] _01zy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].y);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,z,y) into r for each index of v.
        /// </summary>
        public static Vector4[] _01zy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].y);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,4,4): z is copied into both of the last two slots.
        /// </summary>
        public static Vector4[] _01zz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].z);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,z,z) transform. A null r throws NullReferenceException on the
        /// first write.
        /// </summary>
        public static Vector4[] _01zz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].z);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,4,5): z and w are kept where they are, and x and y are
        /// replaced by 0 and 1.
        /// </summary>
        public static Vector4[] _01zw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].w);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,z,w) into r. When v and r are the same array, only the first two slots of
        /// each element change.
        /// </summary>
        public static Vector4[] _01zw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].z, v[i].w);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,5,0): w moves one slot to the left, and the fourth slot
        /// becomes 0.
        /// </summary>
        public static Vector4[] _01w0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, 0);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,w,0) transform; the result length is bounded by v, not r.
        /// </summary>
        public static Vector4[] _01w0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, 0);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,5,1); input w moves to the third slot and the fourth is
        /// set to 1.
        /// </summary>
        public static Vector4[] _01w1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,w,1) into r and returns r unchanged as a reference.
        /// </summary>
        public static Vector4[] _01w1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, 1);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,5,2): w and x land in the last two slots, in that order.
        /// </summary>
        public static Vector4[] _01wx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, v[i].x);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,w,x) transform. Aliasing v and r is fine, because w and x are
        /// both read before the write.
        /// </summary>
        public static Vector4[] _01wx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, v[i].x);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,5,3).
        /// </summary>
        public static Vector4[] _01wy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, v[i].y);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,w,y) into r for indices 0 to v.Length - 1.
        /// </summary>
        public static Vector4[] _01wy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, v[i].y);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,5,4): z and w swap places in the last two slots.
        /// </summary>
        public static Vector4[] _01wz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, v[i].z);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,1,w,z) transform; it requires r.Length &gt;= v.Length.
        /// </summary>
        public static Vector4[] _01wz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, v[i].z);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,1,5,5): w is duplicated into the third and fourth slots.
        /// </summary>
        public static Vector4[] _01ww(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, v[i].w);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,1,w,w) into r. This is the last of the transforms here whose second slot is
        /// the constant 1.
        /// </summary>
        public static Vector4[] _01ww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, 1, v[i].w, v[i].w);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,0,0): x moves to the second slot, and every other slot is
        /// 0.
        /// </summary>
        public static Vector4[] _0x00(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, 0);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,0,0) transform. Elements of r past v.Length keep their
        /// previous contents.
        /// </summary>
        public static Vector4[] _0x00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, 0);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,0,1).
        /// </summary>
        public static Vector4[] _0x01(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,0,1) into r; an empty v writes nothing.
        /// </summary>
        public static Vector4[] _0x01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, 1);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,0,2): x appears in the second and fourth slots, with 0
        /// between them.
        /// </summary>
        public static Vector4[] _0x0x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].x);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,0,x) transform; a shorter r throws IndexOutOfRangeException.
        /// </summary>
        public static Vector4[] _0x0x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].x);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,0,3): x and y each move one slot to the right, with a 0
        /// placed between them.
        /// </summary>
        public static Vector4[] _0x0y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].y);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,0,y) into r. Works in place when v and r are the same array.
        /// </summary>
        public static Vector4[] _0x0y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].y);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,0,4).
        /// </summary>
        public static Vector4[] _0x0z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].z);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,0,z) transform; the returned reference is r itself.
        /// </summary>
        public static Vector4[] _0x0z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].z);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,0,5): w keeps its slot and x moves one slot to the right.
        /// </summary>
        public static Vector4[] _0x0w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].w);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,0,w) into r. With v and r the same array, the first slot is zeroed, x moves
        /// right and w stays.
        /// </summary>
        public static Vector4[] _0x0w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 0, v[i].w);
            }
        
            return r;
        }
        
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,1,0): the third slot is the constant 1 and the fourth is
        /// 0.
        /// </summary>
        public static Vector4[] _0x10(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, 0);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,1,0) transform, bounded by v.Length.
        /// </summary>
        public static Vector4[] _0x10(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, 0);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,1,1).
        /// </summary>
        public static Vector4[] _0x11(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,1,1) into r; a null r throws only when v has at least one element.
        /// </summary>
        public static Vector4[] _0x11(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, 1);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,1,2): x fills the second and fourth slots around the
        /// constant 1.
        /// </summary>
        public static Vector4[] _0x1x(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].x);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,1,x) transform.
        /// </summary>
        public static Vector4[] _0x1x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].x);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,1,3).
        /// </summary>
        public static Vector4[] _0x1y(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].y);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,1,y) into r. x and y are read before the write, so aliasing v and r works.
        /// </summary>
        public static Vector4[] _0x1y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].y);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,1,4): x moves one slot to the right, and z moves one slot
        /// to the right.
        /// </summary>
        public static Vector4[] _0x1z(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].z);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,1,z) transform; it requires r.Length &gt;= v.Length.
        /// </summary>
        public static Vector4[] _0x1z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].z);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,1,5): w is kept in place.
        /// </summary>
        public static Vector4[] _0x1w(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].w);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,1,w) into r and returns the same array.
        /// </summary>
        public static Vector4[] _0x1w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, 1, v[i].w);
            }
        
            return r;
        }
        
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,2,0): x is duplicated into the two middle slots.
        /// </summary>
        public static Vector4[] _0xx0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, 0);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,x,0) transform; trailing elements of a longer r are
        /// untouched.
        /// </summary>
        public static Vector4[] _0xx0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, 0);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,2,1).
        /// </summary>
        public static Vector4[] _0xx1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,x,1) into r.
        /// </summary>
        public static Vector4[] _0xx1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, 1);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,2,2): x fills every slot after the leading 0.
        /// </summary>
        public static Vector4[] _0xxx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].x);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,x,x) transform. An empty v returns r unchanged.
        /// </summary>
        public static Vector4[] _0xxx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].x);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,2,3).
        /// </summary>
        public static Vector4[] _0xxy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].y);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,x,y) into r, reading only v[i] for each r[i].
        /// </summary>
        public static Vector4[] _0xxy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].y);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,2,4).
        /// </summary>
        public static Vector4[] _0xxz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].z);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,x,z) transform.
        /// </summary>
        public static Vector4[] _0xxz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].z);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,2,5): w keeps its slot.
        /// </summary>
        public static Vector4[] _0xxw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].w);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,x,w) into r; a shorter r throws partway through the loop.
        /// </summary>
        public static Vector4[] _0xxw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].x, v[i].w);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,3,0): x and y each move one slot to the right, and the
        /// fourth slot is zeroed.
        /// </summary>
        public static Vector4[] _0xy0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, 0);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,y,0) transform.
        /// </summary>
        public static Vector4[] _0xy0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, 0);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,3,1).
        /// </summary>
        public static Vector4[] _0xy1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,y,1) into r and returns r.
        /// </summary>
        public static Vector4[] _0xy1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, 1);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,3,2): x appears both in the second slot and again in the
        /// fourth.
        /// </summary>
        public static Vector4[] _0xyx(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].x);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,y,x) transform; in-place use works, because v[i] is fully
        /// read first.
        /// </summary>
        public static Vector4[] _0xyx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].x);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,3,3).
        /// </summary>
        public static Vector4[] _0xyy(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].y);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,y,y) into r.
        /// </summary>
        public static Vector4[] _0xyy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].y);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,3,4): x, y and z each move one slot to the right, and w
        /// is dropped.
        /// </summary>
        public static Vector4[] _0xyz(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].z);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,y,z) transform. Calling it with v and r as the same array
        /// shifts each element's components right in place.
        /// </summary>
        public static Vector4[] _0xyz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].z);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,3,5): x and y shift right, overwriting z, and w stays.
        /// </summary>
        public static Vector4[] _0xyw(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].w);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,y,w) into r; it requires r.Length &gt;= v.Length.
        /// </summary>
        public static Vector4[] _0xyw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].y, v[i].w);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,4,0): z keeps its slot, x moves right, and w is zeroed.
        /// </summary>
        public static Vector4[] _0xz0(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].z, 0);
            }
        
            return r;
        }

        /// <summary>
        /// Buffer variant of the (0,x,z,0) transform.
        /// </summary>
        public static Vector4[] _0xz0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].z, 0);
            }
        
            return r;
        }
    
        /// <summary>
        /// With (2,3,4,5) this gives (0,2,4,1): x moves to the second slot, z stays third, and the
        /// fourth slot is set to 1.
        /// </summary>
        public static Vector4[] _0xz1(Vector4[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].z, 1);
            }
        
            return r;
        }

        /// <summary>
        /// Writes (0,x,z,1) into r for each index of v, leaving any later elements of r as they
        /// were, and returns r.
        /// </summary>
        public static Vector4[] _0xz1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(0, v[i].x, v[i].z, 1);
            }
        
            return r;
        }
    }
}
