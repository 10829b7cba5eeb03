/*
 * Holds one switch for underwear exclusion.
 */
namespace GARRAREX.ConfigurationClasses {
    public class UnderwearExclusion {
       public bool enabled;
    }
}
