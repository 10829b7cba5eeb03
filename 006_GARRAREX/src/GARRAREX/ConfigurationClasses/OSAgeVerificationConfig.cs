/*
 * Holds one enabled flag for OS age verification.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class OSAgeVerificationConfig 
    {
        public bool enabled;
    }
}
