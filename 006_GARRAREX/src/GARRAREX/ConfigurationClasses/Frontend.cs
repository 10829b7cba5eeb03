/*
 * Names of side panel buttons; the field defaults to null.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class Frontend
    {
        public string[] SidePanelButtons = null;
    }
}
