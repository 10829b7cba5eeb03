namespace GARRAREX.Tech.ObjectPooling
{
    /// <summary>
    /// How a pool makes, takes back, hands out and destroys its objects.
    /// </summary>
    public interface IPoolObjectHandler<T>
    {
        T Create();

        void OnPush(T obj);

        void OnPop(T obj);

        void Destroy(T obj);
    }
}
