namespace Ugc
{
    /// <summary>
    /// How a UGC outfit was made: from a standard template or a dynamic one.
    /// </summary>
    public enum OutfitType
    {
        STANDARD,
        DYNAMIC
    }
}
