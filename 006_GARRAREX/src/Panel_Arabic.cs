/*
 * Cycles through pages of Arabic text samples. They include fixed strings set at startup, rich
 * text with emoji, a localised string with placeholder replacements, and a text box whose width is
 * animated. Awake shows the first page and fills the texts, Page advances to the next page, and
 * Pop removes the panel through the UI manager.
 */
using DG.Tweening;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;

using System.Collections.Generic;

using UnityEngine;

public class Panel_Arabic : Panel
{
    [SerializeField] private GameObject[] m_Pages;

    // Page 1
    [Header("Page 1")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_RuntimeTxt;
    [SerializeField] private GARRAREXTextMeshProUGUI m_CompressedTxt;
    [SerializeField] private GARRAREXTextMeshProUGUI m_EnglishTxt;

    // Page 2
    [Header("Page 2")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_EmojiTxt;
    [SerializeField] private GARRAREXTextMeshProUGUI m_ChangingTxt;
    [SerializeField] private GARRAREXTextMeshProUGUI m_LocalisationTxt;

    // Page 3
    [Header("Page 3")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TMPText;

    // Internal
    private RectTransform m_ChangingRT;
    private int m_FramesRuntime;
    private int m_FramesCompressed;
    private int m_FramesEnglish;
    /// <summary>
    /// Starts at -1 so that the Page call in Awake lands on index 0.
    /// </summary>
    private int m_Page = -1;
    private const string TextWithEmoji = "يمكنك🙂🙂💏 العودة غدًا لحصد🙂 مكافأتك التالية!🤭 هل لديك الرغبة🙂 في قبول هذا التفاعل😝 أم رفضه؟😁";
    private const string TextWithRichText = "<color=red><i><b>يمكنك🙂</b></i></color>";
    private bool m_IsTweening;

    protected override void Awake()
    {
        base.Awake();
        
        Page();

        m_RuntimeTxt.text = "يمكنك العودة غداً لحصد مكافأتُك التالية! هل لديك الرَغبة في قبول هذا التفاعل أم رفضهِ؟";
        m_CompressedTxt.text = "يمكنك العودة غداً لحصد مكافأتُك التالية! هل لديك الرَغبة في قبول هذا التفاعل أم رفضهِ؟";
        m_EnglishTxt.text = "بإرسال تقرير حزن ، فإنك تطلب من فريق Avakin التحقيق في سلوك هذا المستخدم. الرجاء تحديد السبب الأكثر صلة بتقريرك [في الصفحة التالية] ووصف سبب رغبتك في الإبلاغ عن هذا المستخدم. سيقوم فريق Avakin بالتحقيق في تقريرك واتخاذ إجراءات ضد المستخدم إذا انتهك مدونة سلوك مجتمع Avakin. لن يتم إخطار المستخدم الذي تبلغ عنه. \n\n قد يؤدي إساءة استخدام هذه الميزة إلى اتخاذ إجراء ضد حسابك - فقط قم بتقديم تقرير حزن واحد لكل مخالفة ولا ترسل تقارير كاذبة. لا تستخدم هذه الميزة للإبلاغ عن مشاكل اللعبة ، يرجى زيارة موقع ويب Avakin للحصول على الدعم. \n\n انقر فوق للمتابعة";
        m_EmojiTxt.text = TextWithRichText;
        // The <ITEM> and <TIME> tokens in the localised string are replaced with the sample values
        // given here.
        m_LocalisationTxt.text = Brivator.Localisation.GetTextWithReplacements("Build_ItemMessage", 
            new Dictionary<string, string>
            {
                {"<ITEM>", "Some Item"},
                {"<TIME>", "1h30m"}
            }
        );
        m_TMPText.text = TextWithRichText;
    }

    public void Page()
    {
        // Wraps around: with three pages the index runs 0, 1, 2, 0, and so on.
        m_Page = (m_Page + 1) % m_Pages.Length;

        for (int p = 0; p < m_Pages.Length; ++p)
        {
            m_Pages[p].SetActive(m_Page == p);
        }

        // m_Pages needs at least two entries, since index 1 is read here. The width tween starts
        // only the first time page 1 shows; it yoyos forever, so later visits must not start
        // another.
        if (m_Pages[1].activeInHierarchy)
        {
            if (!m_IsTweening)
            {
                m_IsTweening = true;
                m_ChangingTxt.GetComponent<RectTransform>().DOSizeDelta(new Vector2(-600, 0), 2).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        }
    }

    public void Pop()
    {
        UIManager.Pop(this);
    }
}
