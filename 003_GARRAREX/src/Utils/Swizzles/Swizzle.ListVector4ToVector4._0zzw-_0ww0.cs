/*
 * Rearranges lists of Unity Vector4 values one element at a time. Every method here builds, for
 * each input element, a Vector4 whose first component is the constant 0 and whose other three are
 * the constants 0 or 1 or copies of that element's x, y, z or w, in the order spelled after the
 * underscore in the method name. Most names come in pairs: one overload returns a new list, and
 * the other writes into a caller-supplied list at the same indices and returns it. No method keeps
 * state, so calls need no particular order.
 */
using UnityEngine;
using System.Collections.Generic;
namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        #region golf0
        /// <summary>
        /// Overwrites r[0] through r[v.Count-1] with (0, z, z, w) taken from the matching element
        /// of v, then returns that same r. For example, (1,2,3,4) is stored as (0,3,3,4). r must
        /// already hold at least v.Count items, or the List indexer throws
        /// ArgumentOutOfRangeException. Items in r past v.Count keep their old values, and an empty
        /// v leaves r untouched.
        /// </summary>
        public static List<Vector4> _0zzw(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].z, v[i].z, v[i].w); } return r; }
		/// <summary>
		/// The capacity is set to v.Count up front, so the Add calls never regrow the list. Values
		/// are appended in input order, so output index i always matches input index i. An empty v
		/// gives an empty list, and a null v throws at v.Count. Example: (1,2,3,4) becomes
		/// (0,3,4,0).
		/// </summary>
		public static List<Vector4> _0zw0(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].z, v[i].w, 0));return t;}
		/// <summary>
		/// The same list may be passed as both v and r to rewrite it in place, because step i reads
		/// only v[i] to build the new value before assigning r[i]. Indexing a List&lt;Vector4&gt;
		/// yields a copy of the struct, so reading components never alters v.
		/// </summary>
		public static List<Vector4> _0zw0(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].z, v[i].w, 0); } return r; }
		/// <summary>
		/// The constant 1 fills w, so (1,2,3,4) becomes (0,3,4,1).
		/// </summary>
		public static List<Vector4> _0zw1(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].z, v[i].w, 1));return t;}
		public static List<Vector4> _0zw1(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].z, v[i].w, 1); } return r; }
		/// <summary>
		/// Source x moves to the last slot: (5,6,7,8) becomes (0,7,8,5).
		/// </summary>
		public static List<Vector4> _0zwx(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].z, v[i].w, v[i].x));return t;}
		public static List<Vector4> _0zwx(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].z, v[i].w, v[i].x); } return r; }
		public static List<Vector4> _0zwy(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].z, v[i].w, v[i].y));return t;}
		public static List<Vector4> _0zwy(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].z, v[i].w, v[i].y); } return r; }
		/// <summary>
		/// Source z is read twice, for the second and last slots: (5,6,7,8) becomes (0,7,8,7).
		/// </summary>
		public static List<Vector4> _0zwz(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].z, v[i].w, v[i].z));return t;}
		public static List<Vector4> _0zwz(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].z, v[i].w, v[i].z); } return r; }
		public static List<Vector4> _0zww(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].z, v[i].w, v[i].w));return t;}
		/// <summary>
		/// The returned reference is r itself, so a caller can use the call as an expression
		/// without holding a second list.
		/// </summary>
		public static List<Vector4> _0zww(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].z, v[i].w, v[i].w); } return r; }
		/// <summary>
		/// Only source w survives, moved into y, and the rest is zeroed: (1,2,3,4) becomes
		/// (0,4,0,0).
		/// </summary>
		public static List<Vector4> _0w00(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 0, 0));return t;}
		public static List<Vector4> _0w00(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 0, 0); } return r; }
		public static List<Vector4> _0w01(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 0, 1));return t;}
		public static List<Vector4> _0w01(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 0, 1); } return r; }
		/// <summary>
		/// Source x lands in w while z stays 0: (5,6,7,8) becomes (0,8,0,5).
		/// </summary>
		public static List<Vector4> _0w0x(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 0, v[i].x));return t;}
		public static List<Vector4> _0w0x(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 0, v[i].x); } return r; }
		public static List<Vector4> _0w0y(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 0, v[i].y));return t;}
		public static List<Vector4> _0w0y(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 0, v[i].y); } return r; }
		public static List<Vector4> _0w0z(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 0, v[i].z));return t;}
		public static List<Vector4> _0w0z(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 0, v[i].z); } return r; }
		public static List<Vector4> _0w0w(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 0, v[i].w));return t;}
		/// <summary>
		/// As with every ref overload here, r is never resized: a shorter r throws partway through,
		/// after earlier indices have already been overwritten.
		/// </summary>
		public static List<Vector4> _0w0w(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 0, v[i].w); } return r; }
		public static List<Vector4> _0w10(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 1, 0));return t;}
		public static List<Vector4> _0w10(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 1, 0); } return r; }
		public static List<Vector4> _0w11(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 1, 1));return t;}
		public static List<Vector4> _0w11(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 1, 1); } return r; }
		public static List<Vector4> _0w1x(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 1, v[i].x));return t;}
		public static List<Vector4> _0w1x(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 1, v[i].x); } return r; }
		/// <summary>
		/// (5,6,7,8) becomes (0,8,1,6), because source y goes to w.
		/// </summary>
		public static List<Vector4> _0w1y(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 1, v[i].y));return t;}
		public static List<Vector4> _0w1y(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 1, v[i].y); } return r; }
		public static List<Vector4> _0w1z(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 1, v[i].z));return t;}
		public static List<Vector4> _0w1z(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 1, v[i].z); } return r; }
		public static List<Vector4> _0w1w(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, 1, v[i].w));return t;}
		public static List<Vector4> _0w1w(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, 1, v[i].w); } return r; }
		/// <summary>
		/// The third component now copies source x: (5,6,7,8) becomes (0,8,5,0).
		/// </summary>
		public static List<Vector4> _0wx0(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].x, 0));return t;}
		public static List<Vector4> _0wx0(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].x, 0); } return r; }
		public static List<Vector4> _0wx1(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].x, 1));return t;}
		public static List<Vector4> _0wx1(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].x, 1); } return r; }
		public static List<Vector4> _0wxx(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].x, v[i].x));return t;}
		public static List<Vector4> _0wxx(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].x, v[i].x); } return r; }
		/// <summary>
		/// Source z is dropped and the remaining three components shift right by one: (1,2,3,4)
		/// becomes (0,4,1,2).
		/// </summary>
		public static List<Vector4> _0wxy(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].x, v[i].y));return t;}
		public static List<Vector4> _0wxy(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].x, v[i].y); } return r; }
		public static List<Vector4> _0wxz(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].x, v[i].z));return t;}
		public static List<Vector4> _0wxz(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].x, v[i].z); } return r; }
		public static List<Vector4> _0wxw(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].x, v[i].w));return t;}
		/// <summary>
		/// Source w appears twice, in y and w: (5,6,7,8) becomes (0,8,5,8).
		/// </summary>
		public static List<Vector4> _0wxw(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].x, v[i].w); } return r; }
		public static List<Vector4> _0wy0(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].y, 0));return t;}
		public static List<Vector4> _0wy0(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].y, 0); } return r; }
		public static List<Vector4> _0wy1(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].y, 1));return t;}
		public static List<Vector4> _0wy1(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].y, 1); } return r; }
		/// <summary>
		/// Source w, y and x fill y, z and w: (1,2,3,4) becomes (0,4,2,1).
		/// </summary>
		public static List<Vector4> _0wyx(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].y, v[i].x));return t;}
		public static List<Vector4> _0wyx(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].y, v[i].x); } return r; }
		public static List<Vector4> _0wyy(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].y, v[i].y));return t;}
		public static List<Vector4> _0wyy(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].y, v[i].y); } return r; }
		public static List<Vector4> _0wyz(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].y, v[i].z));return t;}
		public static List<Vector4> _0wyz(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].y, v[i].z); } return r; }
		/// <summary>
		/// (5,6,7,8) becomes (0,8,6,8), because y sits between two copies of w.
		/// </summary>
		public static List<Vector4> _0wyw(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].y, v[i].w));return t;}
		public static List<Vector4> _0wyw(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].y, v[i].w); } return r; }
		public static List<Vector4> _0wz0(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].z, 0));return t;}
		public static List<Vector4> _0wz0(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].z, 0); } return r; }
		public static List<Vector4> _0wz1(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].z, 1));return t;}
		public static List<Vector4> _0wz1(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].z, 1); } return r; }
		public static List<Vector4> _0wzx(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].z, v[i].x));return t;}
		public static List<Vector4> _0wzx(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].z, v[i].x); } return r; }
		/// <summary>
		/// Source y, z and w are written back in reverse order, with x dropped: (1,2,3,4) becomes
		/// (0,4,3,2).
		/// </summary>
		public static List<Vector4> _0wzy(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].z, v[i].y));return t;}
		public static List<Vector4> _0wzy(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].z, v[i].y); } return r; }
		public static List<Vector4> _0wzz(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].z, v[i].z));return t;}
		/// <summary>
		/// Any null v throws at v.Count before r is touched, whereas a null r throws on the first
		/// assignment only when v is non-empty.
		/// </summary>
		public static List<Vector4> _0wzz(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].z, v[i].z); } return r; }
		public static List<Vector4> _0wzw(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].z, v[i].w));return t;}
		public static List<Vector4> _0wzw(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].z, v[i].w); } return r; }
		/// <summary>
		/// Source w is copied into both y and z: (1,2,3,4) becomes (0,4,4,0).
		/// </summary>
		public static List<Vector4> _0ww0(List<Vector4> v){List<Vector4> t=new List<Vector4>(v.Count);for(int i=0;i < v.Count;++i) t.Add( new Vector4(0, v[i].w, v[i].w, 0));return t;}
		/// <summary>
		/// This behaves like the pair above but writes into r: (5,6,7,8) is stored as (0,8,8,0) at
		/// the same index, and r is returned.
		/// </summary>
		public static List<Vector4> _0ww0(List<Vector4> v, ref List<Vector4> r) {for(int i = 0; i < v.Count; ++i) {r[i] = new Vector4(0, v[i].w, v[i].w, 0); } return r; }
					#endregion
	}
}
