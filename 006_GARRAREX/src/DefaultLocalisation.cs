using System.Collections.Generic;
/// <summary>
/// Fourteen hard-coded text tables, one public static field per language variant, all keyed by the
/// same sixty string keys in the same order. Nothing here chooses a language or looks a key up;
/// callers read the fields directly. The class has an explicit static constructor, so the runtime
/// does not mark it beforefieldinit and initialises it exactly at the first touch of any static
/// member. At that moment the field initializers run and then the constructor, so all 14 × 60 = 840
/// entries are built together, never one language at a time, and the static fields keep them for
/// the life of the process.
/// </summary>
internal class DefaultLocalisation
{
    /// <summary>
    /// The eleven fields from here through m_IndonesiaDictionary have no initializer and are null
    /// until the static constructor assigns them. The runtime finishes that constructor before
    /// outside code can read a static member, so callers never see the null. All fourteen fields
    /// are public and not readonly, so any code can replace a table or change its entries. A
    /// Dictionary only supports several concurrent readers while nothing writes to it.
    /// </summary>
    public static Dictionary<string, string> m_EnglishDictionary;
    /// <summary>
    /// Holds the same sixty texts as the English table but is a separate Dictionary, so an edit to
    /// one of the two English variants leaves the other unchanged.
    /// </summary>
    public static Dictionary<string, string> m_USEnglishDictionary;
    public static Dictionary<string, string> m_FrenchDictionary;
    public static Dictionary<string, string> m_ItalianDictionary;
    public static Dictionary<string, string> m_GermanDictionary;
    public static Dictionary<string, string> m_SpanishDictionary;
    public static Dictionary<string, string> m_RussianDictionary;
    public static Dictionary<string, string> m_JapaneseDictionary;
    public static Dictionary<string, string> m_KoreanDictionary;
    public static Dictionary<string, string> m_PortugueseDictionary;
    public static Dictionary<string, string> m_IndonesiaDictionary;
    /// <summary>
    /// Built by a collection initializer, which calls Add once per entry. A repeated key here
    /// therefore throws during type initialization, exactly as a repeated Add in the static
    /// constructor would. Static field initializers run in textual order before the constructor
    /// body, so this table, then the one below it, then the Arabic one are complete before the
    /// constructor starts.
    /// </summary>
    public static Dictionary<string, string> m_ChineseDictionary = new Dictionary<string, string>
    {
        { "ContinueButton", "延续" },
        { "ConnectionFailedInternet", "连接到互联网，目前" },
        { "ConnectionFailedWebservice", "连接到Avakin服务器目前无法使用，请检查您的网络连接" },
        { "ConnectionFailedGameServer", "Avakin Life 需要有稳定的网络连接。请检查您的网络连接。" },
        { "ConnectionFailedAssetLoader", "下载失败\n\n资产<ASSET_FILENAME>\n无法下载，请检查您的网络连接" },
        { "FatalErrorWebservices", "致命错误，\n\n无法正确连接到Avakin服务器，请重新启动游戏" },
        { "ConnectionFailedTitle", "连接失败" },
        { "FatalErrorTitle", "致命错误" },
        { "Loading", "载入中" },
        { "WelcomeAvakin", "欢迎Avakin！" },
        { "ConnectionFailedSSLException", "要继续，请检查您的设备的日期和时间是否正确。" },
        { "PleaseWait", "请等待……" },
        { "Maintenance", "当前正在维护中……\n\n请稍后再试！" },
        { "MaintenanceEstimate", "预计结束时间：" },
        { "MaintenancePushInfo", "别担心，当维护结束时您将会收到通知。" },
        { "ErrorInitialising", "暂时无法连接至Avakin Life\n检查您的网络状况或者通过@officialgame进行服务更新\n(<ERROR>)" },
        { "PingErrorMessage", "无法连接至 Avakin Life 服务。请检查您的网络连接，然后重试。如果问题依然存在，请访问 https://status.example 获取更新。" },
        { "Retry", "再试一次" },
        { "ExitApplication", "退出游戏？" },
        { "InteractionExit", "你确定要离开吗？" },
        { "OK", "OK" },
        { "No", "否" },
        { "Yes", "是" },
        { "Cancel", "取消" },
        { "FailedToDownload", "由于以下原因下载失败：" },
        { "Downloading", "下载" },
        { "Total", "全部" },
        { "Decline", "拒绝" },
        { "Accept", "接受" },
        { "VendorList", "供应商列表" },
        { "VendorListUpdated", "供应商列表（已更新）" },
        { "AppsFlyer_DataShare_Checkbox_Title", "与 AppsFlyer 广告合作伙伴共享数据" },
        { "Subscription_TermsofService", "服务条款" },
        { "Subscription_PrivacyPolicy", "隐私政策" },
        { "Consent_Reject_Required", "这是玩游戏所必需的。 您必须接受它才能继续。" },
        { "Customise", "编辑人物" },
        { "AcceptAll", "同意全部" },
        { "DenyAll", "拒绝全部" },
        { "AcceptSharing", "是否同意与可信第三方服务提供商共享您的信息？" },
        { "AdPersonalisation", "广告个性化设置" },
        { "AdPersonalisationDescription", "Northbridge Studios Ltd 致力于为您打造虚拟世界和社交游戏。为此，我们需要收集、处理并存储您的相关数据以提供游戏内服务。为交付游戏产品，我们可能会按照下文所述与可信第三方服务提供商共享您的个人数据。现征求您对以下数据使用目的的授权：\n\n您可随时通过“隐私设置”菜单更改偏好或撤回授权。\n\n基础服务提供商：\n" },
        { "HelpshiftTitle", "Helpshift 公司" },
        { "HelpshiftDescription", "我们使用 Helpshift 第三方平台处理游戏内玩家支持请求，以优化游戏体验、实施反欺诈措施，并实现以下目的：服务维护、用户体验个性化、性能提升、客户支持、安全保障、合规审查及咨询响应。" },
        { "AppsflyerTitle", "Appsflyer" },
        { "AppsFlyerDescription", "我们使用名为 Appsflyer 的第三方平台进行移动营销分析和广告活动归因，同时用于反欺诈行为以及提升服务质量。" },
        { "AppsflyerAdPartnersTitle", "Appsflyer广告合作伙伴" },
        { "AppsflyerAdPartnersDescription", "我们使用名为 Appsflyer 的第三方平台进行移动营销分析和广告活动归因。Appsflyer 与多个第三方合作，通过同意 Appsflyer 广告合作伙伴条款，您即表示知晓并同意 Appsflyer 可以收集并与其第三方合作伙伴（如广告网络、营销合作方、代理机构和分析平台）共享这些信息，以提升和优化营销活动。这可能包括通过特定广告合作伙伴进行的再营销活动。\\n\\n通过同意 Appsflyer 广告合作伙伴条款，您也同意默认允许 Appsflyer 向广告合作伙伴收集并提供部分信息，以便其提供相关服务所需的信息。" },
        { "SaveAndContinue", "保存并继续" },
        { "PrivacySettings", "隐私设置" },
        { "ConsentForMoreInformation", "更多关于广告合作伙伴的信息，请参阅其隐私政策（链接详见我方隐私政策条款）。" },
        { "OptionalVendors", "可选的供应商：" },
        { "TermsCondition", "条款与条件" },
        { "GGWP_CMP_Title", "GGWP公司" },
        { "GGWP_CMP_Description", "游戏内容审核和社区管理平台。" },
        { "GameStatus", "游戏状态" },
        { "ConfirmWebSwitch", "Avakin Life将切换到窗口模式并打开网络浏览器。 要继续吗？" },
        { "Quit", "退出" },
        { "Update", "更新" },
        { "NewAppTitle", "有新版本可用" },
        { "NewAppUpdate", "好消息，一次更新已完成！\\n\\n为了在Avakin的精彩世界中继续游戏，请更新最新版本。" }
    };

    /// <summary>
    /// Same sixty keys in the same order as the table above, but a separate instance with its own
    /// values. Changing an entry in one Chinese table never changes the other.
    /// </summary>
    public static Dictionary<string, string> m_ChineseTraditionalDictionary = new Dictionary<string, string>
    {
        { "ContinueButton", "延续" },
        { "ConnectionFailedInternet", "连接到互联网，目前" },
        { "ConnectionFailedWebservice", "连接到Avakin服务器目前无法使用，请检查您的网络连接" },
        { "ConnectionFailedGameServer", "您必須使用穩定的網際網路連線才能啟動 Avakin Life 。請檢查網際網路連線。" },
        { "ConnectionFailedAssetLoader", "下载失败\n\n资产<ASSET_FILENAME>\n无法下载，请检查您的网络连接" },
        { "FatalErrorWebservices", "致命错误，\n\n无法正确连接到Avakin服务器，请重新启动游戏" },
        { "ConnectionFailedTitle", "连接失败" },
        { "FatalErrorTitle", "致命错误" },
        { "Loading", "载入中" },
        { "WelcomeAvakin", "欢迎Avakin！" },
        { "ConnectionFailedSSLException", "要继续，请检查您的设备的日期和时间是否正确。" },
        { "PleaseWait", "請等待……" },
        { "Maintenance", "當前正在維護中……\n\n請稍後再試！" },
        { "MaintenanceEstimate", "預計結束時間：" },
        { "MaintenancePushInfo", "別擔心，等維護終止時你會收到通知。" },
        { "ErrorInitialising", "與 Avakin Life 的連接暫時不可用\n請檢查您的網路狀態或查看 @officialgame 以獲取服務更新 \n(<ERROR>)" },
        { "PingErrorMessage", "無法與 Avakin Life 服務連線。請檢查您的網路連線並重新嘗試。若問題仍未解決，請至 https://status.example 查看最新資訊。" },
        { "Retry", "再試一次" },
        { "ExitApplication", "要退出遊戲嗎？" },
        { "InteractionExit", "你确定要离开吗？" },
        { "OK", "OK" },
        { "No", "否" },
        { "Yes", "是" },
        { "Cancel", "取消" },
        { "FailedToDownload", "由於以下原因下載失敗：" },
        { "Downloading", "下載" },
        { "Total", "全部的" },
        { "Decline", "拒絕" },
        { "Accept", "接受" },
        { "VendorList", "賣家列表" },
        { "VendorListUpdated", "賣家列表 ( 已更新 )" },
        { "AppsFlyer_DataShare_Checkbox_Title", "與 AppsFlyer 廣告合作夥伴分享資料" },
        { "Subscription_TermsofService", "服務條款" },
        { "Subscription_PrivacyPolicy", "隱私政策" },
        { "Consent_Reject_Required", "此為玩遊戲所必須的。必須接受才能繼續。" },
        { "Customise", "編輯人物" },
        { "AcceptAll", "全部接受" },
        { "DenyAll", "全部拒絕" },
        { "AcceptSharing", "同意與我們信賴的第三方服務供應商分享您的資訊？" },
        { "AdPersonalisation", "廣告個人化" },
        { "AdPersonalisationDescription", "在 Northbridge Studios Ltd，我們打造虛擬世界和社交遊戲，讓您盡情享受其中的樂趣。為了協助我們實現這一目標，我們會收集、處理並儲存有關您的\n資料，這些資料將用於在遊戲中提供各項服務。為了提供我們的遊戲服務，我們也可能會如以下所述，與信賴的第三方服務供應商收集並分享您的個人資料。我們希望獲得您的同意，將您的資料用於以下用途：\n\n您可以隨時開啟「隱私權設定」選單，變更您的隱私設定或撤回您的同意。\n\n必要供應商：\n" },
        { "HelpshiftTitle", "Helpshift, Inc." },
        { "HelpshiftDescription", "我們使用名為 Helpshift 的第三方平台來管理遊戲內的玩家支援請求，以改善我們的遊戲、確保防詐欺，並達成諸如服務維護、使用者體驗個人化、效能改善、客戶支援、安全性、合規性以及回應詢問等目的。" },
        { "AppsflyerTitle", "Appsflyer" },
        { "AppsFlyerDescription", "我們使用名為 Appsflyer 的第三方平台進行行動行銷分析和廣告歸因，以及用於防詐欺和服務改善。" },
        { "AppsflyerAdPartnersTitle", "Appsflyer 廣告合作夥伴" },
        { "AppsflyerAdPartnersDescription", "我們使用名為 Appsflyer 的第三方平台進行行動行銷分析和廣告歸因。Appsflyer 與各家第三方合作，若同意 Appsflyer 廣告合作夥伴，即表示您確認並同意 Appsflyer 可能會收集此資訊並與其第三方合作夥伴（如廣告聯播網、行銷合作夥伴、代理商和分析平台）分享，以增強和最佳化行銷活動。這可能包括透過特定廣告合作夥伴進行再行銷活動。\\n\\n若同意 Appsflyer 廣告合作夥伴，即表示您也同意在預設情況下，您同意 Appsflyer 從您這裡收集和接收特定資訊，以便向廣告合作夥伴提供必要資訊來推動服務。" },
        { "SaveAndContinue", "儲存並繼續" },
        { "PrivacySettings", "隱私權設定" },
        { "ConsentForMoreInformation", "欲了解更多關於這些廣告合作夥伴的資訊，請參閱他們的隱私權政策，相關連結已包含在我們的隱私權政策中。" },
        { "OptionalVendors", "可选的供应商：" },
        { "TermsCondition", "條款與條件" },
        { "GGWP_CMP_Title", "GGWP公司" },
        { "GGWP_CMP_Description", "遊戲內容審核和社群管理平台。" },
        { "GameStatus", "遊戲狀態" },
        { "ConfirmWebSwitch", "Avakin Life 即將轉為視窗模式並開啟網頁瀏覽器。要繼續嗎？" },
        { "Quit", "退出" },
        { "Update", "更新" },
        { "NewAppTitle", "有新版本可供下載" },
        { "NewAppUpdate", "好消息，一次更新已完成！\\n\\n為了在Avakin的精彩世界中繼續遊戲，請更新最新版本。 " }
    };

