/*
 * Two integer settings for the email settings popup; AutoShowFrequency defaults to 0.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class EmailSettingsPopupConfig
    {
        public int AutoShowFrequency = 0;

        public int ChangeEmailCooldownFrequency;
    }
}
