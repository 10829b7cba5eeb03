namespace Valmetix
{
    /// <summary>One recorded voice memo.</summary>
    public sealed class VoiceMemoState
    {
        public string Id;
        public int DurationMs;
    }
}
