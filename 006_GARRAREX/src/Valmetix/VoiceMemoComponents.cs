using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Valmetix
{
    /// <summary>
    /// The microphone button at the chat field's edge: shown while the field is empty in a chat
    /// that takes memos; holding it records, releasing over it sends, releasing elsewhere throws
    /// the recording away. While recording the field's placeholder shows the time.
    /// </summary>
    public class VoiceMemoButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
    {
        // The states of a memo row (VoiceMemo.StateOf).
        public const string Idle = "idle";
        public const string Playing = "playing";
        public const string Loading = "loading";
        public const string Failed = "failed";

        private TMP_InputField m_Input;
        private Image m_Icon;
        private TMP_Text m_Placeholder;
        private string m_PlaceholderText;
        private bool m_PointerInside;
        private bool m_Held;

        /// <summary>The field it records for, its icon and the placeholder it writes the time into (the field's background and viewport are laid out by the chat).</summary>
        public void Setup(TMP_InputField input, Image icon, TMP_Text placeholder, RectTransform background, RectTransform viewport)
        {
            m_Input = input;
            m_Icon = icon;
            m_Placeholder = placeholder;
            m_PlaceholderText = placeholder != null ? placeholder.text : null;
        }

        private bool Available
        {
            get
            {
                return VoiceMemo.Enabled && m_Input != null && string.IsNullOrEmpty(m_Input.text)
                    && (VoiceMemo.Recording || !VoiceMemo.Uploading && VoiceMemo.CurrentTarget() != null);
            }
        }

        private void Update()
        {
            bool available = Available;
            if (m_Icon != null)
            {
                m_Icon.enabled = available;
                m_Icon.sprite = VoiceMemo.Sprite(VoiceMemo.Recording ? VoiceMemo.StopSprite : VoiceMemo.RecordSprite);
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.text = VoiceMemo.Recording
                    ? VoiceMemo.Clock((int)(VoiceMemo.RecordedSeconds * 1000f)) + " / " + VoiceMemo.Clock(VoiceMemo.MaxSeconds * 1000)
                    : m_PlaceholderText;
            }
            // The recording stops by itself at the limit, and is sent.
            if (m_Held && VoiceMemo.Recording && VoiceMemo.RecordedSeconds >= VoiceMemo.MaxSeconds)
            {
                m_Held = false;
                VoiceMemo.Finish(true);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!Available || VoiceMemo.Recording)
            {
                return;
            }
            m_Held = true;
            m_PointerInside = true;
            VoiceMemo.Begin();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!m_Held)
            {
                return;
            }
            m_Held = false;
            VoiceMemo.Finish(m_PointerInside);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            m_PointerInside = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            m_PointerInside = false;
        }

        private void OnDisable()
        {
            // A field closed while recording throws the recording away.
            if (m_Held)
            {
                m_Held = false;
                VoiceMemo.Finish(false);
            }
        }
    }

    /// <summary>
    /// The row under a chat message that carries a memo: the play or stop icon, the length, and a
    /// tap that plays or stops it. The player's own memos sit on the right.
    /// </summary>
    public class VoiceMemoRow : MonoBehaviour
    {
        private Image m_Sender;
        private TextMeshProUGUI m_Clock;
        private Button m_Button;
        private HorizontalLayoutGroup m_Line;
        private VoiceMemoState m_Memo;

        public void Setup(Image sender, TextMeshProUGUI clock, Button button, HorizontalLayoutGroup line)
        {
            m_Sender = sender;
            m_Clock = clock;
            m_Button = button;
            m_Line = line;
            m_Button.onClick.AddListener(OnPressed);
        }

        public void Show(VoiceMemoState memo, Color tint, bool isOwner)
        {
            m_Memo = memo;
            m_Clock.color = tint;
            m_Sender.color = tint;
            m_Line.childAlignment = isOwner ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;
            Refresh();
        }

        private void OnPressed()
        {
            VoiceMemo.Toggle(m_Memo);
            Refresh();
        }

        private void Update()
        {
            Refresh();
        }

        private void Refresh()
        {
            if (m_Memo == null)
            {
                return;
            }
            string state = VoiceMemo.StateOf(m_Memo);
            m_Sender.sprite = VoiceMemo.Sprite(state == VoiceMemoButton.Playing || state == VoiceMemoButton.Loading ? VoiceMemo.StopSprite : VoiceMemo.PlaySprite);
            m_Clock.text = state == VoiceMemoButton.Loading ? "..." : state == VoiceMemoButton.Failed ? "!" : VoiceMemo.Clock(m_Memo.DurationMs);
        }
    }

    /// <summary>On the memo player's object: tells VoiceMemo when a memo has played to its end.</summary>
    public class VoiceMemoPlayer : MonoBehaviour
    {
        private AudioSource m_Source;

        private void Awake()
        {
            m_Source = GetComponent<AudioSource>();
        }

        private void Update()
        {
            VoiceMemo.Finished(m_Source);
        }
    }
}
