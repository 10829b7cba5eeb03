/*
 * Hold-to-talk button that polls VoiceChat every frame. Setup must run first, because Update uses
 * the circle and glyph images as soon as the button first shows. On each change between shown and
 * hidden, it switches its images, narrows or widens the background and viewport, and releases any
 * hold when hiding. While shown, it places itself to the left of the memo button and tints the
 * circle while talking. Pointer down starts holding only while the button is shown, and pointer up
 * and disabling always release.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Valmetix
{
    /// <summary>
    /// Hold-to-talk control beside the chat message input. It shows itself only while a voice channel
    /// is joined and the input is interactable, and the input is narrowed only while it shows.
    /// </summary>
    public sealed class VoiceTalkButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public const float Size = 54f;
        /// <summary>
        /// Width taken from each narrowed rect: 54 + 16 = 70 units.
        /// </summary>
        private const float Room = Size + 16f;

        public static readonly Color Idle = new Color(0.12f, 0.12f, 0.16f, 0.85f);
        private static readonly Color Live  = new Color(0.20f, 0.72f, 0.38f, 1f);

        private TMP_InputField _input;
        private Image _circle;
        private Image _glyph;
        private Transform _memo;
        private Image _memoImage;
        private RectTransform[] _narrowed;
        private bool _shown;
        private bool _wasTalking;

        public void Setup(TMP_InputField input, Image circle, Image glyph, Transform memo,
            RectTransform background, RectTransform viewport)
        {
            _input = input;
            _circle = circle;
            _glyph = glyph;
            _memo = memo;
            // The array keeps a null entry for either rect, and the resize loop skips it.
            _narrowed = new[] { background, viewport };
        }

        private void Update()
        {
            bool joined = VoiceChat.InChannel;
            bool show = joined && _input != null && _input.interactable;

            // Layout changes run only when the shown state changes, since repeating them every
            // frame would shrink the rects by another 70 each time.
            if (show != _shown)
            {
                _shown = show;
                _circle.enabled = show;
                _circle.raycastTarget = show;
                _glyph.enabled = show;
                foreach (RectTransform rect in _narrowed)
                {
                    if (rect == null) continue;
                    Vector2 size = rect.sizeDelta;
                    Vector2 position = rect.anchoredPosition;
                    float delta = show ? -Room : Room;
                    size.x += delta;
                    // Shifting by delta times (1 - pivot.x) keeps the left edge in place. With
                    // pivot 0.5 and delta -70, the width drops by 70 and the position moves by
                    // -35, so only the right edge moves.
                    position.x += delta * (1f - rect.pivot.x);
                    rect.sizeDelta = size;
                    rect.anchoredPosition = position;
                }
                // Hiding releases the hold so talking does not continue while the button is gone.
                if (!show) VoiceChat.Hold(false);
            }
            if (!show) return;

            // The button moves further left while the memo button is visible.
            if (_memo == null && transform.parent != null) _memo = transform.parent.Find("MemoButton");
            if (_memoImage == null && _memo != null) _memoImage = _memo.GetComponent<Image>();
            var rect2 = (RectTransform)transform;
            // The two positions differ by 70, the same as Room.
            float x = _memoImage != null && _memoImage.enabled ? -175f : -105f;
            if (!Mathf.Approximately(rect2.anchoredPosition.x, x))
            {
                rect2.anchoredPosition = new Vector2(x, 0f);
            }

            bool talking = VoiceChat.Talking;
            // The colour is reassigned only when the talking state changes.
            if (talking != _wasTalking)
            {
                _wasTalking = talking;
                _circle.color = talking ? Live : Idle;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_shown) VoiceChat.Hold(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            VoiceChat.Hold(false);
        }

        private void OnDisable()
        {
            VoiceChat.Hold(false);
        }
    }
}