    /// <summary>
    /// Values mix right-to-left Arabic with left-to-right names, the &lt;ASSET_FILENAME&gt; and
    /// &lt;ERROR&gt; tokens and a link, all stored in logical character order; nothing in this
    /// class reorders text for display. In NewAppUpdate this table uses real line breaks where the
    /// English table stores a backslash followed by the letter n.
    /// </summary>
    public static Dictionary<string, string> m_ArabicDictionary = new Dictionary<string, string>
    {
        { "ContinueButton", "متابعة" },
        { "ConnectionFailedInternet", "الاتصال بالإنترنت غير متاح حاليًا، يُرجى التحقق من اتصالك بالإنترنت." },
        { "ConnectionFailedWebservice", "الاتصال بخادم Avakin غير متاح حاليًا، يُرجى التحقق من اتصالك بالشبكة." },
        { "ConnectionFailedGameServer", "تتطلب Avakin Life اتصالًا مستقرًا بالإنترنت. يُرجى التحقق من اتصالك بالإنترنت." },
        { "ConnectionFailedAssetLoader", "فشل التنزيل\n\n تعذر تنزيل الأصل <ASSET_FILENAME>\nيُرجى التحقق من اتصالك بالشبكة." },
        { "FatalErrorWebservices", "خطأ فادح\n\nتعذر الاتصال بشكل صحيح بخادم Avakin، يُرجى إعادة تشغيل اللعبة." },
        { "ConnectionFailedTitle", "فشل الاتصال" },
        { "FatalErrorTitle", "خطأ فادح" },
        { "Loading", "جارٍ التحميل" },
        { "WelcomeAvakin", "أهلًا بك إلى Avakin!" },
        { "ConnectionFailedSSLException", "للمتابعة، يُرجى التحقق من أن تاريخ وتوقيت جهازك صحيحان." },
        { "PleaseWait", "يُرجى الانتظار…" },
        { "Maintenance", "التطبيق مغلق حاليًا للصيانة…\n\nيُرجى التفقد لاحقًا!" },
        { "MaintenanceEstimate", "وقت الانتهاء المتوقع:" },
        { "MaintenancePushInfo", "لا داعي للقلق، سيصلك إشعار حينما تنتهي الصيانة." },
        { "ErrorInitialising", "الاتصال بـAvakin Life غير متاح بشكل مؤقت\nيُرجى التحقق من حالة الشبكة لديك أو @officialgame بخصوص تحديثات عن الخدمة\n(<ERROR>)" },
        { "PingErrorMessage", "تعذّر الاتصال بخدمات لعبة Avakin Life. يُرجى التحقق من اتصالك بالإنترنت وإعادة المحاولة. إذا استمرت المشكلة، يمكنك زيارة https://status.example للاطلاع على التحديثات." },
        { "Retry", "إعادة المحاولة" },
        { "ExitApplication", "ترك اللعبة؟" },
        { "InteractionExit", "هل أنت متأكد من الخروج؟" },
        { "OK", "OK" },
        { "No", "لا" },
        { "Yes", "نعم" },
        { "Cancel", "إلغاء" },
        { "FailedToDownload", "فشل التنزيل بسبب: " },
        { "Downloading", "جار التحميل" },
        { "Total", "المجموع" },
        { "Decline", "رفض" },
        { "Accept", "موافقة" },
        { "VendorList", "قائمة البائعين" },
        { "VendorListUpdated", "قائمة البائعين (محدثة)" },
        { "AppsFlyer_DataShare_Checkbox_Title", "مشاركة البيانات مع شركاء إعلانات AppsFlyer" },
        { "Subscription_TermsofService", "شروط الخدمة" },
        { "Subscription_PrivacyPolicy", "سياسة الخصوصية" },
        { "Consent_Reject_Required", "يلزم هذا للعب اللعبة. عليك الموافقة للمتابعة." },
        { "Customise", "تصميم" },
        { "AcceptAll", "قبول الكل" },
        { "DenyAll", "رفض الكل" },
        { "AcceptSharing", "هل توافق على مشاركة معلوماتك مع مقدمي خدمات خارجيين موثوقين نتعاون معهم؟" },
        { "AdPersonalisation", "تخصيص الإعلانات" },
        { "AdPersonalisationDescription", "إننا، في شركة نورثبريدج ستوديوز المحدودة، ننشئ عوالم افتراضية وألعاباً اجتماعية لتستمتعوا بها. ولمساعدتنا في القيام بذلك، نجمع بيانات عنكم ونعالجها ونخزنها، والتي تُستخدم لتقديم خدمات داخل اللعبة. ولتقديم ألعابنا، قد نجمع بياناتكم الشخصية ونشاركها مع مقدمي خدمات خارجيين موثوقين، كما هو موضح أدناه. نود أن نطلب إذنكم لاستخدام بياناتكم للأغراض التالية:\n\nيمكنكم تغيير إعدادات الخصوصية أو سحب موافقتكم وقتما تشاؤون بفتح قائمة \"إعدادات الخصوصية\".\n\nالموردون الأساسيون:\n" },
        { "HelpshiftTitle", "Helpshift, Inc." },
        { "HelpshiftDescription", "نستخدم منصة خارجية تُسمى Helpshift لإدارة طلبات دعم اللاعبين داخل اللعبة، ولتحسين لعبتنا، ولضمان منع الاحتيال، ولتحقيق أغراض مثل صيانة الخدمة، وتخصيص تجربة المستخدم، وتحسين الأداء، ودعم العملاء، والأمان، والامتثال، والرد على الاستفسارات." },
        { "AppsflyerTitle", "Appsflyer" },
        { "AppsFlyerDescription", "نستخدم منصة خارجية تُسمى Appsflyer لإجراء تحليلات التسويق عبر الهاتف المحمول وإسناد الحملات، بالإضافة إلى منع الاحتيال وتحسين الخدمة." },
        { "AppsflyerAdPartnersTitle", "شركاء إعلانات Appsflyer" },
        { "AppsflyerAdPartnersDescription", "نستخدم منصة خارجية تُسمى Appsflyer لإجراء تحليلات التسويق عبر الهاتف المحمول وإسناد الحملات. وتعمل Appsflyer مع جهات خارجية مختلفة، وبموافقتك على شركاء إعلانات Appsflyer، فإنك تقر وتوافق على أنه يحق لشركة Appsflyer جمع هذه المعلومات ومشاركتها مع شركائها الخارجيين، مثل شبكات الإعلانات وشركاء التسويق والوكالات ومنصات التحليلات، لتحسين الحملات التسويقية وتعزيزها. وقد يشمل ذلك نشاط إعادة التسويق من خلال شركاء إعلانات محددين. \n\nبموافقتك على شركاء إعلانات Appsflyer، فإنك توافق أيضاً، افتراضياً، على السماح لشركة Appsflyer بجمع وتلقى معلومات معينة منك لتزويد شركاء الإعلانات بالمعلومات اللازمة لتسهيل الخدمة." },
        { "SaveAndContinue", "حفظ ومتابعة" },
        { "PrivacySettings", "إعدادات الخصوصية" },
        { "ConsentForMoreInformation", "للاطلاع على مزيد من المعلومات حول شركاء الإعلانات، يُرجى مراجعة سياساتهم للخصوصية، والتي توجد روابط لها في سياستنا للخصوصية." },
        { "OptionalVendors", "البائعون الاختياريون:" },
        { "TermsCondition", "الشروط والأحكام" },
        { "GGWP_CMP_Title", "شركة GGWP" },
        { "GGWP_CMP_Description", "منصة لإدارة المحتوى والمجتمعات الخاصة بالألعاب" },
        { "GameStatus", "حالة اللعبة" },
        { "ConfirmWebSwitch", "سوف ينتقل Avakin Life إلى وضع النافذة ويقوم بفتح متصفح الويب. هل ترغب في المتابعة؟" },
        { "Quit", "مغادرة" },
        { "Update", "تحديث" },
        { "NewAppTitle", "تحديث جديد متاح" },
        { "NewAppUpdate", "لدينا أخبار سارة، هناك تحديث جديد متاح!\n\nلمواصلة اللعب في عالم Avakin الرائع، يُرجى تنزيل أجدد تحديث." }
    };

