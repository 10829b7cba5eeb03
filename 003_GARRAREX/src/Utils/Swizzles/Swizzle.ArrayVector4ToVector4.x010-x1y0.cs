/*
 * Builds Vector4 arrays element by element from a source Vector4 array. Each element keeps its x
 * as the first component, takes a constant 0 or 1 as the second, and fills the last two from
 * constants or from that element's own x, y, z or w. Most mappings come as a pair of overloads:
 * one allocates a result of v.Length and returns it, the other writes into the caller's array r
 * and returns that same array. No method keeps state or reads any element other than v[i] when
 * writing r[i], so calls can come in any order and the source array is only changed when it is
 * also passed as r.
 */
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Fills r with (v[i].x, 0, 1, 0) for every index below v.Length and returns the same r.
        /// Nothing is allocated here, so r must already exist and hold at least v.Length elements
        /// before the call.
        /// </summary>
        public static UnityEngine.Vector4[] x010(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            // The loop bound comes from v, not r. A null v or r throws NullReferenceException. A
            // shorter r throws IndexOutOfRangeException after the earlier slots have already been
            // overwritten. A longer r keeps its old values from index v.Length upward.
            for (int i = 0; i < v.Length; i++)
            {
                // Vector4 is a struct, so this stores a value, and later changes to v do not reach
                // r. Example: v[i] = (2, 3, 4, 5) becomes (2, 0, 1, 0), with the source y, z and w
                // dropped.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, 0);
            }

            // r is never reassigned inside, so the ref leaves the caller's variable pointing at
            // the same array, and the returned reference is that array. With an empty v, r comes
            // back untouched.
            return r;
        }

        /// <summary>
        /// Allocating form: the result is a new array owned by the caller, so each call costs one
        /// allocation of v.Length elements, even when the input is reused.
        /// </summary>
        public static UnityEngine.Vector4[] x011(UnityEngine.Vector4[] v)
        {
            // Sizing from v.Length means an empty v yields an empty array. A null v throws
            // NullReferenceException here, before anything is created.
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Example: (2, 3, 4, 5) maps to (2, 0, 1, 1). The int literals 0 and 1 convert
                // implicitly to the float parameters of the Vector4 constructor.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, 1);
            }

            return r;
        }

        /// <summary>
        /// Writes the same mapping as the allocating x011 above, but into the caller's buffer.
        /// Reusing one r across calls avoids the allocation the other overload makes.
        /// </summary>
        public static UnityEngine.Vector4[] x011(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                // All constructor arguments are read from v[i] before r[i] is stored, and no other
                // index is read. So passing the same array as v and r converts it in place without
                // disturbing elements not yet visited.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x01x(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // The source x appears twice, first and last: (2, 3, 4, 5) becomes (2, 0, 1, 2).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x01x(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                // If v and r are the same array, x is read before the element is replaced. So the
                // w written here is the original x, not a value already changed by this loop.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x01y(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // The output w takes the source y: (2, 3, 4, 5) becomes (2, 0, 1, 3). The source z
                // and w are discarded.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x01y(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x01z(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (2, 0, 1, 4). The source z moves to w, while the output z
                // is the constant 1.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// r needs at least v.Length slots. No length check runs before the loop, so a short r
        /// fails partway through with some elements already written.
        /// </summary>
        public static UnityEngine.Vector4[] x01z(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x01w(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) becomes (2, 0, 1, 5). The source x and w keep their positions, and
                // y and z are replaced by 0 and 1.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, v[i].w);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x01w(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, 1, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Starting with this method, the third component is copied from the source x rather than
        /// set to a constant. Example: (2, 3, 4, 5) gives (2, 0, 2, 0).
        /// </summary>
        public static UnityEngine.Vector4[] x0x0(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0x0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0x1(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 2, 1). Only the source x contributes to the result.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0x1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0xx(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Three components come from the source x: (2, 3, 4, 5) gives (2, 0, 2, 2). A NaN
                // or infinite x is therefore copied into three places.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, v[i].x);
            }

            return r;
        }

        /// <summary>
        /// In-place use with v and r as one array is still consistent here. v[i].x is read three
        /// times before r[i] is replaced, so all three copies match the original.
        /// </summary>
        public static UnityEngine.Vector4[] x0xx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0xy(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 2, 3), so the source y ends up in w.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0xy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0xz(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 2, 4). The source z moves to w and the source y is
                // lost.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0xz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0xw(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 2, 5). The source y is the only component not carried
                // over; the source z is overwritten by x.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, v[i].w);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0xw(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].x, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Starting with this method, the third component is copied from the source y. Example: (2,
        /// 3, 4, 5) gives (2, 0, 3, 0).
        /// </summary>
        public static UnityEngine.Vector4[] x0y0(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0y0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0y1(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 3, 1).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0y1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0yx(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // x and y appear in both halves of the result, in opposite order: (2, 3, 4, 5)
                // gives (2, 0, 3, 2).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0yx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0yy(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 3, 3), with the source y copied into both z and w.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0yy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0yz(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Keeps the source x, y and z but shifts y and z one slot right, pushing out w:
                // (2, 3, 4, 5) gives (2, 0, 3, 4).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// With an r longer than v, indices from v.Length upward keep whatever they held before
        /// this call. With an equal-length r, every element is replaced.
        /// </summary>
        public static UnityEngine.Vector4[] x0yz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0yw(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Drops only the source z: (2, 3, 4, 5) gives (2, 0, 3, 5).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, v[i].w);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0yw(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].y, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Starting with this method, the third component is copied from the source z. Example: (2,
        /// 3, 4, 5) gives (2, 0, 4, 0).
        /// </summary>
        public static UnityEngine.Vector4[] x0z0(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0z0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0z1(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 4, 1).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0z1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0zx(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 4, 2); the source x appears both first and last.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0zx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0zy(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 4, 3). The source y moves to w and the source w is
                // lost.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0zy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0zz(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 4, 4).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0zz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0zw(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Matches the source except that y becomes 0: (2, 3, 4, 5) gives (2, 0, 4, 5).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Called with the same array as v and r, this sets y to 0 in each of the first v.Length
        /// elements and leaves x, z and w as they were.
        /// </summary>
        public static UnityEngine.Vector4[] x0zw(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].z, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Starting with this method, the third component is copied from the source w. Example: (2,
        /// 3, 4, 5) gives (2, 0, 5, 0).
        /// </summary>
        public static UnityEngine.Vector4[] x0w0(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0w0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0w1(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 5, 1).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0w1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0wx(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 5, 2).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0wx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0wy(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 5, 3). The source z is dropped and y moves to the last
                // slot.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0wy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0wz(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 5, 4), so z and w trade places while y is replaced by
                // 0.
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, v[i].z);
            }

            return r;
        }

        /// <summary>
        /// Used in place, the swap of z and w is still correct. Both are read from v[i] before r[i]
        /// is written, so neither is lost.
        /// </summary>
        public static UnityEngine.Vector4[] x0wz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0ww(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 0, 5, 5).
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, v[i].w);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x0ww(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 0, v[i].w, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// Starting here, the second component is the constant 1 instead of 0 for every remaining
        /// method. Example: (2, 3, 4, 5) gives (2, 1, 0, 0).
        /// </summary>
        public static UnityEngine.Vector4[] x100(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x100(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x101(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 0, 1).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x101(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x10x(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 0, 2).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x10x(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x10y(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 0, 3). The source y moves from the second slot to the
                // fourth.
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x10y(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x10z(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 0, 4).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x10z(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x10w(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Keeps the source x and w in place, with y set to 1 and z to 0: (2, 3, 4, 5)
                // gives (2, 1, 0, 5).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, v[i].w);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x10w(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 0, v[i].w);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x110(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 1, 0).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x110(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x111(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Only the source x survives, and y, z and w are all 1: (2, 3, 4, 5) gives (2, 1,
                // 1, 1).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x111(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x11x(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 1, 2).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x11x(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x11y(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 1, 3).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x11y(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x11z(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 1, 4).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x11z(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x11w(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Keeps the source x and w in place, with y and z set to 1: (2, 3, 4, 5) gives (2,
                // 1, 1, 5).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, v[i].w);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x11w(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, 1, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// The third component is again copied from the source x, now with 1 in the second slot.
        /// Example: (2, 3, 4, 5) gives (2, 1, 2, 0).
        /// </summary>
        public static UnityEngine.Vector4[] x1x0(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1x0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, 0);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1x1(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 2, 1). The constants alternate with copies of x.
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1x1(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, 1);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1xx(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 2, 2).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1xx(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, v[i].x);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1xy(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 2, 3).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1xy(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, v[i].y);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1xz(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 2, 4).
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1xz(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, v[i].z);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1xw(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // (2, 3, 4, 5) gives (2, 1, 2, 5). The source x and w keep their positions.
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, v[i].w);
            }

            return r;
        }

        public static UnityEngine.Vector4[] x1xw(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].x, v[i].w);
            }

            return r;
        }

        /// <summary>
        /// The third component is copied from the source y. Example: (2, 3, 4, 5) gives (2, 1, 3,
        /// 0).
        /// </summary>
        public static UnityEngine.Vector4[] x1y0(UnityEngine.Vector4[] v)
        {
            UnityEngine.Vector4[] r = new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].y, 0);
            }

            return r;
        }

        /// <summary>
        /// Writes the same values as the allocating x1y0 above into r and returns r. As with the
        /// other ref overloads, r must be non-null and at least v.Length long, and slots beyond
        /// v.Length are left as they were.
        /// </summary>
        public static UnityEngine.Vector4[] x1y0(UnityEngine.Vector4[] v, ref UnityEngine.Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new UnityEngine.Vector4(v[i].x, 1, v[i].y, 0);
            }

            return r;
        }
    }
}
