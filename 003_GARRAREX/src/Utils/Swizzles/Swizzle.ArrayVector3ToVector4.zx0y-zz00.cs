/// <summary>
/// Provides methods, that return a customized swizzeling-result equal to an input-vector, readjusted to have the wanted vector-space. 
/// </summary>
namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {

        #region Z

        #region ZX
        
        /// <summary>
        /// Allocates an array exactly as long as v and fills each slot by reordering that element's
        /// components, so (1, 2, 3) becomes (3, 1, 0, 2). An empty v yields an empty array. A null
        /// v throws a NullReferenceException at v.Length before anything is allocated.
        /// </summary>
        public static UnityEngine.Vector4[] zx0y(UnityEngine.Vector3[] v) {
            // Sizing the output from v keeps index i in step between input and output, so the loop
            // can never run past either array.
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // Vector4 and Vector3 are value types, so each slot receives copies of the floats,
                // and later edits to v leave r unchanged.
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 0, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// Writes into the caller's array instead of allocating, and returns that same array so the
        /// call can be assigned or chained. r needs at least v.Length slots, or an
        /// IndexOutOfRangeException is thrown partway through with earlier slots already
        /// overwritten. Slots from v.Length onward keep their old values. For an empty v the loop
        /// never runs and r comes back as passed, even when it is null.
        /// </summary>
        public static UnityEngine.Vector4[] zx0y(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            // The loop bound comes from v, not r, which is why r may be longer than v but never
            // shorter.
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 0, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// Reuses z as the fourth component, so z appears twice: (1, 2, 3) gives (3, 1, 0, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zx0z(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 0, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Fills r in place with the same per-element values as zx0z; r must hold at least v.Length
        /// elements.
        /// </summary>
        public static UnityEngine.Vector4[] zx0z(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 0, v[i].z);
            }
            return r;
        }
        
        /// <summary>
        /// Only z and x are read, and the last two slots are the constants 1 and 0: (1, 2, 3) gives
        /// (3, 1, 1, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zx10(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, 0);
            }
            return r;
        }        
        /// <summary>
        /// In-place form of zx10; y is never read, and r's slots past v.Length stay untouched.
        /// </summary>
        public static UnityEngine.Vector4[] zx10(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Both trailing components are fixed at 1, so (1, 2, 3) gives (3, 1, 1, 1) whatever y is.
        /// </summary>
        public static UnityEngine.Vector4[] zx11(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, 1);
            }
            return r;
        }        
        /// <summary>
        /// Writes the zx11 result into r and returns r itself; a shorter r throws once i reaches
        /// r.Length.
        /// </summary>
        public static UnityEngine.Vector4[] zx11(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, 1);
            }
            return r;
        }
        
        /// <summary>
        /// x is read twice, once for the second slot and once for the fourth, around a constant 1:
        /// (4, 5, 6) gives (6, 4, 1, 4).
        /// </summary>
        public static UnityEngine.Vector4[] zx1x(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling counterpart of zx1x, with the same rule that r must cover every index of
        /// v.
        /// </summary>
        public static UnityEngine.Vector4[] zx1x(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// All three input components survive, with a constant 1 inserted before y: (1, 2, 3) gives
        /// (3, 1, 1, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zx1y(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// Overwrites the first v.Length elements of r with the zx1y values and hands back the same
        /// array.
        /// </summary>
        public static UnityEngine.Vector4[] zx1y(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// z is copied into both the first and last slots: (1, 2, 3) gives (3, 1, 1, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zx1z(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// In-place zx1z; for an empty v nothing is written and r is returned unchanged.
        /// </summary>
        public static UnityEngine.Vector4[] zx1z(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, 1, v[i].z);
            }
            return r;
        }
        
        /// <summary>
        /// x is duplicated into the second and third slots and w is 0, so (1, 2, 3) gives (3, 1, 1,
        /// 0).
        /// </summary>
        public static UnityEngine.Vector4[] zxx0(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, 0);
            }
            return r;
        }        
        /// <summary>
        /// Fills r with the zx0-style values of zxx0; r must be at least as long as v.
        /// </summary>
        public static UnityEngine.Vector4[] zxx0(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Like zxx0 but with w set to 1: (4, 5, 6) gives (6, 4, 4, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zxx1(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, 1);
            }
            return r;
        }        
        /// <summary>
        /// Writes the zxx1 values into r in place and returns that same reference.
        /// </summary>
        public static UnityEngine.Vector4[] zxx1(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, 1);
            }
            return r;
        }
        
        /// <summary>
        /// x fills three of the four slots, so (4, 5, 6) gives (6, 4, 4, 4) and y is never read.
        /// </summary>
        public static UnityEngine.Vector4[] zxxx(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// In-place zxxx; r must hold at least v.Length elements, and any extra slots are left as
        /// they were.
        /// </summary>
        public static UnityEngine.Vector4[] zxxx(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// x is repeated and y comes last: (1, 2, 3) gives (3, 1, 1, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zxxy(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling form of zxxy, with the same per-element result and length rule.
        /// </summary>
        public static UnityEngine.Vector4[] zxxy(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// Both z and x appear twice, with y dropped: (1, 2, 3) gives (3, 1, 1, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zxxz(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Overwrites r's leading elements with the zxxz values and returns r.
        /// </summary>
        public static UnityEngine.Vector4[] zxxz(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].x, v[i].z);
            }
            return r;
        }
        
        /// <summary>
        /// Rotates the three components one place so z leads, then appends 0: (1, 2, 3) gives (3,
        /// 1, 2, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zxy0(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, 0);
            }
            return r;
        }        
        /// <summary>
        /// In-place zxy0; a null or too-short r throws unless v is empty.
        /// </summary>
        public static UnityEngine.Vector4[] zxy0(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Same rotation as zxy0 but with w = 1: (1, 2, 3) gives (3, 1, 2, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zxy1(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, 1);
            }
            return r;
        }        
        /// <summary>
        /// Writes the zxy1 values into r and returns that array for chaining.
        /// </summary>
        public static UnityEngine.Vector4[] zxy1(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, 1);
            }
            return r;
        }
        
        /// <summary>
        /// The rotation is followed by a second copy of x: (4, 5, 6) gives (6, 4, 5, 4).
        /// </summary>
        public static UnityEngine.Vector4[] zxyx(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling zxyx; r must be at least as long as v.
        /// </summary>
        public static UnityEngine.Vector4[] zxyx(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// The rotation is followed by a second copy of y: (1, 2, 3) gives (3, 1, 2, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zxyy(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// In-place zxyy, leaving any elements of r beyond v.Length untouched.
        /// </summary>
        public static UnityEngine.Vector4[] zxyy(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// z wraps around to the fourth slot after the rotation: (1, 2, 3) gives (3, 1, 2, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zxyz(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Fills r with the zxyz values and returns the same array.
        /// </summary>
        public static UnityEngine.Vector4[] zxyz(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].y, v[i].z);
            }
            return r;
        }
        
        /// <summary>
        /// z is placed first and third, with w = 0: (1, 2, 3) gives (3, 1, 3, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zxz0(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, 0);
            }
            return r;
        }        
        /// <summary>
        /// In-place zxz0; y is never read.
        /// </summary>
        public static UnityEngine.Vector4[] zxz0(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Same layout as zxz0 but with w = 1: (1, 2, 3) gives (3, 1, 3, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zxz1(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, 1);
            }
            return r;
        }        
        /// <summary>
        /// Writes zxz1 results into r, which must cover every index of v.
        /// </summary>
        public static UnityEngine.Vector4[] zxz1(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, 1);
            }
            return r;
        }
        
        /// <summary>
        /// z and x alternate twice: (4, 5, 6) gives (6, 4, 6, 4).
        /// </summary>
        public static UnityEngine.Vector4[] zxzx(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling zxzx, returning r itself.
        /// </summary>
        public static UnityEngine.Vector4[] zxzx(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// z repeats in the third slot and y ends the vector: (1, 2, 3) gives (3, 1, 3, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zxzy(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// In-place zxzy; a too-short r fails after the earlier slots have already been written.
        /// </summary>
        public static UnityEngine.Vector4[] zxzy(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// z fills three slots: (1, 2, 3) gives (3, 1, 3, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zxzz(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Overwrites r's first v.Length elements with the zxzz values.
        /// </summary>
        public static UnityEngine.Vector4[] zxzz(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].x, v[i].z, v[i].z);
            }
            return r;
        }

        #endregion
        #region ZY

        /// <summary>
        /// Only z and y are read and x is dropped, padding with two zeros: (1, 2, 3) gives (3, 2,
        /// 0, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zy00(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, 0);
            }
            return r;
        }        
        /// <summary>
        /// In-place zy00; extra slots in r keep their previous contents.
        /// </summary>
        public static UnityEngine.Vector4[] zy00(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Like zy00 but with w = 1: (1, 2, 3) gives (3, 2, 0, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zy01(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, 1);
            }
            return r;
        }        
        /// <summary>
        /// Fills r with the zy01 values and returns that same array.
        /// </summary>
        public static UnityEngine.Vector4[] zy01(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, 1);
            }
            return r;
        }
        
        /// <summary>
        /// x is moved to the last slot after a zero: (4, 5, 6) gives (6, 5, 0, 4).
        /// </summary>
        public static UnityEngine.Vector4[] zy0x(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling zy0x; r must be at least v.Length long.
        /// </summary>
        public static UnityEngine.Vector4[] zy0x(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// y appears in the second and fourth slots: (1, 2, 3) gives (3, 2, 0, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zy0y(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// In-place zy0y, returning r.
        /// </summary>
        public static UnityEngine.Vector4[] zy0y(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// z is repeated at the end after a zero: (1, 2, 3) gives (3, 2, 0, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zy0z(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Writes the zy0z values into r, which must cover every index of v.
        /// </summary>
        public static UnityEngine.Vector4[] zy0z(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 0, v[i].z);
            }
            return r;
        }
        
        /// <summary>
        /// The constants 1 and 0 follow z and y: (1, 2, 3) gives (3, 2, 1, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zy10(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, 0);
            }
            return r;
        }        
        /// <summary>
        /// In-place zy10; x is never read.
        /// </summary>
        public static UnityEngine.Vector4[] zy10(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Both trailing slots are 1: (1, 2, 3) gives (3, 2, 1, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zy11(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, 1);
            }
            return r;
        }        
        /// <summary>
        /// Fills r with the zy11 values and returns it.
        /// </summary>
        public static UnityEngine.Vector4[] zy11(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, 1);
            }
            return r;
        }
        
        /// <summary>
        /// A constant 1 sits between y and x: (4, 5, 6) gives (6, 5, 1, 4).
        /// </summary>
        public static UnityEngine.Vector4[] zy1x(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling zy1x with the same length rule for r.
        /// </summary>
        public static UnityEngine.Vector4[] zy1x(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// y is repeated after the constant 1: (1, 2, 3) gives (3, 2, 1, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zy1y(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// In-place zy1y, leaving r's slots past v.Length unchanged.
        /// </summary>
        public static UnityEngine.Vector4[] zy1y(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// z returns in the last slot: (1, 2, 3) gives (3, 2, 1, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zy1z(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Writes the zy1z values into r and returns the same reference.
        /// </summary>
        public static UnityEngine.Vector4[] zy1z(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, 1, v[i].z);
            }
            return r;
        }

		/// <summary>
		/// Reverses the component order and appends 0: (1, 2, 3) gives (3, 2, 1, 0).
		/// </summary>
		public static UnityEngine.Vector4[] zyx0(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, 0);
            }
            return r;
        }        
        /// <summary>
        /// In-place reversed copy; r must be at least as long as v.
        /// </summary>
        public static UnityEngine.Vector4[] zyx0(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Reversed order with w = 1: (4, 5, 6) gives (6, 5, 4, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zyx1(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, 1);
            }
            return r;
        }        
        /// <summary>
        /// Fills r with the zyx1 values.
        /// </summary>
        public static UnityEngine.Vector4[] zyx1(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, 1);
            }
            return r;
        }
        
        /// <summary>
        /// After the reversal x is written twice: (4, 5, 6) gives (6, 5, 4, 4).
        /// </summary>
        public static UnityEngine.Vector4[] zyxx(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling zyxx, returning r.
        /// </summary>
        public static UnityEngine.Vector4[] zyxx(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// After the reversal y is written again: (1, 2, 3) gives (3, 2, 1, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zyxy(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// In-place zyxy; a null r throws unless v is empty.
        /// </summary>
        public static UnityEngine.Vector4[] zyxy(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// After the reversal z wraps to the end: (1, 2, 3) gives (3, 2, 1, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zyxz(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Writes the zyxz values into r's leading elements.
        /// </summary>
        public static UnityEngine.Vector4[] zyxz(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].x, v[i].z);
            }
            return r;
        }
        
        /// <summary>
        /// y is doubled and x dropped: (1, 2, 3) gives (3, 2, 2, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zyy0(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, 0);
            }
            return r;
        }        
        /// <summary>
        /// In-place zyy0, returning r.
        /// </summary>
        public static UnityEngine.Vector4[] zyy0(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Same as zyy0 but with w = 1: (1, 2, 3) gives (3, 2, 2, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zyy1(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, 1);
            }
            return r;
        }        
        /// <summary>
        /// Fills r with the zyy1 values.
        /// </summary>
        public static UnityEngine.Vector4[] zyy1(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, 1);
            }
            return r;
        }
        
        /// <summary>
        /// x only reaches the last slot: (4, 5, 6) gives (6, 5, 5, 4).
        /// </summary>
        public static UnityEngine.Vector4[] zyyx(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling zyyx; r must cover every index of v.
        /// </summary>
        public static UnityEngine.Vector4[] zyyx(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// y fills the last three slots: (1, 2, 3) gives (3, 2, 2, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zyyy(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// In-place zyyy, returning the same array.
        /// </summary>
        public static UnityEngine.Vector4[] zyyy(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// A symmetric layout where the outer slots hold z and the inner slots y: (1, 2, 3) gives
        /// (3, 2, 2, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zyyz(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Writes the zyyz values into r.
        /// </summary>
        public static UnityEngine.Vector4[] zyyz(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].y, v[i].z);
            }
            return r;
        }
        
        /// <summary>
        /// z and y alternate once, then 0: (1, 2, 3) gives (3, 2, 3, 0).
        /// </summary>
        public static UnityEngine.Vector4[] zyz0(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, 0);
            }
            return r;
        }        
        /// <summary>
        /// In-place zyz0; extra slots in r stay untouched.
        /// </summary>
        public static UnityEngine.Vector4[] zyz0(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, 0);
            }
            return r;
        }
        
        /// <summary>
        /// Like zyz0 with w = 1: (1, 2, 3) gives (3, 2, 3, 1).
        /// </summary>
        public static UnityEngine.Vector4[] zyz1(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, 1);
            }
            return r;
        }        
        /// <summary>
        /// Fills r with the zyz1 values and returns it.
        /// </summary>
        public static UnityEngine.Vector4[] zyz1(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, 1);
            }
            return r;
        }
        
        /// <summary>
        /// x appears only in the final slot: (4, 5, 6) gives (6, 5, 6, 4).
        /// </summary>
        public static UnityEngine.Vector4[] zyzx(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, v[i].x);
            }
            return r;
        }        
        /// <summary>
        /// Buffer-filling zyzx with the usual length rule for r.
        /// </summary>
        public static UnityEngine.Vector4[] zyzx(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, v[i].x);
            }
            return r;
        }
        
        /// <summary>
        /// z and y alternate twice: (1, 2, 3) gives (3, 2, 3, 2).
        /// </summary>
        public static UnityEngine.Vector4[] zyzy(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, v[i].y);
            }
            return r;
        }        
        /// <summary>
        /// In-place zyzy, returning r.
        /// </summary>
        public static UnityEngine.Vector4[] zyzy(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, v[i].y);
            }
            return r;
        }
        
        /// <summary>
        /// z fills three slots around a single y: (1, 2, 3) gives (3, 2, 3, 3).
        /// </summary>
        public static UnityEngine.Vector4[] zyzz(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, v[i].z);
            }
            return r;
        }        
        /// <summary>
        /// Writes the zyzz values into r's first v.Length elements.
        /// </summary>
        public static UnityEngine.Vector4[] zyzz(UnityEngine.Vector3[] v, ref UnityEngine.Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].y, v[i].z, v[i].z);
            }
            return r;
        }

        #endregion
        #region ZZ

        /// <summary>
        /// Only z is read, copied into the first two slots and followed by two zeros: (1, 2, 3)
        /// gives (3, 3, 0, 0). An empty v yields an empty array.
        /// </summary>
        public static UnityEngine.Vector4[] zz00(UnityEngine.Vector3[] v) {
            var r =  new UnityEngine.Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                r[i] = new UnityEngine.Vector4(v[i].z, v[i].z, 0, 0);
            }
            return r;
        }

        #endregion

        #endregion

    }
    
}
