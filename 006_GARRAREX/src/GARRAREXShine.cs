/*
 * Sweeps a gradient "shine" image across its object with a DOTween sequence, either looping or
 * once. Awake uses the assigned shine object or creates a child that loads the gradient sprite.
 * OnEnable moves the shine back to its start pose and starts the sequence, after Delay when that
 * is positive. The sequence waits m_WaitTime, moves to m_PositionF over m_MoveTime, and then
 * either resets for the next loop or deactivates the object. Play stores a callback and restarts
 * or activates the object; OnDisable kills the sequence and invokes that callback, so a one-shot
 * shine reports when Close hides it.
 */
using DG.Tweening;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;


public class GARRAREXShine : MonoBehaviour
{
    private const string SpriteName = "local://Common/FadedGradient";

    [SerializeField] private bool m_Looping             = true;
    /// <summary>
    /// The Vector3.one default converts to a Vector2 of (1, 1).
    /// </summary>
    [SerializeField] private Vector2 m_Size             = Vector3.one;
    [SerializeField] private Vector2 m_PositionS        = Vector2.zero;
    [SerializeField] private Vector2 m_PositionF        = Vector2.zero;
    [SerializeField] private float  m_MoveTime          = 1.0f;
    [SerializeField] private float  m_WaitTime          = 2.0f;
    [SerializeField] private Ease    m_Ease             = Ease.Linear;
    [SerializeField] private GameObject m_ShineGo       = null;
    [SerializeField] private float m_Rotation           = 0.0f;

    private Sequence m_Sequence = null;
    private RectTransform m_RectTransform;
    private Action OnCompleteCallback;

    /// <summary>
    /// A positive value delays the first sweep by that many seconds after each enable; null or zero
    /// and below start at once.
    /// </summary>
    public float? Delay { get; set; } = null;

    private GARRAREXImage Image { get; set; }


    private void Awake()
    {
        if( m_ShineGo == null )
        {
            m_ShineGo = new GameObject("Shine");
            m_ShineGo.transform.parent = transform;
            m_ShineGo.transform.localScale = Vector3.one;
            Image = m_ShineGo.AddComponent< GARRAREXImage >();
            
            //Create the basic white gradient
            Image.LoadImage(SpriteName);
        }
        else
        {
            Image = m_ShineGo.GetComponent< GARRAREXImage >();
        }
        
        // Reset sets sizeDelta through this, so the shine object needs a RectTransform.
        m_RectTransform = m_ShineGo.GetComponent< RectTransform >();
    }

    private void OnEnable()
    {
        // Resetting first makes every enable start from the start position, size and rotation.
        Reset();
        
        if(Delay != null && Delay.Value > 0.0f)
        {
            m_Sequence = DOTween.Sequence();
            m_Sequence.AppendInterval(Delay.Value);
            // The delay sequence is replaced by the sweep sequence once Initialise runs.
            m_Sequence.OnComplete(Initialise);
        }
        else
        {
            Initialise();
        }
    }

    private void OnDisable()
    {
        // Kill(false) stops without completing, so a pending delay never reaches its OnComplete
        // and Initialise does not run.
        m_Sequence?.Kill(false);
        OnCompleteCallback.AttemptInvoke();
    }

    public void Play(Action completeCallback)
    {
        OnCompleteCallback = completeCallback;

        // A shine that is already running is restarted in place; otherwise activating the object
        // runs OnEnable, which starts it.
        if (isActiveAndEnabled)
        {
            m_Sequence?.Kill(false);
            Reset();
            Initialise();
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    private void Initialise()
    {
        m_Sequence = DOTween.Sequence();

        m_Sequence.AppendInterval(m_WaitTime);
        // Only the position is tweened; size and rotation stay as Reset set them.
        m_Sequence.Append(m_ShineGo.transform.DOLocalMove(m_PositionF, m_MoveTime).SetEase(m_Ease));

        if (m_Looping)
        {
            m_Sequence.AppendCallback(Reset);
        }
        else
        {
            m_Sequence.AppendCallback(Close);
        }

        // -1 loops forever, and the Reset callback at the end of each pass returns the shine to
        // its start before the next wait. A non-looping pass ends in Close, which deactivates the
        // object and so runs OnDisable.
        m_Sequence.SetLoops(m_Looping == true ? -1 : 0);
    }

    private void Reset()
    {
        m_RectTransform.sizeDelta = m_Size;
        m_ShineGo.transform.localPosition = m_PositionS;
        m_ShineGo.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, m_Rotation);
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }

    public void SetColour(Color color)
    {
        // Image is unset until Awake has run, so the colour is ignored before then.
        if (Image == null) return;
        Image.color = color;
    }
}
