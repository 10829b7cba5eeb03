/*
 * Converts arrays of Unity Vector3 into arrays of Vector4, one element at a time. Each output
 * component is either the constant 0 or 1 or a copy of the input's x, y or z, placed in the order
 * the method name spells out; names starting with a digit carry a leading underscore because a C#
 * identifier cannot begin with one. Most patterns come as a pair of overloads: one allocates a
 * result sized to the input, the other fills a caller-supplied array passed by ref and returns
 * that same array. No method keeps state, so calls can come in any order, and each output element
 * depends only on the input element at the same index.
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
/// <summary>
/// Writes (1, y, y, 0) into r[i] for every index of v, so r must be at least v.Length long. If it
/// is shorter, the loop throws IndexOutOfRangeException partway through, and the slots before the
/// failing index are already overwritten. Slots of r beyond v.Length keep their old values. The
/// method never assigns r itself, so the array returned is the one the caller passed in.
/// </summary>
public static Vector4[] _1yy0(Vector3[] v, ref Vector4[] r) 
		{			 
			// Worked example: v[i] = (2, 3, 4) stores (1, 3, 3, 0); y is read twice, filling both
			// the second and third slots, and x and z are ignored.
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, 0f);
			// Returning r as well as taking it by ref lets the call be used inline, for example
			// passed straight into another call, while the caller's variable already refers to the
			// same array.
			return r;						 
		}
		/// <summary>
		/// Allocating form: creates a new array of exactly v.Length elements, so an empty input
		/// gives an empty array. A null input throws NullReferenceException when v.Length is read,
		/// before anything is allocated.
		/// </summary>
		public static Vector4[] _1yy1(Vector3[] v) 
		{			 
			// The new array starts with every element at the Vector4 default of all zeros; the
			// loop overwrites every index, so none of those defaults survive into the result.
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, 1f);
			return r;						 
		}
		/// <summary>
		/// With an empty v the loop body never runs and r comes back untouched, even if r is null.
		/// A null r only throws once there is at least one element to write.
		/// </summary>
		public static Vector4[] _1yy1(Vector3[] v, ref Vector4[] r) 
		{			 
			// Each Vector4 is a struct built fresh per element, so writing r[i] stores a value and
			// does not share state with v[i] or with other slots.
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, 1f);
			return r;						 
		}
		public static Vector4[] _1yyx(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (1, 3, 3, 2), because the last slot takes x
			// while the middle two both take y.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1yyx(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1yyy(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// All three trailing slots come from y, so v[i] = (2, 3, 4) gives (1, 3, 3, 3);
			// neither x nor z is read.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1yyy(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1yyz(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (1, 3, 3, 4), with z landing only in the
			// fourth slot.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1yyz(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).y, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1yz0(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Keeps y and z in their relative order behind a leading 1 and ends with 0, so v[i] =
			// (2, 3, 4) gives (1, 3, 4, 0).
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, 0f);
			return r;						 
		}
		public static Vector4[] _1yz0(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, 0f);
			return r;						 
		}
		public static Vector4[] _1yz1(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, 1f);
			return r;						 
		}
		public static Vector4[] _1yz1(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, 1f);
			return r;						 
		}
		public static Vector4[] _1yzx(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Moves x to the end behind y and z, so v[i] = (2, 3, 4) gives (1, 3, 4, 2); every
			// input component appears exactly once.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1yzx(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1yzy(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1yzy(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1yzz(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (1, 3, 4, 4), since z fills both the third
			// and fourth slots.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1yzz(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).y, (v[i]).z, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1z00(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Only z is read here: v[i] = (2, 3, 4) gives (1, 4, 0, 0), and the two trailing
			// constants are the same for every element.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, 0f);
			return r;						 
		}
		public static Vector4[] _1z00(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, 0f);
			return r;						 
		}
		public static Vector4[] _1z01(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (1, 4, 0, 1); only the second slot varies
			// between elements.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, 1f);
			return r;						 
		}
		public static Vector4[] _1z01(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, 1f);
			return r;						 
		}
		public static Vector4[] _1z0x(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (1, 4, 0, 2), pairing z in the second slot
			// with x in the fourth.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1z0x(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1z0y(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1z0y(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1z0z(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1z0z(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 0f, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1z10(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Three of the four slots are constants, so v[i] = (2, 3, 4) gives (1, 4, 1, 0), and
			// elements differ only in the second slot.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, 0f);
			return r;						 
		}
		public static Vector4[] _1z10(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, 0f);
			return r;						 
		}
		public static Vector4[] _1z11(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, 1f);
			return r;						 
		}
		public static Vector4[] _1z11(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, 1f);
			return r;						 
		}
		public static Vector4[] _1z1x(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (1, 4, 1, 2), with the constant 1 sitting
			// between z and x.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1z1x(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1z1y(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1z1y(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1z1z(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1z1z(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, 1f, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1zx0(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (1, 4, 2, 0); y is never read.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, 0f);
			return r;						 
		}
		public static Vector4[] _1zx0(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, 0f);
			return r;						 
		}
		public static Vector4[] _1zx1(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, 1f);
			return r;						 
		}
		public static Vector4[] _1zx1(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, 1f);
			return r;						 
		}
		public static Vector4[] _1zxx(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1zxx(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1zxy(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Rotates the input so z comes first, then x, then y: v[i] = (2, 3, 4) gives (1, 4, 2,
			// 3).
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1zxy(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1zxz(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1zxz(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).x, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1zy0(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, 0f);
			return r;						 
		}
		public static Vector4[] _1zy0(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, 0f);
			return r;						 
		}
		public static Vector4[] _1zy1(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, 1f);
			return r;						 
		}
		public static Vector4[] _1zy1(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, 1f);
			return r;						 
		}
		public static Vector4[] _1zyx(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Reverses the component order behind the leading 1, so v[i] = (2, 3, 4) gives (1, 4,
			// 3, 2).
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1zyx(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1zyy(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1zyy(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1zyz(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1zyz(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).y, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1zz0(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (1, 4, 4, 0), duplicating z into the second
			// and third slots.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, 0f);
			return r;						 
		}
		public static Vector4[] _1zz0(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, 0f);
			return r;						 
		}
		public static Vector4[] _1zz1(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, 1f);
			return r;						 
		}
		public static Vector4[] _1zz1(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, 1f);
			return r;						 
		}
		public static Vector4[] _1zzx(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1zzx(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, (v[i]).x);
			return r;						 
		}
		public static Vector4[] _1zzy(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1zzy(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, (v[i]).y);
			return r;						 
		}
		public static Vector4[] _1zzz(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Every non-constant slot takes z, so v[i] = (2, 3, 4) gives (1, 4, 4, 4); x and y are
			// not read.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, (v[i]).z);
			return r;						 
		}
		public static Vector4[] _1zzz(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4(1f, (v[i]).z, (v[i]).z, (v[i]).z);
			return r;						 
		}
		/// <summary>
		/// From here on the first slot copies x instead of holding the constant 1; these names
		/// start with a letter and so carry no underscore.
		/// </summary>
		public static Vector4[] x000(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (2, 0, 0, 0), keeping only x.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, 0f);
			return r;						 
		}
		public static Vector4[] x000(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, 0f);
			return r;						 
		}
		public static Vector4[] x001(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (2, 0, 0, 1), leaving the last slot at the
			// constant 1 for every element.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, 1f);
			return r;						 
		}
		public static Vector4[] x001(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, 1f);
			return r;						 
		}
		public static Vector4[] x00x(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// x is read for both the first and last slots, so v[i] = (2, 3, 4) gives (2, 0, 0, 2).
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, (v[i]).x);
			return r;						 
		}
		public static Vector4[] x00x(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, (v[i]).x);
			return r;						 
		}
		public static Vector4[] x00y(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (2, 0, 0, 3), with y moved to the fourth
			// slot.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, (v[i]).y);
			return r;						 
		}
		public static Vector4[] x00y(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, (v[i]).y);
			return r;						 
		}
		public static Vector4[] x00z(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, (v[i]).z);
			return r;						 
		}
		public static Vector4[] x00z(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 0f, (v[i]).z);
			return r;						 
		}
		public static Vector4[] x010(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (2, 0, 1, 0); only the first slot differs
			// between elements.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, 0f);
			return r;						 
		}
		public static Vector4[] x010(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, 0f);
			return r;						 
		}
		public static Vector4[] x011(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, 1f);
			return r;						 
		}
		public static Vector4[] x011(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, 1f);
			return r;						 
		}
		public static Vector4[] x01x(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, (v[i]).x);
			return r;						 
		}
		public static Vector4[] x01x(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, (v[i]).x);
			return r;						 
		}
		public static Vector4[] x01y(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (2, 0, 1, 3), with the two constants between
			// x and y.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, (v[i]).y);
			return r;						 
		}
		public static Vector4[] x01y(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, (v[i]).y);
			return r;						 
		}
		public static Vector4[] x01z(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, (v[i]).z);
			return r;						 
		}
		public static Vector4[] x01z(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, 1f, (v[i]).z);
			return r;						 
		}
		public static Vector4[] x0x0(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// x fills the first and third slots with zeros in between, so v[i] = (2, 3, 4) gives
			// (2, 0, 2, 0).
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, (v[i]).x, 0f);
			return r;						 
		}
		public static Vector4[] x0x0(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, (v[i]).x, 0f);
			return r;						 
		}
		public static Vector4[] x0x1(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, (v[i]).x, 1f);
			return r;						 
		}
		public static Vector4[] x0x1(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, (v[i]).x, 1f);
			return r;						 
		}
		public static Vector4[] x0xx(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (2, 0, 2, 2); every non-constant slot is x.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, (v[i]).x, (v[i]).x);
			return r;						 
		}
		public static Vector4[] x0xx(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, (v[i]).x, (v[i]).x);
			return r;						 
		}
		public static Vector4[] x0xy(Vector3[] v) 
		{			 
			var r = new Vector4[v.Length];
			// Worked example: v[i] = (2, 3, 4) gives (2, 0, 2, 3); z is never read.
			for(var i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, (v[i]).x, (v[i]).y);
			return r;						 
		}
		/// <summary>
		/// Same contract as the other ref overloads: r needs at least v.Length slots, extra slots
		/// keep their old contents, and the same array is returned.
		/// </summary>
		public static Vector4[] x0xy(Vector3[] v, ref Vector4[] r) 
		{			 
			for(int i = 0; i < v.Length; i++) r[i] = new Vector4((v[i]).x, 0f, (v[i]).x, (v[i]).y);
			return r;						 
		}
    }
}
