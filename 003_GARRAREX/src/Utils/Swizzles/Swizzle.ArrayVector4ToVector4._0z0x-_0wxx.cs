/*
 * Builds arrays of Vector4 by rearranging the components of each input vector and filling some
 * slots with the constants 0 or 1, one method per pattern. The characters after the underscore
 * give the result's x, y, z and w in order: a digit is that constant, and a letter copies that
 * component of the source element. Most patterns come as a pair. One overload allocates a fresh
 * array of v.Length; the other writes into a caller-supplied r and returns that same array, so
 * repeated calls can reuse one buffer. Every method here sets the result's x to 0 and its y to the
 * source z or w.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
	public static partial class Swizzle {
		/// <summary>
		/// Writes into r instead of allocating, so r must already hold at least v.Length elements.
		/// If it is shorter, the loop throws IndexOutOfRangeException partway through, after the
		/// earlier slots have been written. Slots of r past v.Length keep their old values. For
		/// v[a] = (1, 2, 3, 4) the slot becomes (0, 3, 0, 1).
		/// </summary>
		public static Vector4[] _0z0x(Vector4[] v, ref Vector4[] r) {
			// The loop bound comes from v, not r. An empty v leaves r untouched and returns it as
			// is, and a null v throws NullReferenceException before any write.
			for (int a = 0; a < v.Length; a++) {
				// Both components are read from v[a] before the new vector is stored into r[a],
				// and no other index is read. Passing the same array as v and r therefore swizzles
				// it in place without corrupting later elements.
				r[a] = new Vector4(0, v[a].z, 0, v[a].x);
			}
			// Returns the same array the caller passed, so the call can be chained or used in an
			// expression while the buffer is still reused.
			return r;
		}
		/// <summary>
		/// Allocating overload: the result has exactly v.Length elements, so an empty input yields
		/// an empty array rather than null. For v[a] = (1, 2, 3, 4) the slot becomes (0, 3, 0, 2).
		/// </summary>
		public static Vector4[] _0z0y(Vector4[] v) {
			// A fresh array per call leaves the input unmodified, at the cost of one allocation
			// per call; the ref overload below avoids that allocation when the pattern runs often.
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 0, v[a].y);
			}
			return r;
		}
		/// <summary>
		/// Gives the same values as the allocating _0z0y, but the caller owns r and must size it to
		/// at least v.Length.
		/// </summary>
		public static Vector4[] _0z0y(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 0, v[a].y);
			}
			return r;
		}
		/// <summary>
		/// Copies the source z into both y and w, so (1, 2, 3, 4) becomes (0, 3, 0, 3).
		/// </summary>
		public static Vector4[] _0z0z(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 0, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0z0z(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 0, v[a].z);
			}
			return r;
		}
		/// <summary>
		/// Keeps w in its own slot while moving z to y: (1, 2, 3, 4) becomes (0, 3, 0, 4).
		/// </summary>
		public static Vector4[] _0z0w(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 0, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// Like the other ref overloads, writes only indices 0 through v.Length - 1 of r, so a
		/// longer buffer keeps stale data in its tail.
		/// </summary>
		public static Vector4[] _0z0w(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 0, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// Reads no source component except z, so results depend only on v[a].z: (1, 2, 3, 4)
		/// becomes (0, 3, 1, 0).
		/// </summary>
		public static Vector4[] _0z10(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, 0);
			}
			return r;
		}
		public static Vector4[] _0z10(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, 0);
			}
			return r;
		}
		/// <summary>
		/// (1, 2, 3, 4) becomes (0, 3, 1, 1); the last two slots are 1 whatever the input.
		/// </summary>
		public static Vector4[] _0z11(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, 1);
			}
			return r;
		}
		public static Vector4[] _0z11(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, 1);
			}
			return r;
		}
		/// <summary>
		/// Puts the constant 1 in z and a source component in w; for example, (5, 6, 7, 8) becomes
		/// (0, 7, 1, 5).
		/// </summary>
		public static Vector4[] _0z1x(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0z1x(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0z1y(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0z1y(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0z1z(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0z1z(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0z1w(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, v[a].w);
			}
			return r;
		}
		public static Vector4[] _0z1w(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, 1, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// Here the z slot copies a source component as well; _0zx0 maps (5, 6, 7, 8) to (0, 7, 5,
		/// 0).
		/// </summary>
		public static Vector4[] _0zx0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, 0);
			}
			return r;
		}
		public static Vector4[] _0zx0(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, 0);
			}
			return r;
		}
		/// <summary>
		/// The constant 1 in w gives (0, 7, 5, 1) for (5, 6, 7, 8).
		/// </summary>
		public static Vector4[] _0zx1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, 1);
			}
			return r;
		}
		public static Vector4[] _0zx1(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, 1);
			}
			return r;
		}
		/// <summary>
		/// Reads x twice into z and w: (5, 6, 7, 8) becomes (0, 7, 5, 5).
		/// </summary>
		public static Vector4[] _0zxx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0zxx(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, v[a].x);
			}
			return r;
		}
		/// <summary>
		/// Drops w and places x and y after z: (5, 6, 7, 8) becomes (0, 7, 5, 6).
		/// </summary>
		public static Vector4[] _0zxy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0zxy(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0zxz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0zxz(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, v[a].z);
			}
			return r;
		}
		/// <summary>
		/// Source w stays in w while x moves to z: (5, 6, 7, 8) becomes (0, 7, 5, 8).
		/// </summary>
		public static Vector4[] _0zxw(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, v[a].w);
			}
			return r;
		}
		public static Vector4[] _0zxw(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].x, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 7, 6, 0); y shifts one slot right.
		/// </summary>
		public static Vector4[] _0zy0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, 0);
			}
			return r;
		}
		public static Vector4[] _0zy0(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, 0);
			}
			return r;
		}
		public static Vector4[] _0zy1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, 1);
			}
			return r;
		}
		public static Vector4[] _0zy1(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, 1);
			}
			return r;
		}
		/// <summary>
		/// Reverses x, y and z behind a leading 0: (5, 6, 7, 8) becomes (0, 7, 6, 5).
		/// </summary>
		public static Vector4[] _0zyx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0zyx(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0zyy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0zyy(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, v[a].y);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 7, 6, 7), with z appearing in both y and w.
		/// </summary>
		public static Vector4[] _0zyz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0zyz(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0zyw(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, v[a].w);
			}
			return r;
		}
		public static Vector4[] _0zyw(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].y, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// Repeats z in y and z: (5, 6, 7, 8) becomes (0, 7, 7, 0).
		/// </summary>
		public static Vector4[] _0zz0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, 0);
			}
			return r;
		}
		public static Vector4[] _0zz0(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, 0);
			}
			return r;
		}
		public static Vector4[] _0zz1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, 1);
			}
			return r;
		}
		public static Vector4[] _0zz1(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, 1);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 7, 7, 5).
		/// </summary>
		public static Vector4[] _0zzx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0zzx(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0zzy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0zzy(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, v[a].y);
			}
			return r;
		}
		/// <summary>
		/// All three non-constant slots take v[a].z, so (5, 6, 7, 8) becomes (0, 7, 7, 7).
		/// </summary>
		public static Vector4[] _0zzz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0zzz(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0zzw(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, v[a].w);
			}
			return r;
		}
		public static Vector4[] _0zzw(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].z, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 7, 8, 0); the source w moves forward to z.
		/// </summary>
		public static Vector4[] _0zw0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, 0);
			}
			return r;
		}
		public static Vector4[] _0zw0(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, 0);
			}
			return r;
		}
		public static Vector4[] _0zw1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, 1);
			}
			return r;
		}
		public static Vector4[] _0zw1(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, 1);
			}
			return r;
		}
		/// <summary>
		/// Source x lands in w: (5, 6, 7, 8) becomes (0, 7, 8, 5).
		/// </summary>
		public static Vector4[] _0zwx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0zwx(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, v[a].x);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 7, 8, 6).
		/// </summary>
		public static Vector4[] _0zwy(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0zwy(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0zwz(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0zwz(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, v[a].z);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 7, 8, 8); this is the last pattern with the source z in y.
		/// </summary>
		public static Vector4[] _0zww(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, v[a].w);
			}
			return r;
		}
		public static Vector4[] _0zww(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].z, v[a].w, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// From here y takes the source w instead of z. _0w00 maps (5, 6, 7, 8) to (0, 8, 0, 0), so
		/// only v[a].w affects the result.
		/// </summary>
		public static Vector4[] _0w00(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, 0);
			}
			return r;
		}
		public static Vector4[] _0w00(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, 0);
			}
			return r;
		}
		public static Vector4[] _0w01(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, 1);
			}
			return r;
		}
		public static Vector4[] _0w01(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, 1);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 8, 0, 5).
		/// </summary>
		public static Vector4[] _0w0x(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0w0x(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0w0y(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0w0y(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0w0z(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0w0z(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, v[a].z);
			}
			return r;
		}
		/// <summary>
		/// The source w fills both y and w: (5, 6, 7, 8) becomes (0, 8, 0, 8).
		/// </summary>
		public static Vector4[] _0w0w(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, v[a].w);
			}
			return r;
		}
		public static Vector4[] _0w0w(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 0, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 8, 1, 0).
		/// </summary>
		public static Vector4[] _0w10(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, 0);
			}
			return r;
		}
		public static Vector4[] _0w10(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, 0);
			}
			return r;
		}
		public static Vector4[] _0w11(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, 1);
			}
			return r;
		}
		public static Vector4[] _0w11(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, 1);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 8, 1, 5).
		/// </summary>
		public static Vector4[] _0w1x(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0w1x(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, v[a].x);
			}
			return r;
		}
		public static Vector4[] _0w1y(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0w1y(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, v[a].y);
			}
			return r;
		}
		public static Vector4[] _0w1z(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, v[a].z);
			}
			return r;
		}
		public static Vector4[] _0w1z(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, v[a].z);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 8, 1, 8).
		/// </summary>
		public static Vector4[] _0w1w(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, v[a].w);
			}
			return r;
		}
		public static Vector4[] _0w1w(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, 1, v[a].w);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 8, 5, 0).
		/// </summary>
		public static Vector4[] _0wx0(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, v[a].x, 0);
			}
			return r;
		}
		public static Vector4[] _0wx0(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, v[a].x, 0);
			}
			return r;
		}
		public static Vector4[] _0wx1(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, v[a].x, 1);
			}
			return r;
		}
		public static Vector4[] _0wx1(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, v[a].x, 1);
			}
			return r;
		}
		/// <summary>
		/// (5, 6, 7, 8) becomes (0, 8, 5, 5).
		/// </summary>
		public static Vector4[] _0wxx(Vector4[] v) {
			Vector4[] r = new Vector4[v.Length];
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, v[a].x, v[a].x);
			}
			return r;
		}
		/// <summary>
		/// The sizing rule holds here too: if r is shorter than v, the call throws after the
		/// earlier slots are written. Using it in place with r equal to v works because only v[a]
		/// feeds r[a].
		/// </summary>
		public static Vector4[] _0wxx(Vector4[] v, ref Vector4[] r) {
			for (int a = 0; a < v.Length; a++) {
				r[a] = new Vector4(0, v[a].w, v[a].x, v[a].x);
			}
			return r;
		}
	}
}
