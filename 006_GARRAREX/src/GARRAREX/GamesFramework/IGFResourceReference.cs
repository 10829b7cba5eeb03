/*
 * Reference counting contract: Retain and Release adjust a count that GetReferenceCount reports.
 */
namespace GARRAREX.GamesFramework
{
    public interface IGFResourceReference
    {
        void Retain();
        void Release();
        int GetReferenceCount();
    }
}
