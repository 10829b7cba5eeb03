/*
 * Integer limits for object types, one field per type name.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class ObjectLimitEntry
    {
        public int outfit;
        public int avakinbody;
        public int looks;
        public int animseq;
        public int spinningwheel;
    }
}
