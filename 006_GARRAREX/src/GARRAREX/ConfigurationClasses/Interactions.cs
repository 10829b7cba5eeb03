/*
 * Plain gifting and interaction settings. The attribute names InteractionsProcessor as this
 * configuration item's processor.
 */
using GARRAREX.ConfigurationClasses.Utility;

namespace GARRAREX.ConfigurationClasses
{
    [ConfigurationItemProcessor(typeof(InteractionsProcessor))]
    public class Interactions
    {
        public bool GiftitingEnabled;
        public int GitftingCoolDown;
        public int GiftingMaxConcurrent;
        public bool InteractionEnabled;
        public bool InteractionTutorialEnabled;
    }
}
