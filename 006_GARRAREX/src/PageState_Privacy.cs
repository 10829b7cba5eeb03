/*
 * Privacy settings page built on a scroller. LoadCellData makes one slider cell for each visible
 * privacy setting that is available, skipping subscription-only settings for users who are not
 * subscribed. Slider changes reach CellCallback, which only records the chosen option in pending
 * fields. OnExit then commits whatever was changed: the private-message choice goes to local
 * settings and the chat UI, while the friend-request and online-status choices go to the user
 * entry, which is pushed once.
 */
using System.Collections.Generic;
using Cysharp.Text;
using static GARRAREX.Configuration;
using GARRAREX.ConfigurationClasses;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Settings;
using GARRAREX.WebService;

public class PageState_Privacy : PageState_Scroller
{
    /// <summary>
    /// Chosen when the slider has more than one step: 3 options give maxValue 2 and 350, while 2
    /// options give maxValue 1 and 200.
    /// </summary>
    private const float ScrollMulti = 350f;
    private const float ScrollSingle = 200f;

    private static ScrollerCellData_Slider PrivacySelectionData(PrivacySettings.eSettings privacySettings,
        List<string> labelKeys, string icon, int value, int maxValue)
    {
        var type = privacySettings.ToString();
        // The cell key is the enum name, e.g. OnlineStatus, which CellCallback parses back; the
        // label key is then "SettingsOnlineStatus".
        var key = ZString.Format("Settings{0}", type);
        return new ScrollerCellData_Slider(type, key, labelKeys, icon, value, maxValue,
            maxValue > 1 ? ScrollMulti : ScrollSingle, true);
    }

    /// <summary>
    /// None means the setting was not touched, so OnExit skips it.
    /// </summary>
    private PrivacySettings.eOptions privateMessagesOptions = PrivacySettings.eOptions.None;
    private PrivacySettings.eOptions friendRequestOptions = PrivacySettings.eOptions.None;
    private PrivacySettings.eOptions onlineStatusOptions = PrivacySettings.eOptions.None;

    protected override void OnExit()
    {
        base.OnExit();

        if (this.privateMessagesOptions != PrivacySettings.eOptions.None)
        {
            LifeSettings.PrivateMessage = privateMessagesOptions;
            if (GARRAREX.Services.LifeClient.ChatSystem.HasUI)
            {
                GARRAREX.Services.LifeClient.ChatSystem.UI.OnPrivateMessageChanged();
            }
        }

        // Collects both user-entry changes so the entry is applied and pushed only once.
        var newData = false;
        if (this.friendRequestOptions != PrivacySettings.eOptions.None)
        {
            User.UserEntry.FriendRequestFrom = friendRequestOptions;
            var localUserData = GARRAREX.Services.LifeClient.GetLocalUserData();
            if (localUserData != null)
            {
                localUserData.FriendRequestsFrom = this.friendRequestOptions;
            }

            newData = true;
        }

        if (this.onlineStatusOptions != PrivacySettings.eOptions.None)
        {
            // Only the Hidden option hides the status; any other recorded option shows it.
            User.UserEntry.HideOnlineStatus = this.onlineStatusOptions == PrivacySettings.eOptions.Hidden;
            newData = true;
        }

        if (newData)
        {
            // The privacy_settings key is marked modified first, then the changes are applied and
            // pushed, in that order.
            User.UserEntry.ForceAddModifiedKey("privacy_settings");
            User.UserEntry.ApplyChanges();
            UserEntry.Push();
        }
    }

    protected override void LoadCellData()
    {
        m_ScrollerCellDataList = new List<ScrollerCellData>();

        foreach (var setting in PrivacySettings.GetVisibleOptions)
        {
            var privacySetup = GARRAREX.RestrictedEntries.PrivacySettings.GetSettings(setting);
            if (privacySetup == null || !privacySetup.IsAvailable()) continue;

            if (privacySetup.IsSubscriptionOnly && !User.IsSubscribed) continue;

            var optionList = PrivacySettings.GetOptionList(setting);
            // Slider positions run from 0 to the option count minus one.
            var maxOption = optionList.Count - 1;
            var curValue = PrivacySettings.GetOptionValue(setting);
            // A negative current value is clamped to 0, so the slider starts at its first
            // position.
            if (curValue <= 0)
                curValue = 0;
            m_ScrollerCellDataList.Add(PrivacySelectionData(setting, optionList,
                PrivacySettings.GetIcon(setting), curValue, maxOption));
        }
    }

    protected override void CellCallback(string cellKey, int value)
    {
        // Keys that are not eSettings names are ignored, and the switch ignores settings other
        // than these three.
        if (!System.Enum.TryParse(cellKey, out PrivacySettings.eSettings privacySettingKey))
        {
            return;
        }

        switch (privacySettingKey)
        {
            case PrivacySettings.eSettings.PrivateMessages:
                this.privateMessagesOptions = PrivacySettings.GetOption(privacySettingKey, value);
                break;
            case PrivacySettings.eSettings.FriendRequest:
                this.friendRequestOptions = PrivacySettings.GetOption(privacySettingKey, value);
                break;
            case PrivacySettings.eSettings.OnlineStatus:
                this.onlineStatusOptions = PrivacySettings.GetOption(privacySettingKey, value);
                break;
        }
    }
}
