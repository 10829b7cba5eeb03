/*
 * Plain set of boolean feature switches read from configuration, with
 * Utility.DisabledFeaturesProcessor named by the attribute as the processor type for this item.
 */
using UnityEngine;

namespace GARRAREX.ConfigurationClasses
{
    [ConfigurationItemProcessor(typeof(Utility.DisabledFeaturesProcessor))]
    public class DisabledFeatures
    {
        public bool rate_panel_feature;
        public bool brand_url_feature;
        public bool fashion_contest;
        public bool user_reporting_mail;
        public bool disable_email_ascii_only;
        public bool enable_csm_reporting;
        public bool enable_chat_reporting;
        public bool enable_recommended_items;
    }
}
