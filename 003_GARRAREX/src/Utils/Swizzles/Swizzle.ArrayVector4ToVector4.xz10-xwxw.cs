/*
 * Builds Vector4 arrays by picking components from each element of a Vector4 array, one method per
 * output pattern; in every pattern here the first output component is the source x and the second
 * is the source z or w. Most patterns come in two forms: one allocates a result of v.Length, and
 * one fills a caller-supplied array r and returns that same array. Output element i depends only
 * on input element i, so each loop makes one forward pass and no state is kept between calls.
 * Digits in a pattern become the constant components 0 or 1.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles{
	public static partial class Swizzle {

		//v.xz10
		public static Vector4[] xz10(Vector4[] v, ref Vector4[] r){
			// r is neither sized nor checked: it must hold at least v.Length elements, or the
			// write throws IndexOutOfRangeException partway through with earlier slots already
			// overwritten. Any slots past v.Length keep their old values.
			for(var i=0; i < v.Length; i++) {
				// Example: v[i] = (5,6,7,8) gives (5,7,1,0). The source y and w are dropped, and
				// the int literals 1 and 0 become float components.
				r[i] = new Vector4(v[i].x,v[i].z,1,0);
			}
			// r is never reassigned, so the caller's variable still refers to the array it passed,
			// now filled. With an empty v the loop is skipped and r comes back untouched, even
			// when it is null.
			return r;
		}

		//v.xz11
		public static Vector4[] xz11(Vector4[] v){
			// A fresh array of exactly v.Length is allocated on every call, so the input is not
			// modified. A null v throws NullReferenceException here, before any work is done.
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,1,1).
				r[i] = new Vector4(v[i].x,v[i].z,1,1);
			}
			// An empty input yields an empty, non-null array rather than null.
			return r;
		}
		public static Vector4[] xz11(Vector4[] v, ref Vector4[] r){
			// Each pass reads only v[i] and writes only r[i], and all constructor arguments are
			// read before the store. So v and r may be the same array, which turns the call into
			// an in-place rewrite.
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,1,1);
			}
			return r;
		}

		//v.xz1x
		public static Vector4[] xz1x(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// The source x is used twice, in the first and last slots: (5,6,7,8) becomes
				// (5,7,1,5).
				r[i] = new Vector4(v[i].x,v[i].z,1,v[i].x);
			}
			return r;
		}
		public static Vector4[] xz1x(Vector4[] v, ref Vector4[] r){
			// With a null r and a non-empty v, the first store throws NullReferenceException.
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,1,v[i].x);
			}
			return r;
		}

		//v.xz1y
		public static Vector4[] xz1y(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// The source y moves to the last slot: (5,6,7,8) becomes (5,7,1,6).
				r[i] = new Vector4(v[i].x,v[i].z,1,v[i].y);
			}
			return r;
		}
		public static Vector4[] xz1y(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,1,v[i].y);
			}
			return r;
		}

		//v.xz1z
		public static Vector4[] xz1z(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// The source z fills both the second and last slots: (5,6,7,8) becomes (5,7,1,7).
				r[i] = new Vector4(v[i].x,v[i].z,1,v[i].z);
			}
			return r;
		}
		public static Vector4[] xz1z(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,1,v[i].z);
			}
			return r;
		}

		//v.xz1w
		public static Vector4[] xz1w(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// w stays in the fourth slot while y is replaced by 1: (5,6,7,8) becomes
				// (5,7,1,8).
				r[i] = new Vector4(v[i].x,v[i].z,1,v[i].w);
			}
			return r;
		}
		public static Vector4[] xz1w(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,1,v[i].w);
			}
			return r;
		}

		//v.xzx0
		public static Vector4[] xzx0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,5,0). The third slot copies x rather than a
				// constant.
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,0);
			}
			return r;
		}
		public static Vector4[] xzx0(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,0);
			}
			return r;
		}

		//v.xzx1
		public static Vector4[] xzx1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,5,1).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,1);
			}
			return r;
		}
		public static Vector4[] xzx1(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,1);
			}
			return r;
		}

		//v.xzxx
		public static Vector4[] xzxx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Three slots repeat x: (5,6,7,8) becomes (5,7,5,5).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,v[i].x);
			}
			return r;
		}
		public static Vector4[] xzxx(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,v[i].x);
			}
			return r;
		}

		//v.xzxy
		public static Vector4[] xzxy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,v[i].y);
			}
			return r;
		}
		public static Vector4[] xzxy(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				// Because the output is built from copies of v[i]'s fields, r[i] holds its own
				// Vector4 value, and later changes to v do not reach it. Example: (5,6,7,8)
				// becomes (5,7,5,6).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,v[i].y);
			}
			return r;
		}

		//v.xzxz
		public static Vector4[] xzxz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// The x,z pair is repeated: (5,6,7,8) becomes (5,7,5,7).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,v[i].z);
			}
			return r;
		}
		public static Vector4[] xzxz(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,v[i].z);
			}
			return r;
		}

		//v.xzxw
		public static Vector4[] xzxw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,5,8).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,v[i].w);
			}
			return r;
		}
		public static Vector4[] xzxw(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].x,v[i].w);
			}
			return r;
		}

		//v.xzy0
		public static Vector4[] xzy0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// y and z trade places and w becomes 0: (5,6,7,8) becomes (5,7,6,0).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,0);
			}
			return r;
		}
		public static Vector4[] xzy0(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,0);
			}
			return r;
		}

		//v.xzy1
		public static Vector4[] xzy1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,6,1).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,1);
			}
			return r;
		}
		public static Vector4[] xzy1(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,1);
			}
			return r;
		}

		//v.xzyx
		public static Vector4[] xzyx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,6,5).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,v[i].x);
			}
			return r;
		}
		public static Vector4[] xzyx(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,v[i].x);
			}
			return r;
		}

		//v.xzyy
		public static Vector4[] xzyy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,6,6).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,v[i].y);
			}
			return r;
		}
		public static Vector4[] xzyy(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,v[i].y);
			}
			return r;
		}

		//v.xzyz
		public static Vector4[] xzyz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,6,7).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,v[i].z);
			}
			return r;
		}
		public static Vector4[] xzyz(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,v[i].z);
			}
			return r;
		}

		//v.xzyw
		public static Vector4[] xzyw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Only y and z are swapped, so no component is lost: (5,6,7,8) becomes (5,7,6,8).
				// xzwy is the only other pattern here that keeps all four source components.
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,v[i].w);
			}
			return r;
		}
		public static Vector4[] xzyw(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].y,v[i].w);
			}
			return r;
		}

		//v.xzz0
		public static Vector4[] xzz0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,7,0).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,0);
			}
			return r;
		}
		public static Vector4[] xzz0(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,0);
			}
			return r;
		}

		//v.xzz1
		public static Vector4[] xzz1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,7,1).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,1);
			}
			return r;
		}
		public static Vector4[] xzz1(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,1);
			}
			return r;
		}

		//v.xzzx
		public static Vector4[] xzzx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,7,5).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,v[i].x);
			}
			return r;
		}
		public static Vector4[] xzzx(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,v[i].x);
			}
			return r;
		}

		//v.xzzy
		public static Vector4[] xzzy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,7,6).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,v[i].y);
			}
			return r;
		}
		public static Vector4[] xzzy(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,v[i].y);
			}
			return r;
		}

		//v.xzzz
		public static Vector4[] xzzz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// z fills three slots: (5,6,7,8) becomes (5,7,7,7).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,v[i].z);
			}
			return r;
		}
		public static Vector4[] xzzz(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,v[i].z);
			}
			return r;
		}

		//v.xzzw
		public static Vector4[] xzzw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,7,8).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,v[i].w);
			}
			return r;
		}
		public static Vector4[] xzzw(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].z,v[i].w);
			}
			return r;
		}

		//v.xzw0
		public static Vector4[] xzw0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// w moves into the third slot: (5,6,7,8) becomes (5,7,8,0).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,0);
			}
			return r;
		}
		public static Vector4[] xzw0(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,0);
			}
			return r;
		}

		//v.xzw1
		public static Vector4[] xzw1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,8,1).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,1);
			}
			return r;
		}
		public static Vector4[] xzw1(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,1);
			}
			return r;
		}

		//v.xzwx
		public static Vector4[] xzwx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,8,5).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,v[i].x);
			}
			return r;
		}
		public static Vector4[] xzwx(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,v[i].x);
			}
			return r;
		}

		//v.xzwy
		public static Vector4[] xzwy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// This rotates y, z and w left by one slot: (5,6,7,8) becomes (5,7,8,6).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,v[i].y);
			}
			return r;
		}
		public static Vector4[] xzwy(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,v[i].y);
			}
			return r;
		}

		//v.xzwz
		public static Vector4[] xzwz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,8,7).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,v[i].z);
			}
			return r;
		}
		public static Vector4[] xzwz(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,v[i].z);
			}
			return r;
		}

		//v.xzww
		public static Vector4[] xzww(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,7,8,8).
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,v[i].w);
			}
			return r;
		}
		public static Vector4[] xzww(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].z,v[i].w,v[i].w);
			}
			return r;
		}

		//v.xw00
		public static Vector4[] xw00(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// From here on, w takes the second slot. Both y and z are dropped: (5,6,7,8)
				// becomes (5,8,0,0).
				r[i] = new Vector4(v[i].x,v[i].w,0,0);
			}
			return r;
		}
		public static Vector4[] xw00(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,0,0);
			}
			return r;
		}

		//v.xw01
		public static Vector4[] xw01(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,0,1).
				r[i] = new Vector4(v[i].x,v[i].w,0,1);
			}
			return r;
		}
		public static Vector4[] xw01(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,0,1);
			}
			return r;
		}

		//v.xw0x
		public static Vector4[] xw0x(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,0,5).
				r[i] = new Vector4(v[i].x,v[i].w,0,v[i].x);
			}
			return r;
		}
		public static Vector4[] xw0x(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,0,v[i].x);
			}
			return r;
		}

		//v.xw0y
		public static Vector4[] xw0y(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,0,6).
				r[i] = new Vector4(v[i].x,v[i].w,0,v[i].y);
			}
			return r;
		}
		public static Vector4[] xw0y(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,0,v[i].y);
			}
			return r;
		}

		//v.xw0z
		public static Vector4[] xw0z(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,0,7).
				r[i] = new Vector4(v[i].x,v[i].w,0,v[i].z);
			}
			return r;
		}
		public static Vector4[] xw0z(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,0,v[i].z);
			}
			return r;
		}

		//v.xw0w
		public static Vector4[] xw0w(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,0,8).
				r[i] = new Vector4(v[i].x,v[i].w,0,v[i].w);
			}
			return r;
		}
		public static Vector4[] xw0w(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,0,v[i].w);
			}
			return r;
		}

		//v.xw10
		public static Vector4[] xw10(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,1,0).
				r[i] = new Vector4(v[i].x,v[i].w,1,0);
			}
			return r;
		}
		public static Vector4[] xw10(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,1,0);
			}
			return r;
		}

		//v.xw11
		public static Vector4[] xw11(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,1,1).
				r[i] = new Vector4(v[i].x,v[i].w,1,1);
			}
			return r;
		}
		public static Vector4[] xw11(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,1,1);
			}
			return r;
		}

		//v.xw1x
		public static Vector4[] xw1x(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,1,v[i].x);
			}
			return r;
		}
		public static Vector4[] xw1x(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,1,v[i].x);
			}
			return r;
		}

		//v.xw1y
		public static Vector4[] xw1y(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,1,6).
				r[i] = new Vector4(v[i].x,v[i].w,1,v[i].y);
			}
			return r;
		}
		public static Vector4[] xw1y(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,1,v[i].y);
			}
			return r;
		}

		//v.xw1z
		public static Vector4[] xw1z(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,1,7).
				r[i] = new Vector4(v[i].x,v[i].w,1,v[i].z);
			}
			return r;
		}
		public static Vector4[] xw1z(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,1,v[i].z);
			}
			return r;
		}

		//v.xw1w
		public static Vector4[] xw1w(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,1,v[i].w);
			}
			return r;
		}
		public static Vector4[] xw1w(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,1,v[i].w);
			}
			return r;
		}

		//v.xwx0
		public static Vector4[] xwx0(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,5,0).
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,0);
			}
			return r;
		}
		public static Vector4[] xwx0(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,0);
			}
			return r;
		}

		//v.xwx1
		public static Vector4[] xwx1(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,1);
			}
			return r;
		}
		public static Vector4[] xwx1(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,1);
			}
			return r;
		}

		//v.xwxx
		public static Vector4[] xwxx(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,5,5).
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,v[i].x);
			}
			return r;
		}
		public static Vector4[] xwxx(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,v[i].x);
			}
			return r;
		}

		//v.xwxy
		public static Vector4[] xwxy(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,v[i].y);
			}
			return r;
		}
		public static Vector4[] xwxy(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,v[i].y);
			}
			return r;
		}

		//v.xwxz
		public static Vector4[] xwxz(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// Example: (5,6,7,8) becomes (5,8,5,7).
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,v[i].z);
			}
			return r;
		}
		public static Vector4[] xwxz(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,v[i].z);
			}
			return r;
		}

		//v.xwxw
		public static Vector4[] xwxw(Vector4[] v){
			var r = new Vector4[v.Length];
			for(var i=0; i < v.Length; i++) {
				// The x,w pair is repeated: (5,6,7,8) becomes (5,8,5,8).
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,v[i].w);
			}
			return r;
		}
		public static Vector4[] xwxw(Vector4[] v, ref Vector4[] r){
			for(var i=0; i < v.Length; i++) {
				// As in every fill-in form here, the loop is bounded by v.Length and not by
				// r.Length, so a longer r keeps its tail unchanged.
				r[i] = new Vector4(v[i].x,v[i].w,v[i].x,v[i].w);
			}
			// The returned reference is the caller's r, so the result can be used in an expression
			// while the filled array is also reused in place.
			return r;
		}
	}
}
