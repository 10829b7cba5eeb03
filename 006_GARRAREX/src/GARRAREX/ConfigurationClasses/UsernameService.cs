/*
 * Holds a username resolve limit and the database type and version.
 */
namespace GARRAREX.ConfigurationClasses {
    public class UsernameService {
        public int username_resolve_limit;

        public string db_type;
        public int db_version;
    }
}
