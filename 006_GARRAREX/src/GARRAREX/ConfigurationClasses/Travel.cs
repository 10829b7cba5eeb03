/*
 * Holds travel configuration with TravelProcessor attached. It has a game group and a featured
 * apartment group, each with raw data, an enabled switch and a minimum client version. It also
 * holds a Front string map, game info, and a new-screens switch that defaults to true.
 */
using System.Collections.Generic;
using GARRAREX.ConfigurationClasses.Utility;

namespace GARRAREX.ConfigurationClasses {
    [ConfigurationItemProcessor(typeof(TravelProcessor))]
    public class Travel {

        public class TravelGroupData_ {
            public Dictionary<string, object>[] Data;

            public bool Enabled;
            public int minimum_client_version;
        }

        public TravelGroupData_ Games;

        public class OpenApartments_ {
            public TravelGroupData_ Featured;
            public List<global::SceneTravelApartmentData> FeaturedApartmentsInfo;
        }

        public OpenApartments_ OpenApartments;
        public Dictionary<string, string> Front;

        public List<global::TravelGameData> TravelGameInfo;

        public bool UseNewScreens = true;
    }
}
