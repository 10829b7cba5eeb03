/*
 * LiteDB record keyed by user id, storing its last_accessed value.
 */
using LiteDB;

namespace GARRAREX.Usermail
{
    public class LastAccessedRecord
    {
        [BsonId(false)]
        public long UserId { get; set; }
        
        [BsonField("last_accessed")]
        public long LastAccessed { get; set; }
    }
}
