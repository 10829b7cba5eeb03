namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// The age verification settings: whether it is offered, and how many minutes the client waits
    /// before it asks the server for a verification's status again. Null when the configuration
    /// has no "AgeVerification" entry.
    /// </summary>
    public class AgeVerification
    {
        public bool Enabled;
        public int CheckStatusWait;

        public static AgeVerification GetEntry()
        {
            Services.Configuration.GetValue(nameof(AgeVerification), out AgeVerification value);

            return value;
        }
    }
}
