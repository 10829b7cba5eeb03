/*
 * Gives the database type and version for the user entry service.
 */
namespace GARRAREX.ConfigurationClasses {
    public class UserEntryService {
        public string db_type;
        public int db_version;
    }
}
