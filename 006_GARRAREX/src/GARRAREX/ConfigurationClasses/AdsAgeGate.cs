namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// The age question asked before adverts: whether it is on, and after how many sessions (all
    /// of them, or those that showed adverts) it is first asked.
    /// </summary>
    public class AdsAgeGate
    {
        public class ShowCondition
        {
            public int total_sessions;
            public int ads_sessions;
        }

        public bool Enabled;
        public ShowCondition show_condition = new ShowCondition();
    }
}
