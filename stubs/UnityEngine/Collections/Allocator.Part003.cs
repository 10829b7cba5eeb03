// Stand-in for Unity.Collections (com.unity.collections): the allocator labels and UnsafeUtility.MemCpy that 003 uses.
namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    public static partial class UnsafeUtility
    {
        public static unsafe void MemCpy(void* destination, void* source, long size)
        {
            System.Buffer.MemoryCopy(source, destination, size, size);
        }
    }
}
