/*
 * Per-platform enable switches for two GDPR features, manage-my-data and extra UI. Every block and
 * its four platform entries are created eagerly with Enabled false, so a fresh instance has no
 * null blocks and every flag off.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class GDPR
    {
        public class Data
        {
            public class Enabled_
            {
                public bool Enabled = false;
            }

            public Enabled_ Android = new Enabled_();
            public Enabled_ iOS = new Enabled_();
            public Enabled_ Amazon = new Enabled_();
            public Enabled_ Steam = new Enabled_();
        }

        public class ExtraUI_
        {
            public class Enabled_
            {
                public bool Enabled = false;
            }

            public Enabled_ Android = new Enabled_();
            public Enabled_ iOS = new Enabled_();
            public Enabled_ Amazon = new Enabled_();
            public Enabled_ Steam = new Enabled_();
        }

        public Data ManageMyData = new Data();
        public ExtraUI_ ExtraUI = new ExtraUI_();
    }
}
