/*
 * Builds per-element rearrangements of Unity vectors. Each method reads every element of the input
 * collection and writes one output vector. The output's components are copies of chosen x, y, z or
 * w fields of that element, or the constants 0 and 1. Most methods come in pairs: one overload
 * allocates a fresh result of the input's length, and the other writes into a caller-supplied
 * array or list passed by ref and returns that same object, so repeated calls can reuse one
 * buffer. The array methods map Vector4[] to Vector4[], and the final group maps List<Vector4> to
 * List<Vector2>. Every member is static and none shares state, so calls may come in any order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Writes (w, z, z, z) of each v element into the matching slot of the caller's array and
        /// returns that same array, so nothing is allocated. r must hold at least v.Length elements
        /// or the indexer throws IndexOutOfRangeException. Slots of r past v.Length keep their old
        /// values.
        /// </summary>
        public static Vector4[] wzzz(Vector4[] v, ref Vector4[] r)
        {
            // The bound is v.Length, not r.Length. A null v throws before any write, and an empty
            // v leaves r untouched.
            for (int i = 0; i < v.Length; i++)
            {
                // All constructor arguments read v[i] before r[i] is assigned, so passing one
                // array as both v and r rewrites it in place: (1,2,3,4) becomes (4,3,3,3).
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a new array the length of v and fills it with (w, z, z, w) per element. For
        /// example, (1,2,3,4) gives (4,3,3,4). Vector4 is a value type, so v is not changed. An
        /// empty v yields an empty array.
        /// </summary>
        public static Vector4[] wzzw(Vector4[] v)
        {
            // Sizing from v.Length keeps every indexed write below in range. The new slots start
            // as zero vectors until overwritten.
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Same mapping as the allocating wzzw, written into r and returned. r.Length must be at
        /// least v.Length, and in-place use with r equal to v works because each slot is read
        /// before it is written.
        /// </summary>
        public static Vector4[] wzzw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result and stores w, z, w and then the constant 0 as the last component, so
        /// (1,2,3,4) becomes (4,3,4,0). Any input w survives only in the first and third slots.
        /// </summary>
        public static Vector4[] wzw0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer-reusing form of wzw0. It writes only indices below v.Length and returns the same
        /// reference it was given.
        /// </summary>
        public static Vector4[] wzw0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result holding w, z, w and a constant 1, so (1,2,3,4) gives (4,3,4,1). The
        /// int literal 1 is converted implicitly to the float 1f.
        /// </summary>
        public static Vector4[] wzw1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Fills r with the wzw1 mapping. r needs at least v.Length slots, or the write throws
        /// midway and leaves earlier slots already changed.
        /// </summary>
        public static Vector4[] wzw1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of w, z, w, x per element. For example, (5,6,7,8) gives (8,7,8,5), so
        /// x moves from first to last place.
        /// </summary>
        public static Vector4[] wzwx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// In-place capable form of wzwx. Each element is copied into locals by the constructor
        /// call before r[i] is overwritten.
        /// </summary>
        public static Vector4[] wzwx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of w, z, w, y, so (1,2,3,4) gives (4,3,4,2). The input's x is dropped
        /// entirely.
        /// </summary>
        public static Vector4[] wzwy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wzwy mapping into r and returns r. r must have at least v.Length slots.
        /// </summary>
        public static Vector4[] wzwy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result that repeats the pair (w, z) twice, so (1,2,3,4) gives (4,3,4,3).
        /// </summary>
        public static Vector4[] wzwz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wzwz. Passing the same array as v and r turns each element into its own
        /// repeated (w, z) pair.
        /// </summary>
        public static Vector4[] wzwz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result where w fills three of four slots and z sits second, so (1,2,3,4)
        /// gives (4,3,4,4).
        /// </summary>
        public static Vector4[] wzww(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wzww mapping into r. A shorter r throws IndexOutOfRangeException once i
        /// reaches r.Length.
        /// </summary>
        public static Vector4[] wzww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].z, v[i].w, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result carrying w in the first two slots and zeros after, so (1,2,3,4) gives
        /// (4,4,0,0).
        /// </summary>
        public static Vector4[] ww00(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of ww00. Only w of each input element affects the output.
        /// </summary>
        public static Vector4[] ww00(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 0, 1), so (1,2,3,4) gives (4,4,0,1). The output does not
        /// depend on x, y or z.
        /// </summary>
        public static Vector4[] ww01(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Writes (w, w, 0, 1) into the first v.Length slots of r and returns r unchanged in
        /// identity.
        /// </summary>
        public static Vector4[] ww01(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 0, x). For example, (5,6,7,8) gives (8,8,0,5).
        /// </summary>
        public static Vector4[] ww0x(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of ww0x. r must be at least as long as v.
        /// </summary>
        public static Vector4[] ww0x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 0, y), so (1,2,3,4) gives (4,4,0,2).
        /// </summary>
        public static Vector4[] ww0y(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the ww0y mapping into r. Reusing v as r works because the element is read before
        /// the slot is replaced.
        /// </summary>
        public static Vector4[] ww0y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 0, z), so (1,2,3,4) gives (4,4,0,3).
        /// </summary>
        public static Vector4[] ww0z(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of ww0z, returning the caller's array.
        /// </summary>
        public static Vector4[] ww0z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result with w in three slots and 0 third, so (1,2,3,4) gives (4,4,0,4).
        /// </summary>
        public static Vector4[] ww0w(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the ww0w mapping into r for indices below v.Length only.
        /// </summary>
        public static Vector4[] ww0w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 0, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 1, 0), so (1,2,3,4) gives (4,4,1,0). The constants keep
        /// their positions whatever the input holds.
        /// </summary>
        public static Vector4[] ww10(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of ww10. With an empty v it returns r as given.
        /// </summary>
        public static Vector4[] ww10(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 1, 1), so (1,2,3,4) gives (4,4,1,1).
        /// </summary>
        public static Vector4[] ww11(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the ww11 mapping into r and returns the same reference.
        /// </summary>
        public static Vector4[] ww11(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 1, x). For example, (5,6,7,8) gives (8,8,1,5).
        /// </summary>
        public static Vector4[] ww1x(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of ww1x. r must hold at least v.Length elements.
        /// </summary>
        public static Vector4[] ww1x(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 1, y), so (1,2,3,4) gives (4,4,1,2).
        /// </summary>
        public static Vector4[] ww1y(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the ww1y mapping into r. Same-array use rewrites v in place.
        /// </summary>
        public static Vector4[] ww1y(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 1, z), so (1,2,3,4) gives (4,4,1,3).
        /// </summary>
        public static Vector4[] ww1z(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of ww1z. Slots past v.Length are left as they were.
        /// </summary>
        public static Vector4[] ww1z(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, 1, w), so (1,2,3,4) gives (4,4,1,4).
        /// </summary>
        public static Vector4[] ww1w(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the ww1w mapping into r and returns r.
        /// </summary>
        public static Vector4[] ww1w(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, 1, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, x, 0). For example, (5,6,7,8) gives (8,8,5,0).
        /// </summary>
        public static Vector4[] wwx0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwx0. r must be at least as long as v.
        /// </summary>
        public static Vector4[] wwx0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, x, 1). For example, (5,6,7,8) gives (8,8,5,1).
        /// </summary>
        public static Vector4[] wwx1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwx1 mapping into r. Each element is read before its slot is overwritten.
        /// </summary>
        public static Vector4[] wwx1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result that doubles w and then x. For example, (5,6,7,8) gives (8,8,5,5).
        /// </summary>
        public static Vector4[] wwxx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwxx, returning the caller's array.
        /// </summary>
        public static Vector4[] wwxx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, x, y), so (1,2,3,4) gives (4,4,1,2). Only z is discarded.
        /// </summary>
        public static Vector4[] wwxy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwxy mapping into r for indices below v.Length.
        /// </summary>
        public static Vector4[] wwxy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, x, z), so (1,2,3,4) gives (4,4,1,3). Only y is discarded.
        /// </summary>
        public static Vector4[] wwxz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwxz. A short r throws IndexOutOfRangeException partway through.
        /// </summary>
        public static Vector4[] wwxz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, x, w), so (1,2,3,4) gives (4,4,1,4).
        /// </summary>
        public static Vector4[] wwxw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwxw mapping into r and returns it.
        /// </summary>
        public static Vector4[] wwxw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].x, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, y, 0), so (1,2,3,4) gives (4,4,2,0).
        /// </summary>
        public static Vector4[] wwy0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwy0, with r needing at least v.Length slots.
        /// </summary>
        public static Vector4[] wwy0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, y, 1), so (1,2,3,4) gives (4,4,2,1).
        /// </summary>
        public static Vector4[] wwy1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwy1 mapping into r. Same-array use works in place.
        /// </summary>
        public static Vector4[] wwy1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, y, x), so (1,2,3,4) gives (4,4,2,1), which swaps the order
        /// of x and y.
        /// </summary>
        public static Vector4[] wwyx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwyx, returning the caller's array.
        /// </summary>
        public static Vector4[] wwyx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result that doubles w and then y, so (1,2,3,4) gives (4,4,2,2).
        /// </summary>
        public static Vector4[] wwyy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwyy mapping into r for indices below v.Length.
        /// </summary>
        public static Vector4[] wwyy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, y, z), so (1,2,3,4) gives (4,4,2,3). Only x is discarded.
        /// </summary>
        public static Vector4[] wwyz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwyz. r must be at least as long as v.
        /// </summary>
        public static Vector4[] wwyz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, y, w), so (1,2,3,4) gives (4,4,2,4).
        /// </summary>
        public static Vector4[] wwyw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwyw mapping into r and returns r.
        /// </summary>
        public static Vector4[] wwyw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].y, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, z, 0), so (1,2,3,4) gives (4,4,3,0).
        /// </summary>
        public static Vector4[] wwz0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwz0. Slots past v.Length keep their old contents.
        /// </summary>
        public static Vector4[] wwz0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, z, 1), so (1,2,3,4) gives (4,4,3,1).
        /// </summary>
        public static Vector4[] wwz1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwz1 mapping into r. Each element is read before its slot is replaced.
        /// </summary>
        public static Vector4[] wwz1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, z, x), so (1,2,3,4) gives (4,4,3,1).
        /// </summary>
        public static Vector4[] wwzx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwzx, returning the caller's array.
        /// </summary>
        public static Vector4[] wwzx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, z, y), so (1,2,3,4) gives (4,4,3,2), which reverses the
        /// order of y and z.
        /// </summary>
        public static Vector4[] wwzy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwzy mapping into r for indices below v.Length.
        /// </summary>
        public static Vector4[] wwzy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result that doubles w and then z, so (1,2,3,4) gives (4,4,3,3).
        /// </summary>
        public static Vector4[] wwzz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwzz. r needs at least v.Length elements.
        /// </summary>
        public static Vector4[] wwzz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, z, w), so (1,2,3,4) gives (4,4,3,4).
        /// </summary>
        public static Vector4[] wwzw(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwzw mapping into r and returns it.
        /// </summary>
        public static Vector4[] wwzw(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].z, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result with w in the first three slots and 0 last, so (1,2,3,4) gives
        /// (4,4,4,0).
        /// </summary>
        public static Vector4[] www0(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of www0. Only w of each input matters.
        /// </summary>
        public static Vector4[] www0(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result with w in the first three slots and 1 last, so (1,2,3,4) gives
        /// (4,4,4,1).
        /// </summary>
        public static Vector4[] www1(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the www1 mapping into r. Same-array use rewrites v in place.
        /// </summary>
        public static Vector4[] www1(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, w, x). For example, (5,6,7,8) gives (8,8,8,5).
        /// </summary>
        public static Vector4[] wwwx(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwwx, returning the caller's array.
        /// </summary>
        public static Vector4[] wwwx(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, w, y), so (1,2,3,4) gives (4,4,4,2).
        /// </summary>
        public static Vector4[] wwwy(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwwy mapping into r for indices below v.Length.
        /// </summary>
        public static Vector4[] wwwy(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].y);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result of (w, w, w, z), so (1,2,3,4) gives (4,4,4,3).
        /// </summary>
        public static Vector4[] wwwz(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Buffer form of wwwz. A short r throws IndexOutOfRangeException before finishing.
        /// </summary>
        public static Vector4[] wwwz(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].z);
            }

            return r;
        }
        
        /// <summary>
        /// Allocates a result that broadcasts w to all four slots, so (1,2,3,4) gives (4,4,4,4).
        /// </summary>
        public static Vector4[] wwww(Vector4[] v)
        {
            var r = new Vector4[v.Length];
            
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Writes the wwww mapping into r and returns the same reference.
        /// </summary>
        public static Vector4[] wwww(Vector4[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(v[i].w, v[i].w, v[i].w, v[i].w);
            }

            return r;
        }
        
        /// <summary>
        /// Builds a new list with one (0,0) entry per element of v. Only v.Count is used, never the
        /// element values, so three inputs yield three zero vectors. An empty v yields an empty
        /// list.
        /// </summary>
        public static List<Vector2> _00(List<Vector4> v)
        {
            // The constructor argument sets Capacity only, so Count starts at 0. That is why the
            // loop adds entries with Add rather than assigning through the indexer.
            var r = new List<Vector2>(v.Count);
            
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector2(0, 0));
            }

            return r;
        }
        
        /// <summary>
        /// Writes through the List indexer, which needs r.Count, not just its Capacity, to be at
        /// least v.Count, or it throws ArgumentOutOfRangeException. A list produced by the
        /// allocating _00 for the same v meets this. Entries past v.Count stay unchanged.
        /// </summary>
        public static List<Vector2> _00(List<Vector4> v, ref List<Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Vector2 is a struct, so each slot gets its own copy.
                r[i] = new Vector2(0, 0);
            }

            return r;
        }
        
        /// <summary>
        /// Builds a new list of v.Count entries, each (0,1), without reading any component of v.
        /// </summary>
        public static List<Vector2> _01(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector2(0, 1));
            }

            return r;
        }
        
        /// <summary>
        /// Overwrites the first v.Count entries of r with (0,1) and returns r. r.Count must be at
        /// least v.Count.
        /// </summary>
        public static List<Vector2> _01(List<Vector4> v, ref List<Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(0, 1);
            }

            return r;
        }
        
        /// <summary>
        /// Builds a new list pairing 0 with each element's x and dropping y, z and w, so (1,2,3,4)
        /// gives (0,1).
        /// </summary>
        public static List<Vector2> _0x(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector2(0, v[i].x));
            }

            return r;
        }
        
        /// <summary>
        /// Overwrites r's entries with the _0x mapping. A null v or r throws NullReferenceException
        /// before any write.
        /// </summary>
        public static List<Vector2> _0x(List<Vector4> v, ref List<Vector2> r)
        {
            for (int i = 0; i < v.Count; i++)
            {
                r[i] = new Vector2(0, v[i].x);
            }

            return r;
        }
        
        /// <summary>
        /// Builds a new list pairing 0 with each element's y, so (1,2,3,4) gives (0,2). An empty v
        /// returns an empty list, and a null v throws at v.Count.
        /// </summary>
        public static List<Vector2> _0y(List<Vector4> v)
        {
            var r = new List<Vector2>(v.Count);
            
            for (int i = 0; i < v.Count; i++)
            {
                r.Add(new Vector2(0, v[i].y));
            }

            return r;
        }
    }
}
