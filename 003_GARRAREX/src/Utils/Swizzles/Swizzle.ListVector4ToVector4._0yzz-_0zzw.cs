/*
 * Rebuilds every element of a UnityEngine.Vector4 list into a new vector whose x is the constant 0
 * and whose y, z and w are each either copied from one component of the same input element or set
 * to the constant 0 or 1, in the order the method name spells after its leading underscore. Most
 * names come as two overloads: one allocates and returns a fresh list with one output per input,
 * and the other overwrites the first v.Count slots of a list the caller already owns and hands
 * that same list back. The methods share no state and need no call order. Each one only reads its
 * input vectors and does no arithmetic on them, so values such as NaN or infinity in a copied
 * component pass through unchanged.
 */
namespace GARRAREX.Utils.Swizzles
{
    // x, y, z, w
    // 0 = 0, 1 = 1
    public static partial class Swizzle
    {
        /// <summary>
        /// The result list is created with capacity v.Count, so adding exactly that many vectors
        /// never makes it regrow. An empty v yields an empty list, and a null v throws at the first
        /// v.Count read. For an input element (1, 2, 3, 4) the output is (0, 2, 3, 3), because z
        /// fills both the z and w slots.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yzz(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].y, v[i].z, v[i].z)); } return r; }
        /// <summary>
        /// Writing through the indexer never appends, so r must already hold at least v.Count
        /// elements. A shorter r throws ArgumentOutOfRangeException partway through, after the
        /// earlier slots have already been overwritten. Slots at index v.Count and beyond keep
        /// their old values.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yzz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].y, v[i].z, v[i].z)); } return r; }
        /// <summary>
        /// Apart from zeroing x, this keeps every component where it was: (1, 2, 3, 4) becomes (0,
        /// 2, 3, 4). Each v[i] read goes through the List indexer and yields a copy of the struct,
        /// so the input elements are never changed.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yzw(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].y, v[i].z, v[i].w)); } return r; }
        /// <summary>
        /// The same list may be passed as both v and r. Each iteration reads only v[i] and builds
        /// the whole new vector before storing it at r[i], so no overwritten slot is ever read
        /// again. The method never reassigns r, so the returned list is the caller's own list
        /// object.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yzw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].y, v[i].z, v[i].w)); } return r; }
        /// <summary>
        /// The input w moves into the z slot and the output w is the literal 0, stored as a float.
        /// For example, (1, 2, 3, 4) becomes (0, 2, 4, 0), and the input x and z are dropped.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yw0(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].y, v[i].w, 0)); } return r; }
        /// <summary>
        /// The loop bound comes from v.Count, not r.Count, so a larger r is filled only at its
        /// front and is never shortened.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yw0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].y, v[i].w, 0)); } return r; }
        /// <summary>
        /// The output w is the constant 1 whatever the input holds: (1, 2, 3, 4) becomes (0, 2, 4,
        /// 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yw1(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].y, v[i].w, 1)); } return r; }
        /// <summary>
        /// Like the other in-place overloads, this allocates no list, so a caller can reuse one
        /// correctly sized r across repeated calls.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yw1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].y, v[i].w, 1)); } return r; }
        /// <summary>
        /// The input x is not lost here but moves to the last slot: (5, 6, 7, 8) becomes (0, 6, 8,
        /// 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0ywx(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].y, v[i].w, v[i].x)); } return r; }
        /// <summary>
        /// The constructor reads v[i].x after v[i].y and v[i].w, but all three come from the same
        /// element, so the argument order has no effect on the result even when v and r are the
        /// same list.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0ywx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].y, v[i].w, v[i].x)); } return r; }
        /// <summary>
        /// The input y is copied twice, into the y and w slots: (5, 6, 7, 8) becomes (0, 6, 8, 6).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0ywy(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].y, v[i].w, v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0ywy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].y, v[i].w, v[i].y)); } return r; }
        /// <summary>
        /// The input z lands in the w slot after w takes the z slot, which swaps the last two
        /// components: (5, 6, 7, 8) becomes (0, 6, 8, 7).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0ywz(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].y, v[i].w, v[i].z)); } return r; }
        /// <summary>
        /// If r is null, the first assignment throws. If v is empty, the loop does not run and r
        /// comes back untouched, even when r is null.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0ywz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].y, v[i].w, v[i].z)); } return r; }
        /// <summary>
        /// The input w fills both the z and w slots: (5, 6, 7, 8) becomes (0, 6, 8, 8).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yww(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].y, v[i].w, v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0yww(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].y, v[i].w, v[i].w)); } return r; }
        /// <summary>
        /// From here on the input z supplies the output y. With both remaining slots at 0, only z
        /// is read, so (1, 2, 3, 4) becomes (0, 3, 0, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z00(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 0, 0)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z00(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 0, 0)); } return r; }
        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 3, 0, 1). Only the input z affects the result, and every other
        /// slot is a literal.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z01(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 0, 1)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z01(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 0, 1)); } return r; }
        /// <summary>
        /// The input x is carried to the w slot: (5, 6, 7, 8) becomes (0, 7, 0, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z0x(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 0, v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z0x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 0, v[i].x)); } return r; }
        /// <summary>
        /// (5, 6, 7, 8) becomes (0, 7, 0, 6), with the input y moved from the second slot to the
        /// last one.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z0y(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 0, v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z0y(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 0, v[i].y)); } return r; }
        /// <summary>
        /// The input z is written twice, in the y and w slots, with a literal 0 between them: (5,
        /// 6, 7, 8) becomes (0, 7, 0, 7).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z0z(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 0, v[i].z)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z0z(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 0, v[i].z)); } return r; }
        /// <summary>
        /// Only the input w keeps its position: (5, 6, 7, 8) becomes (0, 7, 0, 8).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z0w(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 0, v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z0w(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 0, v[i].w)); } return r; }
        /// <summary>
        /// The literal 1 goes in the z slot and 0 in w: (1, 2, 3, 4) becomes (0, 3, 1, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z10(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 1, 0)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z10(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 1, 0)); } return r; }
        /// <summary>
        /// Both trailing slots are the constant 1: (1, 2, 3, 4) becomes (0, 3, 1, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z11(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 1, 1)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z11(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 1, 1)); } return r; }
        /// <summary>
        /// For an input (5, 6, 7, 8) the result is (0, 7, 1, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z1x(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 1, v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z1x(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 1, v[i].x)); } return r; }
        /// <summary>
        /// (5, 6, 7, 8) becomes (0, 7, 1, 6).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z1y(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 1, v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z1y(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 1, v[i].y)); } return r; }
        /// <summary>
        /// (5, 6, 7, 8) becomes (0, 7, 1, 7), with z repeated around the constant 1.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z1z(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 1, v[i].z)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z1z(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 1, v[i].z)); } return r; }
        /// <summary>
        /// (5, 6, 7, 8) becomes (0, 7, 1, 8), so w stays in place.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z1w(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, 1, v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0z1w(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, 1, v[i].w)); } return r; }
        /// <summary>
        /// The input x moves to the z slot: (1, 2, 3, 4) becomes (0, 3, 1, 0). The 1 here is the
        /// copied x, not a literal.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zx0(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].x, 0)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zx0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].x, 0)); } return r; }
        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 3, 1, 1). The first 1 is the copied x and the second is the
        /// literal.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zx1(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].x, 1)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zx1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].x, 1)); } return r; }
        /// <summary>
        /// The input x fills both the z and w slots: (5, 6, 7, 8) becomes (0, 7, 5, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zxx(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].x, v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zxx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].x, v[i].x)); } return r; }
        /// <summary>
        /// The input z, x and y rotate into the last three slots, and w is dropped: (1, 2, 3, 4)
        /// becomes (0, 3, 1, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zxy(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].x, v[i].y)); } return r; }
        /// <summary>
        /// Because each slot r[i] depends only on v[i], an in-place call with r equal to v applies
        /// this rotation to every element independently.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zxy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].x, v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zxz(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].x, v[i].z)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zxz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].x, v[i].z)); } return r; }
        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 3, 1, 4). The input y is the only component left out.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zxw(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].x, v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zxw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].x, v[i].w)); } return r; }
        /// <summary>
        /// The input z and y trade places, and w is forced to 0: (1, 2, 3, 4) becomes (0, 3, 2, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zy0(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].y, 0)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zy0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].y, 0)); } return r; }
        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 3, 2, 1), where the final 1 is the literal constant.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zy1(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].y, 1)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zy1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].y, 1)); } return r; }
        /// <summary>
        /// The input x, y and z appear in reverse order after the leading 0: (1, 2, 3, 4) becomes
        /// (0, 3, 2, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zyx(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].y, v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zyx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].y, v[i].x)); } return r; }
        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 3, 2, 2).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zyy(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].y, v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zyy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].y, v[i].y)); } return r; }
        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 3, 2, 3), with z at both ends of the copied run.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zyz(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].y, v[i].z)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zyz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].y, v[i].z)); } return r; }
        /// <summary>
        /// The output keeps w and swaps z with y: (1, 2, 3, 4) becomes (0, 3, 2, 4).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zyw(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].y, v[i].w)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zyw(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].y, v[i].w)); } return r; }
        /// <summary>
        /// The input z fills the y and z slots, and w is 0: (1, 2, 3, 4) becomes (0, 3, 3, 0).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zz0(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].z, 0)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zz0(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].z, 0)); } return r; }
        /// <summary>
        /// (1, 2, 3, 4) becomes (0, 3, 3, 1).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zz1(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].z, 1)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zz1(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].z, 1)); } return r; }
        /// <summary>
        /// (5, 6, 7, 8) becomes (0, 7, 7, 5).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zzx(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].z, v[i].x)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zzx(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].z, v[i].x)); } return r; }
        /// <summary>
        /// (5, 6, 7, 8) becomes (0, 7, 7, 6).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zzy(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].z, v[i].y)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zzy(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].z, v[i].y)); } return r; }
        /// <summary>
        /// The input z fills the last three slots: (1, 2, 3, 4) becomes (0, 3, 3, 3).
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zzz(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].z, v[i].z)); } return r; }
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zzz(System.Collections.Generic.List<UnityEngine.Vector4> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = (new UnityEngine.Vector4(0, v[i].z, v[i].z, v[i].z)); } return r; }
        /// <summary>
        /// The input z repeats in the y and z slots, and w stays in place: (1, 2, 3, 4) becomes (0,
        /// 3, 3, 4). This overload always returns a new list, so changing it later does not affect
        /// v.
        /// </summary>
        public static System.Collections.Generic.List<UnityEngine.Vector4> _0zzw(System.Collections.Generic.List<UnityEngine.Vector4> v) { System.Collections.Generic.List<UnityEngine.Vector4> r = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new UnityEngine.Vector4(0, v[i].z, v[i].z, v[i].w)); } return r; }
    }
}
