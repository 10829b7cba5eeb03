/*
 * Copies size bytes from src to dest through UnsafeUtility.MemCpy, so callers need no unsafe block
 * of their own.
 */
using System;
using Unity.Collections.LowLevel.Unsafe;

namespace GARRAREX.Tech.Utils
{
    public static class MemoryUtility
    {
        public static unsafe void SafeMemCpy(IntPtr dest, IntPtr src, int size)
        {
            UnsafeUtility.MemCpy(dest.ToPointer(), src.ToPointer(), size);
        }   
    }
}
