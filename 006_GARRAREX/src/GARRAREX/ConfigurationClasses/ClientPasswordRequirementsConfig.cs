namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// The "ClientPasswordRequirements" entry: a pattern a new password must match. Without it
    /// (or with it empty) the validator's default rule applies.
    /// </summary>
    public class ClientPasswordRequirementsConfig
    {
        public string RegEx;

        /// <summary>
        /// Null when the configuration has no entry.
        /// </summary>
        public static ClientPasswordRequirementsConfig GetConfig()
        {
            Services.Configuration.GetValue("ClientPasswordRequirements", out ClientPasswordRequirementsConfig value);

            return value;
        }
    }
}
