/*
 * Generic holders that carry two values in public, writable fields so they can be passed or stored
 * as one object.
 */
namespace GARRAREX.Containers
{
    /// <summary>
    /// Two values carried together.
    /// </summary>
    [System.Serializable]
    public class Pair<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        public Pair()
        {
        }

        public Pair(T1 lItem1, T2 lItem2)
        {
            Item1 = lItem1;
            Item2 = lItem2;
        }

        /// <summary>
        /// Renders as "(a, b)"; a null item becomes empty text, so a null Item1 gives "(, b)".
        /// </summary>
        public override string ToString()
        {
            return "(" + Item1 + ", " + Item2 + ")";
        }
    }
}
