/*
 * Pairs an overall shader bundle version string with a list of bundles, each given by path and
 * version.
 */
namespace GARRAREX.ConfigurationClasses {
    public class ShaderBundleVersionData {
        public string ShaderBundleVersion;
        public ShaderBundle[] ShaderBundles;

        public class ShaderBundle {
            public string path;
            public string version;
        }
    }
}
