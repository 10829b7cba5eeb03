using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        /// <summary>
        /// Returns a float4 as a new float4 that contains the w0zw positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0zw(Vector4[] v) {
            // The result always has exactly v.Length elements. A null v throws here on v.Length,
            // and an empty v yields an empty array, not null.
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // Each output element depends only on the matching input element, so v[i] = (5, 6,
                // 7, 8) becomes (8, 0, 7, 8). x and y of the source are dropped and w appears
                // twice.
                r[i] = new Vector4(v[i].w, 0f, v[i].z, v[i].w);
            }
            // The returned array is freshly allocated, so later writes to it never change v.
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w0zw positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0zw(Vector4[] v, ref Vector4[] r) {
            // The loop runs over v.Length, not r.Length, so r must hold at least as many elements
            // as v. A shorter r throws IndexOutOfRangeException after the earlier slots have
            // already been overwritten, and any slots past v.Length keep their old values.
            for (int i = 0; i < v.Length; i++) {
                // All four components of v[i] are read before r[i] is assigned, and no other index
                // is touched in this pass. Passing the same array as both v and r therefore
                // rewrites it in place without disturbing elements still to be read.
                r[i] = new Vector4(v[i].w, 0f, v[i].z, v[i].w);
            }
            // The ref parameter is never reassigned, so the value returned is the same array the
            // caller passed in. With an empty v the loop never runs, so even a null r comes back
            // without an exception.
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w0w0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0w0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 0, 8, 0); both zeros are constants
                // whatever the input holds.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, 0f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w0w0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0w0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Same mapping as the returning overload, so (5, 6, 7, 8) is written as (8, 0, 8,
                // 0).
                r[i] = new Vector4(v[i].w, 0f, v[i].w, 0f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w0w1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0w1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 0, 8, 1); only the source w survives,
                // and the trailing 1 is fixed.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, 1f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w0w1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0w1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 0, 8, 1) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, 1f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w0wx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0wx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 0, 8, 5); source x moves to the last
                // slot.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w0wx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0wx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 0, 8, 5) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w0wy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0wy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 0, 8, 6); source y moves to the last
                // slot.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w0wy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0wy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 0, 8, 6) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w0wz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0wz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 0, 8, 7); source z moves to the last
                // slot.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w0wz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0wz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 0, 8, 7) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w0ww positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0ww(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 0, 8, 8). w fills three slots, so a NaN
                // in w spreads to all three.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w0ww positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w0ww(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 0, 8, 8) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 0f, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w100 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w100(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 0, 0); x, y and z of the source are
                // ignored.
                r[i] = new Vector4(v[i].w, 1f, 0f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w100 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w100(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 0, 0) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 0f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w101 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w101(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 0, 1).
                r[i] = new Vector4(v[i].w, 1f, 0f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w101 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w101(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 0, 1) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 0f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w10x positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w10x(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 0, 5); source x moves to the last
                // slot.
                r[i] = new Vector4(v[i].w, 1f, 0f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w10x positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w10x(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 0, 5) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 0f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w10y positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w10y(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 0, 6).
                r[i] = new Vector4(v[i].w, 1f, 0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w10y positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w10y(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 0, 6) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w10z positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w10z(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 0, 7).
                r[i] = new Vector4(v[i].w, 1f, 0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w10z positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w10z(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 0, 7) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w10w positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w10w(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 0, 8); w fills both the first and the
                // last slot.
                r[i] = new Vector4(v[i].w, 1f, 0f, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w10w positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w10w(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 0, 8) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 0f, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w110 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w110(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 1, 0).
                r[i] = new Vector4(v[i].w, 1f, 1f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w110 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w110(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 1, 0) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 1f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w111 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w111(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 1, 1); w is the only component
                // carried over.
                r[i] = new Vector4(v[i].w, 1f, 1f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w111 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w111(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 1, 1) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 1f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w11x positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w11x(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 1, 5).
                r[i] = new Vector4(v[i].w, 1f, 1f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w11x positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w11x(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 1, 5) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 1f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w11y positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w11y(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 1, 6).
                r[i] = new Vector4(v[i].w, 1f, 1f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w11y positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w11y(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 1, 6) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 1f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w11z positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w11z(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 1, 7).
                r[i] = new Vector4(v[i].w, 1f, 1f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w11z positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w11z(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 1, 7) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 1f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w11w positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w11w(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 1, 8).
                r[i] = new Vector4(v[i].w, 1f, 1f, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w11w positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w11w(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 1, 8) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, 1f, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1x0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1x0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 5, 0); source x moves to the third
                // slot.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, 0f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1x0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1x0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 5, 0) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, 0f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1x1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1x1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 5, 1).
                r[i] = new Vector4(v[i].w, 1f, v[i].x, 1f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1x1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1x1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 5, 1) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, 1f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1xx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1xx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 5, 5); x is copied into both trailing
                // slots.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1xx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1xx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 5, 5) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1xy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1xy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 5, 6); x and y keep their relative
                // order but shift right by two.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1xy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1xy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 5, 6) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1xz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1xz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 5, 7).
                r[i] = new Vector4(v[i].w, 1f, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1xz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1xz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 5, 7) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1xw positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1xw(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 5, 8).
                r[i] = new Vector4(v[i].w, 1f, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1xw positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1xw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 5, 8) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].x, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1y0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1y0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 6, 0).
                r[i] = new Vector4(v[i].w, 1f, v[i].y, 0f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1y0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1y0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 6, 0) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].y, 0f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1y1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1y1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 6, 1).
                r[i] = new Vector4(v[i].w, 1f, v[i].y, 1f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1y1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1y1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 6, 1) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].y, 1f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1yx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1yx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 6, 5); y now comes before x.
                r[i] = new Vector4(v[i].w, 1f, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1yx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1yx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 6, 5) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].y, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1yy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1yy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 6, 6).
                r[i] = new Vector4(v[i].w, 1f, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1yy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1yy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 6, 6) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].y, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1yz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1yz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 6, 7).
                r[i] = new Vector4(v[i].w, 1f, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1yz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1yz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 6, 7) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].y, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1yw positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1yw(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 6, 8).
                r[i] = new Vector4(v[i].w, 1f, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1yw positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1yw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 6, 8) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].y, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1z0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1z0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 7, 0).
                r[i] = new Vector4(v[i].w, 1f, v[i].z, 0f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1z0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1z0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 7, 0) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].z, 0f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1z1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1z1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 7, 1).
                r[i] = new Vector4(v[i].w, 1f, v[i].z, 1f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1z1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1z1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 7, 1) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].z, 1f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1zx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1zx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 7, 5).
                r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1zx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1zx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 7, 5) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1zy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1zy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 7, 6).
                r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1zy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1zy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 7, 6) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1zz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1zz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 7, 7).
                r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1zz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1zz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 7, 7) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1zw positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1zw(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 7, 8).
                r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1zw positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1zw(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 7, 8) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].z, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1w0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1w0(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 8, 0).
                r[i] = new Vector4(v[i].w, 1f, v[i].w, 0f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1w0 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1w0(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 8, 0) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].w, 0f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1w1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1w1(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 8, 1); the even slots take w and the
                // odd slots are fixed at 1.
                r[i] = new Vector4(v[i].w, 1f, v[i].w, 1f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1w1 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1w1(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 8, 1) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].w, 1f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1wx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1wx(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 8, 5).
                r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1wx positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1wx(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 8, 5) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1wy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1wy(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 8, 6).
                r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1wy positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1wy(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 8, 6) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1wz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1wz(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 8, 7).
                r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1wz positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1wz(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 8, 7) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the w1ww positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1ww(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 1, 8, 8); every slot except the constant
                // 1 repeats w.
                r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the w1ww positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] w1ww(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 1, 8, 8) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, 1f, v[i].w, v[i].w);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the wx00 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx00(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 5, 0, 0); w and x swap into the first
                // two slots.
                r[i] = new Vector4(v[i].w, v[i].x, 0f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the wx00 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx00(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 5, 0, 0) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, v[i].x, 0f, 0f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the wx01 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx01(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 5, 0, 1).
                r[i] = new Vector4(v[i].w, v[i].x, 0f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the wx01 positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx01(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 5, 0, 1) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, v[i].x, 0f, 1f);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the wx0x positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx0x(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 5, 0, 5).
                r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the wx0x positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx0x(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 5, 0, 5) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].x);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the wx0y positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx0y(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 5, 0, 6).
                r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the wx0y positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx0y(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 5, 0, 6) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].y);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the wx0z positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx0z(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 5, 0, 7).
                r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Assigns a float4 by reference to a new float4 that contains the wx0z positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx0z(Vector4[] v, ref Vector4[] r) {
            for (int i = 0; i < v.Length; i++) {
                // Writes (8, 5, 0, 7) for (5, 6, 7, 8), matching the returning overload.
                r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].z);
            }
            return r;
        }

        /// <summary>
        /// Returns a float4 as a new float4 that contains the wx0w positions from the original float4
        /// </summary>
        /// <returns>The new float4 with the new positions</returns>
        public static Vector4[] wx0w(Vector4[] v) {
            Vector4[] r = new Vector4[v.Length];
            for (int i = 0; i < v.Length; i++) {
                // With v[i] = (5, 6, 7, 8) this gives (8, 5, 0, 8).
                r[i] = new Vector4(v[i].w, v[i].x, 0f, v[i].w);
            }
            return r;
        }
    }
}
