namespace GARRAREX.ConfigurationClasses
{
    /// <summary>
    /// The build machine's advert settings for this device's platform, as BuildMachineProcessor
    /// rewrites them: whether an advert may boost a build, and after how many days adverts start.
    /// </summary>
    public class BuildMachineAds
    {
        public bool BoostAvailable;
        public int DaysTillBuildMachineStartAds;
    }
}
