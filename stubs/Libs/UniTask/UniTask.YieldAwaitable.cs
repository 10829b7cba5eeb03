// Stand-in for YieldAwaitable.ToUniTask (Cysharp.Threading.Tasks): UniTask.Yield() here already hands back the UniTask.
namespace Cysharp.Threading.Tasks
{
    public readonly partial struct UniTask
    {
        /// <summary>UniTask.Yield().ToUniTask(): the yield itself, as the library's awaitable would give it.</summary>
        public UniTask ToUniTask() => this;
    }
}
