// Stand-in for UniTask (Cysharp.Threading.Tasks): its Linq and Triggers namespaces, which some files import
// and none of whose members they call yet; each holds the class UniTask names there, empty until a caller needs a member.
namespace Cysharp.Threading.Tasks.Linq
{
    /// <summary>UniTask's async-enumerable operators (none called).</summary>
    public static class UniTaskAsyncEnumerable
    {
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    /// <summary>UniTask's awaitable component-message triggers (none called).</summary>
    public static class AsyncTriggerExtensions
    {
    }
}
