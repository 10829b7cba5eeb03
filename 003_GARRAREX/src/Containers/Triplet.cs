/*
 * Generic holders that carry three values in public, writable fields so they can be passed or
 * stored as one object.
 */
namespace GARRAREX.Containers
{
    /// <summary>
    /// Three values carried together.
    /// </summary>
    public class Triplet<T1, T2, T3>
    {
        public T1 Item1;
        public T2 Item2;
        public T3 Item3;

        public Triplet()
        {
        }

        public Triplet(T1 lItem1, T2 lItem2, T3 lItem3)
        {
            Item1 = lItem1;
            Item2 = lItem2;
            Item3 = lItem3;
        }

        /// <summary>
        /// Renders as "(a, b, c)"; a null item becomes empty text, so a null Item2 gives "(a, ,
        /// c)".
        /// </summary>
        public override string ToString()
        {
            return "(" + Item1 + ", " + Item2 + ", " + Item3 + ")";
        }
    }
}
