/*
 * Pairs a resource key with a reference-counted resource and the time it was last accessed.
 */
using GARRAREX.Utils;

namespace GARRAREX.Data.Resources.V2.Handlers
{
    public class ResourcePoolEntry
    {
        public RefCount<object> m_ResourceReference;
        public ResourceKey Key { get; private set; }
        public long LastAccessTimestamp { get; private set; }

        public ResourcePoolEntry(in ResourceKey key, object resource, uint initialRefCount = 0)
        {
            Key = key;
            m_ResourceReference = new RefCount<object>(resource);
            // The count starts at initialRefCount, which is zero by default.
            m_ResourceReference.AddRef(initialRefCount);
            UpdateLastAccessTimestamp();
        }

        public void UpdateLastAccessTimestamp()
        {
            LastAccessTimestamp = UnixTime.Now();
        }
    }
}
