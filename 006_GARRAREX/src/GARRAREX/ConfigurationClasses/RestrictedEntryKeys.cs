namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// The names of the configuration's restricted entries (read through Services.Configuration).
    /// </summary>
    public static class RestrictedEntryKeys
    {
        /// <summary>The devices the game refuses, matched by the quality settings.</summary>
        public const string Blacklist = "Blacklist";
    }
}
