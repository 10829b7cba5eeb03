/*
 * Mail settings read from the MailConfigV2 entry. EmojiLimit starts at 10.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class MailConfig
    {
        public bool IsEnabled;
        public int EmojiLimit = 10;
        public bool DisplayMaintenance;
        public bool UseCreateDTTime;
        public bool AllowEmojis;

        public static MailConfig GetConfig()
        {
            // When the entry is missing, this raises a debug assertion message and returns null,
            // so callers must check for null.
            if (Services.Configuration.GetValue("MailConfigV2", out MailConfig config))
                return config;

            DebugAssert.Message("Failed to get MailConfig from configuration service, returning null");
            return null;
        }
    }
}
