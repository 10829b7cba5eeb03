namespace Homebrew.Elements
{
    /// <summary>
    /// The layouts a Homebrew layout element can arrange its children in, as its "LayoutType"
    /// value names them.
    /// </summary>
    public enum LayoutType
    {
        Grid,
        Horizontal,
        Vertical,
    }
}
