/*
 * Builds Vector4 values whose components are copies of y, z, x or w from each input element, or
 * the constants 0 and 1, placed in the order the method name's four letters give. Every pattern
 * comes as two overloads that share the same per-element formula. The single-argument form makes a
 * fresh list and appends one result per input. The ref form overwrites the first v.Count slots of
 * a list the caller already holds and hands that same list back. Output index i always comes from
 * input index i alone, so order and count are preserved.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
public static partial class Swizzle
{
   /// <summary>
   /// For an input element (1,2,3,4) as x,y,z,w this yields (2,2,1,3): y is duplicated, w is
   /// dropped. An empty v gives an empty list, and a null v fails at v.Count with a
   /// NullReferenceException.
   /// </summary>
   public static List<Vector4> yyxz (List<Vector4> v)
   {
      // The list starts with Count 0, so results must go in through Add rather than the indexer.
      // Presizing the capacity to v.Count means those Add calls never have to grow the backing
      // array.
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].x, v[i].z));
      }
      return result;
   }

   /// <summary>
   /// r must already contain at least v.Count elements, because indexer assignment cannot grow a
   /// List and throws ArgumentOutOfRangeException past its Count. Slots beyond v.Count keep their
   /// old values. r is never reassigned, so the caller's variable still names the same list, which
   /// is also the return value.
   /// </summary>
   public static List<Vector4> yyxz (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         // Passing one list as both v and r still gives correct results, because step i reads only
         // v[i] and builds the whole new Vector4 before r[i] is written.
         r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].z);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,1,4). Only z is lost; x moves into the third slot.
   /// </summary>
   public static List<Vector4> yyxw (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].x, v[i].w));
      }
      return result;
   }

   /// <summary>
   /// If r is shorter than v, the exception comes partway through, and the entries before that
   /// index have already been overwritten.
   /// </summary>
   public static List<Vector4> yyxw (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].x, v[i].w);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,2,0). The literal 0 is an int that converts to 0f for the
   /// float parameter, so w is cleared whatever the input held.
   /// </summary>
   public static List<Vector4> yyy0 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].y, 0));
      }
      return result;
   }

   public static List<Vector4> yyy0 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 0);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,2,1), with w fixed at 1 instead of copied.
   /// </summary>
   public static List<Vector4> yyy1 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].y, 1));
      }
      return result;
   }

   public static List<Vector4> yyy1 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].y, 1);
      }
      return r;
   }

   /// <summary>
   /// An input of (5,6,7,8) gives (6,6,6,5): y fills three slots and x lands in w.
   /// </summary>
   public static List<Vector4> yyyx (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].y, v[i].x));
      }
      return result;
   }

   public static List<Vector4> yyyx (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].x);
      }
      return r;
   }

   /// <summary>
   /// Broadcasts y into all four slots, so (1,2,3,4) becomes (2,2,2,2).
   /// </summary>
   public static List<Vector4> yyyy (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].y, v[i].y));
      }
      return result;
   }

   /// <summary>
   /// On an empty v the loop body never runs and r comes back untouched.
   /// </summary>
   public static List<Vector4> yyyy (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].y);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,2,3).
   /// </summary>
   public static List<Vector4> yyyz (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].y, v[i].z));
      }
      return result;
   }

   public static List<Vector4> yyyz (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].z);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,2,4). Only x and z are replaced by copies of y.
   /// </summary>
   public static List<Vector4> yyyw (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].y, v[i].w));
      }
      return result;
   }

   public static List<Vector4> yyyw (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].y, v[i].w);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,3,0).
   /// </summary>
   public static List<Vector4> yyz0 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].z, 0));
      }
      return result;
   }

   public static List<Vector4> yyz0 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 0);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,3,1), where the final 1 is a constant, not a copy of x.
   /// </summary>
   public static List<Vector4> yyz1 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].z, 1));
      }
      return result;
   }

   public static List<Vector4> yyz1 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].z, 1);
      }
      return r;
   }

   /// <summary>
   /// An input of (5,6,7,8) gives (6,6,7,5), so x moves into w.
   /// </summary>
   public static List<Vector4> yyzx (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].z, v[i].x));
      }
      return result;
   }

   public static List<Vector4> yyzx (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].x);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,3,2).
   /// </summary>
   public static List<Vector4> yyzy (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].z, v[i].y));
      }
      return result;
   }

   public static List<Vector4> yyzy (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].y);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,3,3).
   /// </summary>
   public static List<Vector4> yyzz (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].z, v[i].z));
      }
      return result;
   }

   public static List<Vector4> yyzz (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].z);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,3,4). This differs from the input only in x, which becomes a
   /// copy of y.
   /// </summary>
   public static List<Vector4> yyzw (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].z, v[i].w));
      }
      return result;
   }

   /// <summary>
   /// Its loop bound is v.Count, not r.Count, so a longer r keeps its trailing elements.
   /// </summary>
   public static List<Vector4> yyzw (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].z, v[i].w);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,4,0).
   /// </summary>
   public static List<Vector4> yyw0 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].w, 0));
      }
      return result;
   }

   public static List<Vector4> yyw0 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].w, 0);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,4,1).
   /// </summary>
   public static List<Vector4> yyw1 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].w, 1));
      }
      return result;
   }

   public static List<Vector4> yyw1 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].w, 1);
      }
      return r;
   }

   /// <summary>
   /// An input of (5,6,7,8) gives (6,6,8,5).
   /// </summary>
   public static List<Vector4> yywx (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].w, v[i].x));
      }
      return result;
   }

   public static List<Vector4> yywx (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].x);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,4,2).
   /// </summary>
   public static List<Vector4> yywy (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].w, v[i].y));
      }
      return result;
   }

   public static List<Vector4> yywy (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].y);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,4,3), which swaps the last two components after y is
   /// duplicated.
   /// </summary>
   public static List<Vector4> yywz (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].w, v[i].z));
      }
      return result;
   }

   public static List<Vector4> yywz (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].z);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,2,4,4).
   /// </summary>
   public static List<Vector4> yyww (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].y, v[i].w, v[i].w));
      }
      return result;
   }

   public static List<Vector4> yyww (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].y, v[i].w, v[i].w);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,0,0). Only y and z survive, shifted into the first two
   /// slots.
   /// </summary>
   public static List<Vector4> yz00 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 0, 0));
      }
      return result;
   }

   public static List<Vector4> yz00 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 0, 0);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,0,1).
   /// </summary>
   public static List<Vector4> yz01 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 0, 1));
      }
      return result;
   }

   public static List<Vector4> yz01 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 0, 1);
      }
      return r;
   }

   /// <summary>
   /// An input of (5,6,7,8) gives (6,7,0,5).
   /// </summary>
   public static List<Vector4> yz0x (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 0, v[i].x));
      }
      return result;
   }

   public static List<Vector4> yz0x (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].x);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,0,2).
   /// </summary>
   public static List<Vector4> yz0y (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 0, v[i].y));
      }
      return result;
   }

   public static List<Vector4> yz0y (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].y);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,0,3).
   /// </summary>
   public static List<Vector4> yz0z (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 0, v[i].z));
      }
      return result;
   }

   public static List<Vector4> yz0z (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].z);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,0,4), so w is kept in place while z is cleared.
   /// </summary>
   public static List<Vector4> yz0w (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 0, v[i].w));
      }
      return result;
   }

   public static List<Vector4> yz0w (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 0, v[i].w);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,1,0). Here the 1 is a constant, not x.
   /// </summary>
   public static List<Vector4> yz10 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 1, 0));
      }
      return result;
   }

   public static List<Vector4> yz10 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 1, 0);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,1,1).
   /// </summary>
   public static List<Vector4> yz11 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 1, 1));
      }
      return result;
   }

   public static List<Vector4> yz11 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 1, 1);
      }
      return r;
   }

   /// <summary>
   /// An input of (5,6,7,8) gives (6,7,1,5), with constant 1 in z and x carried into w.
   /// </summary>
   public static List<Vector4> yz1x (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 1, v[i].x));
      }
      return result;
   }

   public static List<Vector4> yz1x (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].x);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,1,2).
   /// </summary>
   public static List<Vector4> yz1y (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 1, v[i].y));
      }
      return result;
   }

   public static List<Vector4> yz1y (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].y);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,1,3).
   /// </summary>
   public static List<Vector4> yz1z (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 1, v[i].z));
      }
      return result;
   }

   public static List<Vector4> yz1z (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].z);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,1,4).
   /// </summary>
   public static List<Vector4> yz1w (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, 1, v[i].w));
      }
      return result;
   }

   public static List<Vector4> yz1w (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, 1, v[i].w);
      }
      return r;
   }

   /// <summary>
   /// Rotates x, y and z one place left and clears w, so (1,2,3,4) becomes (2,3,1,0).
   /// </summary>
   public static List<Vector4> yzx0 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, v[i].x, 0));
      }
      return result;
   }

   public static List<Vector4> yzx0 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 0);
      }
      return r;
   }

   /// <summary>
   /// Same rotation with w set to 1. The input (1,2,3,4) gives (2,3,1,1), which for this input
   /// matches yz11 even though the third slot here is a copy of x.
   /// </summary>
   public static List<Vector4> yzx1 (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, v[i].x, 1));
      }
      return result;
   }

   public static List<Vector4> yzx1 (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, v[i].x, 1);
      }
      return r;
   }

   /// <summary>
   /// An input of (5,6,7,8) gives (6,7,5,5).
   /// </summary>
   public static List<Vector4> yzxx (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, v[i].x, v[i].x));
      }
      return result;
   }

   public static List<Vector4> yzxx (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].x);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,1,2).
   /// </summary>
   public static List<Vector4> yzxy (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, v[i].x, v[i].y));
      }
      return result;
   }

   public static List<Vector4> yzxy (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].y);
      }
      return r;
   }

   /// <summary>
   /// An input of (1,2,3,4) gives (2,3,1,3).
   /// </summary>
   public static List<Vector4> yzxz (List<Vector4> v)
   {
      var result = new List<Vector4>(v.Count);
      for (var i = 0; i < v.Count; i++)
      {
         result.Add(new Vector4(v[i].y, v[i].z, v[i].x, v[i].z));
      }
      return result;
   }

   /// <summary>
   /// Like every ref overload here, this needs r presized to at least v.Count and returns the same
   /// r it was given.
   /// </summary>
   public static List<Vector4> yzxz (List<Vector4> v, ref List<Vector4> r)
   {
      for (var i = 0; i < v.Count; i++)
      {
         r[i] = new Vector4(v[i].y, v[i].z, v[i].x, v[i].z);
      }
      return r;
   }
}
}
