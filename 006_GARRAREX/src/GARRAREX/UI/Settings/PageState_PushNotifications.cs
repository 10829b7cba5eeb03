/*
 * Settings page for push notification toggles. Each per-category toggle writes its flag on
 * Services.User and then refreshes both the cell data and the visible cell. The device-level push
 * cell is shown only while the notification manager reports device-level availability as false.
 * Pressing that cell opens a confirmation popup whose OK runs PlatformSettingOpener.Open. While
 * entered or resumed, the page listens to the manager's device-level change event, stops listening
 * on suspend or exit, and rebuilds its list on each change so the device cell's visibility is
 * recomputed.
 */
namespace GARRAREX.UI.Settings
{
    public class PageState_PushNotifications : PageState_Scroller
    {
        /// <summary>
        /// Localisation key for the body of the popup that sends the player to the platform
        /// notification settings.
        /// </summary>
        private const string LKEY_DEVICE_SETTINGS_POPUP_MAIN = "Turn_on_push_notifications_pop_up";

        protected override void OnEnter()
        {
            base.OnEnter();
            // Each subscription in OnEnter and OnResume is matched by a removal in OnSuspend or
            // OnExit, so a suspended or exited page no longer reacts to device-level changes.
            Services.UIManager.NotificationManager.m_DeviceLevelChangedEvent += OnDeviceLevelNotificationChanged;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Services.UIManager.NotificationManager.m_DeviceLevelChangedEvent += OnDeviceLevelNotificationChanged;
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            Services.UIManager.NotificationManager.m_DeviceLevelChangedEvent -= OnDeviceLevelNotificationChanged;
        }

        protected override void OnExit()
        {
            base.OnExit();
            Services.UIManager.NotificationManager.m_DeviceLevelChangedEvent -= OnDeviceLevelNotificationChanged;
        }

        private bool HasAskedPreGatingQuestion()
        {
            return PlayerPrefManager.HasKey(PlayerPrefKeys.HasAskedPreGatingQuestion) &&
                   PlayerPrefManager.GetBool(PlayerPrefKeys.HasAskedPreGatingQuestion, false);
        }

        protected override bool CheckCellVisibility(string cellKey)
        {
            // Every key other than the device-level push cell is always visible. That cell is
            // visible only while DeviceLevelAvailability is false.
            return cellKey != "Settings_DevicePushNotification" ||
                   !Services.UIManager.NotificationManager.DeviceLevelAvailability;
        }

        protected override void CellCallback(string cellKey, bool value)
        {
            // Unknown keys fall through with nothing done, because this override does not call the
            // base toggle handling.
            switch (cellKey)
            {
                case "Settings_FriendRequests":
                    OnPushFriendChange(value);
                    break;
                case "Settings_GiftReceived":
                    OnPushGiftChange(value);
                    break;
                case "Settings_MailReceived":
                    OnPushMailChange(value);
                    break;
                case "Settings_ChatReceived":
                    OnPushChatChange(value);
                    break;
                case "Settings_DailyTaskReceived":
                    OnPushDailyTasksChange(value);
                    break;
            }

            
        }

        private bool HasRequestedNotificationPermissions()
        {
            return PlayerPrefManager.HasKey(PlayerPrefKeys.HasRequestedNotificationPermissions) &&
                   PlayerPrefManager.GetBool(PlayerPrefKeys.HasRequestedNotificationPermissions, false);
        }

        protected override async void CellCallback(string cellKey)
        {
            // Only the device-level push cell reacts to a plain press.
            if (cellKey == "Settings_DevicePushNotification")
            {
                DirectToDeviceLevelPushNotification();
            }
        }

        private void OnPushFriendChange(bool val)
        {
            Services.User.PushFriends = val;
            // The stored user flag, the cell data and the visible cell are updated together. The
            // other four handlers below follow the same pattern with their own key.
            UpdateScrollerCellValue("Settings_FriendRequests", val);
        }

        private void OnPushGiftChange(bool val)
        {
            Services.User.PushGift = val;
            UpdateScrollerCellValue("Settings_GiftReceived", val);
        }

        private void OnPushMailChange(bool val)
        {
            Services.User.PushMails = val;
            UpdateScrollerCellValue("Settings_MailReceived", val);
        }

        private void OnPushChatChange(bool val)
        {
            Services.User.PushChat = val;
            UpdateScrollerCellValue("Settings_ChatReceived", val);
        }

        private void OnPushDailyTasksChange(bool val)
        {
            Services.User.PushDailyTasks = val;
            UpdateScrollerCellValue("Settings_DailyTaskReceived", val);
        }

        private void DirectToDeviceLevelPushNotification()
        {
            // The title is empty, and Cancel passes null, so only OK has an action.
            PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, string.Empty,
                Brivator.Localisation.GetText(LKEY_DEVICE_SETTINGS_POPUP_MAIN), PlatformSettingOpener.Open, null);
        }

        private void OnDeviceLevelNotificationChanged(bool enabled)
        {
            // The enabled value is ignored. A full reload re-runs CheckCellVisibility, which reads
            // the manager's current availability.
            ReloadAndUpdateView();
        }
    }
}
