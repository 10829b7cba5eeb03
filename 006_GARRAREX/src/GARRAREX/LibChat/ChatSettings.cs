/*
 * Holds chat tuning values read once from the remote ChatConfig entry. Every property starts from
 * an inline default, and the constructor overwrites one only when GetValidEntry reports its key.
 * History sizes, typing options and display settings come from nested dictionaries. A missing or
 * empty ChatConfig logs an error and leaves all defaults in place. An absent or unparsable
 * client_version_required logs and keeps 1.52.1.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;

namespace GARRAREX.LibChat
{
    public class ChatSettings
    {
        /// <summary>
        /// Getter-only auto-properties can still be assigned in the constructor, which is how
        /// config values replace these defaults.
        /// </summary>
        public Version ClientVersionRequired { get; } = new Version(1, 52, 1);
        /// <summary>
        /// Two arrays of 16 hex colour strings by default; colors_top and colors_bot each replace
        /// one of them independently of the other.
        /// </summary>
        public string[] GroupColorsTop { get; } = new string[] {"F48C7A","F037A5","FF3333","F573A0","FFE84A","FFE84A","F896B8","00FFFF","19E68C","FFE84A","00FFFF","00FFFF","00FFFF","F573A0","FFE84A","389154"};
        public string[] GroupColorsBot { get; } = new string[] {"305294","305294","32337F","32337F","FF3333","F037A5","F037A5","F037A5","32337F","389154","389154","F48C7A","32337F","F48C7A","32337F","FF3333"};
        
        /// <summary>
        /// History sizes, each overridable from the nested history section.
        /// </summary>
        public int InitialSize { get; } = 100;
        public int UpdateSize { get; } = 20;
        public int CacheSize { get; } = 1000;
        /// <summary>
        /// False unless is_typing.enabled sets it; IsTypingTime comes from is_typing.timer.
        /// </summary>
        public bool IsTypingEnabled { get; }
        public int IsTypingTime { get; } = 7;
        public int WebSocketTimeOut { get; } = 1000;
        public int ChatFontSize { get; } = 40;
        public int SystemFontSize { get; } = 40;
        public int NameFontSize { get; } = 40;
        public int NotificationCoolDownTime { get; } = 30;
        /// <summary>
        /// False unless chat_settings.send_on_enter sets it.
        /// </summary>
        public bool ChatSendOnEnter { get; }
        public int MessageGroupingTimeout { get; } = 120;
        public ulong EditTimeoutAdjustment { get; } = 60L;

        public ChatSettings()
        {
            Services.Configuration.GetValue("ChatConfig", out Dictionary<string, object> value);
            // Without ChatConfig every value below keeps its default.
            if (value == null || value.Count == 0)
            {
                LogService.LogError("Error: ChatSetting is default - missing ChatConfig");
                return;
            }

            if (value.GetValidEntry("client_version_required", out string clientVersion))
            {
                // System.Version throws on null or malformed text such as "1.x", and the catch
                // logs it and keeps 1.52.1; "1.60.2" would parse to major 1, minor 60, build 2.
                try
                {
                    ClientVersionRequired = new Version(clientVersion);
                }
                catch
                {
                    LogService.LogError("Chat", ZString.Format("Error: unable to get parse required client version: {0}", clientVersion));
                }
            }
            else
            {
                LogService.LogError("Chat", "Error: client_version_required is missing");
            }

            // When GetValidEntry does not report the key, the default array stays.
            if (value.GetValidEntry("colors_top", out string[] colorsTop))
            {
                GroupColorsTop = colorsTop;
            }
            if (value.GetValidEntry("colors_bot", out string[] colordBot))
            {
                GroupColorsBot = colordBot;
            }

            if (value.GetValidEntry("websocket_timeout", out int timeout))
            {
                WebSocketTimeOut = timeout;
            }
            // Each nested section is optional and each key inside it is checked separately, so a
            // section may override only some of its values.
            if (value.GetValidEntry("history", out Dictionary<string, object> history))
            {
                if (history.GetValidEntry("initial_size", out int initialSize))
                {
                    InitialSize = initialSize;
                }
                if (history.GetValidEntry("update_size", out int updateSize))
                {
                    UpdateSize = updateSize;
                }
                if (history.GetValidEntry("cache_size", out int cacheSize))
                {
                    CacheSize = cacheSize;
                }
            }
            if (value.GetValidEntry("is_typing", out Dictionary<string, object> isTyping))
            {
                if (isTyping.GetValidEntry("enabled", out bool enabled))
                {
                    IsTypingEnabled = enabled;
                }
                if (isTyping.GetValidEntry("timer", out int seconds))
                {
                    IsTypingTime = seconds;
                }
            }
            if (value.GetValidEntry("chat_settings", out Dictionary<string, object> chatSettings))
            {
                if (chatSettings.GetValidEntry("font_size", out int chatFontSize))
                {
                    ChatFontSize = chatFontSize;
                }
                if (chatSettings.GetValidEntry("system_font_size", out int systemFontSize))
                {
                    SystemFontSize = systemFontSize;
                }
                if (chatSettings.GetValidEntry("name_font_size", out int nameFontSize))
                {
                    NameFontSize = nameFontSize;
                }
                if (chatSettings.GetValidEntry("notification_cool_down", out int cooldown))
                {
                    NotificationCoolDownTime = cooldown;
                }
                if (chatSettings.GetValidEntry("send_on_enter", out bool sendOnEnter))
                {
                    ChatSendOnEnter = sendOnEnter;
                }
                if (chatSettings.GetValidEntry("message_grouping_timeout", out int messageGroupingTimeout))
                {
                    MessageGroupingTimeout = messageGroupingTimeout;
                }
                // Read as ulong to match the property's type.
                if (chatSettings.GetValidEntry("edit_timeout_adjustment", out ulong editAdjustment))
                {
                    EditTimeoutAdjustment = editAdjustment;
                }
            }
        }
    }
}
