/*
 * Builds Vector4 lists from Vector4 lists by filling each output slot with the x, y, z or w
 * component of the same input element, or with the constant 0 or 1. The slots are filled in the
 * order the method name spells. Each pattern has two overloads. One allocates a new list sized to
 * the input. The other overwrites the first v.Count entries of a list the caller supplies and
 * returns that list. Output element i depends only on input element i, so order and length follow
 * v.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
    public static partial class Swizzle
    {
		// X, X, 1, X
		public static List<Vector4> xx1x( List<Vector4> v )
		{
			// Capacity is set to v.Count so Add never has to grow the backing array; Count starts
			// at zero and reaches v.Count when the loop ends. A null v throws here when Count is
			// read.
			var res = new List<Vector4>( v.Count );
			// An empty v skips the loop, so an empty list is returned rather than null.
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: v[i] = (2, 3, 4, 5) gives (2, 2, 1, 2); x fills three slots, the third
				// slot is the constant 1, and the input y, z and w are dropped.
				res.Add( new Vector4( v[ i ].x, v[ i ].x, 1f, v[ i ].x ) );
			}

			// The result is a new list, so later changes to it never touch v.
			return res;
		}

		/// <summary>
		/// This overload stores through r's indexer instead of calling Add, so r must already hold
		/// at least v.Count elements or List throws ArgumentOutOfRangeException. The parameter r is
		/// never reassigned, so the returned list is the same object the caller passed.
		/// </summary>
		public static List<Vector4> xx1x( List<Vector4> v, ref List<Vector4> r )
		{
			// Every constructor argument is read from v[i] before r[i] is set, so passing one list
			// as both v and r rewrites it element by element in place.
			for( int i = 0; i < v.Count; i++ )
			{
				// Only r[0] through r[v.Count - 1] are written; if r has Count 5 and v has Count
				// 3, r[3] and r[4] keep their old values.
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, 1f, v[ i ].x );
			}

			// Returning r lets the call sit inside an expression while still filling the caller's
			// list.
			return r;
		}

		// X, X, 1, Y
		public static List<Vector4> xx1y( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 1, 3), with the input y moved into the last
				// slot.
				res.Add( new Vector4( v[ i ].x, v[ i ].x, 1f, v[ i ].y ) );
			}

			return res;
		}

		public static List<Vector4> xx1y( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				// The per-element rule matches the allocating xx1y; only the place the result is
				// stored differs.
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, 1f, v[ i ].y );
			}

			return r;
		}

		// X, X, 1, Z
		public static List<Vector4> xx1z( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 1, 4).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, 1f, v[ i ].z ) );
			}

			return res;
		}

		public static List<Vector4> xx1z( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, 1f, v[ i ].z );
			}

			return r;
		}

		// X, X, 1, W
		public static List<Vector4> xx1w( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 1, 5); only w keeps its own slot.
				res.Add( new Vector4( v[ i ].x, v[ i ].x, 1f, v[ i ].w ) );
			}

			return res;
		}

		public static List<Vector4> xx1w( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, 1f, v[ i ].w );
			}

			return r;
		}

		// X, X, X, 0
		public static List<Vector4> xxx0( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// The last slot is the constant 0 whatever the input w is, so (2, 3, 4, 5) gives
				// (2, 2, 2, 0).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, 0f ) );
			}

			return res;
		}

		public static List<Vector4> xxx0( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, 0f );
			}

			return r;
		}

		// X, X, X, 1
		public static List<Vector4> xxx1( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 2, 1).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, 1f ) );
			}

			return res;
		}

		public static List<Vector4> xxx1( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, 1f );
			}

			return r;
		}

		// X, X, X, X
		public static List<Vector4> xxxx( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// x is broadcast to all four slots, so (2, 3, 4, 5) gives (2, 2, 2, 2).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, v[ i ].x ) );
			}

			return res;
		}

		public static List<Vector4> xxxx( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				// If r is shorter than v, the exception comes at index r.Count, after the earlier
				// entries of r have already been overwritten.
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, v[ i ].x );
			}

			return r;
		}

		// X, X, X, Y
		public static List<Vector4> xxxy( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, v[ i ].y ) );
			}

			return res;
		}

		public static List<Vector4> xxxy( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, v[ i ].y );
			}

			return r;
		}

		// X, X, X, Z
		public static List<Vector4> xxxz( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, v[ i ].z ) );
			}

			return res;
		}

		public static List<Vector4> xxxz( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, v[ i ].z );
			}

			return r;
		}

		// X, X, X, W
		public static List<Vector4> xxxw( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 2, 5); y and z are replaced by x.
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, v[ i ].w ) );
			}

			return res;
		}

		public static List<Vector4> xxxw( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].x, v[ i ].w );
			}

			return r;
		}

		// X, X, Y, 0
		public static List<Vector4> xxy0( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 3, 0).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, 0f ) );
			}

			return res;
		}

		public static List<Vector4> xxy0( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, 0f );
			}

			return r;
		}

		// X, X, Y, 1
		public static List<Vector4> xxy1( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 3, 1).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, 1f ) );
			}

			return res;
		}

		public static List<Vector4> xxy1( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, 1f );
			}

			return r;
		}

		// X, X, Y, X
		public static List<Vector4> xxyx( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, v[ i ].x ) );
			}

			return res;
		}

		public static List<Vector4> xxyx( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, v[ i ].x );
			}

			return r;
		}

		// X, X, Y, Y
		public static List<Vector4> xxyy( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 3, 3).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, v[ i ].y ) );
			}

			return res;
		}

		public static List<Vector4> xxyy( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, v[ i ].y );
			}

			return r;
		}

		// X, X, Y, Z
		public static List<Vector4> xxyz( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 3, 4); y and z each shift one slot right and
				// w is dropped.
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, v[ i ].z ) );
			}

			return res;
		}

		public static List<Vector4> xxyz( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, v[ i ].z );
			}

			return r;
		}

		// X, X, Y, W
		public static List<Vector4> xxyw( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, v[ i ].w ) );
			}

			return res;
		}

		public static List<Vector4> xxyw( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].y, v[ i ].w );
			}

			return r;
		}

		// X, X, Z, 0
		public static List<Vector4> xxz0( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 4, 0).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, 0f ) );
			}

			return res;
		}

		public static List<Vector4> xxz0( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, 0f );
			}

			return r;
		}

		// X, X, Z, 1
		public static List<Vector4> xxz1( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, 1f ) );
			}

			return res;
		}

		public static List<Vector4> xxz1( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, 1f );
			}

			return r;
		}

		// X, X, Z, X
		public static List<Vector4> xxzx( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, v[ i ].x ) );
			}

			return res;
		}

		public static List<Vector4> xxzx( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, v[ i ].x );
			}

			return r;
		}

		// X, X, Z, Y
		public static List<Vector4> xxzy( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 4, 3); z comes before y in the output.
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, v[ i ].y ) );
			}

			return res;
		}

		public static List<Vector4> xxzy( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, v[ i ].y );
			}

			return r;
		}

		// X, X, Z, Z
		public static List<Vector4> xxzz( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, v[ i ].z ) );
			}

			return res;
		}

		public static List<Vector4> xxzz( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, v[ i ].z );
			}

			return r;
		}

		// X, X, Z, W
		public static List<Vector4> xxzw( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 4, 5); only the y slot changes, taking x.
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, v[ i ].w ) );
			}

			return res;
		}

		public static List<Vector4> xxzw( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].z, v[ i ].w );
			}

			return r;
		}

		// X, X, W, 0
		public static List<Vector4> xxw0( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 5, 0).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, 0f ) );
			}

			return res;
		}

		public static List<Vector4> xxw0( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, 0f );
			}

			return r;
		}

		// X, X, W, 1
		public static List<Vector4> xxw1( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, 1f ) );
			}

			return res;
		}

		public static List<Vector4> xxw1( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, 1f );
			}

			return r;
		}

		// X, X, W, X
		public static List<Vector4> xxwx( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, v[ i ].x ) );
			}

			return res;
		}

		public static List<Vector4> xxwx( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, v[ i ].x );
			}

			return r;
		}

		// X, X, W, Y
		public static List<Vector4> xxwy( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, v[ i ].y ) );
			}

			return res;
		}

		public static List<Vector4> xxwy( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, v[ i ].y );
			}

			return r;
		}

		// X, X, W, Z
		public static List<Vector4> xxwz( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 5, 4), with z and w swapped.
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, v[ i ].z ) );
			}

			return res;
		}

		public static List<Vector4> xxwz( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, v[ i ].z );
			}

			return r;
		}

		// X, X, W, W
		public static List<Vector4> xxww( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 2, 5, 5).
				res.Add( new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, v[ i ].w ) );
			}

			return res;
		}

		public static List<Vector4> xxww( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].x, v[ i ].w, v[ i ].w );
			}

			return r;
		}

		// X, Y, 0, 0
		public static List<Vector4> xy00( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// x and y are kept and the last two slots are zeroed, so (2, 3, 4, 5) gives (2, 3,
				// 0, 0).
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 0f, 0f ) );
			}

			return res;
		}

		public static List<Vector4> xy00( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 0f, 0f );
			}

			return r;
		}

		// X, Y, 0, 1
		public static List<Vector4> xy01( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 3, 0, 1).
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 0f, 1f ) );
			}

			return res;
		}

		public static List<Vector4> xy01( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 0f, 1f );
			}

			return r;
		}

		// X, Y, 0, X
		public static List<Vector4> xy0x( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 0f, v[ i ].x ) );
			}

			return res;
		}

		public static List<Vector4> xy0x( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 0f, v[ i ].x );
			}

			return r;
		}

		// X, Y, 0, Y
		public static List<Vector4> xy0y( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 0f, v[ i ].y ) );
			}

			return res;
		}

		public static List<Vector4> xy0y( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 0f, v[ i ].y );
			}

			return r;
		}

		// X, Y, 0, Z
		public static List<Vector4> xy0z( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 0f, v[ i ].z ) );
			}

			return res;
		}

		public static List<Vector4> xy0z( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 0f, v[ i ].z );
			}

			return r;
		}

		// X, Y, 0, W
		public static List<Vector4> xy0w( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 3, 0, 5); only z is replaced, by 0.
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 0f, v[ i ].w ) );
			}

			return res;
		}

		public static List<Vector4> xy0w( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 0f, v[ i ].w );
			}

			return r;
		}

		// X, Y, 1, 0
		public static List<Vector4> xy10( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 3, 1, 0).
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 1f, 0f ) );
			}

			return res;
		}

		public static List<Vector4> xy10( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 1f, 0f );
			}

			return r;
		}

		// X, Y, 1, 1
		public static List<Vector4> xy11( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 3, 1, 1).
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 1f, 1f ) );
			}

			return res;
		}

		public static List<Vector4> xy11( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 1f, 1f );
			}

			return r;
		}

		// X, Y, 1, X
		public static List<Vector4> xy1x( List<Vector4> v )
		{
			var res = new List<Vector4>( v.Count );
			for( int i = 0; i < v.Count; i++ )
			{
				// Example: (2, 3, 4, 5) gives (2, 3, 1, 2).
				res.Add( new Vector4( v[ i ].x, v[ i ].y, 1f, v[ i ].x ) );
			}

			return res;
		}

		public static List<Vector4> xy1x( List<Vector4> v, ref List<Vector4> r )
		{
			for( int i = 0; i < v.Count; i++ )
			{
				// As with the other ref overloads, v and r may be the same list, because v[i].x is
				// read before r[i] is replaced.
				r[ i ] = new Vector4( v[ i ].x, v[ i ].y, 1f, v[ i ].x );
			}

			return r;
		}
	}
}
