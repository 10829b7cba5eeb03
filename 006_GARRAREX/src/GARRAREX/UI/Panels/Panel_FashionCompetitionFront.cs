/*
 * Front screen of the fashion contest browser, showing one contest group card in the centre, plus
 * a counter and arrow buttons when there is more than one group. Arrow presses and swipes only
 * report a direction through OnDirectionPressed. The owner then calls Transititon with the next
 * group, which slides a second card in while the current one slides out. The two card views are
 * swapped once the slides finish, so m_Contest refers to the centred card. Exit, back, info and
 * card clicks are forwarded to the matching actions.
 */
using System;
using DG.Tweening;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.UI.Fashion;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using CE = DG.Tweening.TweenCallback;
using Cysharp.Text;

namespace GARRAREX.UI.Panels
{
    public class Panel_FashionCompetitionFront : Panel
    {
        const float TweenTime = 0.5f;
        /// <summary>
        /// Vertical anchored position that both cards keep throughout every slide.
        /// </summary>
        const float YOffset = -38f;
        /// <summary>
        /// Extra distance beyond the panel edge for the outgoing card, so it ends fully off screen.
        /// </summary>
        const float xOffset = 100f;
        
        /// <summary>
        /// True from the start of Transititon until OnTransitioned; both cards' buttons are
        /// disabled for that span.
        /// </summary>
        public bool IsTransitioning { get; private set; }
        
        public Action OnExitAction, OnBackAction, OnInfoAction;
        public Action<ContestGroup> OnCompetitionAction;
        public Action<bool> OnDirectionPressed;
        
        [SerializeField] RectTransform m_PanelRect;
        [Header("Contest Group Prefab")]
        [SerializeField] Button_FashionContestGroup m_Contest;
        /// <summary>
        /// Spare card that is filled with the next group and slid in, then swapped with m_Contest
        /// after each transition.
        /// </summary>
        [SerializeField] Button_FashionContestGroup m_ContestOther;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtContestName;
        [SerializeField] GARRAREXButton m_BtnLeft;
        [SerializeField] GARRAREXButton m_BtnRight;

        [SerializeField]
        private UIDragPressTK m_DragPress = default;

        Sequence m_MoveIn, m_MoveOut;

        protected override void Awake()
        {
            base.Awake();

            // Removed again in OnDestroy, so the drag component keeps no handler for a destroyed
            // panel.
            m_DragPress.SwipeRecognizerReadyEventHandler += OnSwipeRecognizerReady;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            m_DragPress.SwipeRecognizerReadyEventHandler -= OnSwipeRecognizerReady;
        }

        public void Setup(ContestGroup group, int index, int max)
        {
            m_Contest.Setup(group, OnCompetitionClicked);

            UpdateContestTitle(index, max);
        }

        private void UpdateContestTitle(int index, int max)
        {
            // For index 2 and max 5 this reads "2/5 " followed by the localised word for a
            // contest.
            m_TxtContestName.text = ZString.Format("{0}/{1} {2}", index, max, Brivator.Localisation.GetText("Fashion_Contest_Singular"));
            // With a single group, the counter and both arrows are hidden.
            m_TxtContestName.gameObject.SetActive(max > 1);
            m_BtnLeft.gameObject.SetActive(max > 1);
            m_BtnRight.gameObject.SetActive(max > 1);
        }

        public void Transititon(bool fromLeft, ContestGroup nextContest, int index, int max)
        {
            IsTransitioning = true;
            
            m_Contest.ToggleButton(false);
            m_ContestOther.ToggleButton(false);
            
            m_ContestOther.Setup(nextContest, OnCompetitionClicked);
            
            UpdateContestTitle(index, max);

            // Both slide sequences call Increment on this one task, whose count of two matches the
            // two moves, with OnTransitioned as its callback.
            Task task = new Task(2, OnTransitioned);
            
            MoveToCenter(m_ContestOther.Rect, fromLeft, task.Increment);
            MoveToOffscreen(m_Contest.Rect, fromLeft, task.Increment);
        }
        
        private void OnTransitioned()
        {
            var temp = m_Contest;
            // The swap makes the centred card m_Contest and keeps the old one as the spare for the
            // next transition.
            m_Contest = m_ContestOther;
            m_ContestOther = temp;

            m_MoveIn = null;
            m_MoveOut =null;
            
            IsTransitioning = false;
            
            m_Contest.ToggleButton(true);
            m_ContestOther.ToggleButton(true);
        }

        private void MoveToCenter(RectTransform rect, bool fromLeft, CE callback)
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshOut);
            
            // Starts one full panel width to the side, on the left when fromLeft is true; for a
            // 1080 wide panel that is x = -1080, sliding to x = 0.
            rect.anchoredPosition = new Vector2(fromLeft ? -m_PanelRect.rect.width : m_PanelRect.rect.width, YOffset);

            m_MoveIn = DOTween.Sequence();
            m_MoveIn.Insert(0, rect.DOAnchorPos(new Vector2(0f, YOffset), TweenTime));
            m_MoveIn.SetEase(Ease.OutBack);
            m_MoveIn.AppendCallback(callback);
            m_MoveIn.SetLoops(1);
            m_MoveIn.Play();
        }

        private void MoveToOffscreen(RectTransform rect, bool fromLeft, CE callback)
        {
            rect.anchoredPosition = new Vector2(0f, YOffset);

            m_MoveOut = DOTween.Sequence();
            // Exits on the opposite side plus xOffset, e.g. to x = 1180 for a 1080 wide panel when
            // fromLeft is true.
            m_MoveOut.Insert(0, rect.DOAnchorPos(new Vector2(fromLeft ? (m_PanelRect.rect.width + xOffset) : (-m_PanelRect.rect.width - xOffset), YOffset), TweenTime));
            m_MoveOut.AppendCallback(callback);
            m_MoveOut.SetEase(Ease.OutBack);
            m_MoveOut.SetLoops(1);
            m_MoveOut.Play();
        }

        private void OnCompetitionClicked(ContestGroup contestGroup)
        { 
            OnCompetitionAction.AttemptInvoke(contestGroup); 
        }

        public void OnButtonExitClicked() 
        { 
            OnExitAction.AttemptInvoke(); 
        }

        public void OnButtonInfoClicked() 
        { 
            OnInfoAction.AttemptInvoke();
        }
      
        public void OnButtonBackClicked() 
        { 
            OnBackAction.AttemptInvoke(); 
        }

        public void OnBtnLeft()
        {
            // true marks the left arrow; OnBtnRight passes false.
            OnDirectionPressed.AttemptInvoke(true);
        }

        public void OnBtnRight()
        {
            OnDirectionPressed.AttemptInvoke(false);
        }

        private void OnSwipeRecognizerReady()
        {
            // Widens the swipe boundary to the whole screen, from (0, 0) to the screen's width and
            // height.
            m_DragPress.SwipeRecognizer.boundaryFrame = new TKRect(0, 0, Screen.width, Screen.height);
        }
        
        /// <summary>
        /// Ignores swipes while a speech panel is active; a left swipe acts as the right arrow, a
        /// right swipe as the left arrow, and any other direction does nothing.
        /// </summary>
        private void DragSlidePressCallback(TKSwipeRecognizer recognizer)
        {
            if (!Services.UIManager.IsActive<Panel_Speech>())
            {
                switch (recognizer.completedSwipeDirection)
                {
                    case TKSwipeDirection.Left:
                        OnBtnRight();
                        break;
                    case TKSwipeDirection.Right:
                        OnBtnLeft();
                        break;
                    default:
                        return;
                }
            }
        }
    }
}
