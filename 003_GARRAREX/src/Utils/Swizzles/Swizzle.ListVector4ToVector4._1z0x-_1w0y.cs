/*
 * Rebuilds each element of a List of Vector4 from the input element at the same index. The first
 * component is set to 1. The second is the input's z, or its w in the last group. The third and
 * fourth are each 0, 1, or one of the input's x, y, z or w. Each layout has an allocating overload
 * that returns a fresh list of the same length, and most also have a ref overload that overwrites
 * the first v.Count slots of a list the caller supplies and returns that list. The methods share
 * no state and need no call order, and no output element depends on any input element but its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
        /// <summary>
        /// The new list's capacity is set to v.Count, so the Add calls in the loop never make it
        /// grow. Elements are appended in index order, so output index i comes from input index i.
        /// An empty v gives an empty list. A null v throws NullReferenceException at v.Count,
        /// before any list is allocated. Example: the input element (2, 3, 4, 5) becomes (1, 4, 0,
        /// 2), with z in the second slot and x in the fourth, while y and w are dropped.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z0x(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,0f,v[i].x)); } return r; }
        /// <summary>
        /// Writes through the List indexer instead of Add, so r must already hold at least v.Count
        /// elements. A shorter r throws ArgumentOutOfRangeException partway through, after the
        /// earlier slots have already been overwritten. Slots at index v.Count and beyond keep
        /// their old values, and r's Count never changes. With an empty v the loop never runs, so
        /// even a null r is returned unchanged. The ref parameter is never reassigned, so the
        /// caller's variable still names the same list, which is also returned.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z0x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,0f,v[i].x); } return r; }
        /// <summary>
        /// Same allocation and ordering as the first overload above, with y in place of x in the
        /// last slot: (2, 3, 4, 5) becomes (1, 4, 0, 3).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z0y(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,0f,v[i].y)); } return r; }
        /// <summary>
        /// Slot i is read in full before it is written, and no other slot is touched. This means
        /// one list can be passed as both v and r to convert it in place, element by element.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z0y(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,0f,v[i].y); } return r; }
        /// <summary>
        /// z is read twice and lands in both the second and fourth slots: (2, 3, 4, 5) becomes (1,
        /// 4, 0, 4). x, y and w do not affect the result.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z0z(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,0f,v[i].z)); } return r; }
        /// <summary>
        /// Same result as the allocating version, but written into r's existing slots. r needs a
        /// Count of at least v.Count.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z0z(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,0f,v[i].z); } return r; }
        /// <summary>
        /// The last slot carries w through unchanged: (2, 3, 4, 5) becomes (1, 4, 0, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z0w(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,0f,v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z0w(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,0f,v[i].w); } return r; }
        /// <summary>
        /// Only z is read from each element. Two inputs that differ only in x, y or w give equal
        /// outputs. Example: (2, 3, 4, 5) and (9, 9, 4, 9) both become (1, 4, 1, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z10(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,1f,0f)); } return r; }
        /// <summary>
        /// The constants 1 and 0 are written into every slot up to v.Count. Each slot varies only
        /// with its input's z.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z10(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,1f,0f); } return r; }
        /// <summary>
        /// Three constant components and one copied: (2, 3, 4, 5) becomes (1, 4, 1, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z11(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,1f,1f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z11(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,1f,1f); } return r; }
        /// <summary>
        /// Third slot is the constant 1 and the last is x: (2, 3, 4, 5) becomes (1, 4, 1, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z1x(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,1f,v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z1x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,1f,v[i].x); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 1, 3), taking y for the last slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z1y(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,1f,v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z1y(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,1f,v[i].y); } return r; }
        /// <summary>
        /// z fills both the second and fourth slots: (2, 3, 4, 5) becomes (1, 4, 1, 4).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z1z(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,1f,v[i].z)); } return r; }
        /// <summary>
        /// In-place use still works here, because both reads of v[i].z happen before r[i] is
        /// assigned.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z1z(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,1f,v[i].z); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 1, 5), with w kept in the last slot.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z1w(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,1f,v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1z1w(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,1f,v[i].w); } return r; }
        /// <summary>
        /// x moves from the first slot to the third, and the last slot is cleared to 0: (2, 3, 4,
        /// 5) becomes (1, 4, 2, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zx0(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].x,0f)); } return r; }
        /// <summary>
        /// When v and r are the same list, the original x of each element is read before the
        /// constant 1 overwrites that first slot, so no value is lost to the write.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zx0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].x,0f); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 2, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zx1(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].x,1f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zx1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].x,1f); } return r; }
        /// <summary>
        /// x is duplicated into the third and fourth slots: (2, 3, 4, 5) becomes (1, 4, 2, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zxx(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].x,v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zxx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].x,v[i].x); } return r; }
        /// <summary>
        /// Keeps x and y but shifts them right by two positions, behind the constant and z: (2, 3,
        /// 4, 5) becomes (1, 4, 2, 3). w is dropped.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zxy(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].x,v[i].y)); } return r; }
        /// <summary>
        /// Each index is written once, so a list longer than v keeps its trailing elements as they
        /// were.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zxy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].x,v[i].y); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 2, 4). z appears twice and y and w are dropped.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zxz(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].x,v[i].z)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zxz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].x,v[i].z); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 2, 5). Only y is lost from the input.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zxw(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].x,v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zxw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].x,v[i].w); } return r; }
        /// <summary>
        /// y moves to the third slot: (2, 3, 4, 5) becomes (1, 4, 3, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zy0(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].y,0f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zy0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].y,0f); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 3, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zy1(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].y,1f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zy1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].y,1f); } return r; }
        /// <summary>
        /// Reads z, y and x, then writes them in that order after the constant: (2, 3, 4, 5)
        /// becomes (1, 4, 3, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zyx(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].y,v[i].x)); } return r; }
        /// <summary>
        /// Even though x and y swap places, an in-place call gives the same result as the
        /// allocating one. The whole new Vector4 is built from v[i] before r[i] is replaced.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zyx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].y,v[i].x); } return r; }
        /// <summary>
        /// y is duplicated into the last two slots: (2, 3, 4, 5) becomes (1, 4, 3, 3).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zyy(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].y,v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zyy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].y,v[i].y); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 3, 4).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zyz(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].y,v[i].z)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zyz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].y,v[i].z); } return r; }
        /// <summary>
        /// Reads all four input components, but x is dropped and w keeps its position: (2, 3, 4, 5)
        /// becomes (1, 4, 3, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zyw(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].y,v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zyw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].y,v[i].w); } return r; }
        /// <summary>
        /// z fills two adjacent slots: (2, 3, 4, 5) becomes (1, 4, 4, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zz0(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].z,0f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zz0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].z,0f); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 4, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zz1(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].z,1f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zz1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].z,1f); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 4, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zzx(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].z,v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zzx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].z,v[i].x); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 4, 3).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zzy(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].z,v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zzy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].z,v[i].y); } return r; }
        /// <summary>
        /// z is copied into the last three slots, so only z affects the output: (2, 3, 4, 5)
        /// becomes (1, 4, 4, 4).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zzz(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].z,v[i].z)); } return r; }
        /// <summary>
        /// Values are copied without arithmetic, so NaN or infinity in z reappears unchanged in
        /// each of the three slots.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zzz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].z,v[i].z); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 4, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zzw(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].z,v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zzw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].z,v[i].w); } return r; }
        /// <summary>
        /// w moves to the third slot: (2, 3, 4, 5) becomes (1, 4, 5, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zw0(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].w,0f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zw0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].w,0f); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 5, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zw1(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].w,1f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zw1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].w,1f); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 5, 2). y is dropped.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zwx(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].w,v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zwx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].w,v[i].x); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 5, 3). x is dropped.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zwy(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].w,v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zwy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].w,v[i].y); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 5, 4).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zwz(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].w,v[i].z)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zwz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].w,v[i].z); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 4, 5, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zww(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].z,v[i].w,v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1zww(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].z,v[i].w,v[i].w); } return r; }
        /// <summary>
        /// From here the second slot takes w instead of z, and only w is read here: (2, 3, 4, 5)
        /// becomes (1, 5, 0, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1w00(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].w,0f,0f)); } return r; }
        /// <summary>
        /// Overwrites r[0] through r[v.Count - 1] with (1, w, 0, 0). A list too short for v throws
        /// once the loop reaches its end.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1w00(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].w,0f,0f); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 5, 0, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1w01(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].w,0f,1f)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1w01(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].w,0f,1f); } return r; }
        /// <summary>
        /// (2, 3, 4, 5) becomes (1, 5, 0, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1w0x(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].w,0f,v[i].x)); } return r; }
        /// <summary>
        /// In-place use works here as in the other ref overloads.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1w0x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for( int i = 0; i < v.Count; ++i ) { r[i] = new UnityEngine.Vector4( 1f,v[i].w,0f,v[i].x); } return r; }
        /// <summary>
        /// Same allocation, ordering and empty-input result as the other allocating overloads: (2,
        /// 3, 4, 5) becomes (1, 5, 0, 3).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _1w0y(System.Collections.Generic.List<UnityEngine.Vector4> v) { var r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for( int i = 0; i < v.Count; ++i ) { r.Add(new UnityEngine.Vector4( 1f,v[i].w,0f,v[i].y)); } return r; }
    }
}
