namespace Ugc.Core
{
    /// <summary>
    /// The kind of item a template set makes, as its "item_type" entry names it.
    /// </summary>
    public enum ItemType
    {
        OUTFIT,

        /// <summary>The same kind, as the ownership service (DominiiItemType) names it.</summary>
        Material = OUTFIT
    }
}
