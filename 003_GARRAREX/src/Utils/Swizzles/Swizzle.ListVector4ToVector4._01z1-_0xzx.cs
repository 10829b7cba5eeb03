using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    //===================
    // GENERATED CLASS
    //===================    
    public static partial class Swizzle
    {
        #region Vector4 Methods
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01z1(List<Vector4> v){
            // Capacity is preset to v.Count so the Add calls below never regrow the backing array.
            // An empty v yields an empty list. A null v throws on v.Count before anything is
            // allocated.
            List<Vector4> r = new List<Vector4>(v.Count);
            // Output components follow the method name after its leading underscore, which is
            // there only because a C# identifier cannot start with a digit. A '0' or '1' is that
            // constant, and a letter copies that component of the input. For example, (5,6,7,8)
            // becomes (0,1,7,1). Input components are copied unchanged, so NaN or infinity passes
            // straight through.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].z,1));}
            // The result is a new list. Later changes to it never reach v, and because Vector4 is
            // a struct, its elements are copies rather than shared references.
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01z1(List<Vector4> v,ref List<Vector4> r){
            // r must already hold at least v.Count elements, because the indexer only replaces and
            // never appends. If r is shorter, ArgumentOutOfRangeException is thrown partway
            // through, after the earlier slots have already been overwritten. Elements of r beyond
            // v.Count keep their old values. Passing the same list as both v and r works, because
            // each slot is read only by its own write.
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].z,1);}
            // r is never reassigned, so the caller's variable still refers to the list it passed
            // in, and that same list is returned.
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01zx(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,7,5), so x moves to the last slot.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].z,v[i].x));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01zx(List<Vector4> v,ref List<Vector4> r){
            // In place this still works. v[i].z and v[i].x are both read into the constructor
            // before r[i] is written.
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].z,v[i].x);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01zy(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,7,6).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].z,v[i].y));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01zy(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].z,v[i].y);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01zz(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,7,7). z is duplicated into both of the last two slots.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].z,v[i].z));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01zz(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].z,v[i].z);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01zw(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,7,8). Only x and y are replaced by constants, and z and w
            // stay where they were.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].z,v[i].w));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01zw(List<Vector4> v,ref List<Vector4> r){
            // Run in place on one list, this changes only the first two components of each
            // element.
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].z,v[i].w);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01w0(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,8,0). w moves into the z slot, and the last slot is zeroed.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].w,0));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01w0(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].w,0);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01w1(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,8,1).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].w,1));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01w1(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].w,1);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01wx(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,8,5).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].w,v[i].x));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01wx(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].w,v[i].x);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01wy(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,8,6).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].w,v[i].y));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01wy(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].w,v[i].y);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01wz(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,8,7), so z and w trade places.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].w,v[i].z));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01wz(List<Vector4> v,ref List<Vector4> r){
            // When v and r are the same list, this swaps z and w in place. Both are read into the
            // constructor before the slot is written, so no temporary is needed.
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].w,v[i].z);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _01ww(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,1,8,8). w is duplicated.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,1,v[i].w,v[i].w));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _01ww(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,1,v[i].w,v[i].w);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x00(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,0,0). Only x survives, shifted into the y slot.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,0,0));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x00(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,0,0);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x01(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,0,1).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,0,1));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x01(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,0,1);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x0x(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,0,5).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,0,v[i].x));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x0x(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,0,v[i].x);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x0y(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,0,6).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,0,v[i].y));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x0y(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,0,v[i].y);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x0z(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,0,7).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,0,v[i].z));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x0z(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,0,v[i].z);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x0w(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,0,8).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,0,v[i].w));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x0w(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,0,v[i].w);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x10(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,1,0).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,1,0));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x10(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,1,0);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x11(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,1,1).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,1,1));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x11(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,1,1);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x1x(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,1,5).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,1,v[i].x));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x1x(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,1,v[i].x);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x1y(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,1,6).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,1,v[i].y));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x1y(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,1,v[i].y);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x1z(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,1,7).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,1,v[i].z));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x1z(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,1,v[i].z);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0x1w(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,1,8).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,1,v[i].w));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0x1w(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,1,v[i].w);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xx0(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,5,0). x fills both middle slots.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].x,0));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xx0(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].x,0);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xx1(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,5,1).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].x,1));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xx1(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].x,1);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xxx(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,5,5). Every slot but the first carries x.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].x,v[i].x));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xxx(List<Vector4> v,ref List<Vector4> r){
            // In place, x is read three times from the same element before it is overwritten, so
            // all three copies see the original value.
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].x,v[i].x);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xxy(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,5,6).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].x,v[i].y));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xxy(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].x,v[i].y);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xxz(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,5,7).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].x,v[i].z));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xxz(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].x,v[i].z);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xxw(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,5,8).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].x,v[i].w));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xxw(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].x,v[i].w);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xy0(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,6,0).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].y,0));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xy0(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].y,0);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xy1(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,6,1).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].y,1));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xy1(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].y,1);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xyx(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,6,5).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].y,v[i].x));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xyx(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].y,v[i].x);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xyy(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,6,6).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].y,v[i].y));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xyy(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].y,v[i].y);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xyz(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,6,7). The vector shifts one slot toward w, w is dropped, and
            // 0 fills x.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].y,v[i].z));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xyz(List<Vector4> v,ref List<Vector4> r){
            // Run in place, the shift reads x, y and z of the element before writing it, so no
            // component is lost except the discarded w.
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].y,v[i].z);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xyw(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,6,8). Only z is dropped.
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].y,v[i].w));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xyw(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].y,v[i].w);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xz0(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,7,0).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].z,0));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xz0(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].z,0);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xz1(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,7,1).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].z,1));}
            return r;
            }
        /// <summary> refactors an existing list. </summary>
        public static List<Vector4> _0xz1(List<Vector4> v,ref List<Vector4> r){
            for (int i=0;i<v.Count;i++){r[i] = new Vector4(0,v[i].x,v[i].z,1);}
            return r;
            }
        /// <summary> 
        /// Are you looking for autocomplete but don't want to download visual studio? 
        /// Just Find (CTRL+F) the combination you want by typing the same axes order and pasting that along with "Swizzle." 
        /// i.e. newList = Swizzle.xyzw(origList); 
        /// and works in versions of Unity.
        /// </summary>
        /// <returns>a new shuffled list of Vector4s</returns>
        public static List<Vector4> _0xzx(List<Vector4> v){
            List<Vector4> r = new List<Vector4>(v.Count);
            // (5,6,7,8) becomes (0,5,7,5).
            for (int i=0;i<v.Count;i++){r.Add(new Vector4(0,v[i].x,v[i].z,v[i].x));}
            return r;
            }
    #endregion
    }
}
