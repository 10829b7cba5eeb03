/*
 * Builds, for each Vector4 in an array, a new Vector4 whose first component is always the source z
 * and whose other three are taken from the source x, y, z or w or set to the constant 0 or 1. Each
 * mapping comes as a pair of overloads. One allocates a fresh result array of v.Length elements.
 * The other writes into the caller's array r and returns that same array. The methods share no
 * state: each call reads only v and writes only its own result, so calls can run in any order.
 */
using UnityEngine;
namespace GARRAREX.Utils.Swizzles {
	public static partial class Swizzle {
		/// <summary>
		/// Allocates a result of v.Length elements and fills slot i from v[i] alone; for v[i] = (2,
		/// 3, 4, 5) the result is (4, 1, 3, 0). An empty v yields an empty array. A null v throws
		/// on v.Length before anything is allocated.
		/// </summary>
		public static Vector4[] z1y0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				// Slot i depends only on v[i], never on a neighbour, so element order has no
				// effect. The int literals 1 and 0 convert exactly to the float components.
				r[i] = new Vector4(v[i].z, 1, v[i].y, 0);
			}
			return r;
		}
		/// <summary>
		/// Writes into r instead of allocating. The loop is bounded by v.Length, not r.Length, so r
		/// must hold at least that many elements. Otherwise an IndexOutOfRangeException stops the
		/// loop part-way, with the earlier slots already overwritten. Slots past v.Length keep
		/// their old values.
		/// </summary>
		public static Vector4[] z1y0(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				// The same array can be passed as both v and r. All constructor arguments are read
				// from v[i] before the store into r[i], and no later iteration reads index i
				// again, so in-place use gives the same values as separate arrays.
				r[i] = new Vector4(v[i].z, 1, v[i].y, 0);
			}
			// r is never reassigned, so the returned reference is the caller's own array rather
			// than a new one.
			return r;
		}
		/// <summary>
		/// Differs from the previous pair only in the constant in the last slot: (2, 3, 4, 5)
		/// becomes (4, 1, 3, 1).
		/// </summary>
		public static Vector4[] z1y1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, 1);
			}
			return r;
		}
		public static Vector4[] z1y1(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, 1);
			}
			return r;
		}
		/// <summary>
		/// The last slot takes the source x, so the first and last source components trade ends:
		/// (2, 3, 4, 5) becomes (4, 1, 3, 2), and the source w is dropped.
		/// </summary>
		public static Vector4[] z1yx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// Same length rule as the other caller-supplied overloads: r needs at least v.Length
		/// slots.
		/// </summary>
		public static Vector4[] z1yx(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, v[i].x);
			}
			return r;
		}
		/// <summary>
		/// The source y fills both the third and fourth slots: (2, 3, 4, 5) becomes (4, 1, 3, 3).
		/// </summary>
		public static Vector4[] z1yy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, v[i].y);
			}
			return r;
		}
		public static Vector4[] z1yy(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// The source z appears in both the first and last slots: (2, 3, 4, 5) becomes (4, 1, 3,
		/// 4).
		/// </summary>
		public static Vector4[] z1yz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, v[i].z);
			}
			return r;
		}
		public static Vector4[] z1yz(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// The source y and w pass through in their own order after z and the constant: (2, 3, 4,
		/// 5) becomes (4, 1, 3, 5), and only the source x is lost.
		/// </summary>
		public static Vector4[] z1yw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, v[i].w);
			}
			return r;
		}
		public static Vector4[] z1yw(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].y, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// The source z fills slots one and three, and x, y and w are all discarded: (2, 3, 4, 5)
		/// becomes (4, 1, 4, 0).
		/// </summary>
		public static Vector4[] z1z0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, 0);
			}
			return r;
		}
		public static Vector4[] z1z0(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, 0);
			}
			return r;
		}
		public static Vector4[] z1z1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, 1);
			}
			return r;
		}
		public static Vector4[] z1z1(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, 1);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 1, 4, 2): z twice, then the source x moved to the end.
		/// </summary>
		public static Vector4[] z1zx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] z1zx(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] z1zy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].y);
			}
			return r;
		}
		public static Vector4[] z1zy(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// Three of the four slots hold the source z: (2, 3, 4, 5) becomes (4, 1, 4, 4).
		/// </summary>
		public static Vector4[] z1zz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].z);
			}
			return r;
		}
		public static Vector4[] z1zz(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 1, 4, 5); the source w stays in the last slot, as in the
		/// original vector.
		/// </summary>
		public static Vector4[] z1zw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].w);
			}
			return r;
		}
		public static Vector4[] z1zw(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].z, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// The third slot now takes the source w instead of y or z: (2, 3, 4, 5) becomes (4, 1, 5,
		/// 0).
		/// </summary>
		public static Vector4[] z1w0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, 0);
			}
			return r;
		}
		public static Vector4[] z1w0(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, 0);
			}
			return r;
		}
		public static Vector4[] z1w1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, 1);
			}
			return r;
		}
		public static Vector4[] z1w1(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, 1);
			}
			return r;
		}
		/// <summary>
		/// Both ends of the source vector move inward or outward: (2, 3, 4, 5) becomes (4, 1, 5,
		/// 2).
		/// </summary>
		public static Vector4[] z1wx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, v[i].x);
			}
			return r;
		}
		public static Vector4[] z1wx(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, v[i].x);
			}
			return r;
		}
		public static Vector4[] z1wy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, v[i].y);
			}
			return r;
		}
		public static Vector4[] z1wy(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 1, 5, 4): z appears first and last, with w between.
		/// </summary>
		public static Vector4[] z1wz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, v[i].z);
			}
			return r;
		}
		public static Vector4[] z1wz(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// The source w fills both trailing slots: (2, 3, 4, 5) becomes (4, 1, 5, 5).
		/// </summary>
		public static Vector4[] z1ww(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// Last of the pairs whose second slot is the constant 1. Like the others, it reads v[i] in
		/// full before storing, so an aliased r is handled correctly.
		/// </summary>
		public static Vector4[] z1ww(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, 1, v[i].w, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// From here on, the second slot takes the source x instead of the constant 1. Here (2, 3,
		/// 4, 5) becomes (4, 2, 0, 0).
		/// </summary>
		public static Vector4[] zx00(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, 0);
			}
			return r;
		}
		public static Vector4[] zx00(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, 0);
			}
			return r;
		}
		public static Vector4[] zx01(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, 1);
			}
			return r;
		}
		public static Vector4[] zx01(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, 1);
			}
			return r;
		}
		/// <summary>
		/// The source x appears in both the second and last slots: (2, 3, 4, 5) becomes (4, 2, 0,
		/// 2).
		/// </summary>
		public static Vector4[] zx0x(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].x);
			}
			return r;
		}
		public static Vector4[] zx0x(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].x);
			}
			return r;
		}
		public static Vector4[] zx0y(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].y);
			}
			return r;
		}
		public static Vector4[] zx0y(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].y);
			}
			return r;
		}
		public static Vector4[] zx0z(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].z);
			}
			return r;
		}
		public static Vector4[] zx0z(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 2, 0, 5); the source y is dropped and w keeps its position.
		/// </summary>
		public static Vector4[] zx0w(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].w);
			}
			return r;
		}
		public static Vector4[] zx0w(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 0, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// The constants swap relative to the zx01 pair: (2, 3, 4, 5) becomes (4, 2, 1, 0).
		/// </summary>
		public static Vector4[] zx10(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, 0);
			}
			return r;
		}
		public static Vector4[] zx10(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, 0);
			}
			return r;
		}
		public static Vector4[] zx11(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, 1);
			}
			return r;
		}
		public static Vector4[] zx11(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, 1);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 2, 1, 2), with the source x repeated around the constant.
		/// </summary>
		public static Vector4[] zx1x(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].x);
			}
			return r;
		}
		public static Vector4[] zx1x(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].x);
			}
			return r;
		}
		public static Vector4[] zx1y(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].y);
			}
			return r;
		}
		public static Vector4[] zx1y(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].y);
			}
			return r;
		}
		public static Vector4[] zx1z(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].z);
			}
			return r;
		}
		public static Vector4[] zx1z(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 2, 1, 5): the third slot is fixed at 1 while w passes through.
		/// </summary>
		public static Vector4[] zx1w(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].w);
			}
			return r;
		}
		public static Vector4[] zx1w(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, 1, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// The source x fills slots two and three: (2, 3, 4, 5) becomes (4, 2, 2, 0).
		/// </summary>
		public static Vector4[] zxx0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, 0);
			}
			return r;
		}
		public static Vector4[] zxx0(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, 0);
			}
			return r;
		}
		public static Vector4[] zxx1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, 1);
			}
			return r;
		}
		public static Vector4[] zxx1(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, 1);
			}
			return r;
		}
		/// <summary>
		/// Only the source z and x survive, with x three times: (2, 3, 4, 5) becomes (4, 2, 2, 2).
		/// </summary>
		public static Vector4[] zxxx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].x);
			}
			return r;
		}
		public static Vector4[] zxxx(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].x);
			}
			return r;
		}
		public static Vector4[] zxxy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].y);
			}
			return r;
		}
		public static Vector4[] zxxy(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].y);
			}
			return r;
		}
		public static Vector4[] zxxz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].z);
			}
			return r;
		}
		public static Vector4[] zxxz(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].z);
			}
			return r;
		}
		public static Vector4[] zxxw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].w);
			}
			return r;
		}
		public static Vector4[] zxxw(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].x, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// The first three source components shift one place to the right with wraparound, and the
		/// last slot is 0: (2, 3, 4, 5) becomes (4, 2, 3, 0).
		/// </summary>
		public static Vector4[] zxy0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, 0);
			}
			return r;
		}
		public static Vector4[] zxy0(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, 0);
			}
			return r;
		}
		public static Vector4[] zxy1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, 1);
			}
			return r;
		}
		public static Vector4[] zxy1(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, 1);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 2, 3, 2): the same shift as zxy0, with the source x also copied
		/// into the last slot.
		/// </summary>
		public static Vector4[] zxyx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].x);
			}
			return r;
		}
		public static Vector4[] zxyx(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].x);
			}
			return r;
		}
		public static Vector4[] zxyy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].y);
			}
			return r;
		}
		public static Vector4[] zxyy(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].y);
			}
			return r;
		}
		public static Vector4[] zxyz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].z);
			}
			return r;
		}
		public static Vector4[] zxyz(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// Every source component appears exactly once, so this pair only reorders: (2, 3, 4, 5)
		/// becomes (4, 2, 3, 5). The source w keeps its slot.
		/// </summary>
		public static Vector4[] zxyw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// Because slot i reads only v[i] before writing r[i], passing one array as both v and r
		/// reorders it in place without a temporary array.
		/// </summary>
		public static Vector4[] zxyw(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].y, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// The source z fills slots one and three around x: (2, 3, 4, 5) becomes (4, 2, 4, 0).
		/// </summary>
		public static Vector4[] zxz0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, 0);
			}
			return r;
		}
		public static Vector4[] zxz0(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, 0);
			}
			return r;
		}
		public static Vector4[] zxz1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, 1);
			}
			return r;
		}
		public static Vector4[] zxz1(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, 1);
			}
			return r;
		}
		/// <summary>
		/// A repeating pair of the source z and x: (2, 3, 4, 5) becomes (4, 2, 4, 2).
		/// </summary>
		public static Vector4[] zxzx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] zxzx(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].x);
			}
			return r;
		}
		public static Vector4[] zxzy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].y);
			}
			return r;
		}
		public static Vector4[] zxzy(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].y);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 2, 4, 4): the source z in three slots, with x second.
		/// </summary>
		public static Vector4[] zxzz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].z);
			}
			return r;
		}
		public static Vector4[] zxzz(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].z);
			}
			return r;
		}
		/// <summary>
		/// (2, 3, 4, 5) becomes (4, 2, 4, 5): z repeated, x second, and w left in the last slot.
		/// </summary>
		public static Vector4[] zxzw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].w);
			}
			return r;
		}
		/// <summary>
		/// As with every caller-supplied overload, r must have at least v.Length slots. A shorter r
		/// throws after partial writes, and a null r throws on the first store if v is non-empty.
		/// </summary>
		public static Vector4[] zxzw(Vector4[] v, ref Vector4[] r){
			for(int i=0; i<v.Length; i++){
				r[i] = new Vector4(v[i].z, v[i].x, v[i].z, v[i].w);
			}
			return r;
		}
	}
}
