using System;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// What Panel_Screen shows: the logo, up to two buttons (each hidden when it has neither icon
    /// nor label), the exit button, and the callbacks of each. The body is chosen by the data's
    /// type.
    /// </summary>
    public class ScreenData
    {
        public bool ShowLogo = true;
        public bool ShowExitButton = true;
        /// <summary>
        /// The screen pops itself after any button's callback.
        /// </summary>
        public bool AutoDismiss = true;

        public string LeftIconKey;
        public string LeftButtonLabel;
        public string RightIconKey;
        public string RightButtonLabel;

        public Action OnBtnLeftPressedCallback;
        public Action OnBtnRightPressedCallback;
        public Action OnBtnDismissPressedCallback;
        public Action OnDeviceBackButtonPressedCallback;
        /// <summary>
        /// Runs when the screen is destroyed, however it was closed.
        /// </summary>
        public Action OnDismissCallback;
    }

    /// <summary>
    /// A screen with a title and a message.
    /// </summary>
    public class ScreenData_Message : ScreenData
    {
        public string Title;
        public string Message;
    }

    /// <summary>
    /// The welcome screen of a player who came through a friend's referral link.
    /// </summary>
    public class ScreenData_BranchReferral : ScreenData
    {
        public string ReferrerName;
        public string ReferrerUserId;
        public string Title;
        public string Message;
    }
}
