using System;
using System.Runtime.InteropServices;
using System.Threading;
using Unity.Collections;

namespace GARRAREX.Containers
{
    /// <summary>
    /// A block of unmanaged memory that native decoders can read and write. It is freed by
    /// Dispose; AllocatedBytes counts what all live buffers hold.
    /// </summary>
    public sealed class NativeBuffer : IDisposable
    {
        private static long s_AllocatedBytes;

        private IntPtr m_Ptr;
        private int m_Capacity;

        public static long AllocatedBytes => Interlocked.Read(ref s_AllocatedBytes);

        /// <summary>
        /// lSize zeroed bytes.
        /// </summary>
        public NativeBuffer(int lSize, Allocator lAllocator)
        {
            Allocate(lSize);
            unsafe
            {
                new Span<byte>((void*)m_Ptr, m_Capacity).Clear();
            }
        }

        /// <summary>
        /// A copy of lData.
        /// </summary>
        public NativeBuffer(byte[] lData, Allocator lAllocator)
        {
            Allocate(lData.Length);
            Marshal.Copy(lData, 0, m_Ptr, lData.Length);
        }

        private void Allocate(int lSize)
        {
            m_Capacity = lSize;
            m_Ptr = Marshal.AllocHGlobal(Math.Max(1, lSize));
            Interlocked.Add(ref s_AllocatedBytes, lSize);
        }

        public bool IsCreated => m_Ptr != IntPtr.Zero;

        public IntPtr GetPtr()
        {
            return m_Ptr;
        }

        public int GetCapcity()
        {
            return m_Capacity;
        }

        /// <summary>
        /// Copies lLength bytes from lSource to the start of the buffer; more than it holds throws.
        /// </summary>
        public void CopyFrom(IntPtr lSource, int lLength)
        {
            if (lLength > m_Capacity)
            {
                throw new ArgumentOutOfRangeException(nameof(lLength));
            }
            unsafe
            {
                Buffer.MemoryCopy((void*)lSource, (void*)m_Ptr, m_Capacity, lLength);
            }
        }

        public byte[] ToArray()
        {
            var lData = new byte[m_Capacity];
            Marshal.Copy(m_Ptr, lData, 0, m_Capacity);
            return lData;
        }

        public void Dispose()
        {
            IntPtr lPtr = Interlocked.Exchange(ref m_Ptr, IntPtr.Zero);
            if (lPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(lPtr);
                Interlocked.Add(ref s_AllocatedBytes, -m_Capacity);
            }
        }
    }
}
