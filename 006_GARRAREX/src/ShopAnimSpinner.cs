/*
 * Drives a circular progress bar on a shop button so that it tracks the looping of a chosen
 * animation clip. `Initialise` binds the clip name, the `Animation` component and the icon, and
 * `SetActive` turns tracking on or off. While active, `Update` reads the clip's normalised loop
 * time each frame. When no clip is found it falls back to a fake timed fill, which is also used
 * for clips of 0.5 seconds or less. The bar fills clockwise on one loop and empties on the next,
 * so each wrap reverses direction instead of snapping back to empty.
 */
using UnityEngine;
using UnityEngine.UI;

using static GARRAREX.LocalisationKeys;

using GARRAREX.Utils.Extensions;

public class ShopAnimSpinner : MonoBehaviour
{
    /// <summary>
    /// Clips no longer than this many seconds use the fake fill instead of following real playback,
    /// which would flip the bar too fast to read.
    /// </summary>
    private const float MIN_DURATION = 0.5f;

    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgProgress;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgIcon;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtIcon;

    private int m_Index;
    private string m_AnimName = string.Empty;
    private Animation m_Animation;
    private bool m_Active = false;
    /// <summary>
    /// A positive value is the fake fill's half-cycle time in seconds, used when there is no
    /// `Animation` at all; -1 turns the fake fill off.
    /// </summary>
    private float m_FakeFillDuration = -1f;
    /// <summary>
    /// Position within the current loop, from 0 to 1; the real and fake fills both read and write
    /// it, and `Initialise` resets it.
    /// </summary>
    private float m_CurrentAnimValue = 0f;
    /// <summary>
    /// The previous frame's value, compared with the current one to detect a loop wrap.
    /// </summary>
    private float m_LastAnimValue = 0f;

    public System.Action<int> OnPressed;

    public void Initialise(int index, string animName, Animation anim, string icon, bool defaultFake = false)
    {
        m_Index = index;
        m_AnimName = animName;
        m_Animation = anim;
        m_FakeFillDuration = defaultFake ? 1f : -1f;
        if (!string.IsNullOrEmpty(icon))
        {
            m_ImgIcon.gameObject.SetActive(true);
            m_ImgIcon.LoadImage(icon);
            m_TxtIcon.text = null;
        }
        else
        {
            m_ImgIcon.gameObject.SetActive(false);
            // With no icon, the button shows its 1-based position instead, so index 0 shows "1".
            m_TxtIcon.text = (index + 1).ToString();
        }

        m_CurrentAnimValue = 0f;
        m_LastAnimValue = 0f;
        m_ImgProgress.fillClockwise = true;
        m_ImgProgress.fillAmount = 0f;
    }

    private void Update()
    {
        if (!m_Active) return;

        // set fill amount to selected anim length
        if (m_Animation != null)
        {
            AnimationState state = m_Animation[m_AnimName];
            if (state == null)
            {
                // Fallback when no state has the exact name: it takes the first state whose name
                // appears inside `m_AnimName`.
                foreach (AnimationState anim in m_Animation)
                {
                    if (m_AnimName.Contains(anim.name))
                    {
                        state = anim;
                        break;
                    }
                }
            }

            if (state != null)
            {
                if (state.length > MIN_DURATION)
                {
                    // get the current loop value
                    m_CurrentAnimValue = (state.time % state.length) / state.length;
                    // Normalised time only goes down when playback wraps from near 1 back to near
                    // 0.
                    if (m_CurrentAnimValue < m_LastAnimValue)
                    {
                        // belt has looped, change the direction the bar fills
                        m_ImgProgress.fillClockwise = !m_ImgProgress.fillClockwise;
                    }

                    m_LastAnimValue = m_CurrentAnimValue;
                    // set the bar fill amount based on the direction
                    m_ImgProgress.fillAmount = m_ImgProgress.fillClockwise ? m_CurrentAnimValue : 1 - m_CurrentAnimValue;
                }
                else
                {
                    FakeFillTick(MIN_DURATION);
                }
            }
            else
            {
                // no found animation, set fill to 0
                m_ImgProgress.fillAmount = 0f;
            }
        }
        else if (m_FakeFillDuration > 0f)
        {
            FakeFillTick(m_FakeFillDuration);
        }
    }

    private void FakeFillTick(float duration = 1f)
    {
        // Each full 0..1 cycle lasts twice the duration. With duration 1 and a 0.25-second frame,
        // the value grows by 0.125.
        m_CurrentAnimValue += Time.deltaTime / (duration * 2f);
        m_CurrentAnimValue %= 1f;
        // First half of the cycle: at 0.25 the fill is 0.5, and it reaches 1 at 0.5.
        if (m_CurrentAnimValue < 0.5f)
        {
            if (m_LastAnimValue >= 0.5f)
            {
                // belt has looped, change the direction the bar fills
                m_ImgProgress.fillClockwise = true;
            }

            // set the bar fill amount based on the direction
            m_ImgProgress.fillAmount = m_CurrentAnimValue * 2f;
        }
        else
        {
            // Second half of the cycle empties the bar: at 0.75 the fill is 1 - 0.5 = 0.5.
            if (m_LastAnimValue < 0.5f)
            {
                // belt has looped, change the direction the bar fills
                m_ImgProgress.fillClockwise = false;
            }
            // set the bar fill amount based on the direction
            m_ImgProgress.fillAmount = 1f - ((m_CurrentAnimValue - 0.5f) * 2f);
        }

        m_LastAnimValue = m_CurrentAnimValue;
    }

    public void SetActive(bool state)
    {
        m_Active = state;
        // The fill is cleared on both activation and deactivation, so a new tracking pass starts
        // from empty. The wrap-detection values are not reset here.
        m_ImgProgress.fillAmount = 0f;
        // While active, the icon and number take the progress bar's colour; when inactive, they
        // return to white.
        m_ImgIcon.color = state ? m_ImgProgress.color : Color.white;
        m_TxtIcon.color = state ? m_ImgProgress.color : Color.white;
    }

    #region BUTTONS
    public void OnBtnPressed()
    {
        // Reports this spinner's index, as set in `Initialise`, to whoever subscribed.
        OnPressed.AttemptInvoke(m_Index);
    }
    #endregion
}
