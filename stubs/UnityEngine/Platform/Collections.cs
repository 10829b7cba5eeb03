// Stand-in for Unity.Collections: NativeArray over unmanaged memory, Allocator, UnsafeUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4,
        AudioKernel = 5
    }

    public enum NativeArrayOptions
    {
        UninitializedMemory = 0,
        ClearMemory = 1
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class WriteOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DeallocateOnJobCompletionAttribute : Attribute { }

    public unsafe partial struct NativeArray<T> : IDisposable, IEnumerable<T>, IEquatable<NativeArray<T>> where T : struct
    {
        internal void* m_Buffer;
        internal int m_Length;
        internal Allocator m_AllocatorLabel;

        /// <summary>
        /// The allocator is only recorded, and every label allocates, Invalid and None included.
        /// Unity throws for a label that cannot own memory. Sizes come from Marshal.SizeOf, the
        /// marshaled size, which can differ from Unity's UnsafeUtility.SizeOf: bool takes 4 bytes
        /// here and 1 in Unity.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length));
            m_Length = length;
            m_AllocatorLabel = allocator;
            long size = (long)Marshal.SizeOf<T>() * length;
            m_Buffer = (void*)Marshal.AllocHGlobal((IntPtr)Math.Max(1, size));
            if (options == NativeArrayOptions.ClearMemory) new Span<byte>(m_Buffer, (int)size).Clear();
        }

        public NativeArray(T[] array, Allocator allocator) : this(array.Length, allocator, NativeArrayOptions.UninitializedMemory) => CopyFrom(array);
        public NativeArray(NativeArray<T> array, Allocator allocator) : this(array.Length, allocator, NativeArrayOptions.UninitializedMemory) => CopyFrom(array);

        public int Length => m_Length;
        public bool IsCreated => m_Buffer != null;

        public T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)m_Length) throw new IndexOutOfRangeException();
                return Marshal.PtrToStructure<T>((IntPtr)((byte*)m_Buffer + (long)index * Marshal.SizeOf<T>()));
            }
            set
            {
                if ((uint)index >= (uint)m_Length) throw new IndexOutOfRangeException();
                Marshal.StructureToPtr(value, (IntPtr)((byte*)m_Buffer + (long)index * Marshal.SizeOf<T>()), false);
            }
        }

        public void Dispose()
        {
            if (m_Buffer == null) return;
            Marshal.FreeHGlobal((IntPtr)m_Buffer);
            m_Buffer = null;
            m_Length = 0;
        }

        public void CopyFrom(T[] array)
        {
            if (array.Length != m_Length) throw new ArgumentException("source and destination length must be the same");
            for (int i = 0; i < array.Length; i++) this[i] = array[i];
        }
        public void CopyFrom(NativeArray<T> array)
        {
            if (array.Length != m_Length) throw new ArgumentException("source and destination length must be the same");
            Buffer.MemoryCopy(array.m_Buffer, m_Buffer, (long)m_Length * Marshal.SizeOf<T>(), (long)m_Length * Marshal.SizeOf<T>());
        }
        public void CopyTo(T[] array)
        {
            for (int i = 0; i < m_Length; i++) array[i] = this[i];
        }
        public void CopyTo(NativeArray<T> array) => array.CopyFrom(this);
        public T[] ToArray()
        {
            var r = new T[m_Length];
            CopyTo(r);
            return r;
        }
        public static void Copy(NativeArray<T> src, NativeArray<T> dst) => dst.CopyFrom(src);
        public static void Copy(T[] src, NativeArray<T> dst) => dst.CopyFrom(src);
        public static void Copy(NativeArray<T> src, T[] dst) => src.CopyTo(dst);
        public static void Copy(NativeArray<T> src, int srcIndex, NativeArray<T> dst, int dstIndex, int length)
        {
            for (int i = 0; i < length; i++) dst[dstIndex + i] = src[srcIndex + i];
        }
        public static void Copy(T[] src, int srcIndex, NativeArray<T> dst, int dstIndex, int length)
        {
            for (int i = 0; i < length; i++) dst[dstIndex + i] = src[srcIndex + i];
        }
        public static void Copy(NativeArray<T> src, int srcIndex, T[] dst, int dstIndex, int length)
        {
            for (int i = 0; i < length; i++) dst[dstIndex + i] = src[srcIndex + i];
        }
        /// <summary>
        /// expectedTypeSize is ignored, and bytes left over after the division are dropped. For
        /// example, 3 four-byte items read as an 8-byte type give length 1. Unity throws on a wrong
        /// expected size or on sizes that do not line up.
        /// </summary>
        public NativeArray<U> Reinterpret<U>(int expectedTypeSize) where U : struct
        {
            long bytes = (long)m_Length * Marshal.SizeOf<T>();
            return new NativeArray<U> { m_Buffer = m_Buffer, m_Length = (int)(bytes / Marshal.SizeOf<U>()), m_AllocatorLabel = Allocator.None };
        }
        public NativeArray<U> Reinterpret<U>() where U : struct => Reinterpret<U>(Marshal.SizeOf<T>());
        public NativeArray<T> GetSubArray(int start, int length)
            => new NativeArray<T> { m_Buffer = (byte*)m_Buffer + (long)start * Marshal.SizeOf<T>(), m_Length = length, m_AllocatorLabel = Allocator.None };

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < m_Length; i++) yield return this[i];
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public bool Equals(NativeArray<T> other) => m_Buffer == other.m_Buffer && m_Length == other.m_Length;
        public override bool Equals(object obj) => obj is NativeArray<T> o && Equals(o);
        public override int GetHashCode() => ((IntPtr)m_Buffer).GetHashCode() ^ m_Length;
        public static bool operator ==(NativeArray<T> left, NativeArray<T> right) => left.Equals(right);
        public static bool operator !=(NativeArray<T> left, NativeArray<T> right) => !left.Equals(right);
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe partial class UnsafeUtility
    {
        public static void MemCpy(void* destination, void* source, long size) => Buffer.MemoryCopy(source, destination, size, size);
        public static void MemMove(void* destination, void* source, long size) => Buffer.MemoryCopy(source, destination, size, size);
        public static void MemSet(void* destination, byte value, long size) => new Span<byte>(destination, (int)size).Fill(value);
        public static void MemClear(void* destination, long size) => new Span<byte>(destination, (int)size).Clear();
        public static int MemCmp(void* ptr1, void* ptr2, long size) => new ReadOnlySpan<byte>(ptr1, (int)size).SequenceCompareTo(new ReadOnlySpan<byte>(ptr2, (int)size));
        /// <summary>
        /// The alignment and allocator are ignored here.
        /// </summary>
        public static void* Malloc(long size, int alignment, Allocator allocator) => (void*)Marshal.AllocHGlobal((IntPtr)Math.Max(1, size));
        public static void Free(void* memory, Allocator allocator) => Marshal.FreeHGlobal((IntPtr)memory);
        public static int SizeOf<T>() where T : struct => Marshal.SizeOf<T>();
        /// <summary>
        /// Fixed at 4 for every type here. Unity gives the type's real alignment.
        /// </summary>
        public static int AlignOf<T>() where T : struct => 4;
        public static void* AddressOf<T>(ref T output) where T : struct => System.Runtime.CompilerServices.Unsafe.AsPointer(ref output);
        public static T ReadArrayElement<T>(void* source, int index) => System.Runtime.CompilerServices.Unsafe.Read<T>((byte*)source + (long)index * System.Runtime.CompilerServices.Unsafe.SizeOf<T>());
        public static void WriteArrayElement<T>(void* destination, int index, T value) => System.Runtime.CompilerServices.Unsafe.Write((byte*)destination + (long)index * System.Runtime.CompilerServices.Unsafe.SizeOf<T>(), value);
        public static void* PinGCArrayAndGetDataAddress(Array target, out ulong gcHandle)
        {
            GCHandle h = GCHandle.Alloc(target, GCHandleType.Pinned);
            gcHandle = (ulong)(long)GCHandle.ToIntPtr(h);
            return (void*)h.AddrOfPinnedObject();
        }
        public static void ReleaseGCObject(ulong gcHandle) => GCHandle.FromIntPtr((IntPtr)(long)gcHandle).Free();
    }

    public static unsafe partial class NativeArrayUnsafeUtility
    {
        public static void* GetUnsafePtr<T>(this NativeArray<T> nativeArray) where T : struct => nativeArray.m_Buffer;
        public static void* GetUnsafeReadOnlyPtr<T>(this NativeArray<T> nativeArray) where T : struct => nativeArray.m_Buffer;
        public static void* GetUnsafeBufferPointerWithoutChecks<T>(NativeArray<T> nativeArray) where T : struct => nativeArray.m_Buffer;
        public static NativeArray<T> ConvertExistingDataToNativeArray<T>(void* dataPointer, int length, Allocator allocator) where T : struct
            => new NativeArray<T> { m_Buffer = dataPointer, m_Length = length, m_AllocatorLabel = allocator };
    }
}
