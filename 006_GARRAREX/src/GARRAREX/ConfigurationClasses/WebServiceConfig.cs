/*
 * Holds a multi-channel switch and an apartment rating resolve limit that defaults to 16.
 */
using UnityEngine;

namespace GARRAREX.ConfigurationClasses {
    public class WebServiceConfig {
        public bool multi_channel;
        public int apartment_rating_resolve_limit = 16;
    }
}
