/*
 * Helpshift settings in three blocks: integer section ids, section name strings, and general
 * options holding the API key and two flags that default to false.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class Helpshift
    {
        public class ID
        {
            public int forgot_password;
            public int community_guidelines;
            public int inapp_store;
            public int subscription_store;
            public int age_verification_publish_id;
        }

        public class Name
        {
            public string general;
            public string forgot_password;
            public string community_guidelines;
        }

        public class General
        {
            public string apikey;
            public bool steam_use_widget = false;
            public bool alt_login = false;
        }

        public ID section_ids;
        public Name section_names;
        public General general;
    }
}
