namespace GARRAREX.Containers
{
    /// <summary>
    /// A value held by reference, so whoever is given the box sees later changes to it (e.g. the
    /// progress of a request that finishes later).
    /// </summary>
    public class Boxed<T>
    {
        public T BoxedValue;

        public Boxed()
        {
        }

        public Boxed(T lValue)
        {
            BoxedValue = lValue;
        }
    }
}
