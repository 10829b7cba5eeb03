/*
 * Converts a List of UnityEngine.Vector3 into a List of UnityEngine.Vector4 one element at a time.
 * Each method fills the four output slots from the source y, z or x components, or from the
 * constants 0 and 1, in the order its name spells; for example, yz1x maps (1,2,3) to (2,3,1,1).
 * Every swizzle has an allocating form that builds and returns a new list of the same length, and
 * most also have a form that overwrites a caller-supplied list r in place and returns that same
 * list. The methods share no state and can be called in any order. All of them loop by index from
 * 0 to v.Count, so element order is kept and an empty input writes nothing.
 */
namespace GARRAREX.Utils.Swizzles {
    public static partial class Swizzle {
        #region ------------ Vector3 ----------------;
        #region ---- y

        #region -- yy

         #region - yyz

                 #region - yyzz

                   #region - yyzz (74)
                    /// <summary>
                    /// Builds a new list where each source vector (x, y, z) becomes (y, y, z, z),
                    /// so (1,2,3) gives (2,2,3,3). A null v throws NullReferenceException at
                    /// v.Count before anything is allocated, and an empty v returns an empty list.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yyzz( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        // Sizing the list to v.Count up front means the Add calls below never have
                        // to grow the backing array. Count still starts at 0, so entries must be
                        // appended with Add rather than assigned by index.
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        // Walks the source by index, so output entry i always comes from input
                        // entry i and the result ends with exactly v.Count elements.
                        for (int i = 0; i < v.Count; i++)
                        {
                            // Vector3 is a struct, so each v[i] read returns a copy of the stored
                            // value. Reading it four times costs four indexer calls but cannot
                            // change the source list.
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].y,
	                            v[i].z,
	                            v[i].z
                               ));
                        }
                        // The returned list is built only from copied values, so later edits to
                        // v's elements do not show up in it.
                        return result;
                    }

                    /// <summary>
                    /// In-place form of yyzz: writes (y, y, z, z) into r[0] through r[v.Count - 1]
                    /// and returns r. r must already hold at least v.Count elements, because the
                    /// List indexer setter throws ArgumentOutOfRangeException past Count; entries
                    /// of r beyond v.Count are left as they were.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yyzz( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        // The bound comes from v, not r, so r only needs to be at least as long as
                        // v. With an empty v the body never runs and r is returned unchanged, even
                        // if it is null.
                        for (int i = 0; i < v.Count; i++)
                        {
                            // Assigning through the indexer replaces the whole stored Vector4.
                            // Setting fields on r[i] would only change a copy of the struct, which
                            // is why a fresh vector is built here.
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].y,
	                            v[i].z,
	                            v[i].z
                               ));
                        }
                        // r is never reassigned inside the method, so the returned reference is
                        // the same list the caller passed in; the caller's variable still points
                        // at it afterwards.
                        return r;
                    }

                  #endregion - yyzz (74)

                 #endregion - yyzz

         #endregion - yyz
         #region - yz

                 #region - yz0

                   #region - yz00

                   #region - yz00 (74)
                    /// <summary>
                    /// Keeps y and z in the first two slots and fills the rest with zero, so
                    /// (1,2,3) becomes (2,3,0,0). The integer literals 0 convert implicitly to
                    /// float for the Vector4 constructor.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz00( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        // Capacity matches the input, so the result ends with the same Count as v
                        // and needs no resizing while filling.
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            0
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz00: overwrites r[0..v.Count-1] with (y, z, 0, 0) and returns r. r
                    /// needs at least v.Count entries or the setter throws, and any older values in
                    /// those slots are discarded.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz00( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            0
                               ));
                        }
                        return r;
                    }

                  #endregion - yz00 (74)

                   #endregion - yz00

                   #region - yz01

                   #region - yz01 (74)
                    /// <summary>
                    /// Produces (y, z, 0, 1) for each element, with w always 1 regardless of the
                    /// source; (1,2,3) gives (2,3,0,1).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz01( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            1
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz01: writes (y, z, 0, 1) over the first v.Count entries of r and
                    /// returns r. A shorter r throws partway through, and the entries already
                    /// written stay overwritten.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz01( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            1
                               ));
                        }
                        return r;
                    }

                  #endregion - yz01 (74)

                   #endregion - yz01

                   #region - yz0x

                   #region - yz0x (74)
                    /// <summary>
                    /// Puts y and z first, a zero in the third slot and the source x last. With
                    /// (4,5,6) the entry is (5,6,0,4), so all three source components survive with
                    /// a zero between them.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz0x( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        // A fresh list per call, so calling this repeatedly on the same input
                        // allocates each time; the ref overload below reuses a list instead.
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            v[i].x
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz0x: writes (y, z, 0, x) into r by index and returns r. r must
                    /// have Count of at least v.Count, and slots past that keep their earlier
                    /// values.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz0x( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            v[i].x
                               ));
                        }
                        return r;
                    }

                  #endregion - yz0x (74)

                   #endregion - yz0x

                   #region - yz0y

                   #region - yz0y (74)
                    /// <summary>
                    /// Repeats y in the last slot: (4,5,6) becomes (5,6,0,5). The source x is not
                    /// used.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz0y( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            v[i].y
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz0y: overwrites r[i] with (y, z, 0, y) for each i below v.Count
                    /// and returns the same list; an empty v leaves r untouched.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz0y( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            v[i].y
                               ));
                        }
                        return r;
                    }

                  #endregion - yz0y (74)

                   #endregion - yz0y

                   #region - yz0z

                   #region - yz0z (74)
                    /// <summary>
                    /// Repeats z in the last slot: (4,5,6) becomes (5,6,0,6), and x is dropped.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz0z( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            v[i].z
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz0z: fills r[0..v.Count-1] with (y, z, 0, z) and returns r. r must
                    /// be at least as long as v or the indexer setter throws.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz0z( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            0,
	                            v[i].z
                               ));
                        }
                        return r;
                    }

                  #endregion - yz0z (74)

                   #endregion - yz0z

                 #endregion - yz0

                 #region - yz1

                   #region - yz10

                   #region - yz10 (74)
                    /// <summary>
                    /// Produces (y, z, 1, 0): the constants are the reverse of yz01, with 1 in the
                    /// third slot and 0 in the last. For (4,5,6) the entry is (5,6,1,0).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz10( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            0
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz10: writes (y, z, 1, 0) into r for each source index and returns
                    /// r. Entries of r at or beyond v.Count are not touched.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz10( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            0
                               ));
                        }
                        return r;
                    }

                  #endregion - yz10 (74)

                   #endregion - yz10

                   #region - yz11

                   #region - yz11 (74)
                    /// <summary>
                    /// Produces (y, z, 1, 1), with both trailing slots fixed at 1. For (4,5,6) the
                    /// entry is (5,6,1,1).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz11( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        // The list is allocated even when v is empty, so an empty input yields an
                        // empty list rather than null.
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            1
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz11: overwrites r[i] with (y, z, 1, 1) for i from 0 to v.Count - 1
                    /// and returns r. r must already hold that many elements.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz11( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            1
                               ));
                        }
                        return r;
                    }

                  #endregion - yz11 (74)

                   #endregion - yz11

                   #region - yz1x

                   #region - yz1x (74)
                    /// <summary>
                    /// Produces (y, z, 1, x): (4,5,6) gives (5,6,1,4). Distinct input values make
                    /// the slots easy to tell apart here, since an x of 1 would look like the
                    /// constant.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz1x( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            v[i].x
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz1x: writes (y, z, 1, x) into r by index and returns r. A null r
                    /// with a non-empty v throws at the first assignment.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz1x( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            v[i].x
                               ));
                        }
                        return r;
                    }

                  #endregion - yz1x (74)

                   #endregion - yz1x

                   #region - yz1y

                   #region - yz1y (74)
                    /// <summary>
                    /// Produces (y, z, 1, y), so y appears in both the first and last slots:
                    /// (4,5,6) gives (5,6,1,5).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz1y( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            v[i].y
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz1y: overwrites the first v.Count entries of r with (y, z, 1, y)
                    /// and returns r, leaving any longer tail as it was.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz1y( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            v[i].y
                               ));
                        }
                        return r;
                    }

                  #endregion - yz1y (74)

                   #endregion - yz1y

                   #region - yz1z

                   #region - yz1z (74)
                    /// <summary>
                    /// Produces (y, z, 1, z): (4,5,6) gives (5,6,1,6), with z in the second and
                    /// fourth slots and x unused.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz1z( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            v[i].z
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yz1z: writes (y, z, 1, z) into r for each index below v.Count and
                    /// returns the same list. r must be at least as long as v.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yz1z( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            1,
	                            v[i].z
                               ));
                        }
                        return r;
                    }

                  #endregion - yz1z (74)

                   #endregion - yz1z

                 #endregion - yz1

         #endregion - yz
         #region - yzx

                 #region - yzx0

                   #region - yzx0 (74)
                    /// <summary>
                    /// Uses all three source components, rotated left by one, and adds a zero w:
                    /// (4,5,6) gives (5,6,4,0).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzx0( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        // Capacity is a hint only; the list's Count grows by one with each Add
                        // below.
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            0
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzx0: overwrites r[i] with (y, z, x, 0) for every i below v.Count
                    /// and returns r. The setter throws if r is shorter than v.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzx0( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            0
                               ));
                        }
                        return r;
                    }

                  #endregion - yzx0 (74)

                 #endregion - yzx0

                 #region - yzx1

                   #region - yzx1 (74)
                    /// <summary>
                    /// Rotated components with w fixed at 1: (4,5,6) gives (5,6,4,1).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzx1( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            1
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzx1: writes (y, z, x, 1) into r by index and returns r. An empty v
                    /// leaves r as passed in.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzx1( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            1
                               ));
                        }
                        return r;
                    }

                  #endregion - yzx1 (74)

                 #endregion - yzx1

                 #region - yzxx

                   #region - yzxx (74)
                    /// <summary>
                    /// Rotated components with x repeated as w: (4,5,6) gives (5,6,4,4).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzxx( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            v[i].x
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzxx: fills r[0..v.Count-1] with (y, z, x, x) and returns r. Slots
                    /// past v.Count keep their prior contents.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzxx( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            v[i].x
                               ));
                        }
                        return r;
                    }

                  #endregion - yzxx (74)

                 #endregion - yzxx

                 #region - yzxy

                   #region - yzxy (74)
                    /// <summary>
                    /// Rotated components with y repeated as w: (4,5,6) gives (5,6,4,5).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzxy( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            v[i].y
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzxy: writes (y, z, x, y) over r's first v.Count entries and
                    /// returns the same list. r must already contain that many.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzxy( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            v[i].y
                               ));
                        }
                        return r;
                    }

                  #endregion - yzxy (74)

                 #endregion - yzxy

                 #region - yzxz

                   #region - yzxz (74)
                    /// <summary>
                    /// Rotated components with z repeated as w: (4,5,6) gives (5,6,4,6).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzxz( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            v[i].z
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzxz: overwrites r[i] with (y, z, x, z) for each source index and
                    /// returns r. A shorter r throws ArgumentOutOfRangeException partway through
                    /// the loop.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzxz( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].x,
	                            v[i].z
                               ));
                        }
                        return r;
                    }

                  #endregion - yzxz (74)

                 #endregion - yzxz

         #endregion - yzx

         #endregion - yz

        #endregion - yy
        #region - yz

         #region - yzy

                 #region - yzy0

                   #region - yzy0 (74)
                    /// <summary>
                    /// Produces (y, z, y, 0), with y in slots one and three and a zero w: (4,5,6)
                    /// gives (5,6,5,0). x is not read.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzy0( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            0
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzy0: writes (y, z, y, 0) into r for each index below v.Count and
                    /// returns r.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzy0( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            0
                               ));
                        }
                        return r;
                    }

                  #endregion - yzy0 (74)

                 #endregion - yzy0

                 #region - yzy1

                   #region - yzy1 (74)
                    /// <summary>
                    /// Produces (y, z, y, 1): (4,5,6) gives (5,6,5,1).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzy1( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        // One output element is added per input element, so result.Count equals
                        // v.Count when the loop ends.
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            1
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzy1: overwrites r's first v.Count entries with (y, z, y, 1) and
                    /// returns r. r must be at least that long, and its tail is left unchanged.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzy1( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            1
                               ));
                        }
                        return r;
                    }

                  #endregion - yzy1 (74)

                 #endregion - yzy1

                 #region - yzyx

                   #region - yzyx (74)
                    /// <summary>
                    /// Produces (y, z, y, x), reading every source component, with y twice: (4,5,6)
                    /// gives (5,6,5,4).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzyx( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            v[i].x
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzyx: writes (y, z, y, x) into r by index and returns the same
                    /// list. r must hold at least v.Count elements.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzyx( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            v[i].x
                               ));
                        }
                        return r;
                    }

                  #endregion - yzyx (74)

                 #endregion - yzyx

                 #region - yzyy

                   #region - yzyy (74)
                    /// <summary>
                    /// Produces (y, z, y, y), where three of the four slots carry y: (4,5,6) gives
                    /// (5,6,5,5).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzyy( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            v[i].y
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzyy: fills r[0..v.Count-1] with (y, z, y, y) and returns r. An
                    /// empty v returns r untouched.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzyy( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            v[i].y
                               ));
                        }
                        return r;
                    }

                  #endregion - yzyy (74)

                 #endregion - yzyy

                 #region - yzyz

                   #region - yzyz (74)
                    /// <summary>
                    /// Repeats the (y, z) pair twice: (4,5,6) gives (5,6,5,6). x is dropped.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzyz( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            v[i].z
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzyz: writes (y, z, y, z) over r's first v.Count entries and
                    /// returns r. r must already be at least that long.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzyz( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].y,
	                            v[i].z
                               ));
                        }
                        return r;
                    }

                  #endregion - yzyz (74)

                 #endregion - yzyz

         #endregion - yzy
         #region - yzz

                 #region - yzz0

                   #region - yzz0 (74)
                    /// <summary>
                    /// Produces (y, z, z, 0), with z doubled and a zero w: (4,5,6) gives (5,6,6,0).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzz0( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            0
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzz0: overwrites r[i] with (y, z, z, 0) for each i below v.Count
                    /// and returns the same list.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzz0( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            0
                               ));
                        }
                        return r;
                    }

                  #endregion - yzz0 (74)

                 #endregion - yzz0

                 #region - yzz1

                   #region - yzz1 (74)
                    /// <summary>
                    /// Produces (y, z, z, 1): (4,5,6) gives (5,6,6,1).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzz1( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            1
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzz1: writes (y, z, z, 1) into r by index and returns r. The setter
                    /// throws once i reaches r.Count if r is shorter than v.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzz1( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            1
                               ));
                        }
                        return r;
                    }

                  #endregion - yzz1 (74)

                 #endregion - yzz1

                 #region - yzzx

                   #region - yzzx (74)
                    /// <summary>
                    /// Produces (y, z, z, x), with x moved to the end: (4,5,6) gives (5,6,6,4).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzzx( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            v[i].x
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzzx: fills the first v.Count entries of r with (y, z, z, x) and
                    /// returns r; later entries are left as they were.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzzx( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            v[i].x
                               ));
                        }
                        return r;
                    }

                  #endregion - yzzx (74)

                 #endregion - yzzx

                 #region - yzzy

                   #region - yzzy (74)
                    /// <summary>
                    /// Produces (y, z, z, y), a mirror-like layout: (4,5,6) gives (5,6,6,5).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzzy( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            v[i].y
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzzy: overwrites r[i] with (y, z, z, y) and returns r. r must
                    /// contain at least v.Count elements.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzzy( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            v[i].y
                               ));
                        }
                        return r;
                    }

                  #endregion - yzzy (74)

                 #endregion - yzzy

                 #region - yzzz

                   #region - yzzz (74)
                    /// <summary>
                    /// Produces (y, z, z, z), with z filling the last three slots: (4,5,6) gives
                    /// (5,6,6,6).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzzz( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            v[i].z
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place yzzz: writes (y, z, z, z) into r for each source index and returns
                    /// the same list. An empty v writes nothing.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> yzzz( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].y,
	                            v[i].z,
	                            v[i].z,
	                            v[i].z
                               ));
                        }
                        return r;
                    }

                  #endregion - yzzz (74)

                 #endregion - yzzz

         #endregion - yzz

        #endregion - yz

        #endregion - y
        #region - z

        #region - z0

          #region - z00

                   #region - z000

                   #region - z000 (74)
                    /// <summary>
                    /// Keeps only z, placed in the first slot, with the other three slots zero:
                    /// (4,5,6) gives (6,0,0,0). x and y are discarded.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z000( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            // The three 0 literals are converted implicitly from int to float by
                            // the Vector4 constructor.
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            0
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z000: overwrites r[0..v.Count-1] with (z, 0, 0, 0) and returns r. r
                    /// must hold at least v.Count entries.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z000( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            0
                               ));
                        }
                        return r;
                    }

                  #endregion - z000 (74)

                   #endregion - z000

                   #region - z001

                   #region - z001 (74)
                    /// <summary>
                    /// Produces (z, 0, 0, 1): (4,5,6) gives (6,0,0,1).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z001( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            1
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z001: writes (z, 0, 0, 1) into r by index and returns the same
                    /// list; slots beyond v.Count keep their values.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z001( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            1
                               ));
                        }
                        return r;
                    }

                  #endregion - z001 (74)

                   #endregion - z001

                   #region - z00x

                   #region - z00x (74)
                    /// <summary>
                    /// Produces (z, 0, 0, x), with z first and x last: (4,5,6) gives (6,0,0,4).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z00x( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            v[i].x
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z00x: overwrites r[i] with (z, 0, 0, x) for each i below v.Count
                    /// and returns r. A shorter r throws during the loop.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z00x( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            v[i].x
                               ));
                        }
                        return r;
                    }

                  #endregion - z00x (74)

                   #endregion - z00x

                   #region - z00y

                   #region - z00y (74)
                    /// <summary>
                    /// Produces (z, 0, 0, y): (4,5,6) gives (6,0,0,5).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z00y( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            v[i].y
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z00y: fills r's first v.Count entries with (z, 0, 0, y) and returns
                    /// r.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z00y( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            v[i].y
                               ));
                        }
                        return r;
                    }

                  #endregion - z00y (74)

                   #endregion - z00y

                   #region - z00z

                   #region - z00z (74)
                    /// <summary>
                    /// Produces (z, 0, 0, z), with z at both ends: (4,5,6) gives (6,0,0,6).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z00z( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            v[i].z
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z00z: writes (z, 0, 0, z) into r by index and returns the same
                    /// list. r must already be at least as long as v.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z00z( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            0,
	                            v[i].z
                               ));
                        }
                        return r;
                    }

                  #endregion - z00z (74)

                   #endregion - z00z

                 #endregion - z00

                 #region - z01

                   #region - z010

                   #region - z010 (74)
                    /// <summary>
                    /// Produces (z, 0, 1, 0): (4,5,6) gives (6,0,1,0). Only z is read from the
                    /// source.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z010( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            0
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z010: overwrites r[i] with (z, 0, 1, 0) for every source index and
                    /// returns r.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z010( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            0
                               ));
                        }
                        return r;
                    }

                  #endregion - z010 (74)

                   #endregion - z010

                   #region - z011

                   #region - z011 (74)
                    /// <summary>
                    /// Produces (z, 0, 1, 1): (4,5,6) gives (6,0,1,1).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z011( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            1
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z011: writes (z, 0, 1, 1) into the first v.Count entries of r and
                    /// returns r. An empty v leaves r as passed in.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z011( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            1
                               ));
                        }
                        return r;
                    }

                  #endregion - z011 (74)

                   #endregion - z011

                   #region - z01x

                   #region - z01x (74)
                    /// <summary>
                    /// Produces (z, 0, 1, x): (4,5,6) gives (6,0,1,4).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z01x( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            v[i].x
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z01x: fills r[0..v.Count-1] with (z, 0, 1, x) and returns the same
                    /// list. r must contain that many elements.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z01x( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            v[i].x
                               ));
                        }
                        return r;
                    }

                  #endregion - z01x (74)

                   #endregion - z01x

                   #region - z01y

                   #region - z01y (74)
                    /// <summary>
                    /// Produces (z, 0, 1, y): (4,5,6) gives (6,0,1,5).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z01y( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            v[i].y
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z01y: overwrites r[i] with (z, 0, 1, y) for each i below v.Count
                    /// and returns r. Later entries in r keep their values.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z01y( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            v[i].y
                               ));
                        }
                        return r;
                    }

                  #endregion - z01y (74)

                   #endregion - z01y

                   #region - z01z

                   #region - z01z (74)
                    /// <summary>
                    /// Produces (z, 0, 1, z), with z repeated as w: (4,5,6) gives (6,0,1,6).
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z01z( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            v[i].z
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z01z: writes (z, 0, 1, z) into r by index and returns r. The setter
                    /// throws if r has fewer than v.Count elements.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z01z( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            1,
	                            v[i].z
                               ));
                        }
                        return r;
                    }

                  #endregion - z01z (74)

                   #endregion - z01z

                 #endregion - z01

                 #region - z0x

                   #region - z0x0

                   #region - z0x0 (74)
                    /// <summary>
                    /// Produces (z, 0, x, 0), with x in the third slot: (4,5,6) gives (6,0,4,0). y
                    /// is not read.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z0x0( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            // Only z and x are read here, so changing y in the source has no
                            // effect on this output.
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            v[i].x,
	                            0
                               ));
                        }
                        return result;
                    }

                    /// <summary>
                    /// In-place z0x0: overwrites r's first v.Count entries with (z, 0, x, 0) and
                    /// returns the same list.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z0x0( System.Collections.Generic.List<UnityEngine.Vector3> v, ref System.Collections.Generic.List<UnityEngine.Vector4> r)
                    {
                        for (int i = 0; i < v.Count; i++)
                        {
                            r[i] =  (new UnityEngine.Vector4( v[i].z,
	                            0,
	                            v[i].x,
	                            0
                               ));
                        }
                        return r;
                    }

                  #endregion - z0x0 (74)

                   #endregion - z0x0

                   #region - z0x1

                   #region - z0x1 (74)
                    /// <summary>
                    /// Produces (z, 0, x, 1) in a newly allocated list: (4,5,6) gives (6,0,4,1).
                    /// The output has exactly v.Count entries.
                    /// </summary>
                    public static System.Collections.Generic.List<UnityEngine.Vector4> z0x1( System.Collections.Generic.List<UnityEngine.Vector3> v)
                    {
                        var result = new System.Collections.Generic.List<UnityEngine.Vector4>(v.Count);
                        for (int i = 0; i < v.Count; i++)
                        {
                            // z goes to the first slot and x to the third, with the constants 0
                            // and 1 filling the second and fourth.
                            result.Add(new UnityEngine.Vector4( v[i].z,
	                            0,
	                            v[i].x,
	                            1
                               ));
                        }
                        // Returns a list the caller owns; it shares no storage with v.
                        return result;
                    }

                  #endregion - z0x1 (74)

                   #endregion - z0x1

         #endregion - z0x

        #endregion - z

        #endregion - Vector3

     }
}
