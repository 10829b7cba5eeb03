namespace GARRAREX.ConfigurationClasses
{
    [GARRAREX.ServiceHandler.Utility.ConfigurationItemProcessor(typeof(Utility.FashionContestProcessor))]
    public class FashionContest
    {
        public string rawData;
        public FashionRestrictedEntryData fashionData;
    }
}
