/*
 * One enable switch for Firebase, read from configuration.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class FirebaseConfig
    {
        public bool enabled;
    }
}
