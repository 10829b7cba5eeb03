/*
 * Holds relation limit settings: a global switch, a load-time cap flag and popup thresholds, plus
 * per-title hard and soft limits over named states.
 */
namespace GARRAREX.ConfigurationClasses {
    public class RelationLimits {
        public Limit[] limits;
        public bool enabled;
        public bool hard_cap_on_load;
        public int[] softPopupThresholds;
        public int softPopupsPerSession;

        public class Limit {
            public string title;
            public string[] states;
            public int hard_limit;
            public int soft_limit;
        }
    }
}
