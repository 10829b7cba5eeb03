/*
 * Builds Vector4 arrays in which each element comes from the input element at the same index, each
 * of its four components copied from the input's x, y, z or w or set to the constant 0 or 1. Most
 * patterns come as a pair: one form allocates and returns a new array of the input's length, and
 * the other writes into a caller's array passed by ref and returns that array, which avoids an
 * allocation when one buffer is reused. Only the result array is written, and no element depends
 * on another. Examples below use an input element (5, 6, 7, 8).
 */
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 5, 8), with w filling both the first and the last slot.
		/// </summary>
		public static Vector4[] wyxw(Vector4[] v)
        {
			// The result is exactly as long as the input, so an empty input gives an empty array,
			// and a null input throws when Length is read.
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				// Vector4 is a struct, so each slot holds its own copy, and later edits to v do
				// not show in n.
				n[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].w);
			}
			return n;
        }


		/// <summary>
		/// Nothing is allocated here. r must hold at least v.Length elements or the loop throws
		/// IndexOutOfRangeException, and any slots past v.Length keep their earlier values. r is
		/// only written into and never replaced, so the returned reference is the array passed in.
		/// </summary>
		public static Vector4[] wyxw(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				// All of v[i] is read before r[i] is written, so passing one array as both v and r
				// swizzles it in place.
				r[i] = new Vector4(v[i].w, v[i].y, v[i].x, v[i].w);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 6, 0): y is doubled and the last slot is 0.
		/// </summary>
		public static Vector4[] wyy0(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].y, 0f);
			}
			return n;
        }


		/// <summary>
		/// With a v of 3 elements and an r of 5, r[0] to r[2] are overwritten, and r[3] and r[4]
		/// stay as they were.
		/// </summary>
		public static Vector4[] wyy0(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].y, 0f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 6, 1); the last slot is 1 whatever the input holds.
		/// </summary>
		public static Vector4[] wyy1(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].y, 1f);
			}
			return n;
        }


		public static Vector4[] wyy1(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].y, 1f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 6, 5), with x carried to the last slot.
		/// </summary>
		public static Vector4[] wyyx(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].x);
			}
			return n;
        }


		/// <summary>
		/// The returned array is r itself, so the caller can use the result directly or ignore the
		/// return value.
		/// </summary>
		public static Vector4[] wyyx(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].x);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 6, 6), with y filling three of the four slots.
		/// </summary>
		public static Vector4[] wyyy(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].y);
			}
			return n;
        }


		public static Vector4[] wyyy(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].y);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 6, 7), with z moved to the last slot.
		/// </summary>
		public static Vector4[] wyyz(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].z);
			}
			return n;
        }


		public static Vector4[] wyyz(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].z);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 6, 8); w is copied to the first and fourth slots.
		/// </summary>
		public static Vector4[] wyyw(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].w);
			}
			return n;
        }


		public static Vector4[] wyyw(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].y, v[i].w);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 7, 0): y and z keep their places, x's slot takes w, and the
		/// last slot is 0.
		/// </summary>
		public static Vector4[] wyz0(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].z, 0f);
			}
			return n;
        }


		/// <summary>
		/// A reused r gets its last component reset to 0 in each of the first v.Length elements, so
		/// nothing from an earlier call survives there.
		/// </summary>
		public static Vector4[] wyz0(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].z, 0f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 7, 1); y and z stay in place and w moves to the front.
		/// </summary>
		public static Vector4[] wyz1(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].z, 1f);
			}
			return n;
        }


		public static Vector4[] wyz1(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].z, 1f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 7, 5): x and w trade places while y and z stay.
		/// </summary>
		public static Vector4[] wyzx(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].x);
			}
			return n;
        }


		/// <summary>
		/// Two in-place calls on the same array restore its original values, because swapping x and
		/// w undoes itself.
		/// </summary>
		public static Vector4[] wyzx(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].x);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 7, 6), with y repeated in the last slot.
		/// </summary>
		public static Vector4[] wyzy(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].y);
			}
			return n;
        }


		public static Vector4[] wyzy(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].y);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 7, 7), with z repeated.
		/// </summary>
		public static Vector4[] wyzz(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].z);
			}
			return n;
        }


		public static Vector4[] wyzz(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].z);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 7, 8): only x is lost, and w takes its slot.
		/// </summary>
		public static Vector4[] wyzw(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].w);
			}
			return n;
        }


		public static Vector4[] wyzw(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].z, v[i].w);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 8, 0).
		/// </summary>
		public static Vector4[] wyw0(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].w, 0f);
			}
			return n;
        }


		public static Vector4[] wyw0(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].w, 0f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 8, 1); neither x nor z reaches the result.
		/// </summary>
		public static Vector4[] wyw1(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].w, 1f);
			}
			return n;
        }


		public static Vector4[] wyw1(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].w, 1f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 8, 5).
		/// </summary>
		public static Vector4[] wywx(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].x);
			}
			return n;
        }


		public static Vector4[] wywx(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].x);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 8, 6), the pair of w and y written twice.
		/// </summary>
		public static Vector4[] wywy(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].y);
			}
			return n;
        }


		public static Vector4[] wywy(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].y);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 8, 7).
		/// </summary>
		public static Vector4[] wywz(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].z);
			}
			return n;
        }


		public static Vector4[] wywz(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].z);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 6, 8, 8), three copies of w around y.
		/// </summary>
		public static Vector4[] wyww(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].w);
			}
			return n;
        }


		public static Vector4[] wyww(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].y, v[i].w, v[i].w);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 0, 0); only w and z survive.
		/// </summary>
		public static Vector4[] wz00(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 0f, 0f);
			}
			return n;
        }


		/// <summary>
		/// Both trailing components of each written r[i] become 0, whatever the buffer held before.
		/// </summary>
		public static Vector4[] wz00(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 0f, 0f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 0, 1).
		/// </summary>
		public static Vector4[] wz01(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 0f, 1f);
			}
			return n;
        }


		public static Vector4[] wz01(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 0f, 1f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 0, 5).
		/// </summary>
		public static Vector4[] wz0x(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 0f, v[i].x);
			}
			return n;
        }


		public static Vector4[] wz0x(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 0f, v[i].x);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 0, 6).
		/// </summary>
		public static Vector4[] wz0y(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 0f, v[i].y);
			}
			return n;
        }


		public static Vector4[] wz0y(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 0f, v[i].y);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 0, 7); z appears in the second and fourth slots.
		/// </summary>
		public static Vector4[] wz0z(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 0f, v[i].z);
			}
			return n;
        }


		public static Vector4[] wz0z(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 0f, v[i].z);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 0, 8).
		/// </summary>
		public static Vector4[] wz0w(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 0f, v[i].w);
			}
			return n;
        }


		/// <summary>
		/// An empty v writes nothing and returns r unchanged, whatever its length; even a null r
		/// comes back as null without an error.
		/// </summary>
		public static Vector4[] wz0w(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 0f, v[i].w);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 1, 0).
		/// </summary>
		public static Vector4[] wz10(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 1f, 0f);
			}
			return n;
        }


		public static Vector4[] wz10(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 1f, 0f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 1, 1).
		/// </summary>
		public static Vector4[] wz11(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 1f, 1f);
			}
			return n;
        }


		public static Vector4[] wz11(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 1f, 1f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 1, 5).
		/// </summary>
		public static Vector4[] wz1x(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 1f, v[i].x);
			}
			return n;
        }


		public static Vector4[] wz1x(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 1f, v[i].x);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 1, 6).
		/// </summary>
		public static Vector4[] wz1y(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 1f, v[i].y);
			}
			return n;
        }


		public static Vector4[] wz1y(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 1f, v[i].y);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 1, 7).
		/// </summary>
		public static Vector4[] wz1z(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 1f, v[i].z);
			}
			return n;
        }


		public static Vector4[] wz1z(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 1f, v[i].z);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 1, 8).
		/// </summary>
		public static Vector4[] wz1w(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, 1f, v[i].w);
			}
			return n;
        }


		/// <summary>
		/// If r is shorter than v, the elements before the failing index are already written when
		/// the exception is thrown, so r is left partly updated.
		/// </summary>
		public static Vector4[] wz1w(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, 1f, v[i].w);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 5, 0).
		/// </summary>
		public static Vector4[] wzx0(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].x, 0f);
			}
			return n;
        }


		public static Vector4[] wzx0(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].x, 0f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 5, 1).
		/// </summary>
		public static Vector4[] wzx1(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].x, 1f);
			}
			return n;
        }


		public static Vector4[] wzx1(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].x, 1f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 5, 5), with x doubled at the end.
		/// </summary>
		public static Vector4[] wzxx(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].x);
			}
			return n;
        }


		public static Vector4[] wzxx(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].x);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 5, 6); each input component appears exactly once, so no
		/// value is lost.
		/// </summary>
		public static Vector4[] wzxy(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].y);
			}
			return n;
        }


		public static Vector4[] wzxy(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].y);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 5, 7).
		/// </summary>
		public static Vector4[] wzxz(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].z);
			}
			return n;
        }


		public static Vector4[] wzxz(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].z);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 5, 8).
		/// </summary>
		public static Vector4[] wzxw(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].w);
			}
			return n;
        }


		public static Vector4[] wzxw(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].x, v[i].w);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 6, 0).
		/// </summary>
		public static Vector4[] wzy0(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].y, 0f);
			}
			return n;
        }


		public static Vector4[] wzy0(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].y, 0f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 6, 1).
		/// </summary>
		public static Vector4[] wzy1(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].y, 1f);
			}
			return n;
        }


		public static Vector4[] wzy1(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].y, 1f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 6, 5), the components in reverse order.
		/// </summary>
		public static Vector4[] wzyx(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].x);
			}
			return n;
        }


		/// <summary>
		/// Reversing twice restores the order, so two in-place calls on the same array leave it as
		/// it started.
		/// </summary>
		public static Vector4[] wzyx(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].x);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 6, 6).
		/// </summary>
		public static Vector4[] wzyy(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].y);
			}
			return n;
        }


		public static Vector4[] wzyy(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].y);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 6, 7).
		/// </summary>
		public static Vector4[] wzyz(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].z);
			}
			return n;
        }


		public static Vector4[] wzyz(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].z);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 6, 8).
		/// </summary>
		public static Vector4[] wzyw(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].w);
			}
			return n;
        }


		public static Vector4[] wzyw(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].y, v[i].w);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 7, 0).
		/// </summary>
		public static Vector4[] wzz0(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].z, 0f);
			}
			return n;
        }


		public static Vector4[] wzz0(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].z, 0f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 7, 1).
		/// </summary>
		public static Vector4[] wzz1(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].z, 1f);
			}
			return n;
        }


		public static Vector4[] wzz1(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].z, 1f);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 7, 5).
		/// </summary>
		public static Vector4[] wzzx(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].x);
			}
			return n;
        }


		public static Vector4[] wzzx(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].x);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 7, 6).
		/// </summary>
		public static Vector4[] wzzy(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].y);
			}
			return n;
        }


		public static Vector4[] wzzy(Vector4[] v, ref Vector4[] r)
        {
			for (int i = 0; i < v.Length; i++)
			{
				r[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].y);
			}
			return r;
        }


		/// <summary>
		/// (5, 6, 7, 8) becomes (8, 7, 7, 7): w goes first and z fills the other three slots.
		/// </summary>
		public static Vector4[] wzzz(Vector4[] v)
        {
			var n = new Vector4[v.Length];
			for(int i = 0; i < v.Length; i++)
			{
				n[i] = new Vector4(v[i].w, v[i].z, v[i].z, v[i].z);
			}
			return n;
        }
	}
}