    /// <summary>
    /// Runs once, after the three field initializers above and before first use of the type. The
    /// runtime runs it under a lock, so two threads touching the class at the same moment still get
    /// a single build, and the second waits for it. If any Add throws, for instance on a repeated
    /// key, the runtime records the failure. Every later access to any field of this class then
    /// throws TypeInitializationException for the rest of the process, so one bad entry in one
    /// language takes away all fourteen tables.
    /// </summary>
    static DefaultLocalisation()
    {
        // Each table is filled in a local and stored in its field only after its last Add, so a
        // field goes from null straight to a full table of sixty entries.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // Every block below adds the same sixty keys in this order. Keys compare with the default
        // string comparer, which is ordinal and case-sensitive, so a lookup must match a key
        // exactly. A key added to some tables but not others makes the indexer throw
        // KeyNotFoundException for the tables that lack it, while TryGetValue returns false. Add
        // rejects a key already present, which the indexer setter would instead overwrite
        // silently.
        dictionary.Add("ContinueButton", "Continue");
        dictionary.Add("ConnectionFailedInternet", "Connection to the internet is currently unavailable, please check your internet connection");
        dictionary.Add("ConnectionFailedWebservice", "Connection to the Avakin Server is currently unavailable, please check your network connection");
        dictionary.Add("ConnectionFailedGameServer", "Avakin Life requires a stable internet connection. Please check your internet connection.");
        // <ASSET_FILENAME> is a literal token stored in every table, and this class never replaces
        // it. Its place moves with each language's word order; in the German text it sits
        // mid-sentence. Anything that fills it has to replace the token where it stands rather
        // than append a name to the end of the text.
        dictionary.Add("ConnectionFailedAssetLoader", "Download Failed\n\nAsset <ASSET_FILENAME>\ncould not be downloaded, please check your network connection");
        dictionary.Add("FatalErrorWebservices", "Fatal Error\n\n, Unable to correctly connect to the Avakin Server, please restart the game");
        dictionary.Add("ConnectionFailedTitle", "Connection Failed");
        dictionary.Add("FatalErrorTitle", "Fatal Error");
        dictionary.Add("Loading", "Loading");
        dictionary.Add("WelcomeAvakin", "Welcome to Avakin!");
        // A device clock outside a certificate's validity period makes TLS certificate validation
        // fail. That is why the text stored under this key asks about the date and time rather
        // than the network.
        dictionary.Add("ConnectionFailedSSLException", "To continue, please check that your device date and time are correct.");
        dictionary.Add("PleaseWait", "Please Wait...");
        dictionary.Add("Maintenance", "We are currently down for maintenance at the moment...\n\nPlease check back later!");
        // Every table ends this text in a colon, full-width in the two Chinese tables, with no
        // trailing space. Anything appended sits directly against the colon.
        dictionary.Add("MaintenanceEstimate", "Estimated end time:");
        dictionary.Add("MaintenancePushInfo", "Don't worry, you'll receive a notification when maintenance ends.");
        // The (<ERROR>) token sits on its own final line in every table and is not replaced here.
        dictionary.Add("ErrorInitialising", "Connection to Avakin Life is temporarily unavailable\nCheck your network status or visit status.example for updates\n(<ERROR>)");
        // The same status-page link is written inside this text in all fourteen tables. Changing
        // it means editing every table, including the three built by the field initializers above
        // the constructor.
        dictionary.Add("PingErrorMessage", "Unable to connect to Avakin Life services. Please check your connection and try again. If the problem persists, visit https://status.example for updates.");
        dictionary.Add("Retry", "Retry");
        dictionary.Add("ExitApplication", "Quit game?");
        dictionary.Add("InteractionExit", "Are you sure you want to exit?");
        // "OK" is stored untranslated in all fourteen tables.
        dictionary.Add("OK", "OK");
        dictionary.Add("No", "No");
        dictionary.Add("Yes", "Yes");
        dictionary.Add("Cancel", "Cancel");
        // Most tables end this text with a colon and a space, so that something appended follows
        // on the same line. The two Chinese tables end in a full-width colon with no space, and
        // the Korean table ends in a full stop and a space. This class adds no separator of its
        // own.
        dictionary.Add("FailedToDownload", "Failed to download due to : ");
        dictionary.Add("Downloading", "Downloading");
        dictionary.Add("Total", "Total");
        dictionary.Add("Decline", "Decline");
        dictionary.Add("Accept", "Accept");
        dictionary.Add("VendorList", "Vendor List");
        dictionary.Add("VendorListUpdated", "Vendor List (Updated)");
        // This key spells AppsFlyer with a capital F, as does AppsFlyerDescription.
        // AppsflyerTitle, AppsflyerAdPartnersTitle and AppsflyerAdPartnersDescription use a
        // lower-case f. Because keys are case-sensitive, each must be looked up with exactly its
        // own spelling.
        dictionary.Add("AppsFlyer_DataShare_Checkbox_Title", "Share Data with AppsFlyer Ad Partners");
        dictionary.Add("Subscription_TermsofService", "Terms of Service");
        dictionary.Add("Subscription_PrivacyPolicy", "Privacy Policy");
        dictionary.Add("Consent_Reject_Required", "This is required to play the game. You must accept it to continue.");
        dictionary.Add("Customise", "Customise");
        dictionary.Add("AcceptAll", "Accept All");
        dictionary.Add("DenyAll", "Deny All");
        dictionary.Add("AcceptSharing", "Accept sharing your information with our trusted third-party service providers?");
        dictionary.Add("AdPersonalisation", "Ad Personalisation");
        // The "\n\n" pairs inside this text are real line breaks, and the text closes on the
        // heading for the essential vendors. English, US English and French store no line break
        // after that heading, while the other eleven tables store one. Whatever is shown after
        // this text cannot count on a break being present.
        dictionary.Add("AdPersonalisationDescription", "At Northbridge Studios Ltd, we create virtual worlds and social games for you to enjoy. To help us do this, we collect, process and store data about you that is used to provide services within the game. To deliver our Games, we may also collect and share your personal data with trusted third-party service providers as detailed below. We would like to ask for your permission to use your data for the following purposes:\n\nYou can change your privacy settings or withdraw your consent at any time by opening the menu point Privacy Settings.  \n\nEssential Vendors");
        dictionary.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary.Add("HelpshiftDescription", "We use a third-party platform called Helpshift to manage player support requests in-game, improving our game, ensuring fraud prevention, and fulfilling purposes such as service maintenance, user experience personalization, performance improvement, customer support, security, compliance, and responding to inquiries.");
        dictionary.Add("AppsflyerTitle", "Appsflyer");
        dictionary.Add("AppsFlyerDescription", "We use a third-party platform called Appsflyer for mobile marketing analytics and campaign attribution, as well as for fraud prevention and service improvement.");
        dictionary.Add("AppsflyerAdPartnersTitle", "Appsflyer Ad Partners");
        // In a regular C# string literal "\\n" is two characters, a backslash and the letter n,
        // not a line break. This value holds those pairs in English, US English, Russian and both
        // Chinese tables. The other nine tables use real line breaks for the same paragraph gap,
        // so the stored text differs in length and content between languages.
        dictionary.Add("AppsflyerAdPartnersDescription", "We use a third-party platform called Appsflyer for mobile marketing analytics and campaign attribution. Appsflyer works with various third parties, and by consenting to Appsflyer Ad Partners, you acknowledge and agree that Appsflyer may collect and share this information with its third-party partners such as ad networks, marketing partners, agencies and analytics platforms to enhance and optimize marketing campaigns. This may include re-marketing activity through select ad partners. \\n\\nBy providing your consent to Appsflyer Ad Partners, you also agree that you are, by default, consenting to Appsflyer collecting and receiving certain information from you in order to provide the Ad Partners with the necessary information to facilitate the service.");
        dictionary.Add("SaveAndContinue", "Save and Continue");
        dictionary.Add("PrivacySettings", "Privacy Settings");
        dictionary.Add("ConsentForMoreInformation", "For more information about these Ad Partners, please refer to their Privacy Policies, which are linked within our Privacy Policy.");
        dictionary.Add("OptionalVendors", "Optional Vendors:");
        dictionary.Add("TermsCondition", "Terms & Conditions");
        dictionary.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary.Add("GGWP_CMP_Description", "Content moderation and community management platform for games.");
        dictionary.Add("GameStatus", "Game Status");
        dictionary.Add("ConfirmWebSwitch", "Avakin Life will switch to windowed mode and open a web browser. Do you want to continue?");
        dictionary.Add("Quit", "Quit");
        dictionary.Add("Update", "Update");
        dictionary.Add("NewAppTitle", "New Update Available");
        // The "\\n\\n" stored here is backslash-and-n text, not line breaks. Every table except
        // Arabic stores NewAppUpdate that way, so anything that shows this value sees those
        // characters unless it converts them.
        dictionary.Add("NewAppUpdate", "Exciting news, a new update is available!\\n\\nTo continue playing in the wonderful world of Avakin, please download the latest update.");
        // Stored only after all sixty English Adds have succeeded.
        m_EnglishDictionary = dictionary;
        Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
        dictionary2.Add("ContinueButton", "Continue");
        dictionary2.Add("ConnectionFailedInternet", "Connection to the internet is currently unavailable, please check your internet connection");
        dictionary2.Add("ConnectionFailedWebservice", "Connection to the Avakin Server is currently unavailable, please check your network connection");
        dictionary2.Add("ConnectionFailedGameServer", "Avakin Life requires a stable internet connection. Please check your internet connection.");
        dictionary2.Add("ConnectionFailedAssetLoader", "Download Failed\n\nAsset <ASSET_FILENAME>\ncould not be downloaded, please check your network connection");
        dictionary2.Add("FatalErrorWebservices", "Fatal Error\n\n, Unable to correctly connect to the Avakin Server, please restart the game");
        dictionary2.Add("ConnectionFailedTitle", "Connection Failed");
        dictionary2.Add("FatalErrorTitle", "Fatal Error");
        dictionary2.Add("Loading", "Loading");
        dictionary2.Add("WelcomeAvakin", "Welcome to Avakin!");
        dictionary2.Add("ConnectionFailedSSLException", "To continue, please check that your device date and time are correct.");
        dictionary2.Add("PleaseWait", "Please Wait...");
        dictionary2.Add("Maintenance", "We are currently down for maintenance at the moment...\n\nPlease check back later!");
        dictionary2.Add("MaintenanceEstimate", "Estimated end time:");
        dictionary2.Add("MaintenancePushInfo", "Don't worry, you'll receive a notification when maintenance ends.");
        dictionary2.Add("ErrorInitialising", "Connection to Avakin Life is temporarily unavailable\nCheck your network status or visit status.example for updates\n(<ERROR>)");
        dictionary2.Add("PingErrorMessage", "Unable to connect to Avakin Life services. Please check your connection and try again. If the problem persists, visit https://status.example for updates.");
        dictionary2.Add("Retry", "Retry");
        dictionary2.Add("ExitApplication", "Quit game?");
        dictionary2.Add("InteractionExit", "Are you sure you want to exit?");
        dictionary2.Add("OK", "OK");
        dictionary2.Add("No", "No");
        dictionary2.Add("Yes", "Yes");
        dictionary2.Add("Cancel", "Cancel");
        dictionary2.Add("FailedToDownload", "Failed to download due to : ");
        dictionary2.Add("Downloading", "Downloading");
        dictionary2.Add("Total", "Total");
        dictionary2.Add("Decline", "Decline");
        dictionary2.Add("Accept", "Accept");
        dictionary2.Add("VendorList", "Vendor List");
        dictionary2.Add("VendorListUpdated", "Vendor List (Updated)");
        dictionary2.Add("AppsFlyer_DataShare_Checkbox_Title", "Share Data with AppsFlyer Ad Partners");
        dictionary2.Add("Subscription_TermsofService", "Terms of Service");
        dictionary2.Add("Subscription_PrivacyPolicy", "Privacy Policy");
        dictionary2.Add("Consent_Reject_Required", "This is required to play the game. You must accept it to continue.");
        dictionary2.Add("Customise", "Customise");
        dictionary2.Add("AcceptAll", "Accept All");
        dictionary2.Add("DenyAll", "Deny All");
        dictionary2.Add("AcceptSharing", "Accept sharing your information with our trusted third-party service providers?");
        dictionary2.Add("AdPersonalisation", "Ad Personalisation");
        dictionary2.Add("AdPersonalisationDescription", "At Northbridge Studios Ltd, we create virtual worlds and social games for you to enjoy. To help us do this, we collect, process and store data about you that is used to provide services within the game. To deliver our Games, we may also collect and share your personal data with trusted third-party service providers as detailed below. We would like to ask for your permission to use your data for the following purposes:\n\nYou can change your privacy settings or withdraw your consent at any time by opening the menu point Privacy Settings.  \n\nEssential Vendors");
        dictionary2.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary2.Add("HelpshiftDescription", "We use a third-party platform called Helpshift to manage player support requests in-game, improving our game, ensuring fraud prevention, and fulfilling purposes such as service maintenance, user experience personalization, performance improvement, customer support, security, compliance, and responding to inquiries.");
        dictionary2.Add("AppsflyerTitle", "Appsflyer");
        dictionary2.Add("AppsFlyerDescription", "We use a third-party platform called Appsflyer for mobile marketing analytics and campaign attribution, as well as for fraud prevention and service improvement.");
        dictionary2.Add("AppsflyerAdPartnersTitle", "Appsflyer Ad Partners");
        dictionary2.Add("AppsflyerAdPartnersDescription", "We use a third-party platform called Appsflyer for mobile marketing analytics and campaign attribution. Appsflyer works with various third parties, and by consenting to Appsflyer Ad Partners, you acknowledge and agree that Appsflyer may collect and share this information with its third-party partners such as ad networks, marketing partners, agencies and analytics platforms to enhance and optimize marketing campaigns. This may include re-marketing activity through select ad partners. \\n\\nBy providing your consent to Appsflyer Ad Partners, you also agree that you are, by default, consenting to Appsflyer collecting and receiving certain information from you in order to provide the Ad Partners with the necessary information to facilitate the service.");
        dictionary2.Add("SaveAndContinue", "Save and Continue");
        dictionary2.Add("PrivacySettings", "Privacy Settings");
        dictionary2.Add("ConsentForMoreInformation", "For more information about these Ad Partners, please refer to their Privacy Policies, which are linked within our Privacy Policy.");
        dictionary2.Add("OptionalVendors", "Optional Vendors:");
        dictionary2.Add("TermsCondition", "Terms & Conditions");
        dictionary2.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary2.Add("GGWP_CMP_Description", "Content moderation and community management platform for games.");
        dictionary2.Add("GameStatus", "Game Status");
        dictionary2.Add("ConfirmWebSwitch", "Avakin Life will switch to windowed mode and open a web browser. Do you want to continue?");
        dictionary2.Add("Quit", "Quit");
        dictionary2.Add("Update", "Update");
        dictionary2.Add("NewAppTitle", "New Update Available");
        dictionary2.Add("NewAppUpdate", "Exciting news, a new update is available!\\n\\nTo continue playing in the wonderful world of Avakin, please download the latest update.");
        m_USEnglishDictionary = dictionary2;
        Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
        dictionary3.Add("ContinueButton", "Continuer");
        dictionary3.Add("ConnectionFailedInternet", "Connexion à l'Internet est actuellement indisponible, S'il vous plaît vérifier votre connexion internet");
        dictionary3.Add("ConnectionFailedWebservice", "La connexion au serveur Avakin est actuellement indisponible, S'il vous plaît vérifier votre connexion réseau");
        dictionary3.Add("ConnectionFailedGameServer", "Avakin Life nécessite une connexion Internet stable. Veuillez vérifier votre connexion Internet.");
        dictionary3.Add("ConnectionFailedAssetLoader", "Download  Échec\n\n <ASSET_FILENAME>\nn'a pas pu être téléchargé, S'il vous plaît vérifier votre connexion réseau");
        dictionary3.Add("FatalErrorWebservices", "erreur fatale\n\nImpossible de se connecter correctement à la Avakin Server, S'il vous plaît redémarrer le jeu");
        dictionary3.Add("ConnectionFailedTitle", "Échec de la connexion");
        dictionary3.Add("FatalErrorTitle", "erreur fatale");
        dictionary3.Add("Loading", "Chargement");
        dictionary3.Add("WelcomeAvakin", "Bienvenue dans Avakin!");
        dictionary3.Add("ConnectionFailedSSLException", "Pour continuer, s'il vous plaît vérifier que date et l'heure de votre appareil sont correctes.");
        dictionary3.Add("PleaseWait", "Veuillez patienter...");
        dictionary3.Add("Maintenance", "Le service est provisoirement interrompu pour cause de maintenance…\n\nVeuillez réessayer ultérieurement !");
        dictionary3.Add("MaintenanceEstimate", "Heure de fin estimée :");
        dictionary3.Add("MaintenancePushInfo", "Ne vous inquiétez pas, vous recevrez une notification à la fin de la maintenance.");
        dictionary3.Add("ErrorInitialising", "La connexion à Avakin Life est temporairement indisponible\nVérifiez l'état de votre réseau ou  consultez le compte @officialgame pour être informé(e) des mises à jour concernant nos services\n(<ERROR>)");
        dictionary3.Add("PingErrorMessage", "Tu ne peux pas te connecter aux services Avakin Life. Vérifie ta connexion et réessaie. Si le problème persiste, rends-toi sur https://status.example pour obtenir des informations à jour.");
        dictionary3.Add("Retry", "Réessayer");
        dictionary3.Add("ExitApplication", "Quitter le jeu?");
        dictionary3.Add("InteractionExit", "Êtes-vous sûr de vouloir sortir?");
        dictionary3.Add("OK", "OK");
        dictionary3.Add("No", "Non");
        dictionary3.Add("Yes", "Oui");
        dictionary3.Add("Cancel", "Annuler");
        dictionary3.Add("FailedToDownload", "Échec du téléchargement en raison de: ");
        dictionary3.Add("Downloading", "Téléchargement");
        dictionary3.Add("Total", "Total");
        dictionary3.Add("Decline", "Décliner");
        dictionary3.Add("Accept", "Accepter");
        dictionary3.Add("VendorList", "Liste des fournisseurs");
        dictionary3.Add("VendorListUpdated", "Liste des fournisseurs (mise à jour)");
        dictionary3.Add("AppsFlyer_DataShare_Checkbox_Title", "Partager des données avec les partenaires publicitaires d'AppsFlyer");
        dictionary3.Add("Subscription_TermsofService", "Conditions d'utilisation");
        dictionary3.Add("Subscription_PrivacyPolicy", "Politique de confidentialité");
        dictionary3.Add("Consent_Reject_Required", "Cela est requis pour jouer au jeu. Vous devez l'accepter pour continuer");
        dictionary3.Add("Customise", "Personnaliser");
        dictionary3.Add("AcceptAll", "Tout accepter");
        dictionary3.Add("DenyAll", "Tout refuser");
        dictionary3.Add("AcceptSharing", "Acceptez-vous que vos informations soient partagées avec nos partenaires de services externes de confiance\u00A0?");
        dictionary3.Add("AdPersonalisation", "Personnalisation des annonces");
        dictionary3.Add("AdPersonalisationDescription", "Chez Northbridge Studios Ltd, nous créons des mondes virtuels et des jeux sociaux pour votre divertissement. Pour cela, nous collectons, traitons et stockons des données vous concernant qui sont utilisées pour vous fournir des services dans le jeu. Pour proposer nos jeux, nous pouvons également collecter et partager vos données personnelles avec des prestataires de services externes de confiance, comme indiqué ci-dessous. Nous aimerions vous demander la permission d'utiliser vos données aux fins suivantes :\n\nVous pouvez modifier vos paramètres de confidentialité ou retirer votre consentement à tout moment en ouvrant le menu Paramètres de confidentialité.\n\nPrincipaux prestataires :");
        dictionary3.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary3.Add("HelpshiftDescription", "Nous utilisons une plateforme tierce appelée Helpshift pour gérer les demandes d'assistance des joueurs dans le jeu, améliorer notre jeu, assurer la prévention contre la fraude et assurer certaines tâches comme la maintenance du service, la personnalisation de l'expérience utilisateur, l'amélioration des performances, l'assistance client, la sécurité, la conformité et les réponses aux demandes d'informations.");
        dictionary3.Add("AppsflyerTitle", "Appsflyer");
        dictionary3.Add("AppsFlyerDescription", "Nous utilisons une plateforme tierce appelée Appsflyer pour l'analyse des données de marketing mobile et l'attribution des campagnes, ainsi que pour la prévention de la fraude et l'amélioration du service.");
        dictionary3.Add("AppsflyerAdPartnersTitle", "Partenaires publicitaires d'Appsflyer");
        dictionary3.Add("AppsflyerAdPartnersDescription", "Nous utilisons une plateforme tierce appelée Appsflyer pour l'analyse des données de marketing mobile et l'attribution des campagnes. Appsflyer travaille avec différents prestataires externes, et en donnant votre consentement aux partenaires publicitaires d'Appsflyer, vous reconnaissez et acceptez qu'Appsflyer puisse collecter et partager ces informations avec ses partenaires externes tels que les réseaux publicitaires, les partenaires marketing, les agences et les plateformes d'analyse des données afin d'améliorer et d'optimiser les campagnes marketing. Cela peut inclure une activité de remarketing par le biais de partenaires publicitaires sélectionnés. \n\nEn donnant votre consentement aux partenaires publicitaires d'Appsflyer, vous acceptez également que vous consentez, par défaut, à ce qu'Appsflyer collecte et reçoive certaines informations de votre part afin de fournir aux partenaires publicitaires les informations nécessaires pour assurer le service.");
        dictionary3.Add("SaveAndContinue", "Enregistrer et continuer");
        dictionary3.Add("PrivacySettings", "Paramètres de confidentialité");
        dictionary3.Add("ConsentForMoreInformation", "Pour plus d'informations sur ces partenaires publicitaires, veuillez vous référer à leurs politiques de confidentialité, qui sont accessibles via un lien indiqué dans notre politique de confidentialité.");
        dictionary3.Add("OptionalVendors", "Vendeurs optionnels:");
        dictionary3.Add("TermsCondition", "Conditions générales");
        dictionary3.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary3.Add("GGWP_CMP_Description", "Plateforme de modération de contenu et de gestion de communauté pour les jeux.");
        dictionary3.Add("GameStatus", "Statut du jeu");
        dictionary3.Add("ConfirmWebSwitch", "Avakin Life va passer en mode fenêtré et ouvrir un navigateur Web. Souhaites-tu continuer ?");
        dictionary3.Add("Quit", "Quitter");
        dictionary3.Add("Update", "Mise à jour");
        dictionary3.Add("NewAppTitle", "Nouvelle mise à jour disponible");
        dictionary3.Add("NewAppUpdate", "Bonne nouvelle, une nouvelle mise à jour est disponible !\\n\\nPour continuer de jouer dans le monde merveilleux d'Avakin, veuillez télécharger la dernière mise à jour.");
        m_FrenchDictionary = dictionary3;
        Dictionary<string, string> dictionary4 = new Dictionary<string, string>();
        dictionary4.Add("ContinueButton", "Continua");
        dictionary4.Add("ConnectionFailedInternet", "Connessione a Internet non è al momento disponibile, Si prega di verificare la connessione a Internet");
        dictionary4.Add("ConnectionFailedWebservice", "Il collegamento al Server Avakin non è attualmente disponibile, verifica la connessione di rete");
        dictionary4.Add("ConnectionFailedGameServer", "Avakin Life richiede una connessione internet stabile. Controlla la tua connessione a internet.");
        dictionary4.Add("ConnectionFailedAssetLoader", "Download non riuscito\n\n <ASSET_FILENAME> \nImpossibile scaricare, controllare la connessione di rete");
        dictionary4.Add("FatalErrorWebservices", "Fatal Error\n\nImpossibile connettersi correttamente al Avakin Server, riavviare il gioco");
        dictionary4.Add("ConnectionFailedTitle", "Connessione non riuscita");
        dictionary4.Add("FatalErrorTitle", "Fatal Error");
        dictionary4.Add("Loading", "Caricamento");
        dictionary4.Add("WelcomeAvakin", "Benvenuto su Avakin!");
        dictionary4.Add("ConnectionFailedSSLException", "Per continuare, controllare che la data e l'ora del dispositivo siano corrette.");
        dictionary4.Add("PleaseWait", "Attendere...");
        dictionary4.Add("Maintenance", "Attualmente il server è in manutenzione e non è disponibile…\n\nRiprova più tardi!");
        dictionary4.Add("MaintenanceEstimate", "Tempo di completamento stimato:");
        dictionary4.Add("MaintenancePushInfo", "Non ti preoccupare, riceverai una notifica appena la manutenzione sarà terminata.");
        dictionary4.Add("ErrorInitialising", "La connessione con Avakin Life non è al momento disponibile\nControlla la connessione della tua rete o @officialgame per aggiornamenti del servizio\n(<ERROR>)");
        dictionary4.Add("PingErrorMessage", "Impossibile connettersi ai servizi di Avakin Life. Controlla la tua connessione e riprova. Se il problema persiste, visita https://status.example per aggiornamenti.");
        dictionary4.Add("Retry", "Riprova");
        dictionary4.Add("ExitApplication", "Vuoi uscire dal gioco?");
        dictionary4.Add("InteractionExit", "Vuoi davvero uscire?");
        dictionary4.Add("OK", "OK");
        dictionary4.Add("No", "No");
        dictionary4.Add("Yes", "Sì");
        dictionary4.Add("Cancel", "Annullare");
        dictionary4.Add("FailedToDownload", "Download non riuscito a causa di: ");
        dictionary4.Add("Downloading", "Downloading");
        dictionary4.Add("Total", "Totale");
        dictionary4.Add("Decline", "Rifiutare");
        dictionary4.Add("Accept", "Accettare");
        dictionary4.Add("VendorList", "Lista venditori");
        dictionary4.Add("VendorListUpdated", "Lista venditori (Aggiornata)");
        dictionary4.Add("AppsFlyer_DataShare_Checkbox_Title", "Condividi dati con Apps Flyer Ad Partner");
        dictionary4.Add("Subscription_TermsofService", "Termini di servizio");
        dictionary4.Add("Subscription_PrivacyPolicy", "Informativa sulla Privacy");
        dictionary4.Add("Consent_Reject_Required", "Questo è richiesto per giocare al gioco. Devi accettarlo per continuare.");
        dictionary4.Add("Customise", "Personalizza");
        dictionary4.Add("AcceptAll", "Accetta tutto");
        dictionary4.Add("DenyAll", "Rifiuta tutto");
        dictionary4.Add("AcceptSharing", "Accetti di condividere le tue informazioni con i nostri fornitori di servizi terzi di fiducia?");
        dictionary4.Add("AdPersonalisation", "Personalizzazione della pubblicità");
        dictionary4.Add("AdPersonalisationDescription", "Presso Northbridge Studios Ltd, creiamo mondi virtuali e social game per farti divertire. Per raggiungere questo obiettivo, raccogliamo, elaboriamo e memorizziamo dati su di te che vengono utilizzati per fornire i servizi all'interno del gioco. Per fornire i nostri giochi, potremmo anche raccogliere e condividere i tuoi dati personali con fornitori di servizi terzi di fiducia, come descritto di seguito. Ti chiediamo il consenso a utilizzare i tuoi dati per i seguenti scopi:\n\nPuoi modificare le tue impostazioni di privacy o revocare il tuo consenso in qualsiasi momento aprendo la sezione Impostazioni privacy del menu.\n\nFornitori essenziali:\n");
        dictionary4.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary4.Add("HelpshiftDescription", "Utilizziamo una piattaforma di terze parti chiamata Helpshift per gestire le richieste di supporto dei giocatori all'interno del gioco, migliorando il nostro gioco, garantendo la prevenzione delle frodi e adempiendo a finalità quali la manutenzione del servizio, la personalizzazione dell'esperienza utente, il miglioramento delle prestazioni, l'assistenza clienti, la sicurezza, la conformità e la risposta alle richieste.");
        dictionary4.Add("AppsflyerTitle", "Appsflyer");
        dictionary4.Add("AppsFlyerDescription", "Utilizziamo una piattaforma di terze parti chiamata Appsflyer per l'analisi del marketing mobile e l'attribuzione delle campagne, nonché per la prevenzione delle frodi e il miglioramento del servizio.");
        dictionary4.Add("AppsflyerAdPartnersTitle", "Partner pubblicitari di Appsflyer");
        dictionary4.Add("AppsflyerAdPartnersDescription", "Utilizziamo una piattaforma di terze parti chiamata Appsflyer per l'analisi del marketing mobile e l'attribuzione delle campagne. Appsflyer collabora con diverse terze parti e, acconsentendo ai partner pubblicitari di Appsflyer, riconosci e accetti che Appsflyer possa raccogliere e condividere queste informazioni con i suoi partner terzi, come reti pubblicitarie, partner di marketing, agenzie e piattaforme di analisi, per migliorare e ottimizzare le campagne di marketing. Ciò può includere attività di remarketing tramite partner pubblicitari selezionati. \n\nFornendo il tuo consenso ai partner pubblicitari di Appsflyer, accetti inoltre di acconsentire, per impostazione predefinita, alla raccolta e alla ricezione da parte di Appsflyer di determinate tue informazioni per fornire ai partner pubblicitari le informazioni necessarie per facilitare il servizio.");
        dictionary4.Add("SaveAndContinue", "Salva e continua");
        dictionary4.Add("PrivacySettings", "Impostazioni privacy");
        dictionary4.Add("ConsentForMoreInformation", "Per maggiori informazioni su questi partner pubblicitari, consulta le loro Informative sulla privacy, disponibili nel link alla nostra Informativa sulla privacy.");
        dictionary4.Add("OptionalVendors", "Fornitori opzionali:");
        dictionary4.Add("TermsCondition", "Termini e condizioni");
        dictionary4.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary4.Add("GGWP_CMP_Description", "Piattaforma per la moderazione dei contenuti e la gestione della community nel settore dei videogiochi.");
        dictionary4.Add("GameStatus", "Stato del gioco");
        dictionary4.Add("ConfirmWebSwitch", "Avakin Life passerà alla modalità finestra e aprirà una finestra del browser web. Vuoi continuare?");
        dictionary4.Add("Quit", "Abbandona");
        dictionary4.Add("Update", "Aggiornamento");
        dictionary4.Add("NewAppTitle", "Nuovo aggiornamento disponibile");
        dictionary4.Add("NewAppUpdate", "Notizie fantastiche, c'è un nuovo aggiornamento disponibile!\\n\\nPer continuare a giocare nel meraviglioso mondo di Avakin, scarica il nuovo aggiornamento.");
        m_ItalianDictionary = dictionary4;
        Dictionary<string, string> dictionary5 = new Dictionary<string, string>();
        dictionary5.Add("ContinueButton", "Fortfahren");
        dictionary5.Add("ConnectionFailedInternet", "Verbindung mit dem Internet ist derzeit nicht verfügbar, überprüfen Sie bitte Ihre Internetverbindung");
        dictionary5.Add("ConnectionFailedWebservice", "Die Verbindung zum Avakin-Server ist derzeit nicht verfügbar, überprüfen Sie bitte Ihre Netzwerkverbindung.");
        dictionary5.Add("ConnectionFailedGameServer", "Avakin Life benötigt eine stabile Internetverbindung. Bitte überprüfe deine Internetverbindung.");
        dictionary5.Add("ConnectionFailedAssetLoader", "Download fehlgeschlagen, \n\nkönnte <ASSET_FILENAME> \nnicht heruntergeladen werden, überprüfen Sie bitte Ihre Netzwerkverbindung");
        dictionary5.Add("FatalErrorWebservices", "Schwerwiegender Fehler\n\nNicht in der Lage korrekt an den Server Avakin Bitte das Spiel neu starten");
        dictionary5.Add("ConnectionFailedTitle", "Verbindung fehlgeschlagen");
        dictionary5.Add("FatalErrorTitle", "Schwerwiegender Fehler");
        dictionary5.Add("Loading", "Laden");
        dictionary5.Add("WelcomeAvakin", "Willkommen bei Avakin!");
        dictionary5.Add("ConnectionFailedSSLException", "Um weiterhin, überprüfen Sie bitte, dass Ihr Gerät Datum und Uhrzeit korrekt sind.");
        dictionary5.Add("PleaseWait", "Bitte warten...");
        dictionary5.Add("Maintenance", "Wir führen zurzeit Wartungsarbeiten durch ...\n\nBitte versuche es später noch einmal!");
        dictionary5.Add("MaintenanceEstimate", "Geschätzte Endzeit:");
        dictionary5.Add("MaintenancePushInfo", "Keine Sorge, Sie werden eine Benachrichtigung erhalten, sobald die Wartung abgeschlossen ist.");
        dictionary5.Add("ErrorInitialising", "Die Verbindung mit Avakin Life ist momentan nicht verfügbar\nÜberprüfen Sie Ihren Netzwerkstatus oder @officialgame für Serviceerneuerungen\n(<ERROR>)");
        dictionary5.Add("PingErrorMessage", "Die Verbindung zu den Avakin-Life-Diensten war nicht möglich. Bitte überprüfe deine Verbindung und versuche es noch einmal. Wenn das Problem auch dann noch besteht, besuche bitte https://status.example für aktuelle Hinweise zum Serverstatus.");
        dictionary5.Add("Retry", "Neuer Versuch");
        dictionary5.Add("ExitApplication", "Spiel beenden?");
        dictionary5.Add("InteractionExit", "Möchtest du wirklich gehen?");
        dictionary5.Add("OK", "OK");
        dictionary5.Add("No", "Nein");
        dictionary5.Add("Yes", "Ja");
        dictionary5.Add("Cancel", "Abbrechen");
        dictionary5.Add("FailedToDownload", "Download fehlgeschlagen aufgrund von: ");
        dictionary5.Add("Downloading", "Wird heruntergeladen");
        dictionary5.Add("Total", "Gesamt");
        dictionary5.Add("Decline", "Ablehnen");
        dictionary5.Add("Accept", "Akzeptieren");
        dictionary5.Add("VendorList", "Anbieterliste");
        dictionary5.Add("VendorListUpdated", "Anbieterliste (aktualisiert)");
        dictionary5.Add("AppsFlyer_DataShare_Checkbox_Title", "Daten mit Werbepartnern von AppsFlyer teilen");
        dictionary5.Add("Subscription_TermsofService", "Nutzungsbedingungen");
        dictionary5.Add("Subscription_PrivacyPolicy", "Datenschutz-Bestimmungen");
        dictionary5.Add("Consent_Reject_Required", "Das ist erforderlich, um das Spiel zu spielen. Du musst es akzeptieren, um fortzufahren.");
        dictionary5.Add("Customise", "Bearbeiten");
        dictionary5.Add("AcceptAll", "Alles akzeptieren");
        dictionary5.Add("DenyAll", "Alles ablehnen");
        dictionary5.Add("AcceptSharing", "Akzeptieren, dass deine Daten mit unseren vertrauenswürdigen Drittanbietern geteilt werden?");
        dictionary5.Add("AdPersonalisation", "Personalisierte Werbung");
        dictionary5.Add("AdPersonalisationDescription", "Bei Northbridge Studios Ltd erschaffen wir virtuelle Welten und soziale Spiele, in denen du Spaß haben kannst. Um uns dabei zu unterstützen, erheben, verarbeiten und speichern wir Daten über dich, die zum Anbieten von Diensten innerhalb des Spiels verwendet werden. Zum Ausliefern unserer Spiele erheben und teilen wir deine persönlichen Daten möglicherweise außerdem auf unten beschriebene Weise mit vertrauenswürdigen Drittanbietern. Wir bitten dich um deine Erlaubnis, deine Daten für die folgenden Zwecke zu verwenden.\n\nDu kannst deine Einstellungen zum Datenschutz jederzeit ändern oder deine Zustimmung jederzeit zurückziehen, indem du den Menüpunkt „Datenschutzeinstellungen“ aufrufst.\n\nEssenzielle Anbieter:\n");
        dictionary5.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary5.Add("HelpshiftDescription", "Wir nutzen eine Drittplattform namens Helpshift, um Support-Anfragen von Spielerinnen und Spielern innerhalb des Spiels zu verwalten, um unser Spiel zu verbessern und zur Betrugsprävention sowie für Zwecke wie die Aufrechterhaltung unserer Dienste, die Personalisierung der User-Experience, die Leistungsoptimierung, den Kundensupport, die Sicherheit, die Compliance und das Beantworten von Anfragen.");
        dictionary5.Add("AppsflyerTitle", "Appsflyer");
        dictionary5.Add("AppsFlyerDescription", "Wir nutzen eine Drittplatform namens AppsFlyer zur Analyse von mobilem Marketing und zur Zuordnung von Kampagnen sowie zur Betrugsprävention und Verbesserung unserer Dienste.");
        dictionary5.Add("AppsflyerAdPartnersTitle", "Werbepartner von AppsFlyer");
        dictionary5.Add("AppsflyerAdPartnersDescription", "Wir nutzen eine Drittplatform namens AppsFlyer zur Analyse von mobilem Marketing und zur Zuordnung von Kampagnen. AppsFlyer arbeitet mit verschiedenen Drittparteien zusammen. Mit deiner Einwilligung zu den Werbepartnern von AppsFlyer erkennst du an und stimmst zu, dass AppsFlyer deine Daten erheben und mit seinen Drittpartnern wie Werbenetzwerken, Marketingpartnern, Agenturen und Analyseplattformen teilen kann, um Marketingkampagnen zu verbessern und zu optimieren. Darunter kann auch sogenanntes Retargeting durch ausgewählte Werbepartner fallen. \n\nMit deiner Einwilligung zu den Werbepartnern von AppsFlyer stimmst du außerdem zu, dass du AppsFlyer automatisch erlaubst, bestimmte Daten von dir zu erheben und zu empfangen, um seinen Werbepartnern die nötigen Daten bereitzustellen, damit der Dienst angeboten werden kann.");
        dictionary5.Add("SaveAndContinue", "Speichern und fortfahren");
        dictionary5.Add("PrivacySettings", "Datenschutzeinstellungen");
        dictionary5.Add("ConsentForMoreInformation", "Weitere Informationen zu diesen Werbepartnern findest du in den Datenschutzrichtlinien der entsprechenden Partner, die in unserer Datenschutzrichtlinie verlinkt sind.");
        dictionary5.Add("OptionalVendors", "Optionale Anbieter:");
        dictionary5.Add("TermsCondition", "Nutzungsbedingungen");
        dictionary5.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary5.Add("GGWP_CMP_Description", "Plattform für Inhaltsmoderation und Community-Management in Spielen.");
        dictionary5.Add("GameStatus", "Spielstatus");
        dictionary5.Add("ConfirmWebSwitch", "Avakin Life wechselt in den Fenstermodus und öffnet einen Webbrowser. Willst du fortfahren?");
        dictionary5.Add("Quit", "Verlassen");
        dictionary5.Add("Update", "Aktualisieren");
        dictionary5.Add("NewAppTitle", "Neues Update verfügbar");
        dictionary5.Add("NewAppUpdate", "Es gibt aufregende Neuigkeiten: Ein neues Update ist verfügbar!\\n\\nLade bitte das neueste Update herunter, um in der wundervollen Avakin-Welt weiterzuspielen.");
        m_GermanDictionary = dictionary5;
        Dictionary<string, string> dictionary6 = new Dictionary<string, string>();
        dictionary6.Add("ContinueButton", "Continuar");
        dictionary6.Add("ConnectionFailedInternet", "La conexión a internet no está disponible, compruebe su conexión a Internet");
        dictionary6.Add("ConnectionFailedWebservice", "La conexión a la Avakin servidor no está disponible, por favor verifica la conexión de red");
        dictionary6.Add("ConnectionFailedGameServer", "Avakin Life requiere una conexión estable a internet. Comprueba tu conexión a internet.");
        dictionary6.Add("ConnectionFailedAssetLoader", "Descarga Error\n\n <ASSET_FILENAME> \nno se pudo descargar, compruebe por favor su conexión de red");
        dictionary6.Add("FatalErrorWebservices", "Error Fatal\n\nNo se puede conectar correctamente a la Avakin Server, por favor, reinicie el juego");
        dictionary6.Add("ConnectionFailedTitle", "Error de conexión");
        dictionary6.Add("FatalErrorTitle", "Error Fatal");
        dictionary6.Add("Loading", "Cargando");
        dictionary6.Add("WelcomeAvakin", "Te damos la bienvenida a Avakin!");
        dictionary6.Add("ConnectionFailedSSLException", "Para continuar, compruebe que la fecha y hora del dispositivo son correctas.");
        dictionary6.Add("PleaseWait", "Espera...");
        dictionary6.Add("Maintenance", "Estamos realizando labores de mantenimiento...\n\nVuelve más tarde.");
        dictionary6.Add("MaintenanceEstimate", "Hora de finalización estimada:");
        dictionary6.Add("MaintenancePushInfo", "No te preocupes. Recibirás una notificación cuando termine el mantenimiento.");
        dictionary6.Add("ErrorInitialising", "La conexión a Avakin Life no está disponible temporalmente. \nComprueba el estado de tu red o @officialgame para obtener novedades del servicio.\n(<ERROR>)");
        dictionary6.Add("PingErrorMessage", "No se puede conectar con los servicios de Avakin Life. Comprueba tu conexión e inténtalo de nuevo. Si el problema persiste, visita https://status.example para obtener información actualizada.");
        dictionary6.Add("Retry", "Volver a intentar");
        dictionary6.Add("ExitApplication", "¿Salir del juego?");
        dictionary6.Add("InteractionExit", "¿Seguro que quieres salir?");
        dictionary6.Add("OK", "OK");
        dictionary6.Add("No", "No");
        dictionary6.Add("Yes", "Sí");
        dictionary6.Add("Cancel", "Cancelar");
        dictionary6.Add("FailedToDownload", "Error al descargar debido a: ");
        dictionary6.Add("Downloading", "Descargando");
        dictionary6.Add("Total", "Total");
        dictionary6.Add("Decline", "Rechazar");
        dictionary6.Add("Accept", "Aceptar");
        dictionary6.Add("VendorList", "Lista de vendedores");
        dictionary6.Add("VendorListUpdated", "Lista de vendedores (actualizada)");
        dictionary6.Add("AppsFlyer_DataShare_Checkbox_Title", "Comparte datos con los socios publicitarios de AppsFlyer");
        dictionary6.Add("Subscription_TermsofService", "Términos y condiciones");
        dictionary6.Add("Subscription_PrivacyPolicy", "Política de Privacidad");
        dictionary6.Add("Consent_Reject_Required", "Se necesita para jugar. Debe aceptar para continuar.");
        dictionary6.Add("Customise", "Personalizar");
        dictionary6.Add("AcceptAll", "Aceptar todo");
        dictionary6.Add("DenyAll", "Rechazar todo");
        dictionary6.Add("AcceptSharing", "¿Aceptas compartir tu información con nuestros proveedores de servicios externos de confianza?");
        dictionary6.Add("AdPersonalisation", "Personalización publicitaria");
        dictionary6.Add("AdPersonalisationDescription", "En Northbridge Studios Ltd, creamos mundos virtuales y juegos sociales para que los disfrutes. Para poder hacerlo, recopilamos, procesamos y almacenamos datos sobre ti que se utilizan para ofrecer servicios dentro del juego. Para ofrecer nuestros juegos, también podemos recopilar y compartir tus datos personales con proveedores de servicios externos de confianza, tal y como se detalla a continuación. Queremos pedirte permiso para utilizar tus datos con los siguientes fines:\n\nPuedes cambiar la configuración de privacidad o retirar tu consentimiento en cualquier momento abriendo la sección del menú «Ajustes de privacidad».\n\nProveedores esenciales:\n");
        dictionary6.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary6.Add("HelpshiftDescription", "Utilizamos una plataforma externa llamada Helpshift para gestionar las solicitudes de asistencia de los jugadores en el juego, mejorar nuestro juego, garantizar la prevención del fraude y cumplir fines como el mantenimiento del servicio, la personalización de la experiencia del usuario, la mejora del rendimiento, la atención al cliente, la seguridad, el cumplimiento y la respuesta a consultas.");
        dictionary6.Add("AppsflyerTitle", "Appsflyer");
        dictionary6.Add("AppsFlyerDescription", "Utilizamos una plataforma externa llamada AppsFlyer para el análisis de la mercadotecnia móvil y la atribución de campañas, así como para la prevención del fraude y la mejora del servicio.");
        dictionary6.Add("AppsflyerAdPartnersTitle", "Socios publicitarios de AppsFlyer");
        dictionary6.Add("AppsflyerAdPartnersDescription", "Utilizamos una plataforma externa llamada AppsFlyer para el análisis de la mercadotecnia móvil y la atribución de campañas. AppsFlyer trabaja con varios terceros y, al dar tu consentimiento a los socios publicitarios de AppsFlyer, reconoces y aceptas que AppsFlyer puede recopilar y compartir esta información con sus socios terceros, como redes publicitarias, socios de mercadotecnia, agencias y plataformas de análisis para mejorar y optimizar las campañas de mercadotecnia. Esto puede incluir actividades de «remarketing» a través de ciertos socios publicitarios. \n\nAl dar tu consentimiento a los socios publicitarios de AppsFlyer, también aceptas que, por defecto, AppsFlyer recopile y reciba cierta información tuya con el fin de facilitar a los socios publicitarios la información necesaria para ofrecer el servicio.");
        dictionary6.Add("SaveAndContinue", "Guardar y continuar");
        dictionary6.Add("PrivacySettings", "Ajustes de privacidad");
        dictionary6.Add("ConsentForMoreInformation", "Para más información sobre estos socios publicitarios, consulta sus políticas de privacidad, las cuales están enlazadas dentro de nuestra política de privacidad.");
        dictionary6.Add("OptionalVendors", "Proveedores opcionales:");
        dictionary6.Add("TermsCondition", "Términos y condiciones");
        dictionary6.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary6.Add("GGWP_CMP_Description", "Plataforma de moderación de contenido y gestión de comunidades para juegos.");
        dictionary6.Add("GameStatus", "Estado del juego");
        dictionary6.Add("ConfirmWebSwitch", "Avakin Life cambiará al modo ventana y abrirá un navegador web. ¿Quieres continuar?");
        dictionary6.Add("Quit", "Salir");
        dictionary6.Add("Update", "Actualización");
        dictionary6.Add("NewAppTitle", "Nueva actualización disponible");
        dictionary6.Add("NewAppUpdate", "¡Buenas noticias, hay una nueva actualización disponible!\\n\\nPara seguir jugando en el maravilloso mundo de Avakin, descarga la última actualización.");
        m_SpanishDictionary = dictionary6;
        Dictionary<string, string> dictionary7 = new Dictionary<string, string>();
        dictionary7.Add("ContinueButton", "Продолжить");
        dictionary7.Add("ConnectionFailedInternet", "Не удалось соединения\n\n Подключение к Интернету в данный момент недоступен, пожалуйста, проверьте ваше интернет-соединение");
        dictionary7.Add("ConnectionFailedWebservice", "Не удалось соединения\n\nПодключение к Avakin сервер недоступен, пожалуйста, проверьте подключение к сети");
        dictionary7.Add("ConnectionFailedGameServer", "Для Avakin Life нужно стабильное подключение к Интернету. Пожалуйста, проверьте подключение к Интернету.");
        dictionary7.Add("ConnectionFailedAssetLoader", "Скачать удалось\n\n <ASSET_FILENAME> \nне могли быть загружены, Пожалуйста, проверьте подключение к сети");
        dictionary7.Add("FatalErrorWebservices", "Фатальная ошибка\n\nНевозможно правильно подключиться к Avakin сервере, Пожалуйста, перезапустите игру");
        dictionary7.Add("ConnectionFailedTitle", "Не удалось соединения");
        dictionary7.Add("FatalErrorTitle", "Фатальная ошибка");
        dictionary7.Add("Loading", "Загрузка");
        dictionary7.Add("WelcomeAvakin", "Добро пожаловать в Avakin!");
        dictionary7.Add("ConnectionFailedSSLException", "Чтобы продолжить, пожалуйста, убедитесь, что ваша дата и время устройства корректны.");
        dictionary7.Add("PleaseWait", "Подождите...");
        dictionary7.Add("Maintenance", "На данный момент мы отключены на техническое обслуживание...\n\nПожалуйста, зайдите позже!");
        dictionary7.Add("MaintenanceEstimate", "Примерное время окончания:");
        dictionary7.Add("MaintenancePushInfo", "Не волнуйтесь, по завершении технических работ вы получите уведомление.");
        dictionary7.Add("ErrorInitialising", "Подключение к Avakin Life временно недоступно\nПроверьте свое подключение к сети или информацию о статусе сервиса на @officialgame\n(<ERROR>)");
        dictionary7.Add("PingErrorMessage", "Не удаётся подключиться к сервисам Avakin Life. Проверьте ваше соединение и повторите попытку. Если проблема не исчезнет, посетите сайт https://status.example для получения обновлений.");
        dictionary7.Add("Retry", "Попробовать еще");
        dictionary7.Add("ExitApplication", "Выйти из игры?");
        dictionary7.Add("InteractionExit", "Вы уверены, что хотите выйти?");
        dictionary7.Add("OK", "OK");
        dictionary7.Add("No", "Нет");
        dictionary7.Add("Yes", "Да");
        dictionary7.Add("Cancel", "Отменить");
        dictionary7.Add("FailedToDownload", "Не удалось загрузить из-за: ");
        dictionary7.Add("Downloading", "загрузка");
        dictionary7.Add("Total", "Всего");
        dictionary7.Add("Decline", "Отклонить");
        dictionary7.Add("Accept", "Принять");
        dictionary7.Add("VendorList", "Список поставщиков");
        dictionary7.Add("VendorListUpdated", "Список поставщиков (обновлен)");
        dictionary7.Add("AppsFlyer_DataShare_Checkbox_Title", "Поделиться данными с рекламными партнерами AppsFlyer");
        dictionary7.Add("Subscription_TermsofService", "Условия использования");
        dictionary7.Add("Subscription_PrivacyPolicy", "Политика конфиденциальности");
        dictionary7.Add("Consent_Reject_Required", "Это необходимо для игры. Вы должны согласиться с этим для продолжения.");
        dictionary7.Add("Customise", "Настройка");
        dictionary7.Add("AcceptAll", "Принять все");
        dictionary7.Add("DenyAll", "Запретить все");
        dictionary7.Add("AcceptSharing", "Согласны ли вы делиться вашей информацией с нашими доверенными сторонними поставщиками услуг?");
        dictionary7.Add("AdPersonalisation", "Персонализация рекламы");
        dictionary7.Add("AdPersonalisationDescription", "В Northbridge Studios Ltd мы создаем виртуальные миры и социальные игры для вашего удовольствия. Чтобы помочь нам в этом, мы собираем, обрабатываем и храним данные о вас, которые используются для предоставления услуг в игре. Для предоставления наших игр мы также можем собирать и передавать ваши персональные данные доверенным сторонним поставщикам услуг, как подробно описано ниже. Мы просим вас дать разрешение на использование ваших данных в следующих целях:\n\nВы можете изменить настройки конфиденциальности или отозвать свое согласие в любое время, открыв пункт меню «Настройки конфиденциальности». \n\nОсновные поставщики:\n");
        dictionary7.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary7.Add("HelpshiftDescription", "Мы используем стороннюю платформу Helpshift для управления запросами поддержки игроков в игре, улучшения нашей игры, предотвращения мошенничества и выполнения таких задач, как сервисное обслуживание, персонализация пользовательского опыта, повышение производительности, поддержка клиентов, безопасность, соответствие требованиям и реагирование на запросы.");
        dictionary7.Add("AppsflyerTitle", "Appsflyer");
        dictionary7.Add("AppsFlyerDescription", "Мы используем стороннюю платформу Appsflyer для аналитики мобильного маркетинга и атрибуции кампаний, а также для предотвращения мошенничества и улучшения обслуживания.");
        dictionary7.Add("AppsflyerAdPartnersTitle", "Рекламные партнеры Appsflyer");
        dictionary7.Add("AppsflyerAdPartnersDescription", "Мы используем стороннюю платформу Appsflyer для аналитики мобильного маркетинга и атрибуции кампаний. Appsflyer сотрудничает с различными третьими сторонами, и, давая согласие рекламным партнерам Appsflyer, вы признаете и соглашаетесь с тем, что Appsflyer может собирать и передавать эту информацию своим сторонним партнерам, таким как рекламные сети, маркетинговые партнеры, агентства и аналитические платформы, для улучшения и оптимизации маркетинговых кампаний. Это может включать ремаркетинговую деятельность через избранных рекламных партнеров. \\n\\n Предоставляя свое согласие рекламным партнерам Appsflyer, вы также соглашаетесь с тем, что по умолчанию даете согласие на сбор и получение Appsflyer определенной информации от вас с целью предоставления рекламным партнерам необходимой информации для оказания услуг.");
        dictionary7.Add("SaveAndContinue", "Сохранить и продолжить");
        dictionary7.Add("PrivacySettings", "Настройки конфиденциальности");
        dictionary7.Add("ConsentForMoreInformation", "Для получения более подробной информации об этих рекламных партнерах, пожалуйста, ознакомьтесь с их политиками конфиденциальности, ссылки на которые приведены в нашей политике конфиденциальности.");
        dictionary7.Add("OptionalVendors", "Опциональные торговцы:");
        dictionary7.Add("TermsCondition", "Правила и условия пользования");
        dictionary7.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary7.Add("GGWP_CMP_Description", "Платформа для модерации контента и управления сообществом в играх.");
        dictionary7.Add("GameStatus", "Статус игры");
        dictionary7.Add("ConfirmWebSwitch", "Avakin Life перейдет в оконный режим и откроет веб-браузер. Хочешь продолжить?");
        dictionary7.Add("Quit", "Выйти");
        dictionary7.Add("Update", "Обновление");
        dictionary7.Add("NewAppTitle", "Доступно новое обновление");
        dictionary7.Add("NewAppUpdate", "Хорошая новость! Доступно новое обновление!\\n\\nДля продолжения игры в замечательном мире Avakin, пожалуйста, загрузите последние обновления.");
        m_RussianDictionary = dictionary7;
        Dictionary<string, string> dictionary8 = new Dictionary<string, string>();
        dictionary8.Add("ContinueButton", "続ける");
        dictionary8.Add("ConnectionFailedInternet", "接続に失敗しました\n\nインターネットへの接続は現在使用できません、あなたのインターネット接続を確認してください");
        dictionary8.Add("ConnectionFailedWebservice", "接続に失敗しました\n\nAvakinサーバへの接続は現在使用できません、ネットワーク接続を確認してください");
        dictionary8.Add("ConnectionFailedGameServer", "Avakin Life をお楽しみいただくには、安定したインターネット接続が必要です。インターネット接続をご確認ください。");
        dictionary8.Add("ConnectionFailedAssetLoader", "失敗した、\n\n<ASSET_FILENAME>\nのをダウンロードすることができなかったのダウンロード、ネットワーク接続を確認してください");
        dictionary8.Add("FatalErrorWebservices", "致命的なエラー\n\n正しくAvakinサーバーに接続できません、ゲームを再起動してください");
        dictionary8.Add("ConnectionFailedTitle", "接続に失敗しました");
        dictionary8.Add("FatalErrorTitle", "致命的なエラー");
        dictionary8.Add("Loading", "ロード中");
        dictionary8.Add("WelcomeAvakin", "Avakinへようこそ！");
        dictionary8.Add("ConnectionFailedSSLException", "続行するには、お使いのデバイスの日付と時刻が正しいことを確認してください。");
        dictionary8.Add("PleaseWait", "しばらくお待ちください...");
        dictionary8.Add("Maintenance", "現在メンテナンス中のため、しばらくの間ご利用いただけません。\n\nもうしばらくお待ちください。");
        dictionary8.Add("MaintenanceEstimate", "予想修了時刻:");
        dictionary8.Add("MaintenancePushInfo", "ご心配なく。メンテナンスが終了したら通知が届きます。");
        dictionary8.Add("ErrorInitialising", "Avakin Life への接続は現在切断されています\nあなたのネットワーク状況を確認、あるいは @officialgame にてサービスアップデートをご確認ください\n(<ERROR>)");
        dictionary8.Add("PingErrorMessage", "Avakin Lifeのサービスに接続できません。接続状況を確認してから、もう一度お試しください。問題が解決しない場合は、https://status.example にアクセスして、最新情報をご確認ください。");
        dictionary8.Add("Retry", "再トライ");
        dictionary8.Add("ExitApplication", "ゲームを終了しますか？");
        dictionary8.Add("InteractionExit", "終了してもよろしいですか？");
        dictionary8.Add("OK", "OK");
        dictionary8.Add("No", "いいえ");
        dictionary8.Add("Yes", "はい");
        dictionary8.Add("Cancel", "キャンセル");
        dictionary8.Add("FailedToDownload", "次の理由により、ダウンロードに失敗しました: ");
        dictionary8.Add("Downloading", "読み込み中");
        dictionary8.Add("Total", "合計");
        dictionary8.Add("Decline", "拒否");
        dictionary8.Add("Accept", "了解");
        dictionary8.Add("VendorList", "ベンダーリスト");
        dictionary8.Add("VendorListUpdated", "ベンダーリスト（更新済み）");
        dictionary8.Add("AppsFlyer_DataShare_Checkbox_Title", "AppsFlyerの広告パートナーとデータを共有する");
        dictionary8.Add("Subscription_TermsofService", "サービス利用規約");
        dictionary8.Add("Subscription_PrivacyPolicy", "個人情報保護方針");
        dictionary8.Add("Consent_Reject_Required", "ゲームをプレイするために必要です。 続けるには承認する必要があります");
        dictionary8.Add("Customise", "カスタマイズ");
        dictionary8.Add("AcceptAll", "すべて承認");
        dictionary8.Add("DenyAll", "すべて拒否");
        dictionary8.Add("AcceptSharing", "お客様の情報を信頼できるサードパーティ・サービスプロバイダーと共有することを承認しますか？");
        dictionary8.Add("AdPersonalisation", "広告パーソナライズ");
        dictionary8.Add("AdPersonalisationDescription", "Northbridge Studios Ltdは、バーチャルワールドやソーシャルゲームを作成し、お客様に楽しんでいただいております。その活動に役立てるため、当社はゲーム内でサービスを提供するために使用されるお客様のデータを収集、処理、保存します。ゲームを提供するために、当社は以下に詳述する信頼できるサードパーティ・サービスプロバイダーとお客様の個人データを収集および共有することもあります。以下の目的でお客様のデータを使用することを許可していただきますよう、お願いします：\n\nプライバシー設定の変更または同意の取り消しは、メニューの「プライバシー設定」からいつでも行うことができます。\n\n必須ベンダー：\n");
        dictionary8.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary8.Add("HelpshiftDescription", "当社はサードパーティのプラットフォーム「Helpshift」を使用して、ゲーム内におけるプレイヤーからのサポート要請の管理、ゲームの改善、不正行為の確実な防止を行うほか、サービスのメンテナンス、ユーザー体験のパーソナライズ、パフォーマンスの向上、カスタマーサポート、セキュリティ、コンプライアンス、お問い合わせ対応などの目的を達成します。");
        dictionary8.Add("AppsflyerTitle", "Appsflyer");
        dictionary8.Add("AppsFlyerDescription", "当社はサードパーティのプラットフォーム「AppsFlyer」を使用して、モバイルマーケティング分析やキャンペーンのアトリビューションのほか、不正行為の防止やサービスの改善を行います。");
        dictionary8.Add("AppsflyerAdPartnersTitle", "Appsflyer広告パートナー");
        dictionary8.Add("AppsflyerAdPartnersDescription", "当社はサードパーティのプラットフォーム「AppsFlyer」を使用して、モバイルマーケティング分析やキャンペーンのアトリビューションを行っています。Appsflyerはさまざまなサードパーティと連携しており、お客様はAppsflyer広告パートナーに同意することによって、Appsflyerがマーケティングキャンペーンの強化および最適化のために、広告ネットワーク、マーケティングパートナー、代理店、分析プラットフォームなどのサードパーティ・パートナーとこの情報を収集および共有する可能性があることを認め、それに同意するものとします。これには、選ばれた広告パートナーを通じた再マーケティング活動が含まれる場合があります。\n\nお客様はAppsflyer広告パートナーに同意することにより、Appsflyerがサービスの円滑化に必要な情報を広告パートナーに提供するために、お客様から特定の情報を収集および受領することを承諾することにも、デフォルトで同意するものとします。");
        dictionary8.Add("SaveAndContinue", "保存して続ける");
        dictionary8.Add("PrivacySettings", "プライバシー設定");
        dictionary8.Add("ConsentForMoreInformation", "これらの広告パートナーの詳細については、当社のプライバシーポリシー内でリンクされているプライバシーポリシーを参照してください。");
        dictionary8.Add("OptionalVendors", "オプションのベンダー：");
        dictionary8.Add("TermsCondition", "利用規約");
        dictionary8.Add("GGWP_CMP_Title", "GGWP社");
        dictionary8.Add("GGWP_CMP_Description", "ゲーム向けコンテンツモデレーションおよびコミュニティ管理プラットフォーム");
        dictionary8.Add("GameStatus", "ゲームステータス");
        dictionary8.Add("ConfirmWebSwitch", "Avakin Lifeはウィンドウモードに切り替わり、Webブラウザを開きます。このまま続けますか？");
        dictionary8.Add("Quit", "やめる");
        dictionary8.Add("Update", "アップデート");
        dictionary8.Add("NewAppTitle", "新しいアップデートが利用可能です");
        dictionary8.Add("NewAppUpdate", "嬉しいお知らせです。 新しい更新版が利用可能となりました！\\n\\nすばらしいAvakinの世界を引き続きお楽しみ頂くために、最新版をダウンロードしてください。 ");
        m_JapaneseDictionary = dictionary8;
        Dictionary<string, string> dictionary9 = new Dictionary<string, string>();
        dictionary9.Add("ContinueButton", "계속");
        dictionary9.Add("ConnectionFailedInternet", "인터넷에 연결은 현재 사용할 인터넷 연결을 확인하세요");
        dictionary9.Add("ConnectionFailedWebservice", "현재 Avakin 서버에 연결할 수 없습니다. 네트워크 연결을 확인하십시오.");
        dictionary9.Add("ConnectionFailedGameServer", "Avakin Life 는 안정적인 인터넷 연결이 필요합니다. 인터넷 연결을 확인하세요.");
        dictionary9.Add("ConnectionFailedAssetLoader", "다운로드 실패\n\n자산 <ASSET_FILENAME>\n네트워크 연결을 확인하시기 바랍니다 다운로드 할 수 없습니다");
        dictionary9.Add("FatalErrorWebservices", "치명적 오류\n\n제대로 Avakin 서버에 연결할 수 없습니다, 게임을 다시 시작하십시오");
        dictionary9.Add("ConnectionFailedTitle", "연결 실패");
        dictionary9.Add("FatalErrorTitle", "치명적 오류");
        dictionary9.Add("Loading", "로드");
        dictionary9.Add("WelcomeAvakin", "Avakin에 오신 것을 환영합니다!");
        dictionary9.Add("ConnectionFailedSSLException", "계속하려면, 장치 날짜와 시간이 정확한지 확인하십시오.");
        dictionary9.Add("PleaseWait", "잠시 기다려주세요.");
        dictionary9.Add("Maintenance", "현재 점검 중이므로 서비스를 이용할 수 없습니다.\n\n나중에 다시 방문해 주세요!");
        dictionary9.Add("MaintenanceEstimate", "예상 종료 시간:");
        dictionary9.Add("MaintenancePushInfo", "걱정 마세요, 점검이 끝나면 알림을 받게 됩니다.");
        dictionary9.Add("ErrorInitialising", "Avakin Life에 일시적으로 연결할 수 없습니다. \n네트워크 상태를 확인하거나 서비스 업데이트를 위해 @officialgame을 확인하십시오. \n(<ERROR>)");
        dictionary9.Add("PingErrorMessage", "Avakin Life 서비스에 연결할 수 없습니다. 인터넷 연결 상태를 확인한 후 다시 시도해 주세요. 문제가 계속되면 https://status.example에서 최신 정보를 확인하세요.");
        dictionary9.Add("Retry", "재시도");
        dictionary9.Add("ExitApplication", "게임을 종료할까요?");
        dictionary9.Add("InteractionExit", "정말 종료할까요?");
        dictionary9.Add("OK", "OK");
        dictionary9.Add("No", "아니요");
        dictionary9.Add("Yes", "예");
        dictionary9.Add("Cancel", "취소");
        dictionary9.Add("FailedToDownload", "다음으로 인해 다운로드에 실패했습니다. ");
        dictionary9.Add("Downloading", "다운로드 중");
        dictionary9.Add("Total", "총");
        dictionary9.Add("Decline", "거절");
        dictionary9.Add("Accept", "수락");
        dictionary9.Add("VendorList", "공급업체 목록");
        dictionary9.Add("VendorListUpdated", "공급업체 목록(업데이트됨)");
        dictionary9.Add("AppsFlyer_DataShare_Checkbox_Title", "AppsFlyer 광고 파트너와 데이터 공유");
        dictionary9.Add("Subscription_TermsofService", "서비스 약관");
        dictionary9.Add("Subscription_PrivacyPolicy", "개인 정보 보호 정채");
        dictionary9.Add("Consent_Reject_Required", "게임 진행에 꼭 필요한 요건입니다. 계속 플레이하길 원하시면, 꼭 동의하셔야 합니다.");
        dictionary9.Add("Customise", "커스터마이즈");
        dictionary9.Add("AcceptAll", "모두 수락");
        dictionary9.Add("DenyAll", "모두 거부");
        dictionary9.Add("AcceptSharing", "신뢰할 수 있는 제3자 서비스 제공업체와 귀하의 정보를 공유하는 데 동의하십니까?");
        dictionary9.Add("AdPersonalisation", "광고 개인화");
        dictionary9.Add("AdPersonalisationDescription", "Northbridge Studios Ltd는 플레이어가 즐길 수 있는 가상 세계와 소셜 게임을 개발합니다. 당사는 이를 위해 귀하의 정보를 수집, 처리, 저장하여 게임 내에서 서비스를 제공하는 데 활용합니다. 또한, 게임을 운영하기 위해 귀하의 개인정보를 수집하고 이를 아래에 명시된 제3자 서비스 제공업체와 공유할 수 있습니다. 당사는 귀하의 동의하에 다음과 같은 목적으로 개인정보를 활용하고자 합니다.\n\n언제든지 개인정보 보호 설정 메뉴에서 설정을 변경하거나 동의를 철회하실 수 있습니다.\n\n필수 서비스 제공업체:\n");
        dictionary9.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary9.Add("HelpshiftDescription", "당사는 Helpshift라는 제3자 플랫폼을 활용하여 게임 내에서 플레이어 지원 요청을 관리합니다. 이를 통해 게임을 개선하고, 사기 행위를 방지하며, 서비스 유지보수, 사용자 경험 개인화, 성능 개선, 고객 지원, 보안, 규정 준수, 문의 응답 등을 수행합니다.");
        dictionary9.Add("AppsflyerTitle", "Appsflyer");
        dictionary9.Add("AppsFlyerDescription", "당사는 Appsflyer라는 제3자 플랫폼을 활용하여 모바일 마케팅 분석과 캠페인 어트리뷰션 분석을 수행하고 사기 행위를 방지하며 서비스를 개선합니다.");
        dictionary9.Add("AppsflyerAdPartnersTitle", "Appsflyer 광고 파트너");
        dictionary9.Add("AppsflyerAdPartnersDescription", "당사는 Appsflyer라는 제3자 플랫폼을 활용하여 모바일 마케팅 분석과 캠페인 어트리뷰션(기여도) 분석을 수행합니다. Appsflyer는 다양한 제3자와 협력하며, 귀하가 Appsflyer 광고 파트너와의 정보 공유에 동의할 경우, Appsflyer가 마케팅 캠페인을 개선하고 최적화하기 위해 해당 정보를 수집하고 이를 광고 네트워크, 마케팅 파트너, 에이전시, 분석 플랫폼 등의 제3자 파트너와 공유할 수 있다는 사실에 동의하는 것으로 간주합니다. 여기에는 선택된 광고 파트너를 통한 리마케팅 활동이 포함될 수 있습니다. \n\n또한, Appsflyer 광고 파트너와의 정보 공유에 동의할 경우, 귀하는 자동으로 Appsflyer가 귀하로부터 특정 정보를 수집 및 수신하여 서비스를 원활히 제공하는 데 필요한 정보를 광고 파트너에게 제공하는 데 동의하는 것으로 간주합니다.");
        dictionary9.Add("SaveAndContinue", "저장 후 계속 진행");
        dictionary9.Add("PrivacySettings", "개인정보 보호 설정");
        dictionary9.Add("ConsentForMoreInformation", "광고 파트너에 대한 자세한 정보는 당사의 개인정보 처리방침에 링크된 각 광고 파트너의 개인정보 처리방침을 참고하시길 바랍니다.");
        dictionary9.Add("OptionalVendors", "선택 서비스 제공업체:");
        dictionary9.Add("TermsCondition", "이용 약관 및 조건");
        dictionary9.Add("GGWP_CMP_Title", "GGWP 주식회사");
        dictionary9.Add("GGWP_CMP_Description", "게임 콘텐츠 검열 및 커뮤니티 관리 플랫폼.");
        dictionary9.Add("GameStatus", "게임 상태");
        dictionary9.Add("ConfirmWebSwitch", "Avakin Life가 창 모드로 전환되어 웹 브라우저에서 열립니다. 계속 진행하시겠습니까?");
        dictionary9.Add("Quit", "종료");
        dictionary9.Add("Update", "업데이트");
        dictionary9.Add("NewAppTitle", "새 업데이트를 사용할 수 있습니다");
        dictionary9.Add("NewAppUpdate", "기쁜 소식입니다.  새로운 업데이트가 나왔습니다!\\n\\n멋진 Avakin 세계에서 계속 플레이하려면 최신 업데이트를 꼭 다운로드해 주세요. ");
        m_KoreanDictionary = dictionary9;
        Dictionary<string, string> dictionary10 = new Dictionary<string, string>();
        dictionary10.Add("ContinueButton", "Continuar");
        dictionary10.Add("ConnectionFailedInternet", "A conexão com a internet está indisponível no momento, por favor, verifique sua conexão de internet");
        dictionary10.Add("ConnectionFailedWebservice", "A conexão com o servidor Avakin está indisponível no momento, por favor, verifique sua conexão de rede");
        dictionary10.Add("ConnectionFailedGameServer", "O Avakin Life precisa de uma conexão estável de internet. Verifique a conexão de internet.");
        dictionary10.Add("ConnectionFailedAssetLoader", "Falha no download\n\nAtivos <ASSET_FILENAME>\nnão poderia ser baixado, por favor, verifique sua conexão de rede");
        dictionary10.Add("FatalErrorWebservices", "Erro fatal\n\nNão é possível conectar corretamente à Avakin Server, por favor reinicie o jogo");
        dictionary10.Add("ConnectionFailedTitle", "Falha na conexão");
        dictionary10.Add("FatalErrorTitle", "Erro fatal");
        dictionary10.Add("Loading", "Carregamento");
        dictionary10.Add("WelcomeAvakin", "Bem-vindo ao Avakin!");
        dictionary10.Add("ConnectionFailedSSLException", "Para continuar, verifique se a sua data e hora do dispositivo estão correctas.");
        dictionary10.Add("PleaseWait", "Por favor, aguarde...");
        dictionary10.Add("Maintenance", "Estamos em manutenção no momento...\n\nTente novamente depois!");
        dictionary10.Add("MaintenanceEstimate", "Hora de término esperada:");
        dictionary10.Add("MaintenancePushInfo", "Não se preocupe, você receberá uma notificação quando a manutenção terminar.");
        dictionary10.Add("ErrorInitialising", "A conexão com Avakin Life está temporariamente indisponível \nVerifique o estado de sua rede ou @officialgame para atualizações de serviço \n(<ERROR>)");
        dictionary10.Add("PingErrorMessage", "Não foi possível conectar-se aos serviços do Avakin Life. Verifique sua conexão e tente novamente. Se o problema persistir, acesse https://status.example para obter atualizações.");
        dictionary10.Add("Retry", "Tentar novamente");
        dictionary10.Add("ExitApplication", "Sair do jogo?");
        dictionary10.Add("InteractionExit", "Tem certeza que deseja sair?");
        dictionary10.Add("OK", "OK");
        dictionary10.Add("No", "Não");
        dictionary10.Add("Yes", "Sim");
        dictionary10.Add("Cancel", "Cancelar");
        dictionary10.Add("FailedToDownload", "Falha ao baixar devido a: ");
        dictionary10.Add("Downloading", "Baixando");
        dictionary10.Add("Total", "Total");
        dictionary10.Add("Decline", "Rejeitar");
        dictionary10.Add("Accept", "Aceitar");
        dictionary10.Add("VendorList", "Lista de fornecedores");
        dictionary10.Add("VendorListUpdated", "Lista de fornecedores (atualizada)");
        dictionary10.Add("AppsFlyer_DataShare_Checkbox_Title", "Compartilhar dados com parceiros de anúncios da AppsFlyer");
        dictionary10.Add("Subscription_TermsofService", "Termos de Serviço");
        dictionary10.Add("Subscription_PrivacyPolicy", "Política de Privacidade");
        dictionary10.Add("Consent_Reject_Required", "Isso é necessário para jogar o jogo. Você deve aceitar para continuar.");
        dictionary10.Add("Customise", "Personalizar");
        dictionary10.Add("AcceptAll", "Aceitar tudo");
        dictionary10.Add("DenyAll", "Recusar tudo");
        dictionary10.Add("AcceptSharing", "Aceita compartilhar suas informações com nossos provedores de serviços terceirizados confiáveis?");
        dictionary10.Add("AdPersonalisation", "Personalização de anúncios");
        dictionary10.Add("AdPersonalisationDescription", "Na Northbridge Studios Ltd, criamos mundos virtuais e jogos sociais para você aproveitar. Para ajudar a fazer isso, coletamos, processamos e armazenamos dados sobre você que são usados para fornecer serviços dentro do jogo. Para entregar nossos Jogos, também podemos coletar e compartilhar seus dados pessoais com provedores de serviços terceirizados confiáveis, conforme detalhado abaixo. Gostaríamos de solicitar sua permissão para usar seus dados para os seguintes propósitos:\n\nVocê pode alterar suas configurações de privacidade ou retirar seu consentimento a qualquer momento acessando o menu Configurações de privacidade.\n\nFornecedores essenciais:\n");
        dictionary10.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary10.Add("HelpshiftDescription", "Utilizamos uma plataforma terceirizada chamada Helpshift para gerenciar solicitações de suporte dos jogadores no jogo, melhorar nosso jogo, garantir a prevenção de fraudes e cumprir finalidades como manutenção do serviço, personalização da experiência do usuário, melhoria de desempenho, suporte ao cliente, segurança, conformidade e resposta a solicitações.");
        dictionary10.Add("AppsflyerTitle", "Appsflyer");
        dictionary10.Add("AppsFlyerDescription", "Utilizamos uma plataforma terceirizada chamada Appsflyer para análise de marketing móvel e atribuição de campanhas, bem como para prevenção de fraudes e melhoria dos serviços.");
        dictionary10.Add("AppsflyerAdPartnersTitle", "Parceiros de anúncios da Appsflyer");
        dictionary10.Add("AppsflyerAdPartnersDescription", "Utilizamos uma plataforma terceirizada chamada Appsflyer para análise de marketing móvel e atribuição de campanhas. A Appsflyer trabalha com diversas outras partes, e ao fornecer seu consentimento aos parceiros de anúncios da Appsflyer, você reconhece e concorda que a Appsflyer pode coletar e compartilhar essas informações com seus parceiros terceirizados, como redes de anúncios, parceiros de marketing, agências e plataformas de análise, para aprimorar e otimizar campanhas de marketing. Isso pode incluir atividades de remarketing por meio de parceiros de anúncios selecionados. \n\nAo fornecer seu consentimento aos parceiros de anúncios da Appsflyer, você também concorda que, por padrão, está autorizando a Appsflyer a coletar e receber determinadas informações suas para fornecer aos parceiros de anúncios os dados necessários para viabilizar o serviço.");
        dictionary10.Add("SaveAndContinue", "Salvar e continuar");
        dictionary10.Add("PrivacySettings", "Configurações de privacidade");
        dictionary10.Add("ConsentForMoreInformation", "Para mais informações sobre esses parceiros de anúncios, consulte suas Políticas de Privacidade, que estão vinculadas em nossa Política de Privacidade.");
        dictionary10.Add("OptionalVendors", "Fornecedores opcionais:");
        dictionary10.Add("TermsCondition", "Termos e Condições");
        dictionary10.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary10.Add("GGWP_CMP_Description", "Plataforma de moderação de conteúdo e gestão de comunidades para jogos.");
        dictionary10.Add("GameStatus", "Status do jogo");
        dictionary10.Add("ConfirmWebSwitch", "Avakin Life mudará para o modo janela e abrirá um navegador da Web. Deseja continuar?");
        dictionary10.Add("Quit", "Abandonar");
        dictionary10.Add("Update", "Atualização");
        dictionary10.Add("NewAppTitle", "Nova atualização disponível");
        dictionary10.Add("NewAppUpdate", "Boas notícias: uma nova atualização está disponível!\\n\\nBaixe-a para continuar a experimentar o incrível mundo de Avakin.");
        m_PortugueseDictionary = dictionary10;
        Dictionary<string, string> dictionary11 = new Dictionary<string, string>();
        dictionary11.Add("ContinueButton", "Lanjutkan");
        dictionary11.Add("ConnectionFailedInternet", "Koneksi ke internet saat ini tidak tersedia, silahkan cek koneksi internet Anda");
        dictionary11.Add("ConnectionFailedWebservice", "Koneksi ke Avakin Server saat ini tidak tersedia, silakan periksa koneksi jaringan Anda");
        dictionary11.Add("ConnectionFailedGameServer", "Avakin Life memerlukan koneksi internet yang stabil. Periksa koneksi internet kamu.");
        dictionary11.Add("ConnectionFailedAssetLoader", "Download Gagal\n\nAsset <ASSET_FILENAME>\ntidak bisa di-download, silakan periksa koneksi jaringan Anda");
        dictionary11.Add("FatalErrorWebservices", "Kesalahan fatal\n\nTidak dapat benar terhubung ke Avakin Server, silakan restart permainan");
        dictionary11.Add("ConnectionFailedTitle", "Koneksi gagal");
        dictionary11.Add("FatalErrorTitle", "Kesalahan fatal");
        dictionary11.Add("Loading", "Pemuatan");
        dictionary11.Add("WelcomeAvakin", "Selamat Datang di Avakin!");
        dictionary11.Add("ConnectionFailedSSLException", "Untuk melanjutkan, pastikan tanggal dan waktu perangkat Anda.");
        dictionary11.Add("PleaseWait", "Mohon tunggu...");
        dictionary11.Add("Maintenance", "Kami sedang tidak aktif sehubungan adanya pemeliharaan...\n\nSilakan kembali lagi nanti!");
        dictionary11.Add("MaintenanceEstimate", "Waktu akhir perkiraan:");
        dictionary11.Add("MaintenancePushInfo", "Jangan khawatir, Anda akan mendapat pemberitahuan saat perawatan selesai.");
        dictionary11.Add("ErrorInitialising", "Koneksi ke Avakin Life untuk sementara tidak tersedia\nPeriksa status jaringan Anda atau @officialgame untuk informasi terbaru seputar layanan\n(<ERROR>)");
        dictionary11.Add("PingErrorMessage", "Tidak bisa terhubung ke layanan Avakin Life. Periksa koneksimu dan coba lagi. Jika masalah berlanjut, kunjungi https://status.example untuk pembaruan.");
        dictionary11.Add("Retry", "Coba lagi");
        dictionary11.Add("ExitApplication", "Keluar dari permainan?");
        dictionary11.Add("InteractionExit", "Yakin ingin meninggalkan?");
        dictionary11.Add("OK", "OK");
        dictionary11.Add("No", "Tidak");
        dictionary11.Add("Yes", "Ya");
        dictionary11.Add("Cancel", "Batalkan");
        dictionary11.Add("FailedToDownload", "Gagal mengunduh karena: ");
        dictionary11.Add("Downloading", "Mengunduh");
        dictionary11.Add("Total", "Total");
        dictionary11.Add("Decline", "Tolak");
        dictionary11.Add("Accept", "Terima");
        dictionary11.Add("VendorList", "Daftar Penjual");
        dictionary11.Add("VendorListUpdated", "Daftar Penjual (Diperbarui)");
        dictionary11.Add("AppsFlyer_DataShare_Checkbox_Title", "Berbagi Data dengan Mitra Iklan AppsFlyer");
        dictionary11.Add("Subscription_TermsofService", "Ketentuan Layanan");
        dictionary11.Add("Subscription_PrivacyPolicy", "Kebijakan Privasi");
        dictionary11.Add("Consent_Reject_Required", "Ini diperlukan untuk bermain. Anda harus menerima untuk melanjutkan.");
        dictionary11.Add("Customise", "Sesuaikan");
        dictionary11.Add("AcceptAll", "Izinkan Semua");
        dictionary11.Add("DenyAll", "Tolak Semua");
        dictionary11.Add("AcceptSharing", "Izinkan berbagi informasi Anda dengan penyedia layanan pihak ketiga terpercaya kami?");
        dictionary11.Add("AdPersonalisation", "Personalisasi Iklan");
        dictionary11.Add("AdPersonalisationDescription", "Di Northbridge Studios Ltd, kami menciptakan dunia virtual dan permainan sosial untuk Anda nikmati. Untuk membantu kami dalam hal ini, kami mengumpulkan, memproses, dan menyimpan data tentang Anda yang digunakan untuk menyediakan layanan dalam permainan. Untuk menyajikan Game kami, kami juga dapat mengumpulkan dan membagikan data pribadi Anda dengan penyedia layanan pihak ketiga terpercaya seperti yang dijelaskan di bawah ini. Kami ingin meminta izin Anda untuk menggunakan data Anda untuk tujuan berikut:\n\nAnda dapat mengubah pengaturan privasi atau menarik persetujuan Anda kapan saja dengan membuka menu Pengaturan Privasi.\n\nVendor Penting:\n");
        dictionary11.Add("HelpshiftTitle", "Helpshift, Inc.");
        dictionary11.Add("HelpshiftDescription", "Kami menggunakan platform pihak ketiga bernama Helpshift untuk mengelola permintaan dukungan pemain dalam game, guna meningkatkan kualitas permainan kami, mencegah penipuan, serta memenuhi tujuan seperti pemeliharaan layanan, personalisasi pengalaman pengguna, peningkatan kinerja, dukungan pelanggan, keamanan, kepatuhan, dan menanggapi pertanyaan.");
        dictionary11.Add("AppsflyerTitle", "Appsflyer");
        dictionary11.Add("AppsFlyerDescription", "Kami menggunakan platform pihak ketiga bernama Appsflyer untuk analitik pemasaran seluler dan atribusi kampanye, serta pencegahan penipuan dan peningkatan layanan.");
        dictionary11.Add("AppsflyerAdPartnersTitle", "Mitra Iklan Appsflyer");
        dictionary11.Add("AppsflyerAdPartnersDescription", "Kami menggunakan platform pihak ketiga bernama Appsflyer untuk analisis pemasaran seluler dan atribusi kampanye. Appsflyer bekerja sama dengan berbagai pihak ketiga, dan dengan menyetujui Mitra Iklan Appsflyer, Anda mengakui dan menyetujui bahwa Appsflyer dapat mengumpulkan dan membagikan informasi ini kepada mitra pihak ketiganya, seperti jaringan iklan, mitra pemasaran, agensi, dan platform analitik untuk meningkatkan dan mengoptimalkan kampanye pemasaran. Ini dapat mencakup aktivitas penargetan ulang (re-marketing) melalui mitra iklan terpilih. \n\nDengan memberikan persetujuan Anda kepada Mitra Iklan Appsflyer, Anda juga menyetujui bahwa, secara default, Appsflyer dapat mengumpulkan dan menerima informasi tertentu dari Anda untuk memberikan data yang diperlukan kepada Mitra Iklan guna memfasilitasi layanan ini.");
        dictionary11.Add("SaveAndContinue", "Simpan dan Lanjutkan");
        dictionary11.Add("PrivacySettings", "Pengaturan Privasi");
        dictionary11.Add("ConsentForMoreInformation", "Untuk informasi lebih lanjut tentang Mitra Iklan ini, silakan merujuk pada Kebijakan Privasi mereka, yang tertaut dalam Kebijakan Privasi kami.");
        dictionary11.Add("OptionalVendors", "Vendor Opsional:");
        dictionary11.Add("TermsCondition", "Syarat & Ketentuan");
        dictionary11.Add("GGWP_CMP_Title", "GGWP, Inc.");
        dictionary11.Add("GGWP_CMP_Description", "Platform moderasi konten dan manajemen komunitas untuk game.");
        dictionary11.Add("GameStatus", "Status Gim");
        dictionary11.Add("ConfirmWebSwitch", "Avakin Life akan beralih ke mode jendela dan membuka peramban web. Apakah Anda ingin melanjutkan?");
        dictionary11.Add("Quit", "Berhenti");
        dictionary11.Add("Update", "Pembaruan");
        dictionary11.Add("NewAppTitle", "Pembaruan baru tersedia");
        dictionary11.Add("NewAppUpdate", "Berita gembira, pembaruan telah tersedia!\\n\\nUntuk terus bermain di dunia Avakin yang mengagumkan, unduh pembaruan terkini.");
        // After this assignment all fourteen fields are non-null, and they stay so unless other
        // code reassigns them.
        m_IndonesiaDictionary = dictionary11;
    }
}
