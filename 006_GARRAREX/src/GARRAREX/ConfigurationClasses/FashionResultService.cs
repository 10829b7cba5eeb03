/*
 * Database type name and version for fashion results; the version defaults to 0.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class FashionResultService
    {
        public string db_type;
        public int db_version = 0;
    }
}
