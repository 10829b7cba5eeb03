/*
 * Rearranges the components of each element of a UnityEngine.Vector3 array, in index order, into a
 * new Vector3 or Vector4, with the constants 0 or 1 filling any slot that takes no source
 * component. Each layout comes in two overloads. One allocates and returns a fresh array the same
 * length as the input. The other writes into a caller-supplied array r and returns that same
 * array. No state is kept between calls, so they can be made in any order; a null input throws
 * when its Length is read, and an empty input yields an empty result or leaves r untouched.
 */
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// Builds (y, z, 0) from each input element, so (1, 2, 3) becomes (2, 3, 0); the input
        /// array is only read, never written, and the original x value is lost from the result.
        /// </summary>
        public static UnityEngine.Vector3[] yz0(
            UnityEngine.Vector3[] v)
        {
            // The output length is taken from v, so output index i always pairs with input index
            // i; for an empty v this is a zero-length array and the loop body never runs.
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                // All three constructor arguments are read from v[i] before retArr[i] is assigned,
                // and the int literal 0 is converted to the float 0f.
                retArr[i] = new UnityEngine.Vector3(v[i].y, v[i].z, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Writes into r instead of allocating. r must hold at least v.Length entries, or the write
        /// at the first missing index throws IndexOutOfRangeException after earlier slots are
        /// already overwritten. Entries past v.Length keep their old values, and a null r throws on
        /// the first write unless v is empty.
        /// </summary>
        public static UnityEngine.Vector3[] yz0(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            // The bound comes from v, not r, so a longer r is only partly refreshed; the method
            // never reassigns r, so the caller's variable still refers to the same array
            // afterwards.
            for (int i = 0; i < v.Length; i++) {
                // Each step reads and writes only slot i, so passing the same array as v and r
                // rewrites it in place: (1, 2, 3) becomes (2, 3, 0) without disturbing other
                // elements.
                r[i] = new UnityEngine.Vector3( v[i].y, v[i].z,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (y, z, 1) per element, so (4, 5, 6) becomes (5, 6, 1); the fixed 1 in the last
        /// slot does not depend on the input.
        /// </summary>
        public static UnityEngine.Vector3[] yz1(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                // The constant 1 is an int literal converted to 1f; the input's z value is still
                // used, but only in the second slot.
                retArr[i] = new UnityEngine.Vector3(v[i].y, v[i].z, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Same layout as the allocating yz1, but written into r; r needs at least v.Length
        /// entries, and the returned reference is r itself.
        /// </summary>
        public static UnityEngine.Vector3[] yz1(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].y, v[i].z,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Rotates each element left by one, giving (y, z, x), so (1, 2, 3) becomes (2, 3, 1);
        /// applying it three times gives (3, 1, 2) and then (1, 2, 3) back again.
        /// </summary>
        public static UnityEngine.Vector3[] yzx(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                // No component is dropped or repeated here, so the result holds the same three
                // values per element, only reordered.
                retArr[i] = new UnityEngine.Vector3(v[i].y, v[i].z, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Works in place when v and r are the same array, because the constructor arguments, x
        /// included, are all read from v[i] before r[i] is overwritten.
        /// </summary>
        public static UnityEngine.Vector3[] yzx(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].y, v[i].z,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (y, z, y), so (1, 2, 3) becomes (2, 3, 2); x is discarded, so the input cannot be
        /// recovered from the output.
        /// </summary>
        public static UnityEngine.Vector3[] yzy(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].y, v[i].z, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// r receives the same values as the allocating yzy; the loop stops at v.Length regardless
        /// of r's size.
        /// </summary>
        public static UnityEngine.Vector3[] yzy(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].y, v[i].z,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (y, z, z), so (1, 2, 3) becomes (2, 3, 3); the last two slots both carry the
        /// source z.
        /// </summary>
        public static UnityEngine.Vector3[] yzz(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].y, v[i].z, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Fills the first v.Length slots of r with (y, z, z) and returns r; an empty v leaves r
        /// unchanged.
        /// </summary>
        public static UnityEngine.Vector3[] yzz(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].y, v[i].z,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Keeps only z, moved to the first slot: (1, 2, 3) becomes (3, 0, 0); the other two slots
        /// are always 0.
        /// </summary>
        public static UnityEngine.Vector3[] z00(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 0, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// With r the same array as v, this clears y and z of every element in place after copying
        /// z into x.
        /// </summary>
        public static UnityEngine.Vector3[] z00(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  0,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 0, 1), so (1, 2, 3) becomes (3, 0, 1); only the source z affects the result.
        /// </summary>
        public static UnityEngine.Vector3[] z01(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 0, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Overwrites r[i] with (z, 0, 1) for each input index, leaving any slot past v.Length as
        /// it was.
        /// </summary>
        public static UnityEngine.Vector3[] z01(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  0,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 0, x), so (4, 5, 6) becomes (6, 0, 4); x and z swap places and the middle is
        /// cleared.
        /// </summary>
        public static UnityEngine.Vector3[] z0x(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 0, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Safe to call with r equal to v, since both x and z are read from v[i] before that slot
        /// is replaced.
        /// </summary>
        public static UnityEngine.Vector3[] z0x(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  0,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 0, y), so (4, 5, 6) becomes (6, 0, 5); x is dropped.
        /// </summary>
        public static UnityEngine.Vector3[] z0y(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 0, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, 0, y) into r for indices 0 to v.Length - 1 and returns the same r.
        /// </summary>
        public static UnityEngine.Vector3[] z0y(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  0,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 0, z), so (4, 5, 6) becomes (6, 0, 6); the source z appears twice.
        /// </summary>
        public static UnityEngine.Vector3[] z0z(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 0, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// r must be at least as long as v; otherwise the write past its end throws after earlier
        /// entries are already changed.
        /// </summary>
        public static UnityEngine.Vector3[] z0z(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  0,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 1, 0), so (4, 5, 6) becomes (6, 1, 0).
        /// </summary>
        public static UnityEngine.Vector3[] z10(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 1, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Same values as the allocating z10, written into the caller's r without resizing it.
        /// </summary>
        public static UnityEngine.Vector3[] z10(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  1,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 1, 1), so (4, 5, 6) becomes (6, 1, 1); only z varies across the output.
        /// </summary>
        public static UnityEngine.Vector3[] z11(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 1, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Each r[i] becomes (z, 1, 1); slots past v.Length are left untouched.
        /// </summary>
        public static UnityEngine.Vector3[] z11(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  1,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 1, x), so (4, 5, 6) becomes (6, 1, 4); y is replaced by the constant 1.
        /// </summary>
        public static UnityEngine.Vector3[] z1x(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 1, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// In-place use is fine, since v[i].x and v[i].z are read before r[i] is assigned.
        /// </summary>
        public static UnityEngine.Vector3[] z1x(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  1,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 1, y), so (4, 5, 6) becomes (6, 1, 5); x is dropped.
        /// </summary>
        public static UnityEngine.Vector3[] z1y(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 1, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, 1, y) into r and returns it; the loop count comes from v.
        /// </summary>
        public static UnityEngine.Vector3[] z1y(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  1,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, 1, z), so (4, 5, 6) becomes (6, 1, 6).
        /// </summary>
        public static UnityEngine.Vector3[] z1z(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, 1, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Requires r.Length &gt;= v.Length; the returned array is the one passed in.
        /// </summary>
        public static UnityEngine.Vector3[] z1z(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  1,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, x, 0), so (4, 5, 6) becomes (6, 4, 0); y is discarded.
        /// </summary>
        public static UnityEngine.Vector3[] zx0(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].x, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Same layout written into r; an empty v returns r unchanged.
        /// </summary>
        public static UnityEngine.Vector3[] zx0(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].x,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, x, 1), so (4, 5, 6) becomes (6, 4, 1).
        /// </summary>
        public static UnityEngine.Vector3[] zx1(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].x, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Each of the first v.Length entries of r becomes (z, x, 1).
        /// </summary>
        public static UnityEngine.Vector3[] zx1(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].x,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, x, x), so (4, 5, 6) becomes (6, 4, 4).
        /// </summary>
        public static UnityEngine.Vector3[] zxx(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].x, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, x, x) into r; r keeps its identity and is returned.
        /// </summary>
        public static UnityEngine.Vector3[] zxx(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].x,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Rotates each element right by one, giving (z, x, y), so (4, 5, 6) becomes (6, 4, 5);
        /// this undoes yzx, which turns (6, 4, 5) back into (4, 5, 6).
        /// </summary>
        public static UnityEngine.Vector3[] zxy(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].x, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// In-place rotation works when r is v, since all three source components are read before
        /// the slot is replaced.
        /// </summary>
        public static UnityEngine.Vector3[] zxy(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].x,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, x, z), so (4, 5, 6) becomes (6, 4, 6).
        /// </summary>
        public static UnityEngine.Vector3[] zxz(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].x, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, x, z) into r for each input index and returns r.
        /// </summary>
        public static UnityEngine.Vector3[] zxz(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].x,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, y, 0), so (4, 5, 6) becomes (6, 5, 0).
        /// </summary>
        public static UnityEngine.Vector3[] zy0(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].y, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Same layout written into r, which must have room for v.Length entries.
        /// </summary>
        public static UnityEngine.Vector3[] zy0(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].y,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, y, 1), so (4, 5, 6) becomes (6, 5, 1).
        /// </summary>
        public static UnityEngine.Vector3[] zy1(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].y, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Each r[i] becomes (z, y, 1); slots past v.Length keep their old values.
        /// </summary>
        public static UnityEngine.Vector3[] zy1(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].y,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Reverses the component order to (z, y, x), so (4, 5, 6) becomes (6, 5, 4); applying it
        /// twice restores the original.
        /// </summary>
        public static UnityEngine.Vector3[] zyx(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].y, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Reverses in place when r is v, because x and z are both read from v[i] before r[i] is
        /// written.
        /// </summary>
        public static UnityEngine.Vector3[] zyx(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].y,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, y, y), so (4, 5, 6) becomes (6, 5, 5).
        /// </summary>
        public static UnityEngine.Vector3[] zyy(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].y, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, y, y) into r and returns the same array.
        /// </summary>
        public static UnityEngine.Vector3[] zyy(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].y,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, y, z), so (4, 5, 6) becomes (6, 5, 6).
        /// </summary>
        public static UnityEngine.Vector3[] zyz(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].y, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, y, z) into r; the loop length comes from v.
        /// </summary>
        public static UnityEngine.Vector3[] zyz(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].y,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, z, 0), so (4, 5, 6) becomes (6, 6, 0).
        /// </summary>
        public static UnityEngine.Vector3[] zz0(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].z, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Same values as the allocating zz0, written into the caller's r.
        /// </summary>
        public static UnityEngine.Vector3[] zz0(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].z,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, z, 1), so (4, 5, 6) becomes (6, 6, 1).
        /// </summary>
        public static UnityEngine.Vector3[] zz1(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].z, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Each of the first v.Length entries of r becomes (z, z, 1).
        /// </summary>
        public static UnityEngine.Vector3[] zz1(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].z,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, z, x), so (4, 5, 6) becomes (6, 6, 4).
        /// </summary>
        public static UnityEngine.Vector3[] zzx(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].z, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, z, x) into r; in-place use is fine because v[i] is fully read first.
        /// </summary>
        public static UnityEngine.Vector3[] zzx(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].z,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (z, z, y), so (4, 5, 6) becomes (6, 6, 5).
        /// </summary>
        public static UnityEngine.Vector3[] zzy(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].z, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, z, y) into r and returns r unchanged in identity.
        /// </summary>
        public static UnityEngine.Vector3[] zzy(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].z,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Copies z into all three slots, so (4, 5, 6) becomes (6, 6, 6).
        /// </summary>
        public static UnityEngine.Vector3[] zzz(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector3[] retArr = new UnityEngine.Vector3[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector3(v[i].z, v[i].z, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (z, z, z) into r for each input index; slots past v.Length are left as they were.
        /// </summary>
        public static UnityEngine.Vector3[] zzz(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector3[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector3( v[i].z,  v[i].z,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Returns Vector4 values, one per input element. No component of v is read, so only
        /// v.Length matters: every element is (0, 0, 0, 0), the same as a freshly allocated Vector4
        /// array's default.
        /// </summary>
        public static UnityEngine.Vector4[] _0000(
            UnityEngine.Vector3[] v)
        {
            // Allocated from v.Length so the result lines up index by index with the input, even
            // though the input values are ignored.
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 0, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Zeroes the first v.Length entries of r. r is a Vector4 array, so it cannot be the same
        /// array as v, and in-place use does not apply to this or any later Vector4 overload.
        /// </summary>
        public static UnityEngine.Vector4[] _0000(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  0,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Gives (0, 0, 0, 1) for every element regardless of input, so (4, 5, 6) and (7, 8, 9)
        /// both map to (0, 0, 0, 1).
        /// </summary>
        public static UnityEngine.Vector4[] _0001(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 0, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Sets each of the first v.Length entries of r to (0, 0, 0, 1); r must be at least that
        /// long.
        /// </summary>
        public static UnityEngine.Vector4[] _0001(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  0,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Places the source x in the fourth slot: (4, 5, 6) becomes (0, 0, 0, 4).
        /// </summary>
        public static UnityEngine.Vector4[] _000x(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 0, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, 0, x) into r, and a null v throws before anything is written.
        /// </summary>
        public static UnityEngine.Vector4[] _000x(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  0,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Places y in the fourth slot: (4, 5, 6) becomes (0, 0, 0, 5).
        /// </summary>
        public static UnityEngine.Vector4[] _000y(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 0, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, 0, y) into r and returns the same array.
        /// </summary>
        public static UnityEngine.Vector4[] _000y(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  0,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Places z in the fourth slot: (4, 5, 6) becomes (0, 0, 0, 6).
        /// </summary>
        public static UnityEngine.Vector4[] _000z(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 0, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, 0, z) into r; entries past v.Length are untouched.
        /// </summary>
        public static UnityEngine.Vector4[] _000z(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  0,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Constant (0, 0, 1, 0) per element; input values are ignored and only the count is used.
        /// </summary>
        public static UnityEngine.Vector4[] _0010(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 1, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Overwrites the first v.Length entries of r with (0, 0, 1, 0).
        /// </summary>
        public static UnityEngine.Vector4[] _0010(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  1,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Constant (0, 0, 1, 1) per element, independent of the input values.
        /// </summary>
        public static UnityEngine.Vector4[] _0011(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 1, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Fills r with (0, 0, 1, 1) up to v.Length and returns r.
        /// </summary>
        public static UnityEngine.Vector4[] _0011(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  1,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, 1, x), so (4, 5, 6) becomes (0, 0, 1, 4).
        /// </summary>
        public static UnityEngine.Vector4[] _001x(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 1, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, 1, x) into r, which must hold at least v.Length entries.
        /// </summary>
        public static UnityEngine.Vector4[] _001x(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  1,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, 1, y), so (4, 5, 6) becomes (0, 0, 1, 5).
        /// </summary>
        public static UnityEngine.Vector4[] _001y(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 1, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, 1, y) into r and returns it.
        /// </summary>
        public static UnityEngine.Vector4[] _001y(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  1,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, 1, z), so (4, 5, 6) becomes (0, 0, 1, 6).
        /// </summary>
        public static UnityEngine.Vector4[] _001z(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, 1, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, 1, z) into r for each input index.
        /// </summary>
        public static UnityEngine.Vector4[] _001z(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  1,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, x, 0), so (4, 5, 6) becomes (0, 0, 4, 0).
        /// </summary>
        public static UnityEngine.Vector4[] _00x0(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].x, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, x, 0) into r; an empty v leaves r as it was.
        /// </summary>
        public static UnityEngine.Vector4[] _00x0(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].x,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, x, 1), so (4, 5, 6) becomes (0, 0, 4, 1).
        /// </summary>
        public static UnityEngine.Vector4[] _00x1(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].x, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, x, 1) into r and returns the same array.
        /// </summary>
        public static UnityEngine.Vector4[] _00x1(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].x,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, x, x), so (4, 5, 6) becomes (0, 0, 4, 4).
        /// </summary>
        public static UnityEngine.Vector4[] _00xx(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].x, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, x, x) into r up to v.Length.
        /// </summary>
        public static UnityEngine.Vector4[] _00xx(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].x,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, x, y), so (4, 5, 6) becomes (0, 0, 4, 5); z is dropped.
        /// </summary>
        public static UnityEngine.Vector4[] _00xy(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].x, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, x, y) into r; a too-short r throws partway through.
        /// </summary>
        public static UnityEngine.Vector4[] _00xy(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].x,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, x, z), so (4, 5, 6) becomes (0, 0, 4, 6).
        /// </summary>
        public static UnityEngine.Vector4[] _00xz(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].x, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, x, z) into r and returns r.
        /// </summary>
        public static UnityEngine.Vector4[] _00xz(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].x,  v[i].z ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, y, 0), so (4, 5, 6) becomes (0, 0, 5, 0).
        /// </summary>
        public static UnityEngine.Vector4[] _00y0(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].y, 0 );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, y, 0) into r for each input index.
        /// </summary>
        public static UnityEngine.Vector4[] _00y0(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].y,  0 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, y, 1), so (4, 5, 6) becomes (0, 0, 5, 1).
        /// </summary>
        public static UnityEngine.Vector4[] _00y1(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].y, 1 );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, y, 1) into r; slots past v.Length keep their values.
        /// </summary>
        public static UnityEngine.Vector4[] _00y1(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].y,  1 ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, y, x), so (4, 5, 6) becomes (0, 0, 5, 4).
        /// </summary>
        public static UnityEngine.Vector4[] _00yx(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].y, v[i].x );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, y, x) into r and returns the same array.
        /// </summary>
        public static UnityEngine.Vector4[] _00yx(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].y,  v[i].x ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, y, y), so (4, 5, 6) becomes (0, 0, 5, 5).
        /// </summary>
        public static UnityEngine.Vector4[] _00yy(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].y, v[i].y );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, y, y) into r up to v.Length.
        /// </summary>
        public static UnityEngine.Vector4[] _00yy(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].y,  v[i].y ) ;
            }
            return r;
        }

        /// <summary>
        /// Builds (0, 0, y, z), so (4, 5, 6) becomes (0, 0, 5, 6); x is dropped and the first two
        /// slots are always 0.
        /// </summary>
        public static UnityEngine.Vector4[] _00yz(
            UnityEngine.Vector3[] v)
        {
            UnityEngine.Vector4[] retArr = new UnityEngine.Vector4[v.Length];

            for (int i = 0; i < v.Length; i++)
            {
                retArr[i] = new UnityEngine.Vector4(0, 0, v[i].y, v[i].z );
            }
            return retArr;
        }

        /// <summary>
        /// Writes (0, 0, y, z) into r; r needs at least v.Length entries and is returned as passed.
        /// </summary>
        public static UnityEngine.Vector4[] _00yz(
            UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r)
        {;
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4( 0,  0,  v[i].y,  v[i].z ) ;
            }
            return r;
        }
    }
}
