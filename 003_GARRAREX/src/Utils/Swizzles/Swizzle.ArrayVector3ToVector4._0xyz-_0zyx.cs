/*
 * Converts arrays of Unity Vector3 into arrays of Vector4 by rearranging components element by
 * element. Every method writes 0 into the output x and fills y, z and w from the input's x, y or z
 * or from the constants 0 and 1. The four characters after the underscore in each method name
 * spell the output x, y, z and w in that order: _0yx1 turns (2,3,5) into (0,3,2,1). Most patterns
 * come as a pair of overloads. One allocates a fresh array of the input's length. The other writes
 * into an array the caller passes by ref and returns that same array, so a buffer can be reused
 * across calls without a new allocation each time.
 */
using UnityEngine;
namespace GARRAREX.Utils.Swizzles{
public static partial class Swizzle
{
#region swizzle1

/// <summary>
/// Allocates a result the same length as v, so an empty input yields an empty array, and a null
/// input throws on v.Length before anything is allocated. With v[i] = (2,3,5) the result element is
/// (0,2,3,5).
/// </summary>
public static Vector4[] _0xyz(Vector3[] v){
    // A new Vector4 array starts zeroed, but the loop still assigns all four components of each
    // element explicitly.
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        // Fields are set directly on r[i] because an array element of a struct type is a variable.
        // These writes therefore change the stored element and not a copy, and the same holds in
        // every loop below.
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].y;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// Writes into the caller's array instead of allocating. r must hold at least v.Length elements, or
/// the loop throws IndexOutOfRangeException partway through with the earlier elements already
/// overwritten. Elements at index v.Length and beyond are left untouched.
/// </summary>
public static Vector4[] _0xyz(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        // All four components are assigned, so whatever r held at indices below v.Length is fully
        // replaced and never mixed with old values.
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].y;r[i].w = v[i].z;
    }
    // Returns the very array passed in, since r is never reassigned. A call can be used as an
    // expression while the caller's variable still names the same buffer.
    return r;
}
/// <summary>
/// Drops the input y: (2,3,5) becomes (0,2,5,0).
/// </summary>
public static Vector4[] _0xz0(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// Same mapping as the allocating _0xz0, but into r. Passing the same buffer on repeated calls
/// avoids a new allocation each time, as long as its length stays at least v.Length.
/// </summary>
public static Vector4[] _0xz0(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) becomes (0,2,5,1). Output w is the literal 1f for every element, whatever the input
/// holds.
/// </summary>
public static Vector4[] _0xz1(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// A null r throws NullReferenceException on the first element write, but only when v is non-empty.
/// With an empty v the loop never runs and the null r is returned as is.
/// </summary>
public static Vector4[] _0xz1(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// Input x appears twice, in output y and w: (2,3,5) gives (0,2,5,2).
/// </summary>
public static Vector4[] _0xzx(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = v[i].x;
    }
    return r;
}
/// <summary>
/// v is a Vector3[] and r is a Vector4[], so the two can never be the same array. Reading v[i]
/// after writing r[i] therefore always sees the original input.
/// </summary>
public static Vector4[] _0xzx(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = v[i].x;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,2,5,3): output z takes input z and output w takes input y.
/// </summary>
public static Vector4[] _0xzy(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = v[i].y;
    }
    return r;
}
/// <summary>
/// Writes every index from 0 to v.Length - 1 exactly once, in ascending order.
/// </summary>
public static Vector4[] _0xzy(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = v[i].y;
    }
    return r;
}
/// <summary>
/// Input z fills both output z and w: (2,3,5) gives (0,2,5,5).
/// </summary>
public static Vector4[] _0xzz(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0xzz(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].x;r[i].z = v[i].z;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// Only input y survives: (2,3,5) gives (0,3,0,0).
/// </summary>
public static Vector4[] _0y00(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// The result length is governed by r, not v. A longer r keeps its tail, so callers that read r
/// afterwards should track v.Length themselves.
/// </summary>
public static Vector4[] _0y00(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,0,1).
/// </summary>
public static Vector4[] _0y01(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0y01(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// Input x moves to output w: (2,3,5) gives (0,3,0,2).
/// </summary>
public static Vector4[] _0y0x(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0y0x(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = v[i].x;
    }
    return r;
}
/// <summary>
/// Input y is copied into output y and w: (2,3,5) gives (0,3,0,3).
/// </summary>
public static Vector4[] _0y0y(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0y0y(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = v[i].y;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,0,5).
/// </summary>
public static Vector4[] _0y0z(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0y0z(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 0f;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// The literal 1 lands in output z here: (2,3,5) gives (0,3,1,0).
/// </summary>
public static Vector4[] _0y10(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = 0f;
    }
    return r;
}
public static Vector4[] _0y10(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// Both trailing slots are constants: (2,3,5) gives (0,3,1,1).
/// </summary>
public static Vector4[] _0y11(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0y11(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,1,2).
/// </summary>
public static Vector4[] _0y1x(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0y1x(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = v[i].x;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,1,3).
/// </summary>
public static Vector4[] _0y1y(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0y1y(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = v[i].y;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,1,5).
/// </summary>
public static Vector4[] _0y1z(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0y1z(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = 1f;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// Input y and x swap order into output y and z: (2,3,5) gives (0,3,2,0).
/// </summary>
public static Vector4[] _0yx0(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = 0f;
    }
    return r;
}
public static Vector4[] _0yx0(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,2,1).
/// </summary>
public static Vector4[] _0yx1(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0yx1(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,2,2).
/// </summary>
public static Vector4[] _0yxx(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0yxx(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = v[i].x;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,2,3).
/// </summary>
public static Vector4[] _0yxy(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0yxy(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = v[i].y;
    }
    return r;
}
/// <summary>
/// Swaps input x and y and keeps z last: (2,3,5) gives (0,3,2,5).
/// </summary>
public static Vector4[] _0yxz(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0yxz(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].x;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,3,0).
/// </summary>
public static Vector4[] _0yy0(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = 0f;
    }
    return r;
}
public static Vector4[] _0yy0(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,3,1).
/// </summary>
public static Vector4[] _0yy1(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0yy1(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,3,2).
/// </summary>
public static Vector4[] _0yyx(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0yyx(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = v[i].x;
    }
    return r;
}
/// <summary>
/// Input y is copied into three slots: (2,3,5) gives (0,3,3,3).
/// </summary>
public static Vector4[] _0yyy(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0yyy(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = v[i].y;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,3,5).
/// </summary>
public static Vector4[] _0yyz(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0yyz(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].y;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// Drops the input x: (2,3,5) gives (0,3,5,0).
/// </summary>
public static Vector4[] _0yz0(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = 0f;
    }
    return r;
}
public static Vector4[] _0yz0(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,5,1).
/// </summary>
public static Vector4[] _0yz1(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0yz1(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,5,2).
/// </summary>
public static Vector4[] _0yzx(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0yzx(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0yzy(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0yzy(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = v[i].y;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,3,5,5).
/// </summary>
public static Vector4[] _0yzz(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0yzz(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].y;r[i].z = v[i].z;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// Only input z survives: (2,3,5) gives (0,5,0,0).
/// </summary>
public static Vector4[] _0z00(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = 0f;
    }
    return r;
}
public static Vector4[] _0z00(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,0,1).
/// </summary>
public static Vector4[] _0z01(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0z01(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,0,2).
/// </summary>
public static Vector4[] _0z0x(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0z0x(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0z0y(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0z0y(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0z0z(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0z0z(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 0f;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,1,0).
/// </summary>
public static Vector4[] _0z10(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = 0f;
    }
    return r;
}
public static Vector4[] _0z10(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,1,1).
/// </summary>
public static Vector4[] _0z11(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0z11(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,1,2).
/// </summary>
public static Vector4[] _0z1x(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0z1x(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0z1y(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0z1y(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0z1z(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0z1z(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = 1f;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,2,0).
/// </summary>
public static Vector4[] _0zx0(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = 0f;
    }
    return r;
}
public static Vector4[] _0zx0(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,2,1).
/// </summary>
public static Vector4[] _0zx1(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0zx1(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0zxx(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = v[i].x;
    }
    return r;
}
public static Vector4[] _0zxx(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = v[i].x;
    }
    return r;
}
/// <summary>
/// Rotates the input components behind the leading 0: (2,3,5) gives (0,5,2,3).
/// </summary>
public static Vector4[] _0zxy(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0zxy(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = v[i].y;
    }
    return r;
}
public static Vector4[] _0zxz(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = v[i].z;
    }
    return r;
}
public static Vector4[] _0zxz(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].x;r[i].w = v[i].z;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,3,0).
/// </summary>
public static Vector4[] _0zy0(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].y;r[i].w = 0f;
    }
    return r;
}
public static Vector4[] _0zy0(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].y;r[i].w = 0f;
    }
    return r;
}
/// <summary>
/// (2,3,5) gives (0,5,3,1).
/// </summary>
public static Vector4[] _0zy1(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].y;r[i].w = 1f;
    }
    return r;
}
public static Vector4[] _0zy1(Vector3[] v, ref Vector4[] r ){
    for(int i = 0; i < v.Length; i++){
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].y;r[i].w = 1f;
    }
    return r;
}
/// <summary>
/// Reverses the input order behind the leading 0: (2,3,5) gives (0,5,3,2).
/// </summary>
public static Vector4[] _0zyx(Vector3[] v){
    Vector4[] r = new Vector4[v.Length];
    for(int i = 0; i<v.Length;i++){
        // Each element depends only on v[i], so the result keeps the element order of v exactly.
        r[i].x = 0f;r[i].y = v[i].z;r[i].z = v[i].y;r[i].w = v[i].x;
    }
    return r;
}
#endregion
}
}
