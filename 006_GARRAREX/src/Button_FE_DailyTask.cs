/*
 * Shows the daily-task button only while daily tasks are available. It pops the button in with a
 * scale tween and, while any task is complete but unclaimed or still incomplete, loops a shine and
 * wobble on the icon. OnEnable subscribes Refresh to task changes, and Refresh must run before
 * PlayIntroAnimations because SetupReadyState reads the flag Refresh sets. The delayed pop-in runs
 * once per component instance, and later enables go straight to the ready state. OnDisable kills
 * both sequences and unsubscribes.
 */
using DG.Tweening;
using GARRAREX;
using UnityEngine;

public class Button_FE_DailyTask : MonoBehaviour
{
    [SerializeField] private Transform m_ScaleTransform;
    [SerializeField] private RectTransform m_ImgIcon;
    [SerializeField] private GARRAREXShine m_ShineSFX;
    [SerializeField] private GameObject m_Notification;

    private Sequence m_IntroSequence;
    private Sequence m_ReadySequence;

    /// <summary>
    /// Stays false after the first intro, so re-enabling never replays the pop-in. If the intro was
    /// killed before finishing, the next enable sets the scale to one and builds the ready loop
    /// directly.
    /// </summary>
    private bool FirstTime { get; set; } = true;

    private bool m_NeedsToBeInteractedWith;

    // ------------------------------------------------------------------------
    private void OnEnable()
    {
        TaskManager.OnDailyTasksChanged += Refresh;

        if (TaskManager.AreDailyTasksAvailable)
        {
            Refresh();
            PlayIntroAnimations();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    // ------------------------------------------------------------------------
    private void PlayIntroAnimations()
    {
        if (FirstTime)
        {
            FirstTime = false;

            m_ScaleTransform.localScale = Vector2.zero;
            m_ShineSFX.gameObject.SetActive(false);

            // A 0.5 s wait, then a 0.5 s OutBack scale from 0 to 1, so the ready state begins
            // about 1 s after the first enable. Killing this sequence early also drops the
            // SetupReadyState callback.
            m_IntroSequence = DOTween.Sequence();
            m_IntroSequence.AppendInterval(0.5f);
            m_IntroSequence.Append(m_ScaleTransform.DOScale(1, 0.5f).SetEase(Ease.OutBack));

            m_IntroSequence.AppendCallback(SetupReadyState);
        }
        else
        {
            m_ScaleTransform.localScale = Vector3.one;
            SetupReadyState();
        }
    }

    // ------------------------------------------------------------------------
    private void SetupReadyState()
    {
        if (m_NeedsToBeInteractedWith)
        {
            m_ShineSFX.gameObject.SetActive(true);
            // The inserts below use absolute times from 0.2 s. The last one ends at 1.075 + 0.2 =
            // 1.275 s, and AppendInterval(4f) is added after that end, so each cycle lasts about
            // 5.275 s and SetLoops(-1) repeats it forever.
            m_ReadySequence = DOTween.Sequence();

            m_ReadySequence.AppendInterval(0.25f);

            m_ReadySequence.Insert(0.35f, m_ImgIcon.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.1f).SetEase(Ease.InOutSine));
            m_ReadySequence.Insert(0.2f, m_ImgIcon.DORotate(new Vector3(0, 0, -6f), 0.1f).SetEase(Ease.InOutSine));
            m_ReadySequence.Insert(0.3f, m_ImgIcon.DORotate(new Vector3(0, 0, 8), 0.1f).SetEase(Ease.InOutSine));
            m_ReadySequence.Insert(0.4f, m_ImgIcon.DORotate(new Vector3(0, 0, -8), 0.1f).SetEase(Ease.InOutSine));
            m_ReadySequence.Insert(0.5f, m_ImgIcon.DORotate(new Vector3(0, 0, 6), 0.1f).SetEase(Ease.InOutSine));
            m_ReadySequence.Insert(0.6f, m_ImgIcon.DORotate(new Vector3(0, 0, -5), 0.125f).SetEase(Ease.InOutSine));

            m_ReadySequence.Insert(0.725f, m_ImgIcon.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.2f).SetEase(Ease.InOutSine));
            m_ReadySequence.Insert(0.725f, m_ImgIcon.DORotate(new Vector3(0, 0, 2), 0.15f).SetEase(Ease.InOutSine));

            m_ReadySequence.Insert(0.875f, m_ImgIcon.DORotate(new Vector3(0, 0, -0.5f), 0.2f).SetEase(Ease.InOutSine));
            m_ReadySequence.Insert(0.925f, m_ImgIcon.DOScale(Vector3.one, 0.25f).SetEase(Ease.InOutSine));

            m_ReadySequence.Insert(1.075f, m_ImgIcon.DORotate(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.InOutSine));

            m_ReadySequence.AppendInterval(4f);

            m_ReadySequence.SetLoops(-1);
        }
        else if (m_ReadySequence != null)
        {
            // When nothing needs attention, a running loop is killed and cleared so a later call
            // can rebuild it.
            m_ReadySequence.Kill();
            m_ReadySequence = null;
        }
    }

    // ------------------------------------------------------------------------
    private void DisableAnimations()
    {
        // Nulling the fields lets the null checks here and in SetupReadyState tell that no
        // sequence exists.
        if (m_ReadySequence != null)
        {
            m_ReadySequence.Kill();
            m_ReadySequence = null;
        }

        if (m_IntroSequence != null)
        {
            m_IntroSequence.Kill();
            m_IntroSequence = null;
        }

        // Hidden because the next enable hides or shows it again only through the intro or the
        // ready state.
        m_ShineSFX.gameObject.SetActive(false);
    }

    // ------------------------------------------------------------------------
    private void OnDisable()
    {
        DisableAnimations();

        TaskManager.OnDailyTasksChanged -= Refresh;
    }

    // ------------------------------------------------------------------------
    private void Refresh()
    {
        // Scans until the first complete-but-unclaimed task, and incomplete tasks seen before it
        // also count. For example, [claimed, incomplete, unclaimed] shows the notification and
        // keeps the ready loop, while all complete and claimed turns both off. An empty list
        // leaves both false.
        bool taskIsClaimable = false;
        bool taskIsIncomplete = false;

        foreach (var task in TaskManager.DailyTasks)
        {
            if (task.Complete && task.Claimed == false)
            {
                taskIsClaimable = true;

                break;
            }
            else if (task.Complete == false)
            {
                taskIsIncomplete = true;
            }
        }

        m_Notification.SetActive(taskIsClaimable);
        m_NeedsToBeInteractedWith = taskIsClaimable || taskIsIncomplete;
    }
}
