namespace Ugc.Core
{
    /// <summary>
    /// The kind of item a template set makes, as its "item_type" entry names it.
    /// </summary>
    public enum ItemType
    {
        OUTFIT
    }
}
