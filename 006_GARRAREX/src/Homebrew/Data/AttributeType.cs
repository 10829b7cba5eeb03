/*
 * Says whether an attribute comes from a bucket or is local.
 */
namespace Homebrew.Data
{
    public enum AttributeType
    {
        Bucket,
        Local
    }
}
