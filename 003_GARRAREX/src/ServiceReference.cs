using Cysharp.Threading.Tasks;

namespace GARRAREX
{
    /// <summary>
    /// A handle on the service of type T. It needs no assignment: it asks the ServiceLocator on
    /// every read, so it sees a service registered or replaced later.
    /// </summary>
    public struct ServiceReference<T> where T : class
    {
        public T Reference => ServiceLocator.Instance.GetInstance<T>();

        public bool Exists => Reference != null;

        /// <summary>
        /// Completes on the player loop once a T is registered.
        /// </summary>
        public async UniTask WaitForServiceBeAvailableAsync()
        {
            if (!ServiceLocator.Instance.HasService<T>())
            {
                await UniTask.WaitUntil(() => ServiceLocator.Instance.HasService<T>());
            }
        }

        public static implicit operator T(ServiceReference<T> lReference)
        {
            return lReference.Reference;
        }
    }
}
