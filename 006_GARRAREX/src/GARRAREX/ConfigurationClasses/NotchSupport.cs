/*
 * A list of device models, each with a width value, for notch support.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class NotchSupport
    {
        public NotchSupport.Device[] devices;

        public class Device
        {
            public string model;
            public int width;
        }
    }
}
