/*
 * Turns report configuration dictionaries into an object tree. ReportManager picks one section of
 * the data, and each entry in its "reasons" list becomes a ReportData that builds ReportQuestion
 * objects, which in turn own ReportResponse entries pointing back to their question.
 * Data_GroupReporting and Data_UserReporting set a report's type and behaviour, then ask the
 * reported user for a nickname; when the nickname handler runs they register localisation
 * replacements and pass themselves to the caller's ready callback. ReportSettings holds tunables
 * such as the per-language detail text count and a throttle table. Missing keys leave defaults in
 * place, and null or empty dictionaries stop construction early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Groups;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using Services = GARRAREX.Services;

namespace GARRAREX.UserReporting
{
    public class Data_GroupReporting : DataReport
    {
        public GroupData GroupReported { get; }

        public string GroupName { get; private set; }

        private readonly Action<DataReport> OnReportReadyAction;

        /// <summary>
        /// Passes null as the base's second argument, unlike Data_UserReporting, which passes its
        /// "default" key.
        /// </summary>
        public Data_GroupReporting(GroupData group, string userId, eReportLocation location,
            Dictionary<string, object> extra,
            Action<DataReport> readyCallback) : base(userId, null,
            location, extra)
        {
            // GroupReported must be set before GenerateReportTitle runs, because the title reads
            // GroupReported.Name; a null group makes that read throw.
            GroupReported = group;
            Types = GenerateTypes();
            GenerateReportTitle();

            OnReportReadyAction = readyCallback;
            // The ready handler is assigned before GetNickname is called with the base's
            // OnNicknameCallback. If ReportedUser is null, no nickname is requested here and the
            // caller's callback is not invoked from this constructor.
            OnNicknameReady = OnReportReady;
            ReportedUser?.GetNickname(OnNicknameCallback);
        }

        /// <summary>
        /// Does nothing when the "UserReporting_UGC" configuration entry is missing, so ReportType
        /// and ReportBehaviour keep their previous values.
        /// </summary>
        public void GenerateReportData(ReportType.eReportType reportType)
        {
            Services.Configuration.GetValue("UserReporting_UGC", out Dictionary<string, object> data);
            if (data != null)
            {
                ReportBehaviour = reportType;
                // ReportBehaviour keeps the specific choice while ReportType collapses every
                // non-player value to groups. For example, groups_name gives behaviour groups_name
                // and type groups, and player stays player for both.
                ReportType = reportType != GARRAREX.UserReporting.ReportType.eReportType.player
                    ? GARRAREX.UserReporting.ReportType.eReportType.groups
                    : GARRAREX.UserReporting.ReportType.eReportType.player;

                // The enum name of the chosen type, such as "groups_name", is passed as the
                // section key to look up inside the configuration data.
                ProcessManagerData(data, reportType.ToString());
            }
        }

        private void OnReportReady()
        {
            // GroupName already carries the colour markup built in GenerateReportTitle, so the
            // "<groupname>" replacement shows up coloured.
            Localisation.AddReplacement("<username>", UserName);
            Localisation.AddReplacement("<groupname>", GroupName);

            OnReportReadyAction.AttemptInvoke(this);
        }

        List<ReportType> GenerateTypes()
        {
            // At the group_details location the list omits the groups_members option, so it offers
            // four choices instead of five. The order of each list is the order the options are
            // added.
            if (ReportLocation == eReportLocation.group_details)
            {
                return new List<ReportType>
                {
                    new ReportType(GARRAREX.UserReporting.ReportType.eReportType.groups_name, "GroupReportType_Name"),
                    new ReportType(GARRAREX.UserReporting.ReportType.eReportType.player, "GroupReportType_Owner"),
                    new ReportType(GARRAREX.UserReporting.ReportType.eReportType.groups_description, "GroupReportType_Description"),
                    new ReportType(GARRAREX.UserReporting.ReportType.eReportType.groups_other, "GroupReportType_Other")
                };
            }

            return new List<ReportType>
            {
                new ReportType(GARRAREX.UserReporting.ReportType.eReportType.groups_name, "GroupReportType_Name"),
                new ReportType(GARRAREX.UserReporting.ReportType.eReportType.player, "GroupReportType_Owner"),
                new ReportType(GARRAREX.UserReporting.ReportType.eReportType.groups_description, "GroupReportType_Description"),
                new ReportType(GARRAREX.UserReporting.ReportType.eReportType.groups_members, "GroupReportType_OtherMembers"),
                new ReportType(GARRAREX.UserReporting.ReportType.eReportType.groups_other, "GroupReportType_Other")
            };
        }

        void GenerateReportTitle()
        {
            // Uses the same fallback colour as the ReportSettings default when no Settings object
            // is available.
            string color = "E05E0EFF";
            if (Settings != null)
            {
                color = Settings.UsernameColor;
            }

            // A null or empty name uses the localised "Region_unknown_Title" text. Either way the
            // text is wrapped in a rich-text colour tag, so "Cats" becomes
            // "<color=#E05E0EFF>Cats</color>" with the fallback colour.
            if (String.IsNullOrEmpty(GroupReported.Name))
            {
                GroupName = ZString.Format("<color=#{0}>{1}</color>", color, Localisation.GetText("Region_unknown_Title"));
            }
            else
            {
                GroupName = ZString.Format("<color=#{0}>{1}</color>", color, GroupReported.Name);
            }
        }
    }

    public class Data_UserReporting : DataReport
    {
        /// <summary>
        /// Passed to the base as the section key; ReportManager also maps the player section to
        /// "default".
        /// </summary>
        public const string ReportKey = "default";

        private readonly Action<DataReport> OnReportReadyAction;

        public Data_UserReporting(string userId, eReportLocation location, Dictionary<string, object> extra,
            Action<DataReport> readyCallback) :
            base(userId, ReportKey, location, extra)
        {
            // User reports always use player for both the type and the behaviour, with no
            // group-style split.
            ReportType = GARRAREX.UserReporting.ReportType.eReportType.player;
            ReportBehaviour = GARRAREX.UserReporting.ReportType.eReportType.player;
            OnReportReadyAction = readyCallback;
            OnNicknameReady = OnReportReady;
            ReportedUser?.GetNickname(OnNicknameCallback);
        }

        private void OnReportReady()
        {
            Localisation.AddReplacement("<username>", UserName);

            OnReportReadyAction.AttemptInvoke(this);
        }
    }

    public abstract class ReportBase
    {
        protected string m_LocalisedText;

        public string LocalisedKey => m_LocalisedText;

        /// <summary>
        /// Returns the translation only when the key is localised; otherwise the raw stored string
        /// is shown as-is. LocalisedKey always returns the raw value.
        /// </summary>
        public string LocalisedText => Localisation.IsKeyLocalised(m_LocalisedText) ? Localisation.GetText(m_LocalisedText) : m_LocalisedText;
    }

    public class ReportData : ReportBase
    {
        public const string LocaDefaultCompleteMessage = "Default_Complete_Standard";
        public const string LocaDefaultBlockedCompleteMessage = "Default_Complete_Standard_Blocked";
        public const string LocaDefaultCompleteMessageNoBlock = "Default_Complete_Standard_NoBlock";

        public enum eReportLevel
        {
            standard,
            escalated
        }

        private readonly Dictionary<string, object> m_CompleteMessage;

        public string Behaviour { get; }

        public string Title { get; }

        public bool EnableUserReportCheck { get; }

        public bool EnableDetailPanel { get; }

        public bool EnableHelpshift { get; }

        public Dictionary<string, object> PopupMessageData { get; }

        public bool EnableAvacraftCheck { get; }

        public string ExternalLink { get; }

        public bool HasQuestions => ReportQuestions.Count > 0;

        /// <summary>
        /// Defaults to true, so the block button is shown unless "enable_block" is present and
        /// false, or the data is null or empty.
        /// </summary>
        public bool EnableBlockButton { get; } = true;

        public List<ReportQuestion> ReportQuestions { get; } = new List<ReportQuestion>();

        public ReportData(IDictionary<string, object> data)
        {
            // On null or empty data every property keeps its default: no questions, the block
            // button enabled and no completion messages.
            if (data == null || data.Count == 0)
            {
                return;
            }

            if(data.GetValidEntry("type", out string behaviour))
            {
                Behaviour = behaviour;
            }
            data.GetValidEntry("loca", out m_LocalisedText);

            if (data.GetValidEntry("title", out string title))
            {
                Title = title;
            }

            if (data.GetValidEntry("enable_user_report_check", out bool enableCheck))
            {
                EnableUserReportCheck = enableCheck;
            }

            if (data.GetValidEntry("enable_block", out bool enableBlockButton))
            {
                EnableBlockButton = enableBlockButton;
            }

            if (data.GetValidEntry("enable_detail_panel", out bool enableDetailPanel))
            {
                EnableDetailPanel = enableDetailPanel;
            }

            if (data.GetValidEntry("show_popup_msg", out Dictionary<string, object> popupMessageData))
            {
                PopupMessageData = popupMessageData;
            }

            if (data.GetValidEntry("enable_avacraft_check", out bool enableAvacraftCheck))
            {
                EnableAvacraftCheck = enableAvacraftCheck;
            }

            if (data.GetValidEntry("enable_helpshift", out bool enableHelpshift))
            {
                EnableHelpshift = enableHelpshift;
            }

            if (data.GetValidEntry("external_link", out string externalLink))
            {
                ExternalLink = externalLink;
            }

            // When this entry is absent, m_CompleteMessage stays null and GetCompletedMessage
            // returns the built-in default keys.
            data.GetValidEntry("complete_message", out m_CompleteMessage);

            if (data.GetValidEntry("questions", out Dictionary<string, object>[] questions) &&
                questions != null && questions.Length > 0)
            {
                // Questions are kept in configuration order, so GetQuestionViaID returns the first
                // one whose Id matches.
                foreach (Dictionary<string, object> question in questions)
                {
                    ReportQuestions.Add(new ReportQuestion(question));
                }
            }
        }

        public ReportQuestion GetQuestionViaID(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                return ReportQuestions.FirstOrDefault(question => question.Id == id);
            }

            return null;
        }

        /// <summary>
        /// Returns a localisation key, not display text. The lookup key is built by GenerateKey:
        /// escalated and blocked gives "escalated_blocked". A missing escalated key falls back to
        /// the standard key with the same blocked flag. If that key is also missing, a second
        /// warning is logged and the default key is returned.
        /// </summary>
        public string GetCompletedMessage(eReportLevel level, bool blocked)
        {
            if (m_CompleteMessage == null)
            {
                return blocked ? LocaDefaultBlockedCompleteMessage : LocaDefaultCompleteMessage;
            }

            string key = GenerateKey(level, blocked);

            if (level == eReportLevel.escalated && !m_CompleteMessage.ContainsKey(key))
            {
                LogService.LogWarning($"UserReportData : GetCompletedMessage : type {level} not found - {(blocked ? "blocked" : "not blocked")}");
                key = GenerateKey(eReportLevel.standard, blocked);
            }

            if (m_CompleteMessage.ContainsKey(key))
            {
                // The stored value is cast to string, so a non-string value under this key throws.
                return (string)m_CompleteMessage[key];
            }

            LogService.LogWarning($"UserReportData : GetCompletedMessage : type {level} not found - {(blocked ? "blocked" : "not blocked")}");
            return blocked ? LocaDefaultBlockedCompleteMessage : LocaDefaultCompleteMessage;
        }

        private static string GenerateKey(eReportLevel level, bool blocked)
        {
            // The key is the enum name, with "_blocked" added when blocked; for example, standard
            // and not blocked gives "standard".
            return blocked ? $"{level}_{"blocked"}" : level.ToString();
        }
        
        /// <summary>
        /// Clears the Selected flag on every response of every question, so the same ReportData can
        /// be offered again without stale answers.
        /// </summary>
        public void Reset()
        {
            if(ReportQuestions == null || ReportQuestions.Count == 0)
            {
                return;
            }

            foreach (ReportQuestion question in ReportQuestions)
            {
                question.Reset();
            }
        }
    }

    public class ReportManager
    {
        private const string DefaultKey = "default";

        private const string FrontTitleKey = "front_title";
        private const string FrontDescriptionKey = "front_description";
        private const string ReasonDescriptionKey = "reason_description";
        private const string EnableInformationOnlyKey = "information_only";
        private const string DisableBlockKey = "disable_block_user";

        public List<ReportData> Reports { get; }

        public string FrontTitleText { get; }

        public string FrontDescriptionText { get; }

        public string ReasonDescriptionText { get; }

        public bool EnableInformationOnly { get; }

        public bool DisableBlockUser { get; }

        public ReportManager(string sectionKey, IDictionary<string, object> data)
        {
            if (data == null || data.Count == 0)
            {
                return;
            }

            // The player type has no section of its own and reads the "default" section instead.
            if (sectionKey == ReportType.GetReportTypeName(ReportType.eReportType.player))
            {
                sectionKey = DefaultKey;
            }

            // An unknown section key is logged and replaced with "default". If "default" is
            // missing too, the else branch below logs again and all properties stay null or false.
            if(!data.HasValidKey(sectionKey))
            {
                LogService.LogError($"Error : ReportManager : missing section key: {sectionKey} - setting section to default key: {DefaultKey}");
                sectionKey = DefaultKey;
            }

            if (data.GetValidEntry(sectionKey, out Dictionary<string, object> typeData))
            {
                // Each text property holds a localisation key; when the entry is absent, a
                // built-in key such as "UserReport_Front_Title" is used.
                FrontTitleText = typeData.GetValidEntry(FrontTitleKey, out string frontTitle) ? frontTitle : "UserReport_Front_Title";
                FrontDescriptionText = typeData.GetValidEntry(FrontDescriptionKey, out string frontDescription)
                    ? frontDescription
                    : "UserReport_Front_Description";

                ReasonDescriptionText = typeData.GetValidEntry(ReasonDescriptionKey, out string reasonDescription)
                    ? reasonDescription
                    : "UserReport_Reason_Description";

                // True only when the entry is found and its value is true.
                DisableBlockUser  = typeData.GetValidEntry(DisableBlockKey, out bool disableBlockUser, false) && disableBlockUser;

                if (typeData.GetValidEntry(EnableInformationOnlyKey, out bool infoOnly))
                {
                    EnableInformationOnly = infoOnly;
                }

                // Reports stays null, not empty, when "reasons" is absent or has no entries, so
                // callers must check for null.
                if (typeData.GetValidEntry("reasons", out Dictionary<string, object>[] reports) && reports != null && reports.Length > 0)
                {
                    Reports = new List<ReportData>();

                    foreach (Dictionary<string, object> list in reports)
                    {
                        Reports.Add(new ReportData(list));
                    }
                }
            }
            else
            {
                LogService.LogError($"Error : ReportManager : missing section key: {sectionKey} unable to generate report data");
            }
        }
    }

    public class ReportQuestion
    {
        public string Id { get; }

        public string Question { get; }

        public string QuestionId { get; }

        /// <summary>
        /// -1 stays the value when "report_score" is missing.
        /// </summary>
        public int ReportThreshold { get; } = -1;

        public bool BlockUserQuestion { get; }

        public List<ReportResponse> Responses { get; } = new List<ReportResponse>();

        public ReportQuestion(IDictionary<string, object> data)
        {
            if (data == null || data.Count == 0)
            {
                LogService.LogError("UserReportData : empty ReportQuestion data");
                return;
            }

            if (data.GetValidEntry("id", out string id))
            {
                Id = id;
            }

            if (data.GetValidEntry("question", out string question))
            {
                QuestionId = question;
                // The question text is resolved once, here, so it does not follow later language
                // changes; QuestionId keeps the raw key.
                Question = Localisation.IsKeyLocalised(QuestionId) ? Localisation.GetText(QuestionId) : QuestionId;
            }

            if (data.GetValidEntry("report_score", out int reportThreshold, -1))
            {
                ReportThreshold = reportThreshold;
            }

            if (data.GetValidEntry("block_user_questions", out bool blockUserQuestion))
            {
                BlockUserQuestion = blockUserQuestion;
            }

            // A missing or empty "responses" entry is logged and leaves Responses empty; the
            // properties read above stay set.
            if (!data.GetValidEntry("responses", out Dictionary<string, object>[] responses))
            {
                LogService.LogError("UserReportData : responses empty");
                return;
            }
            
            if (responses == null || responses.Length == 0)
            {
                LogService.LogError("UserReportData : responses null");
                return;
            }
            
            foreach (Dictionary<string, object> response in responses)
            {
                // Each response keeps a reference back to this question.
                Responses.Add(new ReportResponse(this, response));
            }
        }

        public void Reset()
        {
            foreach (ReportResponse response in Responses)
            {
                response.Selected = false;
            }
        }
    }

    public class ReportResponse : ReportBase
    {
        public int Score { get; }

        public string NextId { get; }

        public bool Selected { get; set; } = false;

        public ReportQuestion Question { get; }

        public Dictionary<string, object> Extra { get; }
        
        public ReportResponse(ReportQuestion question, IDictionary<string, object> data)
        {
            // Empty data leaves Question, NextId and Extra null and Score at zero.
            if (data == null || data.Count == 0)
            {
                LogService.LogError("UserReportData : empty ReportResponse data");
                return;
            }

            Question = question;

            data.GetValidEntry("loca", out m_LocalisedText);

            // The response's "id" entry is stored as NextId.
            if ( data.GetValidEntry("id", out string nextId))
            {
                NextId = nextId;
            }

            if (data.GetValidEntry("score", out int score, 0))
            {
                Score = score;
            }

            if(data.GetValidEntry("extra", out Dictionary<string, object> extras))
            {
                Extra = extras;
            }
        }
    }

    public class ReportSettings
    {
        /// <summary>
        /// Submission throttle table, indexed by GetThrottleTime's count argument; null when
        /// "throttle" is absent.
        /// </summary>
        private int[] m_SubmittionThrottle = null;

        public int DetailTextCount { get { return m_DetailTextCount;} }

        public string UsernameColor { get { return m_UsernameColor; } }

        public string AvakinConfigID { get { return m_AvakinConfigID; } }

        private int m_DetailTextCount = 20;
        private string m_UsernameColor = "E05E0EFF";
        private string m_AvakinConfigID = "rita";

        public ReportSettings(Dictionary<string, object> data)
        {
            if(data == null || data.Count == 0)
            {
                return;
            }

            if(data.GetValidEntry("detail_text_count", out Dictionary<string, object> countData))
            {
                // The current language's name, taken from Localisation.m_LanguageType, is used as
                // the key into the per-language count table.
                string language = Localisation.m_LanguageType[(int)Localisation.GetLanguage];

                // If the current language has no entry and a "Default" key exists, the "Default"
                // value is read into m_DetailTextCount instead.
                if (!countData.GetValidEntry(language, out m_DetailTextCount, m_DetailTextCount) && countData.HasValidKey("Default"))
                {
                    countData.GetValidEntry("Default", out m_DetailTextCount, 0);
                }
            }

            data.GetValidEntry("throttle", out m_SubmittionThrottle, null);
            data.GetValidEntry("username_color", out m_UsernameColor, m_UsernameColor);
            data.GetValidEntry("avakin_config_id", out m_AvakinConfigID, m_AvakinConfigID);
        }

        public int GetThrottleTime(int count)
        {
            if (m_SubmittionThrottle != null && m_SubmittionThrottle.Length != 0)
            {
                // The count is clamped into the table's range, so past the end the last entry
                // repeats. With a throttle of [0, 30, 60], count 5 uses index 2 and gives 60, and
                // count -1 uses index 0 and gives 0.
                return m_SubmittionThrottle[Mathf.Clamp(count, 0, m_SubmittionThrottle.Length - 1)];
            }

            // With no throttle table, the throttle time is 0.
            return 0;
        }
    }

    public class ReportType : ReportBase
    {
        public enum eReportType
        {
            player,
            apartment,
            avacraft_item,
            groups,

            apartment_name,
            apartment_image,
            apartment_welcome,
            apartment_description,
            apartment_other,

            groups_name,
            groups_members,
            groups_description,
            groups_other
        }

        public eReportType Type { get; }

        public ReportType(eReportType type, string localisation)
        {
            Type = type;
            m_LocalisedText = localisation;
        }

        /// <summary>
        /// Returns the enum member's name, for example "player"; ReportManager compares section
        /// keys against this text.
        /// </summary>
        public static string GetReportTypeName(eReportType reportType)
        {
            return reportType.ToString();
        }
    }
}
