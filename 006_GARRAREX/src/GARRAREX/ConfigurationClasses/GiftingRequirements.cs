/*
 * Gifting gate: an enable switch, a required level and a purchase bypass flag.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class GiftingRequirements
    {
        public bool enabled;
        public int level;
        public bool bypass_with_purchase;
    }
}
