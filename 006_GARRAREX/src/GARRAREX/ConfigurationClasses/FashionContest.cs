/*
 * Keeps the raw contest data string beside its parsed form; Utility.FashionContestProcessor is the
 * attached processor.
 */
namespace GARRAREX.ConfigurationClasses
{
    [ConfigurationItemProcessor(typeof(Utility.FashionContestProcessor))]
    public class FashionContest
    {
        public string rawData;
        public FashionRestrictedEntryData fashionData;
    }
}
