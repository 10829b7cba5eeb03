/*
 * Converts arrays of Unity Vector3 values into arrays of Vector4 values one element at a time,
 * copying chosen input components and the constants 0 and 1 into fixed output slots. Every method
 * here puts the input z into output x; they differ only in what fills output y, z and w. Most
 * mappings come in two forms: one allocates a new array sized to the input, the other writes into
 * a caller-supplied array and returns that same array so a buffer can be reused across calls. The
 * methods keep no state and never call each other, so they can be called in any order.
 */
using UnityEngine;


namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// For each index i below v.Length, writes r[i] = (v[i].z, 0, 0, v[i].z); input (1, 2, 3)
        /// becomes (3, 0, 0, 3). r is never reassigned, so the returned reference is the caller's
        /// own array. r must hold at least v.Length elements, and any slots past v.Length keep
        /// their old values.
        /// </summary>
        public static Vector4[] z00z(Vector3[] v, ref Vector4[] r)
        {
            // The bound comes from v, not r, so an empty v leaves r untouched, and a null v throws
            // here before any write.
            for (int i = 0; i < v.Length; i++)
            {
                // Vector4 is a struct, so this stores a new value in the slot and shares nothing
                // with the input element.
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    0f, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Allocates a new array the length of v and fills it with (v[i].z, 0, 1, 0); input (1, 2,
        /// 3) becomes (3, 0, 1, 0). Only the input z is read. An empty v yields an empty array, and
        /// a null v throws at v.Length.
        /// </summary>
        public static Vector4[] z010(Vector3[] v)
        {
            // Sized from v so every index the loop reaches exists; the caller owns the returned
            // array.
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Same mapping as the allocating z010, but it fills the caller's r from index 0 and hands
        /// it back, avoiding a new allocation per call. r needs at least v.Length slots or the loop
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static Vector4[] z010(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Produces (v[i].z, 0, 1, 1) for each element in a freshly allocated array; (1, 2, 3)
        /// becomes (3, 0, 1, 1).
        /// </summary>
        public static Vector4[] z011(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer-filling form of z011: writes (v[i].z, 0, 1, 1) into r[0] through r[v.Length - 1]
        /// and returns r itself.
        /// </summary>
        public static Vector4[] z011(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Puts input z in output x and input x in output w, with 0 and 1 between them, so (1, 2,
        /// 3) maps to (3, 0, 1, 1). Input y is dropped.
        /// </summary>
        public static Vector4[] z01x(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z01x mapping into r; if r is shorter than v, the exception comes part-way
        /// through, after earlier slots have already been overwritten.
        /// </summary>
        public static Vector4[] z01x(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 0, 1, v[i].y) per element in a new array; (1, 2, 3) becomes (3, 0, 1,
        /// 2), so input x is not used.
        /// </summary>
        public static Vector4[] z01y(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Reuses r for the z01y mapping; entries of r at or beyond v.Length are left as they were,
        /// so a longer buffer can still hold values from an earlier call.
        /// </summary>
        public static Vector4[] z01y(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Copies input z into both output x and output w, giving (3, 0, 1, 3) for (1, 2, 3).
        /// </summary>
        public static Vector4[] z01z(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z01z; a null r throws only when v has at least one element, since an
        /// empty v never touches r.
        /// </summary>
        public static Vector4[] z01z(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    1f, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Output x takes input z and output z takes input x, with y and w zero, so (4, 5, 6)
        /// becomes (6, 0, 4, 0).
        /// </summary>
        public static Vector4[] z0x0(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Fills r with (v[i].z, 0, v[i].x, 0); r must already exist and be at least as long as v.
        /// </summary>
        public static Vector4[] z0x0(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Yields (v[i].z, 0, v[i].x, 1); for (4, 5, 6) that is (6, 0, 4, 1). The w of 1 is a
        /// constant, not read from the input.
        /// </summary>
        public static Vector4[] z0x1(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z0x1; the number of writes comes from v alone, whatever the length of r.
        /// </summary>
        public static Vector4[] z0x1(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Reads input x twice, into output z and output w: (4, 5, 6) becomes (6, 0, 4, 4). Input y
        /// is discarded.
        /// </summary>
        public static Vector4[] z0xx(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z0xx mapping into r and returns the same array reference it received.
        /// </summary>
        public static Vector4[] z0xx(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Keeps all three input components, reordered as z, 0, x, y: (4, 5, 6) becomes (6, 0, 4,
        /// 5). This is one of the few mappings here that loses no input data.
        /// </summary>
        public static Vector4[] z0xy(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Fills r with (v[i].z, 0, v[i].x, v[i].y) for i from 0 to v.Length - 1 and returns r.
        /// </summary>
        public static Vector4[] z0xy(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 0, v[i].x, v[i].z): input z lands in both x and w and input y is
        /// discarded, so (4, 5, 6) becomes (6, 0, 4, 6).
        /// </summary>
        public static Vector4[] z0xz(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z0xz; each slot written is overwritten completely, so nothing of the
        /// previous r[i] survives.
        /// </summary>
        public static Vector4[] z0xz(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].x, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Output z comes from input y here rather than x: (4, 5, 6) becomes (6, 0, 5, 0), with
        /// input x unused.
        /// </summary>
        public static Vector4[] z0y0(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes (v[i].z, 0, v[i].y, 0) into the caller's r and returns it.
        /// </summary>
        public static Vector4[] z0y0(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 0, v[i].y, 1); input (4, 5, 6) gives (6, 0, 5, 1).
        /// </summary>
        public static Vector4[] z0y1(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Reusable-buffer form of z0y1; r must be at least v.Length long.
        /// </summary>
        public static Vector4[] z0y1(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Uses every input component, ordered z, 0, y, x: (4, 5, 6) becomes (6, 0, 5, 4).
        /// </summary>
        public static Vector4[] z0yx(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Fills r with the z0yx mapping; an undersized r throws IndexOutOfRangeException when i
        /// reaches r.Length.
        /// </summary>
        public static Vector4[] z0yx(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Duplicates input y into output z and output w: (4, 5, 6) becomes (6, 0, 5, 5).
        /// </summary>
        public static Vector4[] z0yy(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z0yy returning the caller's r.
        /// </summary>
        public static Vector4[] z0yy(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 0, v[i].y, v[i].z); (4, 5, 6) becomes (6, 0, 5, 6), so only input x is
        /// dropped.
        /// </summary>
        public static Vector4[] z0yz(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z0yz mapping into r without allocating.
        /// </summary>
        public static Vector4[] z0yz(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].y, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Only input z is read, placed in output x and output z: (4, 5, 6) becomes (6, 0, 6, 0).
        /// </summary>
        public static Vector4[] z0z0(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z0z0; slots beyond v.Length in r are not cleared.
        /// </summary>
        public static Vector4[] z0z0(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Gives (6, 0, 6, 1) for input (4, 5, 6); w is the constant 1 and both inputs x and y are
        /// ignored.
        /// </summary>
        public static Vector4[] z0z1(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes (v[i].z, 0, v[i].z, 1) into r and returns it.
        /// </summary>
        public static Vector4[] z0z1(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 0, v[i].z, v[i].x); (4, 5, 6) gives (6, 0, 6, 4).
        /// </summary>
        public static Vector4[] z0zx(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z0zx; with an empty v it returns r unchanged.
        /// </summary>
        public static Vector4[] z0zx(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 0, v[i].z, v[i].y), giving (6, 0, 6, 5) for (4, 5, 6); input x is
        /// dropped.
        /// </summary>
        public static Vector4[] z0zy(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z0zy mapping into the caller's r.
        /// </summary>
        public static Vector4[] z0zy(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Input z fills output x, z and w with 0 in y: (4, 5, 6) becomes (6, 0, 6, 6).
        /// </summary>
        public static Vector4[] z0zz(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z0zz returning the same r.
        /// </summary>
        public static Vector4[] z0zz(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    0f, // y
                    v[i].z, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Output y is the constant 1 in this mapping: (v[i].z, 1, 0, 0), so (4, 5, 6) becomes (6,
        /// 1, 0, 0).
        /// </summary>
        public static Vector4[] z100(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes (v[i].z, 1, 0, 0) into r; r needs at least v.Length slots.
        /// </summary>
        public static Vector4[] z100(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, 0, 1); input (4, 5, 6) gives (6, 1, 0, 1).
        /// </summary>
        public static Vector4[] z101(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z101; the returned value is the array passed in.
        /// </summary>
        public static Vector4[] z101(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, 0, v[i].x): (4, 5, 6) becomes (6, 1, 0, 4).
        /// </summary>
        public static Vector4[] z10x(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z10x mapping into r, leaving entries past v.Length as they were.
        /// </summary>
        public static Vector4[] z10x(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, 0, v[i].y): (4, 5, 6) becomes (6, 1, 0, 5).
        /// </summary>
        public static Vector4[] z10y(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z10y.
        /// </summary>
        public static Vector4[] z10y(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, 0, v[i].z), copying input z into x and w: (4, 5, 6) becomes (6, 1, 0,
        /// 6).
        /// </summary>
        public static Vector4[] z10z(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z10z mapping into r and returns it.
        /// </summary>
        public static Vector4[] z10z(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    0f, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, 1, 0): (4, 5, 6) becomes (6, 1, 1, 0).
        /// </summary>
        public static Vector4[] z110(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z110.
        /// </summary>
        public static Vector4[] z110(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Only output x varies; y, z and w are always 1, so (4, 5, 6) becomes (6, 1, 1, 1).
        /// </summary>
        public static Vector4[] z111(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes (v[i].z, 1, 1, 1) into each of the first v.Length slots of r.
        /// </summary>
        public static Vector4[] z111(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, 1, v[i].x): (4, 5, 6) becomes (6, 1, 1, 4).
        /// </summary>
        public static Vector4[] z11x(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z11x returning r.
        /// </summary>
        public static Vector4[] z11x(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, 1, v[i].y): (4, 5, 6) becomes (6, 1, 1, 5).
        /// </summary>
        public static Vector4[] z11y(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z11y mapping into r.
        /// </summary>
        public static Vector4[] z11y(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, 1, v[i].z): (4, 5, 6) becomes (6, 1, 1, 6).
        /// </summary>
        public static Vector4[] z11z(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z11z; a short r throws partway through, after the earlier slots are
        /// already written.
        /// </summary>
        public static Vector4[] z11z(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    1f, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].x, 0): (4, 5, 6) becomes (6, 1, 4, 0).
        /// </summary>
        public static Vector4[] z1x0(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z1x0 mapping into r and returns it.
        /// </summary>
        public static Vector4[] z1x0(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].x, 1): (4, 5, 6) becomes (6, 1, 4, 1).
        /// </summary>
        public static Vector4[] z1x1(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z1x1.
        /// </summary>
        public static Vector4[] z1x1(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].x, v[i].x): (4, 5, 6) becomes (6, 1, 4, 4).
        /// </summary>
        public static Vector4[] z1xx(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z1xx mapping into r.
        /// </summary>
        public static Vector4[] z1xx(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Keeps all three inputs, ordered z, 1, x, y: (4, 5, 6) becomes (6, 1, 4, 5).
        /// </summary>
        public static Vector4[] z1xy(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z1xy returning the caller's array.
        /// </summary>
        public static Vector4[] z1xy(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].x, v[i].z): (4, 5, 6) becomes (6, 1, 4, 6).
        /// </summary>
        public static Vector4[] z1xz(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z1xz mapping into r.
        /// </summary>
        public static Vector4[] z1xz(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].x, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].y, 0): (4, 5, 6) becomes (6, 1, 5, 0).
        /// </summary>
        public static Vector4[] z1y0(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z1y0; r must be non-null whenever v is non-empty.
        /// </summary>
        public static Vector4[] z1y0(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].y, 1): (4, 5, 6) becomes (6, 1, 5, 1).
        /// </summary>
        public static Vector4[] z1y1(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z1y1 mapping into r and returns it.
        /// </summary>
        public static Vector4[] z1y1(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Uses every input component, ordered z, 1, y, x: (4, 5, 6) becomes (6, 1, 5, 4).
        /// </summary>
        public static Vector4[] z1yx(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z1yx.
        /// </summary>
        public static Vector4[] z1yx(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].y, v[i].y): (4, 5, 6) becomes (6, 1, 5, 5).
        /// </summary>
        public static Vector4[] z1yy(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z1yy mapping into r.
        /// </summary>
        public static Vector4[] z1yy(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].y, v[i].z): (4, 5, 6) becomes (6, 1, 5, 6).
        /// </summary>
        public static Vector4[] z1yz(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z1yz returning r.
        /// </summary>
        public static Vector4[] z1yz(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].y, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].z, 0): (4, 5, 6) becomes (6, 1, 6, 0).
        /// </summary>
        public static Vector4[] z1z0(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z1z0 mapping into r.
        /// </summary>
        public static Vector4[] z1z0(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].z, 1): (4, 5, 6) becomes (6, 1, 6, 1).
        /// </summary>
        public static Vector4[] z1z1(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z1z1.
        /// </summary>
        public static Vector4[] z1z1(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].z, v[i].x): (4, 5, 6) becomes (6, 1, 6, 4).
        /// </summary>
        public static Vector4[] z1zx(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z1zx mapping into r and returns it.
        /// </summary>
        public static Vector4[] z1zx(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, 1, v[i].z, v[i].y): (4, 5, 6) becomes (6, 1, 6, 5).
        /// </summary>
        public static Vector4[] z1zy(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of z1zy.
        /// </summary>
        public static Vector4[] z1zy(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    v[i].y // w
                );
            }

            return r;
        }

        /// <summary>
        /// Input z fills x, z and w, with 1 in y: (4, 5, 6) becomes (6, 1, 6, 6).
        /// </summary>
        public static Vector4[] z1zz(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the z1zz mapping into r.
        /// </summary>
        public static Vector4[] z1zz(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    1f, // y
                    v[i].z, // z
                    v[i].z // w
                );
            }

            return r;
        }

        /// <summary>
        /// Output y comes from input x instead of a constant: (v[i].z, v[i].x, 0, 0), so (4, 5, 6)
        /// becomes (6, 4, 0, 0).
        /// </summary>
        public static Vector4[] zx00(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    v[i].x, // y
                    0f, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of zx00; only the first v.Length entries of r change.
        /// </summary>
        public static Vector4[] zx00(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    v[i].x, // y
                    0f, // z
                    0f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, v[i].x, 0, 1): (4, 5, 6) becomes (6, 4, 0, 1).
        /// </summary>
        public static Vector4[] zx01(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    v[i].x, // y
                    0f, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Writes the zx01 mapping into r and returns that same array.
        /// </summary>
        public static Vector4[] zx01(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    v[i].x, // y
                    0f, // z
                    1f // w
                );
            }

            return r;
        }

        /// <summary>
        /// Builds (v[i].z, v[i].x, 0, v[i].x), reading input x twice: (4, 5, 6) becomes (6, 4, 0,
        /// 4).
        /// </summary>
        public static Vector4[] zx0x(Vector3[] v)
        {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    v[i].x, // y
                    0f, // z
                    v[i].x // w
                );
            }

            return r;
        }

        /// <summary>
        /// Buffer form of zx0x; like every buffer form here, the returned reference is the r that
        /// was passed in.
        /// </summary>
        public static Vector4[] zx0x(Vector3[] v, ref Vector4[] r)
        {
            for (int i = 0; i < v.Length; i++)
            {
                r[i] = new Vector4(
                    v[i].z, // x
                    v[i].x, // y
                    0f, // z
                    v[i].x // w
                );
            }

            return r;
        }
    }
}
