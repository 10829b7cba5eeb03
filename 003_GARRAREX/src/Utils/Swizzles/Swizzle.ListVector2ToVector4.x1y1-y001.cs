/*
 * Expands each Vector2 in a list into a Vector4 whose four components are, in order, copies of x
 * or y or the constants 0 and 1, as spelled by the method name: x1y1 turns (3, 5) into (3, 1, 5,
 * 1). Every pattern comes as a pair. The one-argument form allocates a new list sized to the input
 * and appends results in input order, so its output count always equals the input count. The ref
 * form overwrites the first v.Count slots of a list the caller supplies and returns that same
 * list, so it avoids allocation but needs enough existing elements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Utils.Swizzles
{
	public static partial class Swizzle
	{
		/// <summary>
		/// Capacity v.Count is reserved up front so the Add calls never regrow the list. An empty
		/// input gives an empty list, and a null input fails at v.Count with a
		/// NullReferenceException. For v = [(3, 5)] the result is [(3, 1, 5, 1)].
		/// </summary>
		public static List<Vector4> x1y1(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, 1, v[i].y, 1)); } return r; }
		/// <summary>
		/// Writes through the indexer rather than Add, so r must already hold at least v.Count
		/// elements or the indexer throws ArgumentOutOfRangeException. Slots past v.Count keep
		/// their old values. r is never reassigned, so the returned list is the caller's own list,
		/// not a copy.
		/// </summary>
		public static List<Vector4> x1y1(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, 1, v[i].y, 1); } return r; }
		/// <summary>
		/// The fourth component repeats x, so (3, 5) becomes (3, 1, 5, 3).
		/// </summary>
		public static List<Vector4> x1yx(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, 1, v[i].y, v[i].x)); } return r; }
		/// <summary>
		/// Results land at matching indices, so element i of r always comes from element i of v and
		/// input order is kept.
		/// </summary>
		public static List<Vector4> x1yx(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].x); } return r; }
		/// <summary>
		/// Both trailing components take y: (3, 5) becomes (3, 1, 5, 5).
		/// </summary>
		public static List<Vector4> x1yy(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, 1, v[i].y, v[i].y)); } return r; }
		/// <summary>
		/// A list returned by the one-argument overload already has Count equal to v.Count, so it
		/// can be passed here on later calls with a list of the same length to reuse its storage.
		/// </summary>
		public static List<Vector4> x1yy(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, 1, v[i].y, v[i].y); } return r; }
		/// <summary>
		/// y is dropped entirely: (3, 5) becomes (3, 3, 0, 0). The int literals 0 and 1 convert
		/// implicitly to float in the Vector4 constructor.
		/// </summary>
		public static List<Vector4> xx00(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, 0, 0)); } return r; }
		/// <summary>
		/// With an empty input the loop body never runs, so r is returned untouched whatever it
		/// holds.
		/// </summary>
		public static List<Vector4> xx00(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, 0, 0); } return r; }
		/// <summary>
		/// Vector2 is a struct, so each v[i] returns a copy, and the list indexer is called once
		/// per component read rather than once per element.
		/// </summary>
		public static List<Vector4> xx01(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, 0, 1)); } return r; }
		public static List<Vector4> xx01(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, 0, 1); } return r; }
		/// <summary>
		/// x fills three slots and z is zero: (3, 5) becomes (3, 3, 0, 3).
		/// </summary>
		public static List<Vector4> xx0x(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, 0, v[i].x)); } return r; }
		public static List<Vector4> xx0x(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].x); } return r; }
		/// <summary>
		/// y moves to the w slot: (3, 5) becomes (3, 3, 0, 5).
		/// </summary>
		public static List<Vector4> xx0y(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, 0, v[i].y)); } return r; }
		public static List<Vector4> xx0y(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, 0, v[i].y); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 3, 1, 0).
		/// </summary>
		public static List<Vector4> xx10(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, 1, 0)); } return r; }
		public static List<Vector4> xx10(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, 1, 0); } return r; }
		/// <summary>
		/// Both constant slots are one: (3, 5) becomes (3, 3, 1, 1).
		/// </summary>
		public static List<Vector4> xx11(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, 1, 1)); } return r; }
		public static List<Vector4> xx11(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, 1, 1); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 3, 1, 3).
		/// </summary>
		public static List<Vector4> xx1x(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, 1, v[i].x)); } return r; }
		public static List<Vector4> xx1x(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].x); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 3, 1, 5).
		/// </summary>
		public static List<Vector4> xx1y(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, 1, v[i].y)); } return r; }
		public static List<Vector4> xx1y(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, 1, v[i].y); } return r; }
		/// <summary>
		/// x is copied into the first three slots and w is zero: (3, 5) becomes (3, 3, 3, 0).
		/// </summary>
		public static List<Vector4> xxx0(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, v[i].x, 0)); } return r; }
		public static List<Vector4> xxx0(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 0); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 3, 3, 1).
		/// </summary>
		public static List<Vector4> xxx1(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, v[i].x, 1)); } return r; }
		public static List<Vector4> xxx1(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, v[i].x, 1); } return r; }
		/// <summary>
		/// x is copied into all four components and y is ignored: (3, 5) becomes (3, 3, 3, 3).
		/// </summary>
		public static List<Vector4> xxxx(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, v[i].x, v[i].x)); } return r; }
		public static List<Vector4> xxxx(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].x); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 3, 3, 5).
		/// </summary>
		public static List<Vector4> xxxy(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, v[i].x, v[i].y)); } return r; }
		public static List<Vector4> xxxy(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, v[i].x, v[i].y); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 3, 5, 0).
		/// </summary>
		public static List<Vector4> xxy0(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, v[i].y, 0)); } return r; }
		public static List<Vector4> xxy0(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 0); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 3, 5, 1).
		/// </summary>
		public static List<Vector4> xxy1(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, v[i].y, 1)); } return r; }
		public static List<Vector4> xxy1(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, v[i].y, 1); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 3, 5, 3).
		/// </summary>
		public static List<Vector4> xxyx(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, v[i].y, v[i].x)); } return r; }
		public static List<Vector4> xxyx(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].x); } return r; }
		/// <summary>
		/// Each source component is doubled in place: (3, 5) becomes (3, 3, 5, 5).
		/// </summary>
		public static List<Vector4> xxyy(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].x, v[i].y, v[i].y)); } return r; }
		public static List<Vector4> xxyy(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].x, v[i].y, v[i].y); } return r; }
		/// <summary>
		/// The source pair keeps its position and z and w are zero: (3, 5) becomes (3, 5, 0, 0).
		/// </summary>
		public static List<Vector4> xy00(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, 0, 0)); } return r; }
		public static List<Vector4> xy00(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, 0, 0); } return r; }
		/// <summary>
		/// Same as xy00 except w is one: (3, 5) becomes (3, 5, 0, 1).
		/// </summary>
		public static List<Vector4> xy01(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, 0, 1)); } return r; }
		public static List<Vector4> xy01(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, 0, 1); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 0, 3).
		/// </summary>
		public static List<Vector4> xy0x(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, 0, v[i].x)); } return r; }
		public static List<Vector4> xy0x(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].x); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 0, 5).
		/// </summary>
		public static List<Vector4> xy0y(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, 0, v[i].y)); } return r; }
		public static List<Vector4> xy0y(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, 0, v[i].y); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 1, 0).
		/// </summary>
		public static List<Vector4> xy10(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, 1, 0)); } return r; }
		public static List<Vector4> xy10(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, 1, 0); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 1, 1).
		/// </summary>
		public static List<Vector4> xy11(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, 1, 1)); } return r; }
		public static List<Vector4> xy11(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, 1, 1); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 1, 3).
		/// </summary>
		public static List<Vector4> xy1x(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, 1, v[i].x)); } return r; }
		public static List<Vector4> xy1x(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].x); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 1, 5).
		/// </summary>
		public static List<Vector4> xy1y(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, 1, v[i].y)); } return r; }
		public static List<Vector4> xy1y(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, 1, v[i].y); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 3, 0).
		/// </summary>
		public static List<Vector4> xyx0(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, v[i].x, 0)); } return r; }
		public static List<Vector4> xyx0(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 0); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 3, 1).
		/// </summary>
		public static List<Vector4> xyx1(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, v[i].x, 1)); } return r; }
		public static List<Vector4> xyx1(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, v[i].x, 1); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 3, 3).
		/// </summary>
		public static List<Vector4> xyxx(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].x)); } return r; }
		public static List<Vector4> xyxx(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].x); } return r; }
		/// <summary>
		/// The pair is repeated in both halves: (3, 5) becomes (3, 5, 3, 5).
		/// </summary>
		public static List<Vector4> xyxy(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, v[i].x, v[i].y)); } return r; }
		public static List<Vector4> xyxy(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, v[i].x, v[i].y); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 5, 0).
		/// </summary>
		public static List<Vector4> xyy0(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, v[i].y, 0)); } return r; }
		public static List<Vector4> xyy0(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 0); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 5, 1).
		/// </summary>
		public static List<Vector4> xyy1(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, v[i].y, 1)); } return r; }
		public static List<Vector4> xyy1(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, v[i].y, 1); } return r; }
		/// <summary>
		/// The second half mirrors the first: (3, 5) becomes (3, 5, 5, 3).
		/// </summary>
		public static List<Vector4> xyyx(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].x)); } return r; }
		public static List<Vector4> xyyx(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].x); } return r; }
		/// <summary>
		/// (3, 5) becomes (3, 5, 5, 5).
		/// </summary>
		public static List<Vector4> xyyy(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].x, v[i].y, v[i].y, v[i].y)); } return r; }
		public static List<Vector4> xyyy(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].x, v[i].y, v[i].y, v[i].y); } return r; }
		/// <summary>
		/// x is ignored and y leads with zeros after it: (3, 5) becomes (5, 0, 0, 0).
		/// </summary>
		public static List<Vector4> y000(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 0, 0, 0)); } return r; }
		public static List<Vector4> y000(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 0, 0, 0); } return r; }
		/// <summary>
		/// As y000 but w is one: (3, 5) becomes (5, 0, 0, 1).
		/// </summary>
		public static List<Vector4> y001(List<Vector2> v) { var r = new List<Vector4>(v.Count); for (int i = 0; i < v.Count; i++) { r.Add(new Vector4(v[i].y, 0, 0, 1)); } return r; }
		/// <summary>
		/// Like every ref overload, this reads v.Count on each pass and writes r[i] for each i
		/// below it, so a shorter r fails partway, after the earlier slots have already been
		/// overwritten.
		/// </summary>
		public static List<Vector4> y001(List<Vector2> v, ref List<Vector4> r) { for (int i = 0; i < v.Count; i++) { r[i] = new Vector4(v[i].y, 0, 0, 1); } return r; }
	}
}
