namespace DorroDor
{
    /// <summary>A configuration's choice for one item: a style name ("Auto", "off", "fixed" or a preset) and its softness.</summary>
    public sealed class ItemTuning
    {
        public string item;
        public string kind;
        public float softness = 1f;
    }
}
