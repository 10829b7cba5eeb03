/*
 * Holds buckets by name in one dictionary so other code can register, look up, test for and drop
 * them. The first bucket registered under a name stays registered.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;

namespace Homebrew.Data
{
    public class DataBucketController
    {
        private readonly IDictionary<string, DataBucket> _bucketCollection = new Dictionary<string, DataBucket>();
        
        public void Destroy()
        {
            // Only forgets the buckets; their data and event handlers are left untouched.
            _bucketCollection.Clear();
        }

        public DataBucket RegisterBucket(DataBucket bucket)
        {
            // A duplicate name keeps the existing bucket and only logs a warning. The argument is
            // still returned, so the caller may hold a bucket that GetBucket will not return.
            if (!_bucketCollection.ContainsKey(bucket.Name))
            {
                _bucketCollection.Add(bucket.Name, bucket);
            }
            else
            {
                LogService.LogWarning($"Data bucket already exits named: {bucket.Name}");
            }

            return bucket;
        }
        
        public DataBucket RegisterBucket(string name, IDictionary<string, object> data)
        {
            var bucket = new DataBucket(name, data);
            return RegisterBucket(bucket);
        }
        
        public DataBucket RegisterBucket(string name)
        {
            var bucket = new DataBucket(name, new Dictionary<string, object>());
            return RegisterBucket(bucket);
        }
        
        public bool DeregisterBucket(string name)
        {
            return _bucketCollection.Remove(name);
        }

        public DataBucket GetBucket(string name)
        {
            return _bucketCollection.TryGetValue(name, out var bucket) ? bucket : null;
        }
        
        public bool HasBucket(string name)
        {
            return _bucketCollection.ContainsKey(name);
        }
    }
}
