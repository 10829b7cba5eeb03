/// <summary>
/// What Panel_AppRate is set up with. The prompt's timing comes from the configuration's
/// "AppRate" settings (User.AppRatingsEntries), so the panel needs nothing more from it yet.
/// </summary>
public class Data_AppRate
{
}
