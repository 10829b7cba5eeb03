/*
 * Describes a settings page: which page it is, its title and subtitle, and whether it shows a back
 * button and has a tab. The page and both flags are fixed at construction, while the title and
 * subtitle can still change.
 */
namespace GARRAREX.UI.Settings
{   
    public class PageData
    {
        private State_Settings.ePage m_Page;
        
        public State_Settings.ePage Page => m_Page;

        public string Title { get; set; }

        /// <summary>
        /// The constructor always overwrites this default with its subtitle argument.
        /// </summary>
        public string SubTitle { get; set; } = string.Empty;

        public bool ShowBackButton { get; }

        public bool HasTab { get; }

        public PageData(State_Settings.ePage page, string title, string subtitle, bool showBackButton, bool hasTab = false)
        {
            m_Page = page;
            this.Title = title;
            this.SubTitle = subtitle;
            ShowBackButton = showBackButton;
            HasTab = hasTab;
        }
    }
}
