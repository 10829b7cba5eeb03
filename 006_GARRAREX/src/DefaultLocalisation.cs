/*
 * Holds built-in display text as fourteen language tables, each mapping a shared message key to
 * that language's wording. Three tables are filled by field initializers and the other eleven by
 * the static constructor, which builds each one in a local dictionary and then stores it in its
 * static field. The runtime runs the initializers and then the constructor once, before any static
 * member is first read, so callers always see filled fields. Callers read the public fields
 * directly; no method here picks a table or resolves a key.
 */
using System.Collections.Generic;
/// <summary>
/// Static-only holder: it has no instance members, so an instance would carry nothing, and all
/// state lives in the static fields below. Because the class is internal, the tables can be reached
/// only from code in the same assembly. The explicit static constructor means the runtime starts
/// initialization at the first access to any static member rather than at some earlier, unspecified
/// point. A failure there surfaces at that access as a TypeInitializationException.
/// </summary>
internal class DefaultLocalisation
{
    /// <summary>
    /// English table. It stays null until the static constructor assigns it, but reading the field
    /// first triggers type initialization and waits for it to finish, so outside code gets the
    /// built dictionary. The field is neither readonly nor wrapped. Any code in the assembly can
    /// replace the whole table or add, change and remove entries, and every reader of the field
    /// sees that change.
    /// </summary>
    public static Dictionary<string, string> m_EnglishDictionary;
    /// <summary>
    /// US English table. It is a separate Dictionary instance rather than a second reference to the
    /// English one, so editing either table leaves the other untouched. As built, its keys and
    /// wording match the English table entry for entry.
    /// </summary>
    public static Dictionary<string, string> m_USEnglishDictionary;
    /// <summary>
    /// French table, filled in the static constructor. Like every constructor-built field here it
    /// has no initializer, so its only value is the one assigned after all of its Add calls have
    /// returned.
    /// </summary>
    public static Dictionary<string, string> m_FrenchDictionary;
    public static Dictionary<string, string> m_ItalianDictionary;
    /// <summary>
    /// This and the fields around it are assigned in the constructor in the same order they are
    /// declared. None of them reads another, so changing the order would change only which table is
    /// built first, not the stored content.
    /// </summary>
    public static Dictionary<string, string> m_GermanDictionary;
    public static Dictionary<string, string> m_SpanishDictionary;
    public static Dictionary<string, string> m_RussianDictionary;
    public static Dictionary<string, string> m_JapaneseDictionary;
    public static Dictionary<string, string> m_KoreanDictionary;
    public static Dictionary<string, string> m_PortugueseDictionary;
    /// <summary>
    /// Receives the table the constructor builds in its local named indonesian. The field and the
    /// local are spelled differently, so search for this field name when tracing where the
    /// Indonesian text is read.
    /// </summary>
    public static Dictionary<string, string> m_IndonesiaDictionary;
    /// <summary>
    /// Simplified Chinese table, filled by a collection initializer instead of in the constructor.
    /// The compiler turns each brace pair into an Add call on the new dictionary, so a repeated key
    /// here throws ArgumentException just as it would in the constructor, and that aborts the whole
    /// type initialization. Field initializers run in textual order immediately before the
    /// constructor body: this table, then the traditional one, then the Arabic one. They therefore
    /// exist before the constructor starts, though none of its code reads them.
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
    /// Traditional Chinese table, with the same sixty keys in the same order as the simplified
    /// table. It is a separate dictionary, so changing a value here leaves the simplified table's
    /// entry as it is, even where both tables currently hold the same text for a key.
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
    /// Arabic table. Strings are stored in logical order, so the right-to-left text and the Latin
    /// names and angle-bracket tokens inside it sit in reading order in memory. How the mixed
    /// directions look on screen is decided when the text is drawn, not here. Where a value needs
    /// ASCII double quotes they are written as \", which the compiler stores as plain quote
    /// characters, and single \n escapes store real line-feed characters.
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
    /// Runs once per application domain, when any static member is first touched, after the three
    /// initializers above. The runtime lets only one thread run it, and other threads that touch
    /// the type wait until it returns, so no reader sees a half-filled table. If any Add throws,
    /// the fields not yet assigned stay null and the type is marked as failed: that access and
    /// every later one throw TypeInitializationException wrapping the original exception.
    /// </summary>
    static DefaultLocalisation()
    {
        // Built with the parameterless constructor, so the dictionary starts empty and grows as
        // entries are added. It uses the default string comparer, which is ordinal and
        // case-sensitive: a lookup must match a key's exact capitals, and "ok" would not find the
        // "OK" entry.
        Dictionary<string, string> english = new Dictionary<string, string>();
        // Every table lists the same sixty keys in the same order. Adding a message means adding
        // an entry to each of the fourteen tables. A key missing from one table throws
        // KeyNotFoundException when read with the indexer from that table, while TryGetValue
        // returns false and leaves the out value null. Dictionary does not promise to enumerate in
        // insertion order, so code that walks a table should not rely on the order written here.
        english.Add("ContinueButton", "Continue");
        // The failure messages are split into separate keys by kind of connection: internet,
        // server, game server and asset download. Each kind has its own entry rather than one
        // shared text with a token, so wording can differ per case and per language without any
        // string building.
        english.Add("ConnectionFailedInternet", "Connection to the internet is currently unavailable, please check your internet connection");
        english.Add("ConnectionFailedWebservice", "Connection to the Avakin Server is currently unavailable, please check your network connection");
        english.Add("ConnectionFailedGameServer", "Avakin Life requires a stable internet connection. Please check your internet connection.");
        // The angle-bracket token is stored as literal text; nothing in this class replaces it.
        // Every table spells it the same way, including case and brackets, so a single exact-text
        // replacement works whichever table is in use. A translation that altered the token's
        // spelling would leave it unmatched and visible to the player as written.
        english.Add("ConnectionFailedAssetLoader", "Download Failed\n\nAsset <ASSET_FILENAME>\ncould not be downloaded, please check your network connection");
        // The \n escapes are C# escapes, so the stored value holds two real line-feed characters
        // between the heading and the body. A text control that honours line breaks shows a blank
        // line between them.
        english.Add("FatalErrorWebservices", "Fatal Error\n\n, Unable to correctly connect to the Avakin Server, please restart the game");
        // Title keys such as this one hold short single-line labels. The longer body text lives
        // under the message keys above, so title and body are separate lookups in every table.
        english.Add("ConnectionFailedTitle", "Connection Failed");
        english.Add("FatalErrorTitle", "Fatal Error");
        english.Add("Loading", "Loading");
        english.Add("WelcomeAvakin", "Welcome to Avakin!");
        english.Add("ConnectionFailedSSLException", "To continue, please check that your device date and time are correct.");
        // Ends with three ASCII full stops. Other tables use either that or a single ellipsis
        // character, which are different strings and may draw at different widths.
        english.Add("PleaseWait", "Please Wait...");
        english.Add("Maintenance", "We are currently down for maintenance at the moment...\n\nPlease check back later!");
        // Ends with a colon and no trailing space. Anything appended directly, such as a formatted
        // time, sits right against the colon unless the caller adds spacing. The Chinese tables
        // use a full-width colon here instead.
        english.Add("MaintenanceEstimate", "Estimated end time:");
        // Plain sentence with no tokens or line breaks, so it can be shown as-is in any table
        // without substitution.
        english.Add("MaintenancePushInfo", "Don't worry, you'll receive a notification when maintenance ends.");
        // The value has three lines separated by real line-feeds, and the last line is the error
        // token in parentheses. As with the asset token, the class stores it unreplaced, and every
        // table keeps both the token and its surrounding parentheses, so one replacement covers
        // all languages.
        english.Add("ErrorInitialising", "Connection to Avakin Life is temporarily unavailable\nCheck your network status or visit status.example for updates\n(<ERROR>)");
        english.Add("PingErrorMessage", "Unable to connect to Avakin Life services. Please check your connection and try again. If the problem persists, visit https://status.example for updates.");
        english.Add("Retry", "Retry");
        // Two exit prompts exist under different keys. Each table carries its own wording for
        // both, so choosing one key over the other changes the text shown even though both ask
        // about leaving.
        english.Add("ExitApplication", "Quit game?");
        english.Add("InteractionExit", "Are you sure you want to exit?");
        // The OK label is the same two Latin letters in all fourteen tables, so a lookup for this
        // key returns identical text whatever table is in use.
        english.Add("OK", "OK");
        english.Add("No", "No");
        english.Add("Yes", "Yes");
        english.Add("Cancel", "Cancel");
        // Ends with a colon followed by a space, so text appended straight after it is separated
        // by one space. The tables end this key differently: the Chinese ones use a full-width
        // colon with no space, and the Korean one ends with a full stop and a space. The spacing
        // of the joined result therefore depends on the table.
        english.Add("FailedToDownload", "Failed to download due to : ");
        english.Add("Downloading", "Downloading");
        english.Add("Total", "Total");
        english.Add("Decline", "Decline");
        english.Add("Accept", "Accept");
        // The list label and its updated form are separate keys rather than one string plus a
        // suffix, so each language places its own "updated" wording and brackets. Those brackets
        // are ordinary characters in some tables and padded with spaces in others.
        english.Add("VendorList", "Vendor List");
        english.Add("VendorListUpdated", "Vendor List (Updated)");
        english.Add("AppsFlyer_DataShare_Checkbox_Title", "Share Data with AppsFlyer Ad Partners");
        english.Add("Subscription_TermsofService", "Terms of Service");
        english.Add("Subscription_PrivacyPolicy", "Privacy Policy");
        // The stored sentence ends with a full stop in most tables. Dictionary values keep their
        // punctuation and whitespace exactly as typed, so any comparison against these strings
        // must use the exact table text.
        english.Add("Consent_Reject_Required", "This is required to play the game. You must accept it to continue.");
        english.Add("Customise", "Customise");
        english.Add("AcceptAll", "Accept All");
        english.Add("DenyAll", "Deny All");
        english.Add("AcceptSharing", "Accept sharing your information with our trusted third-party service providers?");
        english.Add("AdPersonalisation", "Ad Personalisation");
        // The longest values are single literals. The stored text breaks only where a \n escape
        // appears, never where the source or a display wraps. This value ends with the list
        // heading and no colon or line-feed, while most other tables end the same key with a colon
        // and a line-feed, so anything appended directly is laid out differently depending on the
        // table.
        english.Add("AdPersonalisationDescription", "At Northbridge Studios Ltd, we create virtual worlds and social games for you to enjoy. To help us do this, we collect, process and store data about you that is used to provide services within the game. To deliver our Games, we may also collect and share your personal data with trusted third-party service providers as detailed below. We would like to ask for your permission to use your data for the following purposes:\n\nYou can change your privacy settings or withdraw your consent at any time by opening the menu point Privacy Settings.  \n\nEssential Vendors");
        english.Add("HelpshiftTitle", "Helpshift, Inc.");
        english.Add("HelpshiftDescription", "We use a third-party platform called Helpshift to manage player support requests in-game, improving our game, ensuring fraud prevention, and fulfilling purposes such as service maintenance, user experience personalization, performance improvement, customer support, security, compliance, and responding to inquiries.");
        english.Add("AppsflyerTitle", "Appsflyer");
        // Ordinal comparison makes key capitals significant. The vendor-related keys spell their
        // shared prefix with different capitalisation from one key to the next, so each must be
        // looked up with its own exact spelling. Normalising the case of a key in one table would
        // break lookups for that key there and no other.
        english.Add("AppsFlyerDescription", "We use a third-party platform called Appsflyer for mobile marketing analytics and campaign attribution, as well as for fraud prevention and service improvement.");
        english.Add("AppsflyerAdPartnersTitle", "Appsflyer Ad Partners");
        // \\n here is an escaped backslash followed by n, so the stored text contains those two
        // characters, not a line break. Entries written with a single \n contain a real line-feed.
        // Several other tables use the single form for this same key, so the stored strings differ
        // in kind. Turning one form into the other changes what the value contains.
        english.Add("AppsflyerAdPartnersDescription", "We use a third-party platform called Appsflyer for mobile marketing analytics and campaign attribution. Appsflyer works with various third parties, and by consenting to Appsflyer Ad Partners, you acknowledge and agree that Appsflyer may collect and share this information with its third-party partners such as ad networks, marketing partners, agencies and analytics platforms to enhance and optimize marketing campaigns. This may include re-marketing activity through select ad partners. \\n\\nBy providing your consent to Appsflyer Ad Partners, you also agree that you are, by default, consenting to Appsflyer collecting and receiving certain information from you in order to provide the Ad Partners with the necessary information to facilitate the service.");
        english.Add("SaveAndContinue", "Save and Continue");
        english.Add("PrivacySettings", "Privacy Settings");
        english.Add("ConsentForMoreInformation", "For more information about these Ad Partners, please refer to their Privacy Policies, which are linked within our Privacy Policy.");
        // Ends with a colon and no trailing space or line-feed. Text placed after it by a caller
        // follows the colon immediately.
        english.Add("OptionalVendors", "Optional Vendors:");
        // The ampersand is stored as a plain character. C# gives it no special meaning inside a
        // string literal, so the value holds exactly one & between the words.
        english.Add("TermsCondition", "Terms & Conditions");
        english.Add("GGWP_CMP_Title", "GGWP, Inc.");
        english.Add("GGWP_CMP_Description", "Content moderation and community management platform for games.");
        english.Add("GameStatus", "Game Status");
        // A yes-or-no question with no tokens. Both the question and the confirm and cancel labels
        // are separate keys, so each table supplies the full set of words a prompt built from them
        // needs.
        english.Add("ConfirmWebSwitch", "Avakin Life will switch to windowed mode and open a web browser. Do you want to continue?");
        english.Add("Quit", "Quit");
        english.Add("Update", "Update");
        english.Add("NewAppTitle", "New Update Available");
        // Written with escaped backslashes, as in most tables, so the stored value contains the
        // two-character sequence backslash-n twice rather than a blank line.
        english.Add("NewAppUpdate", "Exciting news, a new update is available!\\n\\nTo continue playing in the wonderful world of Avakin, please download the latest update.");
        // The field is assigned only after all sixty Add calls for this language have returned, so
        // it goes straight from null to a complete table. Every language block below ends with the
        // same build-then-assign step.
        m_EnglishDictionary = english;
        // Re-entered key by key rather than derived from the English dictionary. If the two
        // English tables are to stay identical, a wording change in one must be made in the other
        // by hand.
        Dictionary<string, string> usEnglish = new Dictionary<string, string>();
        usEnglish.Add("ContinueButton", "Continue");
        usEnglish.Add("ConnectionFailedInternet", "Connection to the internet is currently unavailable, please check your internet connection");
        usEnglish.Add("ConnectionFailedWebservice", "Connection to the Avakin Server is currently unavailable, please check your network connection");
        usEnglish.Add("ConnectionFailedGameServer", "Avakin Life requires a stable internet connection. Please check your internet connection.");
        usEnglish.Add("ConnectionFailedAssetLoader", "Download Failed\n\nAsset <ASSET_FILENAME>\ncould not be downloaded, please check your network connection");
        usEnglish.Add("FatalErrorWebservices", "Fatal Error\n\n, Unable to correctly connect to the Avakin Server, please restart the game");
        usEnglish.Add("ConnectionFailedTitle", "Connection Failed");
        usEnglish.Add("FatalErrorTitle", "Fatal Error");
        usEnglish.Add("Loading", "Loading");
        usEnglish.Add("WelcomeAvakin", "Welcome to Avakin!");
        usEnglish.Add("ConnectionFailedSSLException", "To continue, please check that your device date and time are correct.");
        usEnglish.Add("PleaseWait", "Please Wait...");
        usEnglish.Add("Maintenance", "We are currently down for maintenance at the moment...\n\nPlease check back later!");
        usEnglish.Add("MaintenanceEstimate", "Estimated end time:");
        usEnglish.Add("MaintenancePushInfo", "Don't worry, you'll receive a notification when maintenance ends.");
        usEnglish.Add("ErrorInitialising", "Connection to Avakin Life is temporarily unavailable\nCheck your network status or visit status.example for updates\n(<ERROR>)");
        usEnglish.Add("PingErrorMessage", "Unable to connect to Avakin Life services. Please check your connection and try again. If the problem persists, visit https://status.example for updates.");
        usEnglish.Add("Retry", "Retry");
        usEnglish.Add("ExitApplication", "Quit game?");
        usEnglish.Add("InteractionExit", "Are you sure you want to exit?");
        usEnglish.Add("OK", "OK");
        usEnglish.Add("No", "No");
        usEnglish.Add("Yes", "Yes");
        usEnglish.Add("Cancel", "Cancel");
        usEnglish.Add("FailedToDownload", "Failed to download due to : ");
        usEnglish.Add("Downloading", "Downloading");
        usEnglish.Add("Total", "Total");
        usEnglish.Add("Decline", "Decline");
        usEnglish.Add("Accept", "Accept");
        usEnglish.Add("VendorList", "Vendor List");
        usEnglish.Add("VendorListUpdated", "Vendor List (Updated)");
        usEnglish.Add("AppsFlyer_DataShare_Checkbox_Title", "Share Data with AppsFlyer Ad Partners");
        usEnglish.Add("Subscription_TermsofService", "Terms of Service");
        usEnglish.Add("Subscription_PrivacyPolicy", "Privacy Policy");
        usEnglish.Add("Consent_Reject_Required", "This is required to play the game. You must accept it to continue.");
        usEnglish.Add("Customise", "Customise");
        usEnglish.Add("AcceptAll", "Accept All");
        usEnglish.Add("DenyAll", "Deny All");
        usEnglish.Add("AcceptSharing", "Accept sharing your information with our trusted third-party service providers?");
        usEnglish.Add("AdPersonalisation", "Ad Personalisation");
        usEnglish.Add("AdPersonalisationDescription", "At Northbridge Studios Ltd, we create virtual worlds and social games for you to enjoy. To help us do this, we collect, process and store data about you that is used to provide services within the game. To deliver our Games, we may also collect and share your personal data with trusted third-party service providers as detailed below. We would like to ask for your permission to use your data for the following purposes:\n\nYou can change your privacy settings or withdraw your consent at any time by opening the menu point Privacy Settings.  \n\nEssential Vendors");
        usEnglish.Add("HelpshiftTitle", "Helpshift, Inc.");
        usEnglish.Add("HelpshiftDescription", "We use a third-party platform called Helpshift to manage player support requests in-game, improving our game, ensuring fraud prevention, and fulfilling purposes such as service maintenance, user experience personalization, performance improvement, customer support, security, compliance, and responding to inquiries.");
        usEnglish.Add("AppsflyerTitle", "Appsflyer");
        usEnglish.Add("AppsFlyerDescription", "We use a third-party platform called Appsflyer for mobile marketing analytics and campaign attribution, as well as for fraud prevention and service improvement.");
        usEnglish.Add("AppsflyerAdPartnersTitle", "Appsflyer Ad Partners");
        usEnglish.Add("AppsflyerAdPartnersDescription", "We use a third-party platform called Appsflyer for mobile marketing analytics and campaign attribution. Appsflyer works with various third parties, and by consenting to Appsflyer Ad Partners, you acknowledge and agree that Appsflyer may collect and share this information with its third-party partners such as ad networks, marketing partners, agencies and analytics platforms to enhance and optimize marketing campaigns. This may include re-marketing activity through select ad partners. \\n\\nBy providing your consent to Appsflyer Ad Partners, you also agree that you are, by default, consenting to Appsflyer collecting and receiving certain information from you in order to provide the Ad Partners with the necessary information to facilitate the service.");
        usEnglish.Add("SaveAndContinue", "Save and Continue");
        usEnglish.Add("PrivacySettings", "Privacy Settings");
        usEnglish.Add("ConsentForMoreInformation", "For more information about these Ad Partners, please refer to their Privacy Policies, which are linked within our Privacy Policy.");
        usEnglish.Add("OptionalVendors", "Optional Vendors:");
        usEnglish.Add("TermsCondition", "Terms & Conditions");
        usEnglish.Add("GGWP_CMP_Title", "GGWP, Inc.");
        usEnglish.Add("GGWP_CMP_Description", "Content moderation and community management platform for games.");
        usEnglish.Add("GameStatus", "Game Status");
        usEnglish.Add("ConfirmWebSwitch", "Avakin Life will switch to windowed mode and open a web browser. Do you want to continue?");
        usEnglish.Add("Quit", "Quit");
        usEnglish.Add("Update", "Update");
        usEnglish.Add("NewAppTitle", "New Update Available");
        usEnglish.Add("NewAppUpdate", "Exciting news, a new update is available!\\n\\nTo continue playing in the wonderful world of Avakin, please download the latest update.");
        m_USEnglishDictionary = usEnglish;
        Dictionary<string, string> french = new Dictionary<string, string>();
        french.Add("ContinueButton", "Continuer");
        // The apostrophes are ASCII single quotes. They need no escaping inside a double-quoted C#
        // literal and are stored as written.
        french.Add("ConnectionFailedInternet", "Connexion à l'Internet est actuellement indisponible, S'il vous plaît vérifier votre connexion internet");
        french.Add("ConnectionFailedWebservice", "La connexion au serveur Avakin est actuellement indisponible, S'il vous plaît vérifier votre connexion réseau");
        french.Add("ConnectionFailedGameServer", "Avakin Life nécessite une connexion Internet stable. Veuillez vérifier votre connexion Internet.");
        french.Add("ConnectionFailedAssetLoader", "Download  Échec\n\n <ASSET_FILENAME>\nn'a pas pu être téléchargé, S'il vous plaît vérifier votre connexion réseau");
        french.Add("FatalErrorWebservices", "erreur fatale\n\nImpossible de se connecter correctement à la Avakin Server, S'il vous plaît redémarrer le jeu");
        french.Add("ConnectionFailedTitle", "Échec de la connexion");
        french.Add("FatalErrorTitle", "erreur fatale");
        french.Add("Loading", "Chargement");
        french.Add("WelcomeAvakin", "Bienvenue dans Avakin!");
        french.Add("ConnectionFailedSSLException", "Pour continuer, s'il vous plaît vérifier que date et l'heure de votre appareil sont correctes.");
        french.Add("PleaseWait", "Veuillez patienter...");
        french.Add("Maintenance", "Le service est provisoirement interrompu pour cause de maintenance…\n\nVeuillez réessayer ultérieurement !");
        french.Add("MaintenanceEstimate", "Heure de fin estimée :");
        french.Add("MaintenancePushInfo", "Ne vous inquiétez pas, vous recevrez une notification à la fin de la maintenance.");
        french.Add("ErrorInitialising", "La connexion à Avakin Life est temporairement indisponible\nVérifiez l'état de votre réseau ou  consultez le compte @officialgame pour être informé(e) des mises à jour concernant nos services\n(<ERROR>)");
        french.Add("PingErrorMessage", "Tu ne peux pas te connecter aux services Avakin Life. Vérifie ta connexion et réessaie. Si le problème persiste, rends-toi sur https://status.example pour obtenir des informations à jour.");
        french.Add("Retry", "Réessayer");
        french.Add("ExitApplication", "Quitter le jeu?");
        french.Add("InteractionExit", "Êtes-vous sûr de vouloir sortir?");
        french.Add("OK", "OK");
        french.Add("No", "Non");
        french.Add("Yes", "Oui");
        french.Add("Cancel", "Annuler");
        french.Add("FailedToDownload", "Échec du téléchargement en raison de: ");
        french.Add("Downloading", "Téléchargement");
        french.Add("Total", "Total");
        french.Add("Decline", "Décliner");
        french.Add("Accept", "Accepter");
        french.Add("VendorList", "Liste des fournisseurs");
        french.Add("VendorListUpdated", "Liste des fournisseurs (mise à jour)");
        french.Add("AppsFlyer_DataShare_Checkbox_Title", "Partager des données avec les partenaires publicitaires d'AppsFlyer");
        french.Add("Subscription_TermsofService", "Conditions d'utilisation");
        french.Add("Subscription_PrivacyPolicy", "Politique de confidentialité");
        french.Add("Consent_Reject_Required", "Cela est requis pour jouer au jeu. Vous devez l'accepter pour continuer");
        french.Add("Customise", "Personnaliser");
        french.Add("AcceptAll", "Tout accepter");
        french.Add("DenyAll", "Tout refuser");
        french.Add("AcceptSharing", "Acceptez-vous que vos informations soient partagées avec nos partenaires de services externes de confiance\u00A0?");
        french.Add("AdPersonalisation", "Personnalisation des annonces");
        // Here an ordinary space comes before the colon rather than the no-break escape used
        // above, so a wrapping display may split them. The value ends without a line-feed after
        // the colon.
        french.Add("AdPersonalisationDescription", "Chez Northbridge Studios Ltd, nous créons des mondes virtuels et des jeux sociaux pour votre divertissement. Pour cela, nous collectons, traitons et stockons des données vous concernant qui sont utilisées pour vous fournir des services dans le jeu. Pour proposer nos jeux, nous pouvons également collecter et partager vos données personnelles avec des prestataires de services externes de confiance, comme indiqué ci-dessous. Nous aimerions vous demander la permission d'utiliser vos données aux fins suivantes :\n\nVous pouvez modifier vos paramètres de confidentialité ou retirer votre consentement à tout moment en ouvrant le menu Paramètres de confidentialité.\n\nPrincipaux prestataires :");
        french.Add("HelpshiftTitle", "Helpshift, Inc.");
        french.Add("HelpshiftDescription", "Nous utilisons une plateforme tierce appelée Helpshift pour gérer les demandes d'assistance des joueurs dans le jeu, améliorer notre jeu, assurer la prévention contre la fraude et assurer certaines tâches comme la maintenance du service, la personnalisation de l'expérience utilisateur, l'amélioration des performances, l'assistance client, la sécurité, la conformité et les réponses aux demandes d'informations.");
        french.Add("AppsflyerTitle", "Appsflyer");
        french.Add("AppsFlyerDescription", "Nous utilisons une plateforme tierce appelée Appsflyer pour l'analyse des données de marketing mobile et l'attribution des campagnes, ainsi que pour la prévention de la fraude et l'amélioration du service.");
        french.Add("AppsflyerAdPartnersTitle", "Partenaires publicitaires d'Appsflyer");
        french.Add("AppsflyerAdPartnersDescription", "Nous utilisons une plateforme tierce appelée Appsflyer pour l'analyse des données de marketing mobile et l'attribution des campagnes. Appsflyer travaille avec différents prestataires externes, et en donnant votre consentement aux partenaires publicitaires d'Appsflyer, vous reconnaissez et acceptez qu'Appsflyer puisse collecter et partager ces informations avec ses partenaires externes tels que les réseaux publicitaires, les partenaires marketing, les agences et les plateformes d'analyse des données afin d'améliorer et d'optimiser les campagnes marketing. Cela peut inclure une activité de remarketing par le biais de partenaires publicitaires sélectionnés. \n\nEn donnant votre consentement aux partenaires publicitaires d'Appsflyer, vous acceptez également que vous consentez, par défaut, à ce qu'Appsflyer collecte et reçoive certaines informations de votre part afin de fournir aux partenaires publicitaires les informations nécessaires pour assurer le service.");
        french.Add("SaveAndContinue", "Enregistrer et continuer");
        french.Add("PrivacySettings", "Paramètres de confidentialité");
        french.Add("ConsentForMoreInformation", "Pour plus d'informations sur ces partenaires publicitaires, veuillez vous référer à leurs politiques de confidentialité, qui sont accessibles via un lien indiqué dans notre politique de confidentialité.");
        french.Add("OptionalVendors", "Vendeurs optionnels:");
        french.Add("TermsCondition", "Conditions générales");
        french.Add("GGWP_CMP_Title", "GGWP, Inc.");
        french.Add("GGWP_CMP_Description", "Plateforme de modération de contenu et de gestion de communauté pour les jeux.");
        french.Add("GameStatus", "Statut du jeu");
        french.Add("ConfirmWebSwitch", "Avakin Life va passer en mode fenêtré et ouvrir un navigateur Web. Souhaites-tu continuer ?");
        french.Add("Quit", "Quitter");
        french.Add("Update", "Mise à jour");
        french.Add("NewAppTitle", "Nouvelle mise à jour disponible");
        french.Add("NewAppUpdate", "Bonne nouvelle, une nouvelle mise à jour est disponible !\\n\\nPour continuer de jouer dans le monde merveilleux d'Avakin, veuillez télécharger la dernière mise à jour.");
        m_FrenchDictionary = french;
        Dictionary<string, string> italian = new Dictionary<string, string>();
        italian.Add("ContinueButton", "Continua");
        italian.Add("ConnectionFailedInternet", "Connessione a Internet non è al momento disponibile, Si prega di verificare la connessione a Internet");
        italian.Add("ConnectionFailedWebservice", "Il collegamento al Server Avakin non è attualmente disponibile, verifica la connessione di rete");
        italian.Add("ConnectionFailedGameServer", "Avakin Life richiede una connessione internet stabile. Controlla la tua connessione a internet.");
        // The token is padded with spaces on both sides and followed by a line-feed. Whatever
        // replaces it inherits that padding, so the spaces are part of the final layout, not just
        // of the template.
        italian.Add("ConnectionFailedAssetLoader", "Download non riuscito\n\n <ASSET_FILENAME> \nImpossibile scaricare, controllare la connessione di rete");
        italian.Add("FatalErrorWebservices", "Fatal Error\n\nImpossibile connettersi correttamente al Avakin Server, riavviare il gioco");
        italian.Add("ConnectionFailedTitle", "Connessione non riuscita");
        italian.Add("FatalErrorTitle", "Fatal Error");
        italian.Add("Loading", "Caricamento");
        italian.Add("WelcomeAvakin", "Benvenuto su Avakin!");
        italian.Add("ConnectionFailedSSLException", "Per continuare, controllare che la data e l'ora del dispositivo siano corrette.");
        italian.Add("PleaseWait", "Attendere...");
        italian.Add("Maintenance", "Attualmente il server è in manutenzione e non è disponibile…\n\nRiprova più tardi!");
        italian.Add("MaintenanceEstimate", "Tempo di completamento stimato:");
        italian.Add("MaintenancePushInfo", "Non ti preoccupare, riceverai una notifica appena la manutenzione sarà terminata.");
        italian.Add("ErrorInitialising", "La connessione con Avakin Life non è al momento disponibile\nControlla la connessione della tua rete o @officialgame per aggiornamenti del servizio\n(<ERROR>)");
        italian.Add("PingErrorMessage", "Impossibile connettersi ai servizi di Avakin Life. Controlla la tua connessione e riprova. Se il problema persiste, visita https://status.example per aggiornamenti.");
        italian.Add("Retry", "Riprova");
        italian.Add("ExitApplication", "Vuoi uscire dal gioco?");
        italian.Add("InteractionExit", "Vuoi davvero uscire?");
        italian.Add("OK", "OK");
        italian.Add("No", "No");
        // Accented and non-Latin letters are written directly in the literals. The compiler must
        // read the source file with the correct encoding for the stored text to come out as
        // written; once compiled, each string is UTF-16 and compares by code unit.
        italian.Add("Yes", "Sì");
        italian.Add("Cancel", "Annullare");
        italian.Add("FailedToDownload", "Download non riuscito a causa di: ");
        italian.Add("Downloading", "Downloading");
        italian.Add("Total", "Totale");
        italian.Add("Decline", "Rifiutare");
        italian.Add("Accept", "Accettare");
        italian.Add("VendorList", "Lista venditori");
        italian.Add("VendorListUpdated", "Lista venditori (Aggiornata)");
        italian.Add("AppsFlyer_DataShare_Checkbox_Title", "Condividi dati con Apps Flyer Ad Partner");
        italian.Add("Subscription_TermsofService", "Termini di servizio");
        italian.Add("Subscription_PrivacyPolicy", "Informativa sulla Privacy");
        italian.Add("Consent_Reject_Required", "Questo è richiesto per giocare al gioco. Devi accettarlo per continuare.");
        italian.Add("Customise", "Personalizza");
        italian.Add("AcceptAll", "Accetta tutto");
        italian.Add("DenyAll", "Rifiuta tutto");
        italian.Add("AcceptSharing", "Accetti di condividere le tue informazioni con i nostri fornitori di servizi terzi di fiducia?");
        italian.Add("AdPersonalisation", "Personalizzazione della pubblicità");
        italian.Add("AdPersonalisationDescription", "Presso Northbridge Studios Ltd, creiamo mondi virtuali e social game per farti divertire. Per raggiungere questo obiettivo, raccogliamo, elaboriamo e memorizziamo dati su di te che vengono utilizzati per fornire i servizi all'interno del gioco. Per fornire i nostri giochi, potremmo anche raccogliere e condividere i tuoi dati personali con fornitori di servizi terzi di fiducia, come descritto di seguito. Ti chiediamo il consenso a utilizzare i tuoi dati per i seguenti scopi:\n\nPuoi modificare le tue impostazioni di privacy o revocare il tuo consenso in qualsiasi momento aprendo la sezione Impostazioni privacy del menu.\n\nFornitori essenziali:\n");
        italian.Add("HelpshiftTitle", "Helpshift, Inc.");
        italian.Add("HelpshiftDescription", "Utilizziamo una piattaforma di terze parti chiamata Helpshift per gestire le richieste di supporto dei giocatori all'interno del gioco, migliorando il nostro gioco, garantendo la prevenzione delle frodi e adempiendo a finalità quali la manutenzione del servizio, la personalizzazione dell'esperienza utente, il miglioramento delle prestazioni, l'assistenza clienti, la sicurezza, la conformità e la risposta alle richieste.");
        italian.Add("AppsflyerTitle", "Appsflyer");
        italian.Add("AppsFlyerDescription", "Utilizziamo una piattaforma di terze parti chiamata Appsflyer per l'analisi del marketing mobile e l'attribuzione delle campagne, nonché per la prevenzione delle frodi e il miglioramento del servizio.");
        italian.Add("AppsflyerAdPartnersTitle", "Partner pubblicitari di Appsflyer");
        italian.Add("AppsflyerAdPartnersDescription", "Utilizziamo una piattaforma di terze parti chiamata Appsflyer per l'analisi del marketing mobile e l'attribuzione delle campagne. Appsflyer collabora con diverse terze parti e, acconsentendo ai partner pubblicitari di Appsflyer, riconosci e accetti che Appsflyer possa raccogliere e condividere queste informazioni con i suoi partner terzi, come reti pubblicitarie, partner di marketing, agenzie e piattaforme di analisi, per migliorare e ottimizzare le campagne di marketing. Ciò può includere attività di remarketing tramite partner pubblicitari selezionati. \n\nFornendo il tuo consenso ai partner pubblicitari di Appsflyer, accetti inoltre di acconsentire, per impostazione predefinita, alla raccolta e alla ricezione da parte di Appsflyer di determinate tue informazioni per fornire ai partner pubblicitari le informazioni necessarie per facilitare il servizio.");
        italian.Add("SaveAndContinue", "Salva e continua");
        italian.Add("PrivacySettings", "Impostazioni privacy");
        italian.Add("ConsentForMoreInformation", "Per maggiori informazioni su questi partner pubblicitari, consulta le loro Informative sulla privacy, disponibili nel link alla nostra Informativa sulla privacy.");
        italian.Add("OptionalVendors", "Fornitori opzionali:");
        italian.Add("TermsCondition", "Termini e condizioni");
        italian.Add("GGWP_CMP_Title", "GGWP, Inc.");
        italian.Add("GGWP_CMP_Description", "Piattaforma per la moderazione dei contenuti e la gestione della community nel settore dei videogiochi.");
        italian.Add("GameStatus", "Stato del gioco");
        italian.Add("ConfirmWebSwitch", "Avakin Life passerà alla modalità finestra e aprirà una finestra del browser web. Vuoi continuare?");
        italian.Add("Quit", "Abbandona");
        italian.Add("Update", "Aggiornamento");
        italian.Add("NewAppTitle", "Nuovo aggiornamento disponibile");
        italian.Add("NewAppUpdate", "Notizie fantastiche, c'è un nuovo aggiornamento disponibile!\\n\\nPer continuare a giocare nel meraviglioso mondo di Avakin, scarica il nuovo aggiornamento.");
        m_ItalianDictionary = italian;
        Dictionary<string, string> german = new Dictionary<string, string>();
        // German block: the same sixty keys as every other table, built and published the same
        // way. Only the values differ.
        german.Add("ContinueButton", "Fortfahren");
        german.Add("ConnectionFailedInternet", "Verbindung mit dem Internet ist derzeit nicht verfügbar, überprüfen Sie bitte Ihre Internetverbindung");
        german.Add("ConnectionFailedWebservice", "Die Verbindung zum Avakin-Server ist derzeit nicht verfügbar, überprüfen Sie bitte Ihre Netzwerkverbindung.");
        german.Add("ConnectionFailedGameServer", "Avakin Life benötigt eine stabile Internetverbindung. Bitte überprüfe deine Internetverbindung.");
        german.Add("ConnectionFailedAssetLoader", "Download fehlgeschlagen, \n\nkönnte <ASSET_FILENAME> \nnicht heruntergeladen werden, überprüfen Sie bitte Ihre Netzwerkverbindung");
        german.Add("FatalErrorWebservices", "Schwerwiegender Fehler\n\nNicht in der Lage korrekt an den Server Avakin Bitte das Spiel neu starten");
        german.Add("ConnectionFailedTitle", "Verbindung fehlgeschlagen");
        german.Add("FatalErrorTitle", "Schwerwiegender Fehler");
        german.Add("Loading", "Laden");
        german.Add("WelcomeAvakin", "Willkommen bei Avakin!");
        german.Add("ConnectionFailedSSLException", "Um weiterhin, überprüfen Sie bitte, dass Ihr Gerät Datum und Uhrzeit korrekt sind.");
        german.Add("PleaseWait", "Bitte warten...");
        german.Add("Maintenance", "Wir führen zurzeit Wartungsarbeiten durch ...\n\nBitte versuche es später noch einmal!");
        german.Add("MaintenanceEstimate", "Geschätzte Endzeit:");
        german.Add("MaintenancePushInfo", "Keine Sorge, Sie werden eine Benachrichtigung erhalten, sobald die Wartung abgeschlossen ist.");
        german.Add("ErrorInitialising", "Die Verbindung mit Avakin Life ist momentan nicht verfügbar\nÜberprüfen Sie Ihren Netzwerkstatus oder @officialgame für Serviceerneuerungen\n(<ERROR>)");
        german.Add("PingErrorMessage", "Die Verbindung zu den Avakin-Life-Diensten war nicht möglich. Bitte überprüfe deine Verbindung und versuche es noch einmal. Wenn das Problem auch dann noch besteht, besuche bitte https://status.example für aktuelle Hinweise zum Serverstatus.");
        german.Add("Retry", "Neuer Versuch");
        german.Add("ExitApplication", "Spiel beenden?");
        german.Add("InteractionExit", "Möchtest du wirklich gehen?");
        german.Add("OK", "OK");
        german.Add("No", "Nein");
        german.Add("Yes", "Ja");
        german.Add("Cancel", "Abbrechen");
        german.Add("FailedToDownload", "Download fehlgeschlagen aufgrund von: ");
        german.Add("Downloading", "Wird heruntergeladen");
        german.Add("Total", "Gesamt");
        german.Add("Decline", "Ablehnen");
        german.Add("Accept", "Akzeptieren");
        german.Add("VendorList", "Anbieterliste");
        german.Add("VendorListUpdated", "Anbieterliste (aktualisiert)");
        german.Add("AppsFlyer_DataShare_Checkbox_Title", "Daten mit Werbepartnern von AppsFlyer teilen");
        german.Add("Subscription_TermsofService", "Nutzungsbedingungen");
        german.Add("Subscription_PrivacyPolicy", "Datenschutz-Bestimmungen");
        german.Add("Consent_Reject_Required", "Das ist erforderlich, um das Spiel zu spielen. Du musst es akzeptieren, um fortzufahren.");
        german.Add("Customise", "Bearbeiten");
        german.Add("AcceptAll", "Alles akzeptieren");
        german.Add("DenyAll", "Alles ablehnen");
        german.Add("AcceptSharing", "Akzeptieren, dass deine Daten mit unseren vertrauenswürdigen Drittanbietern geteilt werden?");
        german.Add("AdPersonalisation", "Personalisierte Werbung");
        // The typographic quotation marks here are not the ASCII double quote, so they need no
        // escaping inside the C# literal. An ASCII quote at the same place would have to be
        // written as \", as the Arabic table does.
        german.Add("AdPersonalisationDescription", "Bei Northbridge Studios Ltd erschaffen wir virtuelle Welten und soziale Spiele, in denen du Spaß haben kannst. Um uns dabei zu unterstützen, erheben, verarbeiten und speichern wir Daten über dich, die zum Anbieten von Diensten innerhalb des Spiels verwendet werden. Zum Ausliefern unserer Spiele erheben und teilen wir deine persönlichen Daten möglicherweise außerdem auf unten beschriebene Weise mit vertrauenswürdigen Drittanbietern. Wir bitten dich um deine Erlaubnis, deine Daten für die folgenden Zwecke zu verwenden.\n\nDu kannst deine Einstellungen zum Datenschutz jederzeit ändern oder deine Zustimmung jederzeit zurückziehen, indem du den Menüpunkt „Datenschutzeinstellungen“ aufrufst.\n\nEssenzielle Anbieter:\n");
        german.Add("HelpshiftTitle", "Helpshift, Inc.");
        german.Add("HelpshiftDescription", "Wir nutzen eine Drittplattform namens Helpshift, um Support-Anfragen von Spielerinnen und Spielern innerhalb des Spiels zu verwalten, um unser Spiel zu verbessern und zur Betrugsprävention sowie für Zwecke wie die Aufrechterhaltung unserer Dienste, die Personalisierung der User-Experience, die Leistungsoptimierung, den Kundensupport, die Sicherheit, die Compliance und das Beantworten von Anfragen.");
        german.Add("AppsflyerTitle", "Appsflyer");
        german.Add("AppsFlyerDescription", "Wir nutzen eine Drittplatform namens AppsFlyer zur Analyse von mobilem Marketing und zur Zuordnung von Kampagnen sowie zur Betrugsprävention und Verbesserung unserer Dienste.");
        german.Add("AppsflyerAdPartnersTitle", "Werbepartner von AppsFlyer");
        german.Add("AppsflyerAdPartnersDescription", "Wir nutzen eine Drittplatform namens AppsFlyer zur Analyse von mobilem Marketing und zur Zuordnung von Kampagnen. AppsFlyer arbeitet mit verschiedenen Drittparteien zusammen. Mit deiner Einwilligung zu den Werbepartnern von AppsFlyer erkennst du an und stimmst zu, dass AppsFlyer deine Daten erheben und mit seinen Drittpartnern wie Werbenetzwerken, Marketingpartnern, Agenturen und Analyseplattformen teilen kann, um Marketingkampagnen zu verbessern und zu optimieren. Darunter kann auch sogenanntes Retargeting durch ausgewählte Werbepartner fallen. \n\nMit deiner Einwilligung zu den Werbepartnern von AppsFlyer stimmst du außerdem zu, dass du AppsFlyer automatisch erlaubst, bestimmte Daten von dir zu erheben und zu empfangen, um seinen Werbepartnern die nötigen Daten bereitzustellen, damit der Dienst angeboten werden kann.");
        german.Add("SaveAndContinue", "Speichern und fortfahren");
        german.Add("PrivacySettings", "Datenschutzeinstellungen");
        german.Add("ConsentForMoreInformation", "Weitere Informationen zu diesen Werbepartnern findest du in den Datenschutzrichtlinien der entsprechenden Partner, die in unserer Datenschutzrichtlinie verlinkt sind.");
        german.Add("OptionalVendors", "Optionale Anbieter:");
        german.Add("TermsCondition", "Nutzungsbedingungen");
        german.Add("GGWP_CMP_Title", "GGWP, Inc.");
        german.Add("GGWP_CMP_Description", "Plattform für Inhaltsmoderation und Community-Management in Spielen.");
        german.Add("GameStatus", "Spielstatus");
        german.Add("ConfirmWebSwitch", "Avakin Life wechselt in den Fenstermodus und öffnet einen Webbrowser. Willst du fortfahren?");
        german.Add("Quit", "Verlassen");
        german.Add("Update", "Aktualisieren");
        german.Add("NewAppTitle", "Neues Update verfügbar");
        german.Add("NewAppUpdate", "Es gibt aufregende Neuigkeiten: Ein neues Update ist verfügbar!\\n\\nLade bitte das neueste Update herunter, um in der wundervollen Avakin-Welt weiterzuspielen.");
        m_GermanDictionary = german;
        Dictionary<string, string> spanish = new Dictionary<string, string>();
        spanish.Add("ContinueButton", "Continuar");
        spanish.Add("ConnectionFailedInternet", "La conexión a internet no está disponible, compruebe su conexión a Internet");
        spanish.Add("ConnectionFailedWebservice", "La conexión a la Avakin servidor no está disponible, por favor verifica la conexión de red");
        spanish.Add("ConnectionFailedGameServer", "Avakin Life requiere una conexión estable a internet. Comprueba tu conexión a internet.");
        spanish.Add("ConnectionFailedAssetLoader", "Descarga Error\n\n <ASSET_FILENAME> \nno se pudo descargar, compruebe por favor su conexión de red");
        spanish.Add("FatalErrorWebservices", "Error Fatal\n\nNo se puede conectar correctamente a la Avakin Server, por favor, reinicie el juego");
        spanish.Add("ConnectionFailedTitle", "Error de conexión");
        spanish.Add("FatalErrorTitle", "Error Fatal");
        spanish.Add("Loading", "Cargando");
        spanish.Add("WelcomeAvakin", "Te damos la bienvenida a Avakin!");
        spanish.Add("ConnectionFailedSSLException", "Para continuar, compruebe que la fecha y hora del dispositivo son correctas.");
        spanish.Add("PleaseWait", "Espera...");
        spanish.Add("Maintenance", "Estamos realizando labores de mantenimiento...\n\nVuelve más tarde.");
        spanish.Add("MaintenanceEstimate", "Hora de finalización estimada:");
        spanish.Add("MaintenancePushInfo", "No te preocupes. Recibirás una notificación cuando termine el mantenimiento.");
        spanish.Add("ErrorInitialising", "La conexión a Avakin Life no está disponible temporalmente. \nComprueba el estado de tu red o @officialgame para obtener novedades del servicio.\n(<ERROR>)");
        spanish.Add("PingErrorMessage", "No se puede conectar con los servicios de Avakin Life. Comprueba tu conexión e inténtalo de nuevo. Si el problema persiste, visita https://status.example para obtener información actualizada.");
        spanish.Add("Retry", "Volver a intentar");
        spanish.Add("ExitApplication", "¿Salir del juego?");
        spanish.Add("InteractionExit", "¿Seguro que quieres salir?");
        spanish.Add("OK", "OK");
        spanish.Add("No", "No");
        spanish.Add("Yes", "Sí");
        spanish.Add("Cancel", "Cancelar");
        spanish.Add("FailedToDownload", "Error al descargar debido a: ");
        spanish.Add("Downloading", "Descargando");
        spanish.Add("Total", "Total");
        spanish.Add("Decline", "Rechazar");
        spanish.Add("Accept", "Aceptar");
        spanish.Add("VendorList", "Lista de vendedores");
        spanish.Add("VendorListUpdated", "Lista de vendedores (actualizada)");
        spanish.Add("AppsFlyer_DataShare_Checkbox_Title", "Comparte datos con los socios publicitarios de AppsFlyer");
        spanish.Add("Subscription_TermsofService", "Términos y condiciones");
        spanish.Add("Subscription_PrivacyPolicy", "Política de Privacidad");
        spanish.Add("Consent_Reject_Required", "Se necesita para jugar. Debe aceptar para continuar.");
        spanish.Add("Customise", "Personalizar");
        spanish.Add("AcceptAll", "Aceptar todo");
        spanish.Add("DenyAll", "Rechazar todo");
        spanish.Add("AcceptSharing", "¿Aceptas compartir tu información con nuestros proveedores de servicios externos de confianza?");
        spanish.Add("AdPersonalisation", "Personalización publicitaria");
        // The angle quotation marks around the menu name are ordinary characters inside the
        // literal, like the German typographic quotes. They need no escape.
        spanish.Add("AdPersonalisationDescription", "En Northbridge Studios Ltd, creamos mundos virtuales y juegos sociales para que los disfrutes. Para poder hacerlo, recopilamos, procesamos y almacenamos datos sobre ti que se utilizan para ofrecer servicios dentro del juego. Para ofrecer nuestros juegos, también podemos recopilar y compartir tus datos personales con proveedores de servicios externos de confianza, tal y como se detalla a continuación. Queremos pedirte permiso para utilizar tus datos con los siguientes fines:\n\nPuedes cambiar la configuración de privacidad o retirar tu consentimiento en cualquier momento abriendo la sección del menú «Ajustes de privacidad».\n\nProveedores esenciales:\n");
        spanish.Add("HelpshiftTitle", "Helpshift, Inc.");
        spanish.Add("HelpshiftDescription", "Utilizamos una plataforma externa llamada Helpshift para gestionar las solicitudes de asistencia de los jugadores en el juego, mejorar nuestro juego, garantizar la prevención del fraude y cumplir fines como el mantenimiento del servicio, la personalización de la experiencia del usuario, la mejora del rendimiento, la atención al cliente, la seguridad, el cumplimiento y la respuesta a consultas.");
        spanish.Add("AppsflyerTitle", "Appsflyer");
        spanish.Add("AppsFlyerDescription", "Utilizamos una plataforma externa llamada AppsFlyer para el análisis de la mercadotecnia móvil y la atribución de campañas, así como para la prevención del fraude y la mejora del servicio.");
        spanish.Add("AppsflyerAdPartnersTitle", "Socios publicitarios de AppsFlyer");
        spanish.Add("AppsflyerAdPartnersDescription", "Utilizamos una plataforma externa llamada AppsFlyer para el análisis de la mercadotecnia móvil y la atribución de campañas. AppsFlyer trabaja con varios terceros y, al dar tu consentimiento a los socios publicitarios de AppsFlyer, reconoces y aceptas que AppsFlyer puede recopilar y compartir esta información con sus socios terceros, como redes publicitarias, socios de mercadotecnia, agencias y plataformas de análisis para mejorar y optimizar las campañas de mercadotecnia. Esto puede incluir actividades de «remarketing» a través de ciertos socios publicitarios. \n\nAl dar tu consentimiento a los socios publicitarios de AppsFlyer, también aceptas que, por defecto, AppsFlyer recopile y reciba cierta información tuya con el fin de facilitar a los socios publicitarios la información necesaria para ofrecer el servicio.");
        spanish.Add("SaveAndContinue", "Guardar y continuar");
        spanish.Add("PrivacySettings", "Ajustes de privacidad");
        spanish.Add("ConsentForMoreInformation", "Para más información sobre estos socios publicitarios, consulta sus políticas de privacidad, las cuales están enlazadas dentro de nuestra política de privacidad.");
        spanish.Add("OptionalVendors", "Proveedores opcionales:");
        spanish.Add("TermsCondition", "Términos y condiciones");
        spanish.Add("GGWP_CMP_Title", "GGWP, Inc.");
        spanish.Add("GGWP_CMP_Description", "Plataforma de moderación de contenido y gestión de comunidades para juegos.");
        spanish.Add("GameStatus", "Estado del juego");
        spanish.Add("ConfirmWebSwitch", "Avakin Life cambiará al modo ventana y abrirá un navegador web. ¿Quieres continuar?");
        spanish.Add("Quit", "Salir");
        spanish.Add("Update", "Actualización");
        spanish.Add("NewAppTitle", "Nueva actualización disponible");
        spanish.Add("NewAppUpdate", "¡Buenas noticias, hay una nueva actualización disponible!\\n\\nPara seguir jugando en el maravilloso mundo de Avakin, descarga la última actualización.");
        m_SpanishDictionary = spanish;
        Dictionary<string, string> russian = new Dictionary<string, string>();
        // The Cyrillic text is UTF-16 in memory like every other value. Length and width measured
        // on it are counted per code unit, not per byte in the source file.
        russian.Add("ContinueButton", "Продолжить");
        // Opens with its own heading line followed by two line-feeds, like the Japanese table's
        // entry, whereas the English value is a single sentence. Code that shows this key gets the
        // heading and the body as one string with the breaks inside it.
        russian.Add("ConnectionFailedInternet", "Не удалось соединения\n\n Подключение к Интернету в данный момент недоступен, пожалуйста, проверьте ваше интернет-соединение");
        russian.Add("ConnectionFailedWebservice", "Не удалось соединения\n\nПодключение к Avakin сервер недоступен, пожалуйста, проверьте подключение к сети");
        russian.Add("ConnectionFailedGameServer", "Для Avakin Life нужно стабильное подключение к Интернету. Пожалуйста, проверьте подключение к Интернету.");
        russian.Add("ConnectionFailedAssetLoader", "Скачать удалось\n\n <ASSET_FILENAME> \nне могли быть загружены, Пожалуйста, проверьте подключение к сети");
        russian.Add("FatalErrorWebservices", "Фатальная ошибка\n\nНевозможно правильно подключиться к Avakin сервере, Пожалуйста, перезапустите игру");
        russian.Add("ConnectionFailedTitle", "Не удалось соединения");
        russian.Add("FatalErrorTitle", "Фатальная ошибка");
        russian.Add("Loading", "Загрузка");
        russian.Add("WelcomeAvakin", "Добро пожаловать в Avakin!");
        russian.Add("ConnectionFailedSSLException", "Чтобы продолжить, пожалуйста, убедитесь, что ваша дата и время устройства корректны.");
        russian.Add("PleaseWait", "Подождите...");
        russian.Add("Maintenance", "На данный момент мы отключены на техническое обслуживание...\n\nПожалуйста, зайдите позже!");
        russian.Add("MaintenanceEstimate", "Примерное время окончания:");
        russian.Add("MaintenancePushInfo", "Не волнуйтесь, по завершении технических работ вы получите уведомление.");
        russian.Add("ErrorInitialising", "Подключение к Avakin Life временно недоступно\nПроверьте свое подключение к сети или информацию о статусе сервиса на @officialgame\n(<ERROR>)");
        russian.Add("PingErrorMessage", "Не удаётся подключиться к сервисам Avakin Life. Проверьте ваше соединение и повторите попытку. Если проблема не исчезнет, посетите сайт https://status.example для получения обновлений.");
        russian.Add("Retry", "Попробовать еще");
        russian.Add("ExitApplication", "Выйти из игры?");
        russian.Add("InteractionExit", "Вы уверены, что хотите выйти?");
        russian.Add("OK", "OK");
        russian.Add("No", "Нет");
        russian.Add("Yes", "Да");
        russian.Add("Cancel", "Отменить");
        russian.Add("FailedToDownload", "Не удалось загрузить из-за: ");
        russian.Add("Downloading", "загрузка");
        russian.Add("Total", "Всего");
        russian.Add("Decline", "Отклонить");
        russian.Add("Accept", "Принять");
        russian.Add("VendorList", "Список поставщиков");
        russian.Add("VendorListUpdated", "Список поставщиков (обновлен)");
        russian.Add("AppsFlyer_DataShare_Checkbox_Title", "Поделиться данными с рекламными партнерами AppsFlyer");
        russian.Add("Subscription_TermsofService", "Условия использования");
        russian.Add("Subscription_PrivacyPolicy", "Политика конфиденциальности");
        russian.Add("Consent_Reject_Required", "Это необходимо для игры. Вы должны согласиться с этим для продолжения.");
        russian.Add("Customise", "Настройка");
        russian.Add("AcceptAll", "Принять все");
        russian.Add("DenyAll", "Запретить все");
        russian.Add("AcceptSharing", "Согласны ли вы делиться вашей информацией с нашими доверенными сторонними поставщиками услуг?");
        russian.Add("AdPersonalisation", "Персонализация рекламы");
        russian.Add("AdPersonalisationDescription", "В Northbridge Studios Ltd мы создаем виртуальные миры и социальные игры для вашего удовольствия. Чтобы помочь нам в этом, мы собираем, обрабатываем и храним данные о вас, которые используются для предоставления услуг в игре. Для предоставления наших игр мы также можем собирать и передавать ваши персональные данные доверенным сторонним поставщикам услуг, как подробно описано ниже. Мы просим вас дать разрешение на использование ваших данных в следующих целях:\n\nВы можете изменить настройки конфиденциальности или отозвать свое согласие в любое время, открыв пункт меню «Настройки конфиденциальности». \n\nОсновные поставщики:\n");
        russian.Add("HelpshiftTitle", "Helpshift, Inc.");
        russian.Add("HelpshiftDescription", "Мы используем стороннюю платформу Helpshift для управления запросами поддержки игроков в игре, улучшения нашей игры, предотвращения мошенничества и выполнения таких задач, как сервисное обслуживание, персонализация пользовательского опыта, повышение производительности, поддержка клиентов, безопасность, соответствие требованиям и реагирование на запросы.");
        russian.Add("AppsflyerTitle", "Appsflyer");
        russian.Add("AppsFlyerDescription", "Мы используем стороннюю платформу Appsflyer для аналитики мобильного маркетинга и атрибуции кампаний, а также для предотвращения мошенничества и улучшения обслуживания.");
        russian.Add("AppsflyerAdPartnersTitle", "Рекламные партнеры Appsflyer");
        russian.Add("AppsflyerAdPartnersDescription", "Мы используем стороннюю платформу Appsflyer для аналитики мобильного маркетинга и атрибуции кампаний. Appsflyer сотрудничает с различными третьими сторонами, и, давая согласие рекламным партнерам Appsflyer, вы признаете и соглашаетесь с тем, что Appsflyer может собирать и передавать эту информацию своим сторонним партнерам, таким как рекламные сети, маркетинговые партнеры, агентства и аналитические платформы, для улучшения и оптимизации маркетинговых кампаний. Это может включать ремаркетинговую деятельность через избранных рекламных партнеров. \\n\\n Предоставляя свое согласие рекламным партнерам Appsflyer, вы также соглашаетесь с тем, что по умолчанию даете согласие на сбор и получение Appsflyer определенной информации от вас с целью предоставления рекламным партнерам необходимой информации для оказания услуг.");
        russian.Add("SaveAndContinue", "Сохранить и продолжить");
        russian.Add("PrivacySettings", "Настройки конфиденциальности");
        russian.Add("ConsentForMoreInformation", "Для получения более подробной информации об этих рекламных партнерах, пожалуйста, ознакомьтесь с их политиками конфиденциальности, ссылки на которые приведены в нашей политике конфиденциальности.");
        russian.Add("OptionalVendors", "Опциональные торговцы:");
        russian.Add("TermsCondition", "Правила и условия пользования");
        russian.Add("GGWP_CMP_Title", "GGWP, Inc.");
        russian.Add("GGWP_CMP_Description", "Платформа для модерации контента и управления сообществом в играх.");
        russian.Add("GameStatus", "Статус игры");
        russian.Add("ConfirmWebSwitch", "Avakin Life перейдет в оконный режим и откроет веб-браузер. Хочешь продолжить?");
        russian.Add("Quit", "Выйти");
        russian.Add("Update", "Обновление");
        russian.Add("NewAppTitle", "Доступно новое обновление");
        russian.Add("NewAppUpdate", "Хорошая новость! Доступно новое обновление!\\n\\nДля продолжения игры в замечательном мире Avakin, пожалуйста, загрузите последние обновления.");
        m_RussianDictionary = russian;
        Dictionary<string, string> japanese = new Dictionary<string, string>();
        // Japanese values use full-width punctuation such as the full-width exclamation and
        // question marks. These are separate characters from their ASCII look-alikes, so a search
        // for an ASCII "?" would not find them.
        japanese.Add("ContinueButton", "続ける");
        japanese.Add("ConnectionFailedInternet", "接続に失敗しました\n\nインターネットへの接続は現在使用できません、あなたのインターネット接続を確認してください");
        japanese.Add("ConnectionFailedWebservice", "接続に失敗しました\n\nAvakinサーバへの接続は現在使用できません、ネットワーク接続を確認してください");
        japanese.Add("ConnectionFailedGameServer", "Avakin Life をお楽しみいただくには、安定したインターネット接続が必要です。インターネット接続をご確認ください。");
        japanese.Add("ConnectionFailedAssetLoader", "失敗した、\n\n<ASSET_FILENAME>\nのをダウンロードすることができなかったのダウンロード、ネットワーク接続を確認してください");
        japanese.Add("FatalErrorWebservices", "致命的なエラー\n\n正しくAvakinサーバーに接続できません、ゲームを再起動してください");
        japanese.Add("ConnectionFailedTitle", "接続に失敗しました");
        japanese.Add("FatalErrorTitle", "致命的なエラー");
        japanese.Add("Loading", "ロード中");
        japanese.Add("WelcomeAvakin", "Avakinへようこそ！");
        japanese.Add("ConnectionFailedSSLException", "続行するには、お使いのデバイスの日付と時刻が正しいことを確認してください。");
        japanese.Add("PleaseWait", "しばらくお待ちください...");
        japanese.Add("Maintenance", "現在メンテナンス中のため、しばらくの間ご利用いただけません。\n\nもうしばらくお待ちください。");
        japanese.Add("MaintenanceEstimate", "予想修了時刻:");
        japanese.Add("MaintenancePushInfo", "ご心配なく。メンテナンスが終了したら通知が届きます。");
        japanese.Add("ErrorInitialising", "Avakin Life への接続は現在切断されています\nあなたのネットワーク状況を確認、あるいは @officialgame にてサービスアップデートをご確認ください\n(<ERROR>)");
        japanese.Add("PingErrorMessage", "Avakin Lifeのサービスに接続できません。接続状況を確認してから、もう一度お試しください。問題が解決しない場合は、https://status.example にアクセスして、最新情報をご確認ください。");
        japanese.Add("Retry", "再トライ");
        japanese.Add("ExitApplication", "ゲームを終了しますか？");
        japanese.Add("InteractionExit", "終了してもよろしいですか？");
        japanese.Add("OK", "OK");
        japanese.Add("No", "いいえ");
        japanese.Add("Yes", "はい");
        japanese.Add("Cancel", "キャンセル");
        japanese.Add("FailedToDownload", "次の理由により、ダウンロードに失敗しました: ");
        japanese.Add("Downloading", "読み込み中");
        japanese.Add("Total", "合計");
        japanese.Add("Decline", "拒否");
        japanese.Add("Accept", "了解");
        japanese.Add("VendorList", "ベンダーリスト");
        japanese.Add("VendorListUpdated", "ベンダーリスト（更新済み）");
        japanese.Add("AppsFlyer_DataShare_Checkbox_Title", "AppsFlyerの広告パートナーとデータを共有する");
        japanese.Add("Subscription_TermsofService", "サービス利用規約");
        japanese.Add("Subscription_PrivacyPolicy", "個人情報保護方針");
        japanese.Add("Consent_Reject_Required", "ゲームをプレイするために必要です。 続けるには承認する必要があります");
        japanese.Add("Customise", "カスタマイズ");
        japanese.Add("AcceptAll", "すべて承認");
        japanese.Add("DenyAll", "すべて拒否");
        japanese.Add("AcceptSharing", "お客様の情報を信頼できるサードパーティ・サービスプロバイダーと共有することを承認しますか？");
        japanese.Add("AdPersonalisation", "広告パーソナライズ");
        japanese.Add("AdPersonalisationDescription", "Northbridge Studios Ltdは、バーチャルワールドやソーシャルゲームを作成し、お客様に楽しんでいただいております。その活動に役立てるため、当社はゲーム内でサービスを提供するために使用されるお客様のデータを収集、処理、保存します。ゲームを提供するために、当社は以下に詳述する信頼できるサードパーティ・サービスプロバイダーとお客様の個人データを収集および共有することもあります。以下の目的でお客様のデータを使用することを許可していただきますよう、お願いします：\n\nプライバシー設定の変更または同意の取り消しは、メニューの「プライバシー設定」からいつでも行うことができます。\n\n必須ベンダー：\n");
        japanese.Add("HelpshiftTitle", "Helpshift, Inc.");
        japanese.Add("HelpshiftDescription", "当社はサードパーティのプラットフォーム「Helpshift」を使用して、ゲーム内におけるプレイヤーからのサポート要請の管理、ゲームの改善、不正行為の確実な防止を行うほか、サービスのメンテナンス、ユーザー体験のパーソナライズ、パフォーマンスの向上、カスタマーサポート、セキュリティ、コンプライアンス、お問い合わせ対応などの目的を達成します。");
        japanese.Add("AppsflyerTitle", "Appsflyer");
        japanese.Add("AppsFlyerDescription", "当社はサードパーティのプラットフォーム「AppsFlyer」を使用して、モバイルマーケティング分析やキャンペーンのアトリビューションのほか、不正行為の防止やサービスの改善を行います。");
        japanese.Add("AppsflyerAdPartnersTitle", "Appsflyer広告パートナー");
        japanese.Add("AppsflyerAdPartnersDescription", "当社はサードパーティのプラットフォーム「AppsFlyer」を使用して、モバイルマーケティング分析やキャンペーンのアトリビューションを行っています。Appsflyerはさまざまなサードパーティと連携しており、お客様はAppsflyer広告パートナーに同意することによって、Appsflyerがマーケティングキャンペーンの強化および最適化のために、広告ネットワーク、マーケティングパートナー、代理店、分析プラットフォームなどのサードパーティ・パートナーとこの情報を収集および共有する可能性があることを認め、それに同意するものとします。これには、選ばれた広告パートナーを通じた再マーケティング活動が含まれる場合があります。\n\nお客様はAppsflyer広告パートナーに同意することにより、Appsflyerがサービスの円滑化に必要な情報を広告パートナーに提供するために、お客様から特定の情報を収集および受領することを承諾することにも、デフォルトで同意するものとします。");
        japanese.Add("SaveAndContinue", "保存して続ける");
        japanese.Add("PrivacySettings", "プライバシー設定");
        japanese.Add("ConsentForMoreInformation", "これらの広告パートナーの詳細については、当社のプライバシーポリシー内でリンクされているプライバシーポリシーを参照してください。");
        japanese.Add("OptionalVendors", "オプションのベンダー：");
        japanese.Add("TermsCondition", "利用規約");
        japanese.Add("GGWP_CMP_Title", "GGWP社");
        japanese.Add("GGWP_CMP_Description", "ゲーム向けコンテンツモデレーションおよびコミュニティ管理プラットフォーム");
        japanese.Add("GameStatus", "ゲームステータス");
        japanese.Add("ConfirmWebSwitch", "Avakin Lifeはウィンドウモードに切り替わり、Webブラウザを開きます。このまま続けますか？");
        japanese.Add("Quit", "やめる");
        japanese.Add("Update", "アップデート");
        japanese.Add("NewAppTitle", "新しいアップデートが利用可能です");
        // Ends with a trailing space after the last sentence. Values keep whitespace exactly as
        // typed, so that space is part of what is displayed and measured.
        japanese.Add("NewAppUpdate", "嬉しいお知らせです。 新しい更新版が利用可能となりました！\\n\\nすばらしいAvakinの世界を引き続きお楽しみ頂くために、最新版をダウンロードしてください。 ");
        m_JapaneseDictionary = japanese;
        Dictionary<string, string> korean = new Dictionary<string, string>();
        // Korean block, built like the others. Korean text is stored as precomposed syllables as
        // typed in the source, and nothing here normalises them.
        korean.Add("ContinueButton", "계속");
        korean.Add("ConnectionFailedInternet", "인터넷에 연결은 현재 사용할 인터넷 연결을 확인하세요");
        korean.Add("ConnectionFailedWebservice", "현재 Avakin 서버에 연결할 수 없습니다. 네트워크 연결을 확인하십시오.");
        korean.Add("ConnectionFailedGameServer", "Avakin Life 는 안정적인 인터넷 연결이 필요합니다. 인터넷 연결을 확인하세요.");
        korean.Add("ConnectionFailedAssetLoader", "다운로드 실패\n\n자산 <ASSET_FILENAME>\n네트워크 연결을 확인하시기 바랍니다 다운로드 할 수 없습니다");
        korean.Add("FatalErrorWebservices", "치명적 오류\n\n제대로 Avakin 서버에 연결할 수 없습니다, 게임을 다시 시작하십시오");
        korean.Add("ConnectionFailedTitle", "연결 실패");
        korean.Add("FatalErrorTitle", "치명적 오류");
        korean.Add("Loading", "로드");
        korean.Add("WelcomeAvakin", "Avakin에 오신 것을 환영합니다!");
        korean.Add("ConnectionFailedSSLException", "계속하려면, 장치 날짜와 시간이 정확한지 확인하십시오.");
        korean.Add("PleaseWait", "잠시 기다려주세요.");
        korean.Add("Maintenance", "현재 점검 중이므로 서비스를 이용할 수 없습니다.\n\n나중에 다시 방문해 주세요!");
        korean.Add("MaintenanceEstimate", "예상 종료 시간:");
        korean.Add("MaintenancePushInfo", "걱정 마세요, 점검이 끝나면 알림을 받게 됩니다.");
        korean.Add("ErrorInitialising", "Avakin Life에 일시적으로 연결할 수 없습니다. \n네트워크 상태를 확인하거나 서비스 업데이트를 위해 @officialgame을 확인하십시오. \n(<ERROR>)");
        korean.Add("PingErrorMessage", "Avakin Life 서비스에 연결할 수 없습니다. 인터넷 연결 상태를 확인한 후 다시 시도해 주세요. 문제가 계속되면 https://status.example에서 최신 정보를 확인하세요.");
        korean.Add("Retry", "재시도");
        korean.Add("ExitApplication", "게임을 종료할까요?");
        korean.Add("InteractionExit", "정말 종료할까요?");
        korean.Add("OK", "OK");
        korean.Add("No", "아니요");
        korean.Add("Yes", "예");
        korean.Add("Cancel", "취소");
        korean.Add("FailedToDownload", "다음으로 인해 다운로드에 실패했습니다. ");
        korean.Add("Downloading", "다운로드 중");
        korean.Add("Total", "총");
        korean.Add("Decline", "거절");
        korean.Add("Accept", "수락");
        korean.Add("VendorList", "공급업체 목록");
        korean.Add("VendorListUpdated", "공급업체 목록(업데이트됨)");
        korean.Add("AppsFlyer_DataShare_Checkbox_Title", "AppsFlyer 광고 파트너와 데이터 공유");
        korean.Add("Subscription_TermsofService", "서비스 약관");
        korean.Add("Subscription_PrivacyPolicy", "개인 정보 보호 정채");
        korean.Add("Consent_Reject_Required", "게임 진행에 꼭 필요한 요건입니다. 계속 플레이하길 원하시면, 꼭 동의하셔야 합니다.");
        korean.Add("Customise", "커스터마이즈");
        korean.Add("AcceptAll", "모두 수락");
        korean.Add("DenyAll", "모두 거부");
        korean.Add("AcceptSharing", "신뢰할 수 있는 제3자 서비스 제공업체와 귀하의 정보를 공유하는 데 동의하십니까?");
        korean.Add("AdPersonalisation", "광고 개인화");
        korean.Add("AdPersonalisationDescription", "Northbridge Studios Ltd는 플레이어가 즐길 수 있는 가상 세계와 소셜 게임을 개발합니다. 당사는 이를 위해 귀하의 정보를 수집, 처리, 저장하여 게임 내에서 서비스를 제공하는 데 활용합니다. 또한, 게임을 운영하기 위해 귀하의 개인정보를 수집하고 이를 아래에 명시된 제3자 서비스 제공업체와 공유할 수 있습니다. 당사는 귀하의 동의하에 다음과 같은 목적으로 개인정보를 활용하고자 합니다.\n\n언제든지 개인정보 보호 설정 메뉴에서 설정을 변경하거나 동의를 철회하실 수 있습니다.\n\n필수 서비스 제공업체:\n");
        korean.Add("HelpshiftTitle", "Helpshift, Inc.");
        korean.Add("HelpshiftDescription", "당사는 Helpshift라는 제3자 플랫폼을 활용하여 게임 내에서 플레이어 지원 요청을 관리합니다. 이를 통해 게임을 개선하고, 사기 행위를 방지하며, 서비스 유지보수, 사용자 경험 개인화, 성능 개선, 고객 지원, 보안, 규정 준수, 문의 응답 등을 수행합니다.");
        korean.Add("AppsflyerTitle", "Appsflyer");
        korean.Add("AppsFlyerDescription", "당사는 Appsflyer라는 제3자 플랫폼을 활용하여 모바일 마케팅 분석과 캠페인 어트리뷰션 분석을 수행하고 사기 행위를 방지하며 서비스를 개선합니다.");
        korean.Add("AppsflyerAdPartnersTitle", "Appsflyer 광고 파트너");
        korean.Add("AppsflyerAdPartnersDescription", "당사는 Appsflyer라는 제3자 플랫폼을 활용하여 모바일 마케팅 분석과 캠페인 어트리뷰션(기여도) 분석을 수행합니다. Appsflyer는 다양한 제3자와 협력하며, 귀하가 Appsflyer 광고 파트너와의 정보 공유에 동의할 경우, Appsflyer가 마케팅 캠페인을 개선하고 최적화하기 위해 해당 정보를 수집하고 이를 광고 네트워크, 마케팅 파트너, 에이전시, 분석 플랫폼 등의 제3자 파트너와 공유할 수 있다는 사실에 동의하는 것으로 간주합니다. 여기에는 선택된 광고 파트너를 통한 리마케팅 활동이 포함될 수 있습니다. \n\n또한, Appsflyer 광고 파트너와의 정보 공유에 동의할 경우, 귀하는 자동으로 Appsflyer가 귀하로부터 특정 정보를 수집 및 수신하여 서비스를 원활히 제공하는 데 필요한 정보를 광고 파트너에게 제공하는 데 동의하는 것으로 간주합니다.");
        korean.Add("SaveAndContinue", "저장 후 계속 진행");
        korean.Add("PrivacySettings", "개인정보 보호 설정");
        korean.Add("ConsentForMoreInformation", "광고 파트너에 대한 자세한 정보는 당사의 개인정보 처리방침에 링크된 각 광고 파트너의 개인정보 처리방침을 참고하시길 바랍니다.");
        korean.Add("OptionalVendors", "선택 서비스 제공업체:");
        korean.Add("TermsCondition", "이용 약관 및 조건");
        korean.Add("GGWP_CMP_Title", "GGWP 주식회사");
        korean.Add("GGWP_CMP_Description", "게임 콘텐츠 검열 및 커뮤니티 관리 플랫폼.");
        korean.Add("GameStatus", "게임 상태");
        korean.Add("ConfirmWebSwitch", "Avakin Life가 창 모드로 전환되어 웹 브라우저에서 열립니다. 계속 진행하시겠습니까?");
        korean.Add("Quit", "종료");
        korean.Add("Update", "업데이트");
        korean.Add("NewAppTitle", "새 업데이트를 사용할 수 있습니다");
        korean.Add("NewAppUpdate", "기쁜 소식입니다.  새로운 업데이트가 나왔습니다!\\n\\n멋진 Avakin 세계에서 계속 플레이하려면 최신 업데이트를 꼭 다운로드해 주세요. ");
        m_KoreanDictionary = korean;
        Dictionary<string, string> portuguese = new Dictionary<string, string>();
        // Portuguese block, following the same order of keys as the English table. When a new key
        // is added, keeping that order makes it easy to compare tables side by side, since the
        // dictionaries themselves do not depend on it.
        portuguese.Add("ContinueButton", "Continuar");
        portuguese.Add("ConnectionFailedInternet", "A conexão com a internet está indisponível no momento, por favor, verifique sua conexão de internet");
        portuguese.Add("ConnectionFailedWebservice", "A conexão com o servidor Avakin está indisponível no momento, por favor, verifique sua conexão de rede");
        portuguese.Add("ConnectionFailedGameServer", "O Avakin Life precisa de uma conexão estável de internet. Verifique a conexão de internet.");
        portuguese.Add("ConnectionFailedAssetLoader", "Falha no download\n\nAtivos <ASSET_FILENAME>\nnão poderia ser baixado, por favor, verifique sua conexão de rede");
        portuguese.Add("FatalErrorWebservices", "Erro fatal\n\nNão é possível conectar corretamente à Avakin Server, por favor reinicie o jogo");
        portuguese.Add("ConnectionFailedTitle", "Falha na conexão");
        portuguese.Add("FatalErrorTitle", "Erro fatal");
        portuguese.Add("Loading", "Carregamento");
        portuguese.Add("WelcomeAvakin", "Bem-vindo ao Avakin!");
        portuguese.Add("ConnectionFailedSSLException", "Para continuar, verifique se a sua data e hora do dispositivo estão correctas.");
        portuguese.Add("PleaseWait", "Por favor, aguarde...");
        portuguese.Add("Maintenance", "Estamos em manutenção no momento...\n\nTente novamente depois!");
        portuguese.Add("MaintenanceEstimate", "Hora de término esperada:");
        portuguese.Add("MaintenancePushInfo", "Não se preocupe, você receberá uma notificação quando a manutenção terminar.");
        portuguese.Add("ErrorInitialising", "A conexão com Avakin Life está temporariamente indisponível \nVerifique o estado de sua rede ou @officialgame para atualizações de serviço \n(<ERROR>)");
        portuguese.Add("PingErrorMessage", "Não foi possível conectar-se aos serviços do Avakin Life. Verifique sua conexão e tente novamente. Se o problema persistir, acesse https://status.example para obter atualizações.");
        portuguese.Add("Retry", "Tentar novamente");
        portuguese.Add("ExitApplication", "Sair do jogo?");
        portuguese.Add("InteractionExit", "Tem certeza que deseja sair?");
        portuguese.Add("OK", "OK");
        portuguese.Add("No", "Não");
        portuguese.Add("Yes", "Sim");
        portuguese.Add("Cancel", "Cancelar");
        portuguese.Add("FailedToDownload", "Falha ao baixar devido a: ");
        portuguese.Add("Downloading", "Baixando");
        portuguese.Add("Total", "Total");
        portuguese.Add("Decline", "Rejeitar");
        portuguese.Add("Accept", "Aceitar");
        portuguese.Add("VendorList", "Lista de fornecedores");
        portuguese.Add("VendorListUpdated", "Lista de fornecedores (atualizada)");
        portuguese.Add("AppsFlyer_DataShare_Checkbox_Title", "Compartilhar dados com parceiros de anúncios da AppsFlyer");
        portuguese.Add("Subscription_TermsofService", "Termos de Serviço");
        portuguese.Add("Subscription_PrivacyPolicy", "Política de Privacidade");
        portuguese.Add("Consent_Reject_Required", "Isso é necessário para jogar o jogo. Você deve aceitar para continuar.");
        portuguese.Add("Customise", "Personalizar");
        portuguese.Add("AcceptAll", "Aceitar tudo");
        portuguese.Add("DenyAll", "Recusar tudo");
        portuguese.Add("AcceptSharing", "Aceita compartilhar suas informações com nossos provedores de serviços terceirizados confiáveis?");
        portuguese.Add("AdPersonalisation", "Personalização de anúncios");
        portuguese.Add("AdPersonalisationDescription", "Na Northbridge Studios Ltd, criamos mundos virtuais e jogos sociais para você aproveitar. Para ajudar a fazer isso, coletamos, processamos e armazenamos dados sobre você que são usados para fornecer serviços dentro do jogo. Para entregar nossos Jogos, também podemos coletar e compartilhar seus dados pessoais com provedores de serviços terceirizados confiáveis, conforme detalhado abaixo. Gostaríamos de solicitar sua permissão para usar seus dados para os seguintes propósitos:\n\nVocê pode alterar suas configurações de privacidade ou retirar seu consentimento a qualquer momento acessando o menu Configurações de privacidade.\n\nFornecedores essenciais:\n");
        portuguese.Add("HelpshiftTitle", "Helpshift, Inc.");
        portuguese.Add("HelpshiftDescription", "Utilizamos uma plataforma terceirizada chamada Helpshift para gerenciar solicitações de suporte dos jogadores no jogo, melhorar nosso jogo, garantir a prevenção de fraudes e cumprir finalidades como manutenção do serviço, personalização da experiência do usuário, melhoria de desempenho, suporte ao cliente, segurança, conformidade e resposta a solicitações.");
        portuguese.Add("AppsflyerTitle", "Appsflyer");
        portuguese.Add("AppsFlyerDescription", "Utilizamos uma plataforma terceirizada chamada Appsflyer para análise de marketing móvel e atribuição de campanhas, bem como para prevenção de fraudes e melhoria dos serviços.");
        portuguese.Add("AppsflyerAdPartnersTitle", "Parceiros de anúncios da Appsflyer");
        portuguese.Add("AppsflyerAdPartnersDescription", "Utilizamos uma plataforma terceirizada chamada Appsflyer para análise de marketing móvel e atribuição de campanhas. A Appsflyer trabalha com diversas outras partes, e ao fornecer seu consentimento aos parceiros de anúncios da Appsflyer, você reconhece e concorda que a Appsflyer pode coletar e compartilhar essas informações com seus parceiros terceirizados, como redes de anúncios, parceiros de marketing, agências e plataformas de análise, para aprimorar e otimizar campanhas de marketing. Isso pode incluir atividades de remarketing por meio de parceiros de anúncios selecionados. \n\nAo fornecer seu consentimento aos parceiros de anúncios da Appsflyer, você também concorda que, por padrão, está autorizando a Appsflyer a coletar e receber determinadas informações suas para fornecer aos parceiros de anúncios os dados necessários para viabilizar o serviço.");
        portuguese.Add("SaveAndContinue", "Salvar e continuar");
        portuguese.Add("PrivacySettings", "Configurações de privacidade");
        portuguese.Add("ConsentForMoreInformation", "Para mais informações sobre esses parceiros de anúncios, consulte suas Políticas de Privacidade, que estão vinculadas em nossa Política de Privacidade.");
        portuguese.Add("OptionalVendors", "Fornecedores opcionais:");
        portuguese.Add("TermsCondition", "Termos e Condições");
        portuguese.Add("GGWP_CMP_Title", "GGWP, Inc.");
        portuguese.Add("GGWP_CMP_Description", "Plataforma de moderação de conteúdo e gestão de comunidades para jogos.");
        portuguese.Add("GameStatus", "Status do jogo");
        portuguese.Add("ConfirmWebSwitch", "Avakin Life mudará para o modo janela e abrirá um navegador da Web. Deseja continuar?");
        portuguese.Add("Quit", "Abandonar");
        portuguese.Add("Update", "Atualização");
        portuguese.Add("NewAppTitle", "Nova atualização disponível");
        portuguese.Add("NewAppUpdate", "Boas notícias: uma nova atualização está disponível!\\n\\nBaixe-a para continuar a experimentar o incrível mundo de Avakin.");
        m_PortugueseDictionary = portuguese;
        Dictionary<string, string> indonesian = new Dictionary<string, string>();
        // Indonesian block. It is the last table built, so a failure in any earlier block means
        // this one is never assigned.
        indonesian.Add("ContinueButton", "Lanjutkan");
        indonesian.Add("ConnectionFailedInternet", "Koneksi ke internet saat ini tidak tersedia, silahkan cek koneksi internet Anda");
        indonesian.Add("ConnectionFailedWebservice", "Koneksi ke Avakin Server saat ini tidak tersedia, silakan periksa koneksi jaringan Anda");
        indonesian.Add("ConnectionFailedGameServer", "Avakin Life memerlukan koneksi internet yang stabil. Periksa koneksi internet kamu.");
        indonesian.Add("ConnectionFailedAssetLoader", "Download Gagal\n\nAsset <ASSET_FILENAME>\ntidak bisa di-download, silakan periksa koneksi jaringan Anda");
        indonesian.Add("FatalErrorWebservices", "Kesalahan fatal\n\nTidak dapat benar terhubung ke Avakin Server, silakan restart permainan");
        indonesian.Add("ConnectionFailedTitle", "Koneksi gagal");
        indonesian.Add("FatalErrorTitle", "Kesalahan fatal");
        indonesian.Add("Loading", "Pemuatan");
        indonesian.Add("WelcomeAvakin", "Selamat Datang di Avakin!");
        indonesian.Add("ConnectionFailedSSLException", "Untuk melanjutkan, pastikan tanggal dan waktu perangkat Anda.");
        indonesian.Add("PleaseWait", "Mohon tunggu...");
        indonesian.Add("Maintenance", "Kami sedang tidak aktif sehubungan adanya pemeliharaan...\n\nSilakan kembali lagi nanti!");
        indonesian.Add("MaintenanceEstimate", "Waktu akhir perkiraan:");
        indonesian.Add("MaintenancePushInfo", "Jangan khawatir, Anda akan mendapat pemberitahuan saat perawatan selesai.");
        indonesian.Add("ErrorInitialising", "Koneksi ke Avakin Life untuk sementara tidak tersedia\nPeriksa status jaringan Anda atau @officialgame untuk informasi terbaru seputar layanan\n(<ERROR>)");
        indonesian.Add("PingErrorMessage", "Tidak bisa terhubung ke layanan Avakin Life. Periksa koneksimu dan coba lagi. Jika masalah berlanjut, kunjungi https://status.example untuk pembaruan.");
        indonesian.Add("Retry", "Coba lagi");
        indonesian.Add("ExitApplication", "Keluar dari permainan?");
        indonesian.Add("InteractionExit", "Yakin ingin meninggalkan?");
        indonesian.Add("OK", "OK");
        indonesian.Add("No", "Tidak");
        indonesian.Add("Yes", "Ya");
        indonesian.Add("Cancel", "Batalkan");
        indonesian.Add("FailedToDownload", "Gagal mengunduh karena: ");
        indonesian.Add("Downloading", "Mengunduh");
        indonesian.Add("Total", "Total");
        indonesian.Add("Decline", "Tolak");
        indonesian.Add("Accept", "Terima");
        indonesian.Add("VendorList", "Daftar Penjual");
        indonesian.Add("VendorListUpdated", "Daftar Penjual (Diperbarui)");
        indonesian.Add("AppsFlyer_DataShare_Checkbox_Title", "Berbagi Data dengan Mitra Iklan AppsFlyer");
        indonesian.Add("Subscription_TermsofService", "Ketentuan Layanan");
        indonesian.Add("Subscription_PrivacyPolicy", "Kebijakan Privasi");
        indonesian.Add("Consent_Reject_Required", "Ini diperlukan untuk bermain. Anda harus menerima untuk melanjutkan.");
        indonesian.Add("Customise", "Sesuaikan");
        indonesian.Add("AcceptAll", "Izinkan Semua");
        indonesian.Add("DenyAll", "Tolak Semua");
        indonesian.Add("AcceptSharing", "Izinkan berbagi informasi Anda dengan penyedia layanan pihak ketiga terpercaya kami?");
        indonesian.Add("AdPersonalisation", "Personalisasi Iklan");
        indonesian.Add("AdPersonalisationDescription", "Di Northbridge Studios Ltd, kami menciptakan dunia virtual dan permainan sosial untuk Anda nikmati. Untuk membantu kami dalam hal ini, kami mengumpulkan, memproses, dan menyimpan data tentang Anda yang digunakan untuk menyediakan layanan dalam permainan. Untuk menyajikan Game kami, kami juga dapat mengumpulkan dan membagikan data pribadi Anda dengan penyedia layanan pihak ketiga terpercaya seperti yang dijelaskan di bawah ini. Kami ingin meminta izin Anda untuk menggunakan data Anda untuk tujuan berikut:\n\nAnda dapat mengubah pengaturan privasi atau menarik persetujuan Anda kapan saja dengan membuka menu Pengaturan Privasi.\n\nVendor Penting:\n");
        indonesian.Add("HelpshiftTitle", "Helpshift, Inc.");
        indonesian.Add("HelpshiftDescription", "Kami menggunakan platform pihak ketiga bernama Helpshift untuk mengelola permintaan dukungan pemain dalam game, guna meningkatkan kualitas permainan kami, mencegah penipuan, serta memenuhi tujuan seperti pemeliharaan layanan, personalisasi pengalaman pengguna, peningkatan kinerja, dukungan pelanggan, keamanan, kepatuhan, dan menanggapi pertanyaan.");
        indonesian.Add("AppsflyerTitle", "Appsflyer");
        indonesian.Add("AppsFlyerDescription", "Kami menggunakan platform pihak ketiga bernama Appsflyer untuk analitik pemasaran seluler dan atribusi kampanye, serta pencegahan penipuan dan peningkatan layanan.");
        indonesian.Add("AppsflyerAdPartnersTitle", "Mitra Iklan Appsflyer");
        indonesian.Add("AppsflyerAdPartnersDescription", "Kami menggunakan platform pihak ketiga bernama Appsflyer untuk analisis pemasaran seluler dan atribusi kampanye. Appsflyer bekerja sama dengan berbagai pihak ketiga, dan dengan menyetujui Mitra Iklan Appsflyer, Anda mengakui dan menyetujui bahwa Appsflyer dapat mengumpulkan dan membagikan informasi ini kepada mitra pihak ketiganya, seperti jaringan iklan, mitra pemasaran, agensi, dan platform analitik untuk meningkatkan dan mengoptimalkan kampanye pemasaran. Ini dapat mencakup aktivitas penargetan ulang (re-marketing) melalui mitra iklan terpilih. \n\nDengan memberikan persetujuan Anda kepada Mitra Iklan Appsflyer, Anda juga menyetujui bahwa, secara default, Appsflyer dapat mengumpulkan dan menerima informasi tertentu dari Anda untuk memberikan data yang diperlukan kepada Mitra Iklan guna memfasilitasi layanan ini.");
        indonesian.Add("SaveAndContinue", "Simpan dan Lanjutkan");
        indonesian.Add("PrivacySettings", "Pengaturan Privasi");
        indonesian.Add("ConsentForMoreInformation", "Untuk informasi lebih lanjut tentang Mitra Iklan ini, silakan merujuk pada Kebijakan Privasi mereka, yang tertaut dalam Kebijakan Privasi kami.");
        indonesian.Add("OptionalVendors", "Vendor Opsional:");
        indonesian.Add("TermsCondition", "Syarat & Ketentuan");
        indonesian.Add("GGWP_CMP_Title", "GGWP, Inc.");
        indonesian.Add("GGWP_CMP_Description", "Platform moderasi konten dan manajemen komunitas untuk game.");
        indonesian.Add("GameStatus", "Status Gim");
        indonesian.Add("ConfirmWebSwitch", "Avakin Life akan beralih ke mode jendela dan membuka peramban web. Apakah Anda ingin melanjutkan?");
        indonesian.Add("Quit", "Berhenti");
        indonesian.Add("Update", "Pembaruan");
        indonesian.Add("NewAppTitle", "Pembaruan baru tersedia");
        indonesian.Add("NewAppUpdate", "Berita gembira, pembaruan telah tersedia!\\n\\nUntuk terus bermain di dunia Avakin yang mengagumkan, unduh pembaruan terkini.");
        // Final assignment in the constructor. Once it runs, all fourteen fields hold
        // dictionaries: three from the initializers and eleven from this constructor. No table is
        // frozen afterwards, so later writes by other code go straight into the shared instance,
        // and Dictionary supports concurrent readers only while nothing writes to it.
        m_IndonesiaDictionary = indonesian;
    }
}
