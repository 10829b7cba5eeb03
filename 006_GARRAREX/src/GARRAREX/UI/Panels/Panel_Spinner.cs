/*
 * Shows a full-screen spinner that stays up while callers hold locks on it by GameObject or string
 * key. The lock list is an ObjectLock built with a callback that pops this panel through
 * UIManager. Register and SetText update the message unless priority mode holds the current text.
 * An optional cancel button appears after a delay; pressing it, or the back key while it is
 * visible, runs the cancel callback and pops the panel. Showing fades the canvas group in and
 * opens a telemetry event, which hiding disposes.
 */
using DG.Tweening;
using GARRAREX.Telemetry;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using SRF;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Panel_Spinner : Panel
    {
        /// <summary>
        /// A single timeline shared by every spinner instance.
        /// </summary>
        static readonly Timeline m_Timeline = TelemetrySystem.Timeline("Spinner");

        /// <summary>
        /// Created in OnTweenShow and disposed in OnTweenHide, so hiding expects a prior show.
        /// </summary>
        IDisposable m_Timer;
        ObjectLock m_Locks;
        CanvasGroup m_CanvasGroup;
        GARRAREXTextMeshProUGUI m_Text;
        /// <summary>
        /// When true, SetText ignores new text and the current message stays.
        /// </summary>
        bool m_PriorityText;

        [SerializeField] GARRAREXButton m_BtnCancel;
        [SerializeField] GARRAREXImage m_ImgCancel;
        [SerializeField] RectTransform m_ImgSpinner;

        Action OnCancel;

        public override eBackgroundFaderType BackgroundFaderType { get { return eBackgroundFaderType.Black; } }

        protected override void Awake()
        {
            base.Awake();

            m_CanvasGroup = GetComponent<CanvasGroup>();
            // Starts fully transparent; OnTweenShow fades it in over 0.25 s.
            m_CanvasGroup.alpha = 0;

            // Holds the registered GameObjects and keys; its callback pops this panel from
            // UIManager.
            m_Locks = new ObjectLock(null, () => { Services.UIManager.Pop(this, false); }, true);
            m_Text = GetComponentInChildren<GARRAREXTextMeshProUGUI>();
            m_Text.text = "";

            m_BtnCancel.gameObject.SetActive(false);

            // The spin tween on the image and any canvas fade are killed in OnDestroy.
            m_ImgSpinner.DOSpin(0.5f);
        }

        void Start()
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(this.gameObject, OnBackPressed);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Skips deregistration when the back handler service no longer exists.
            if (Services.Ref.ApplicationBackHandler.Exists)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(this.gameObject);
            }

            DOTween.Kill(m_ImgSpinner);
            DOTween.Kill(m_CanvasGroup);
        }

        /// <summary>
        /// The back key cancels only while the cancel button is visible in the hierarchy.
        /// </summary>
        void OnBackPressed()
        {
            if (m_BtnCancel.gameObject.activeInHierarchy)
                OnCancelPressed();
        }

        protected override void OnTweenShow(Action finishedCallback)
        {
            m_Timer = m_Timeline.NewEvent("UGUISpinnerController.OnEnable");
            m_CanvasGroup.DOFade(1.0f, 0.25f).OnComplete(() =>
        {
            finishedCallback();
        });
        }

        protected override void OnTweenHide(Action finishedCallback)
        {
            m_Timer.Dispose();
            m_CanvasGroup.DOFade(0, 0.25f).OnComplete(() =>
        {
            finishedCallback.AttemptInvoke();
        });
        }

        /// <summary>
        /// Each object is added only once, so registering the same object twice needs a single
        /// Deregister. The text is updated either way.
        /// </summary>
        public void Register(GameObject go, string text, string processedText = null)
        {
            if (!m_Locks.Objects.Contains(go))
                m_Locks.AddObject(go);

            SetText(text, processedText);
        }

        public void Register(string key, string text, string processedText = null)
        {
            if (!m_Locks.Objects.Contains(key))
                m_Locks.AddObject(key);

            SetText(text, processedText);
        }

        public void SetText(string text, string processedText = null)
        {
            if (!m_PriorityText)
            {
                // Null text becomes empty. When processed text is given, both forms are passed to
                // the label.
                if (text == null)
                    text = "";

                if (processedText != null)
                {
                    m_Text.SetProcessedText(processedText, unprocessedText: text);
                }
                else
                {
                    m_Text.text = text;
                }
            }
        }

        public void Deregister(GameObject go)
        {
            m_Locks.RemoveObject(go);
        }

        public void Deregister(string key)
        {
            m_Locks.RemoveObject(key);
        }

        public void SetTextPriorityStatus(bool isPriority)
        {
            m_PriorityText = isPriority;
        }

        /// <summary>
        /// Replaces any earlier cancel callback and starts the coroutine by name; a delay of zero
        /// or less shows the button at once, and it fades in over 0.5 s.
        /// </summary>
        public void SetupCancelButton(Action callback, float delay)
        {
            OnCancel = callback;
            StartCoroutine("ShowCancelButton", delay);
        }

        /// <summary>
        /// Runs the cancel callback before popping this panel.
        /// </summary>
        public void OnCancelPressed()
        {
            OnCancel.AttemptInvoke();
            Services.UIManager.Pop(this, true);
        }

        IEnumerator ShowCancelButton(float delay)
        {
            if (delay > 0)
                yield return new WaitForSeconds(delay);

            m_BtnCancel.gameObject.SetActive(true);
            m_ImgCancel.DOFade(1.0f, 0.5f);
        }

        /// <summary>
        /// Logs the lock count and each entry: a GameObject by name, a string as is, and anything
        /// else through ToString.
        /// </summary>
        public void LogStack()
        {
            LogService.Log("##### Spinner Lock Object #####", Color.green);
            if (m_Locks != null)
            {
                LogService.Log("##### Count {0} #####".Fmt(m_Locks.Count));
                for (int i = 0; i < m_Locks.Count; i++)
                {
                    if (m_Locks.Objects[i] is GameObject)
                        LogService.Log((m_Locks.Objects[i] as GameObject).name);
                    else if (m_Locks.Objects[i] is string)
                        LogService.Log((string)m_Locks.Objects[i]);
                    else
                        LogService.Log(m_Locks.Objects[i].ToString());
                }
            }
            LogService.Log("##### Spinner Lock Object #####", Color.green);
        }
    }
}
