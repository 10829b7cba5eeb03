/*
 * Builds Vector4 lists from Vector3 lists by swizzling: for each input element it takes x, y, z or
 * the constants 0 and 1, in the order the method name spells. For example, _0zx1 turns (1,2,3)
 * into (0,3,1,1). Each pattern comes in up to two forms. The first allocates a new list sized to
 * the input and appends one result per element. The second overwrites the first v.Count slots of a
 * caller-supplied list and returns that same list. The methods are static, keep no state and have
 * no required call order; a null input list throws at v.Count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        /* swizzles */
        //0yzz

        public static List<Vector4> _0yzz(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            // This overload never calls Add, so r must already hold at least v.Count elements. The
            // List indexer throws ArgumentOutOfRangeException on the first index past r.Count.
            // Elements of r beyond v.Count keep their old values, and r.Count is unchanged.
            for (int i = 0; i < v.Count; i++) {
                // Input z fills both the third and fourth slots: (1,2,3) becomes (0,2,3,3). Input
                // x is dropped.
                r[i] = new Vector4(0, v[i].y, v[i].z, v[i].z);
            }
            // r is never reassigned, so the caller's variable still refers to the same list
            // object. The return value is the filled list, which allows chaining or inline use.
            return r;
        }

        //0z00

        public static List<Vector4> _0z00(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            // Capacity is preset to v.Count so the Add calls below never grow the backing array.
            // Count still starts at 0, which is why this form appends rather than indexes. An
            // empty input gives an empty list.
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // Only z is read, and it goes into the second slot: (1,2,3) becomes (0,3,0,0).
                r.Add(new Vector4(0, v[i].z, 0, 0));
            }
            return r;
        }

        /// <summary>
        /// This is the in-place twin of the method above and gives the same per-element values. The
        /// caller must size r beforehand, for example by an earlier call to the allocating form,
        /// and can then reuse that list across calls without new allocations.
        /// </summary>
        public static List<Vector4> _0z00(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                // Each slot i is replaced outright; the old r[i] is not read or blended.
                r[i] = new Vector4(0, v[i].z, 0, 0);
            }
            return r;
        }

        //0z01

        public static List<Vector4> _0z01(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            // The list has one output per input element, so indexes line up: r[i] comes from v[i].
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // The fourth slot is the constant 1, not an input component: (5,6,7) becomes
                // (0,7,0,1).
                r.Add(new Vector4(0, v[i].z, 0, 1));
            }
            return r;
        }

        public static List<Vector4> _0z01(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                // If r is shorter than v, the elements written before the throw stay overwritten.
                // A failed call can leave r partly updated.
                r[i] = new Vector4(0, v[i].z, 0, 1);
            }
            return r;
        }

        //0z0x

        public static List<Vector4> _0z0x(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // Input x moves to the fourth slot and z to the second, with y ignored: (1,2,3)
                // becomes (0,3,0,1).
                r.Add(new Vector4(0, v[i].z, 0, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _0z0x(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                // Same mapping as the allocating _0z0x, written into the existing slot i.
                r[i] = new Vector4(0, v[i].z, 0, v[i].x);
            }
            return r;
        }

        //0z0y

        public static List<Vector4> _0z0y(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // y goes to the fourth slot: (1,2,3) becomes (0,3,0,2).
                r.Add(new Vector4(0, v[i].z, 0, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _0z0y(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, 0, v[i].y);
            }
            return r;
        }

        //0z0z

        public static List<Vector4> _0z0z(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // z is copied into both the second and fourth slots: (4,5,6) becomes (0,6,0,6).
                r.Add(new Vector4(0, v[i].z, 0, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _0z0z(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, 0, v[i].z);
            }
            return r;
        }

        //0z10

        public static List<Vector4> _0z10(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // The constants sit in the first and third slots, and only z comes from the input:
                // (1,2,3) becomes (0,3,1,0).
                r.Add(new Vector4(0, v[i].z, 1, 0));
            }
            return r;
        }

        public static List<Vector4> _0z10(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                // The in-place form keeps the same constant placement, so both overloads give
                // equal elements for equal input.
                r[i] = new Vector4(0, v[i].z, 1, 0);
            }
            return r;
        }

        //0z11

        public static List<Vector4> _0z11(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // Both trailing slots are the constant 1: (1,2,3) becomes (0,3,1,1).
                r.Add(new Vector4(0, v[i].z, 1, 1));
            }
            return r;
        }

        public static List<Vector4> _0z11(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, 1, 1);
            }
            return r;
        }

        //0z1x

        public static List<Vector4> _0z1x(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (1,2,3) becomes (0,3,1,1). Here the last 1 is input x, not the constant, which
                // shows why the name letter and not the value tells the source.
                r.Add(new Vector4(0, v[i].z, 1, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _0z1x(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, 1, v[i].x);
            }
            return r;
        }

        //0z1y

        public static List<Vector4> _0z1y(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (1,2,3) becomes (0,3,1,2), with y in the fourth slot after the constant 1.
                r.Add(new Vector4(0, v[i].z, 1, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _0z1y(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, 1, v[i].y);
            }
            return r;
        }

        //0z1z

        public static List<Vector4> _0z1z(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // z appears twice, around the constant: (1,2,3) becomes (0,3,1,3).
                r.Add(new Vector4(0, v[i].z, 1, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _0z1z(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, 1, v[i].z);
            }
            return r;
        }

        //0zx0

        public static List<Vector4> _0zx0(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // x goes to the third slot and z to the second, so the order of x and z is
                // swapped: (1,2,3) becomes (0,3,1,0).
                r.Add(new Vector4(0, v[i].z, v[i].x, 0));
            }
            return r;
        }

        public static List<Vector4> _0zx0(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].x, 0);
            }
            return r;
        }

        //0zx1

        public static List<Vector4> _0zx1(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (7,8,9) becomes (0,9,7,1): z second, x third, constant 1 fourth.
                r.Add(new Vector4(0, v[i].z, v[i].x, 1));
            }
            return r;
        }

        public static List<Vector4> _0zx1(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].x, 1);
            }
            return r;
        }

        //0zxx

        public static List<Vector4> _0zxx(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // x fills both the third and fourth slots: (1,2,3) becomes (0,3,1,1).
                r.Add(new Vector4(0, v[i].z, v[i].x, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _0zxx(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].x, v[i].x);
            }
            return r;
        }

        //0zxy

        public static List<Vector4> _0zxy(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // All three components are used, rotated so z leads: (1,2,3) becomes (0,3,1,2).
                r.Add(new Vector4(0, v[i].z, v[i].x, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _0zxy(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                // The in-place rotation reads only v[i] and writes only r[i]. Passing the same
                // list object twice is not possible here, because the element types differ.
                r[i] = new Vector4(0, v[i].z, v[i].x, v[i].y);
            }
            return r;
        }

        //0zxz

        public static List<Vector4> _0zxz(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (1,2,3) becomes (0,3,1,3), with z in both the second and fourth slots around x.
                r.Add(new Vector4(0, v[i].z, v[i].x, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _0zxz(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].x, v[i].z);
            }
            return r;
        }

        //0zy0

        public static List<Vector4> _0zy0(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // y lands in the third slot: (1,2,3) becomes (0,3,2,0).
                r.Add(new Vector4(0, v[i].z, v[i].y, 0));
            }
            return r;
        }

        public static List<Vector4> _0zy0(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].y, 0);
            }
            return r;
        }

        //0zy1

        public static List<Vector4> _0zy1(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (1,2,3) becomes (0,3,2,1): z then y, then the constant 1.
                r.Add(new Vector4(0, v[i].z, v[i].y, 1));
            }
            return r;
        }

        public static List<Vector4> _0zy1(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].y, 1);
            }
            return r;
        }

        //0zyx

        public static List<Vector4> _0zyx(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // The input order is reversed after the leading 0: (1,2,3) becomes (0,3,2,1).
                r.Add(new Vector4(0, v[i].z, v[i].y, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _0zyx(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                // The in-place reversal makes the same per-element result as _0zyx above, so
                // switching overloads does not change values.
                r[i] = new Vector4(0, v[i].z, v[i].y, v[i].x);
            }
            return r;
        }

        //0zyy

        public static List<Vector4> _0zyy(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // y is duplicated in the last two slots: (1,2,3) becomes (0,3,2,2).
                r.Add(new Vector4(0, v[i].z, v[i].y, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _0zyy(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].y, v[i].y);
            }
            return r;
        }

        //0zyz

        public static List<Vector4> _0zyz(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // z is mirrored around y: (1,2,3) becomes (0,3,2,3).
                r.Add(new Vector4(0, v[i].z, v[i].y, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _0zyz(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].y, v[i].z);
            }
            return r;
        }

        //0zz0

        public static List<Vector4> _0zz0(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // z fills the middle two slots: (1,2,3) becomes (0,3,3,0).
                r.Add(new Vector4(0, v[i].z, v[i].z, 0));
            }
            return r;
        }

        public static List<Vector4> _0zz0(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].z, 0);
            }
            return r;
        }

        //0zz1

        public static List<Vector4> _0zz1(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (1,2,3) becomes (0,3,3,1), with the constant 1 in the fourth slot.
                r.Add(new Vector4(0, v[i].z, v[i].z, 1));
            }
            return r;
        }

        public static List<Vector4> _0zz1(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].z, 1);
            }
            return r;
        }

        //0zzx

        public static List<Vector4> _0zzx(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (1,2,3) becomes (0,3,3,1), with input x in the fourth slot.
                r.Add(new Vector4(0, v[i].z, v[i].z, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _0zzx(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].z, v[i].x);
            }
            return r;
        }

        //0zzy

        public static List<Vector4> _0zzy(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (1,2,3) becomes (0,3,3,2), with input y in the fourth slot.
                r.Add(new Vector4(0, v[i].z, v[i].z, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _0zzy(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].z, v[i].y);
            }
            return r;
        }

        //0zzz

        public static List<Vector4> _0zzz(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // z is broadcast to the last three slots: (1,2,3) becomes (0,3,3,3).
                r.Add(new Vector4(0, v[i].z, v[i].z, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _0zzz(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(0, v[i].z, v[i].z, v[i].z);
            }
            return r;
        }

        //1000

        public static List<Vector4> _1000(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            // Every output is the same constant vector, so only v.Count matters. The result is one
            // copy of (1,0,0,0) per input element, and an empty input gives an empty list.
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // No input component is read; v[i] is not touched in this loop.
                r.Add(new Vector4(1, 0, 0, 0));
            }
            return r;
        }

        public static List<Vector4> _1000(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            // This in-place form fills the first v.Count slots of r with (1,0,0,0) whatever they
            // held before. r must still be at least that long.
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 0, 0);
            }
            return r;
        }

        //1001

        public static List<Vector4> _1001(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // This is a constant pattern again: each element becomes (1,0,0,1), so the input
                // values are ignored.
                r.Add(new Vector4(1, 0, 0, 1));
            }
            return r;
        }

        public static List<Vector4> _1001(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 0, 1);
            }
            return r;
        }

        //100x

        public static List<Vector4> _100x(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // From here the first two slots are fixed at 1 and 0. Only x is read: (4,5,6)
                // becomes (1,0,0,4).
                r.Add(new Vector4(1, 0, 0, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _100x(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 0, v[i].x);
            }
            return r;
        }

        //100y

        public static List<Vector4> _100y(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (4,5,6) becomes (1,0,0,5), with y in the fourth slot.
                r.Add(new Vector4(1, 0, 0, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _100y(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 0, v[i].y);
            }
            return r;
        }

        //100z

        public static List<Vector4> _100z(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (4,5,6) becomes (1,0,0,6), with z in the fourth slot.
                r.Add(new Vector4(1, 0, 0, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _100z(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 0, v[i].z);
            }
            return r;
        }

        //1010

        public static List<Vector4> _1010(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // Constant output (1,0,1,0) for each element, with the input length only setting
                // the count.
                r.Add(new Vector4(1, 0, 1, 0));
            }
            return r;
        }

        public static List<Vector4> _1010(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 1, 0);
            }
            return r;
        }

        //1011

        public static List<Vector4> _1011(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // Constant output (1,0,1,1) for each element.
                r.Add(new Vector4(1, 0, 1, 1));
            }
            return r;
        }

        public static List<Vector4> _1011(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 1, 1);
            }
            return r;
        }

        //101x

        public static List<Vector4> _101x(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // The constant 1 sits in the third slot and x in the fourth: (4,5,6) becomes
                // (1,0,1,4).
                r.Add(new Vector4(1, 0, 1, v[i].x));
            }
            return r;
        }

        public static List<Vector4> _101x(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 1, v[i].x);
            }
            return r;
        }

        //101y

        public static List<Vector4> _101y(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (4,5,6) becomes (1,0,1,5).
                r.Add(new Vector4(1, 0, 1, v[i].y));
            }
            return r;
        }

        public static List<Vector4> _101y(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 1, v[i].y);
            }
            return r;
        }

        //101z

        public static List<Vector4> _101z(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (4,5,6) becomes (1,0,1,6).
                r.Add(new Vector4(1, 0, 1, v[i].z));
            }
            return r;
        }

        public static List<Vector4> _101z(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, 1, v[i].z);
            }
            return r;
        }

        //10x0

        public static List<Vector4> _10x0(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // x moves to the third slot, and the rest are constants: (4,5,6) becomes
                // (1,0,4,0).
                r.Add(new Vector4(1, 0, v[i].x, 0));
            }
            return r;
        }

        public static List<Vector4> _10x0(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                r[i] = new Vector4(1, 0, v[i].x, 0);
            }
            return r;
        }

        //10x1

        public static List<Vector4> _10x1(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // (4,5,6) becomes (1,0,4,1): x third, constant 1 fourth.
                r.Add(new Vector4(1, 0, v[i].x, 1));
            }
            return r;
        }

        public static List<Vector4> _10x1(List<Vector3> v, ref List<Vector4> r) //List<Vector3> to ref List<Vector4>
        {
            for (int i = 0; i < v.Count; i++) {
                // In place, slot i gets the same (1,0,x,1) value as the allocating _10x1.
                r[i] = new Vector4(1, 0, v[i].x, 1);
            }
            return r;
        }

        //10xx

        public static List<Vector4> _10xx(List<Vector3> v) // List<Vector3> to List<Vector4>
        {
            // Same preallocation as the other allocating forms; the returned list is new, and the
            // input list is left unchanged.
            List<Vector4> r = new List<Vector4>(v.Count);

            for (int i = 0; i < v.Count; i++) {
                // x is duplicated into the last two slots: (4,5,6) becomes (1,0,4,4).
                r.Add(new Vector4(1, 0, v[i].x, v[i].x));
            }
            return r;
        }
    }
}
