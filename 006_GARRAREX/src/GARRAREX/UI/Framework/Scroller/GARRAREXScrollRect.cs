/*
 * Extends Unity's ScrollRect for a list that keeps its own scroll position: the distance in
 * content units from the start of the list. The class turns that distance into Unity's normalized
 * positions and back. On every value change it passes the distance and its fraction to the list
 * controller's RefreshActiveViews. Callers can jump or tween to a distance, drag-scroll near the
 * viewport edges, or let the content auto-scroll each frame; user drags and wheel input can stop
 * or pause auto-scroll through a lazily made timer. Init must run before any member that reads
 * m_ScrollController.
 */
using System;
using System.Collections;
using Brivator;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRAREX.UI.Framework.Scroller
{
    public class GARRAREXScrollRect : ScrollRect
    {
        /// <summary>
        /// Chooses how a drag or wheel scroll by the user affects auto-scroll.
        /// </summary>
        public enum eOnUserScrolled
        {
            DoNothing,
            StopAutoScroll,
            PauseAutoScrollForSeconds
        }
        
        /// <summary>
        /// Distance scrolled from the start, from 0 up to ScrollSize; on the vertical axis it grows
        /// downward from the top.
        /// </summary>
        private float m_ScrollPosition;
        
        /// <summary>
        /// Set by Init; the axis and size members dereference m_ScrollController, so they fail if
        /// used before Init.
        /// </summary>
        private GARRAREXScrollListController m_ScrollController;
        private GARRAREXScrollViewController m_ScrollViewController;

        [SerializeField] 
        private eOnUserScrolled m_OnUserScrolled = eOnUserScrolled.DoNothing;
        
        [SerializeField] 
        private bool m_AutoScroll = false;
        
        [SerializeField] 
        private float m_AutoScrollPauseTime;
        
        [SerializeField]
        private Vector2 m_AutoScrollSpeed = new Vector2(0.0f, 0.0f);
        
        public bool AutoScroll
        {
            get => m_AutoScroll;
            set => m_AutoScroll = value;
        }
        
        public Vector2 AutoScrollSpeed
        {
            get => m_AutoScrollSpeed;
            set => m_AutoScrollSpeed = value;
        }
        
        private Timer m_AutoScrollPauseTimer;

        /// <summary>
        /// Built on first access with m_AutoScrollPauseTime, so later changes to that field do not
        /// reach an existing timer. When it fires, its callback stops the timer and turns
        /// AutoScroll back on.
        /// </summary>
        public Timer AutoScrollPauseTimer
        {
            get
            {
                if (m_AutoScrollPauseTimer == null)
                {
                    m_AutoScrollPauseTimer = new Timer(m_AutoScrollPauseTime, timer =>
                    {
                        timer.Stop();
                        AutoScroll = true;
                    }, Timer.eMode.TimeDelta);
                }
                return m_AutoScrollPauseTimer;
            }
        }
        
        private bool m_UserScrolled;
        public bool UserScrolled
        {
            set => m_UserScrolled = value;
            get => m_UserScrolled;
        }

        /// <summary>
        /// The getter returns the absolute speed along the scroll axis only. The setter writes a
        /// signed value into that axis component and keeps the other component.
        /// </summary>
        public float LinearVelocity
        {
            set
            {
                var velocityVector = velocity;
                if (m_ScrollController.IsHorizontal)
                {
                    velocityVector.x = value;
                }
                else
                {
                    velocityVector.y = value;
                }
                
                velocity = velocityVector;
            }
            get
            {
                if (m_ScrollController.IsHorizontal) 
                    return Mathf.Abs(velocity.x);
                return Mathf.Abs(velocity.y); 
            }
        }
        
        /// <summary>
        /// Stores the distance, then converts it to a normalized position. For example, content
        /// 1000 high and viewport 400 give ScrollSize 600, and setting 150 gives
        /// verticalNormalizedPosition 1 - 150/600 = 0.75. A ScrollSize of zero makes the quotient
        /// non-finite.
        /// </summary>
        public float ScrollPosition
        {
            set 
            {
                m_ScrollPosition = value;
                if (m_ScrollController.IsHorizontal)
                {
                    horizontalNormalizedPosition = m_ScrollPosition / ScrollSize;
                }
                else
                {
                    verticalNormalizedPosition = 1 - (m_ScrollPosition / ScrollSize);
                }
            }
            get { return m_ScrollPosition; }
        }


        /// <summary>
        /// Exposes the drag-start content position that the base ScrollRect keeps.
        /// </summary>
        public Vector2 ContentStartPos
        {
            get => m_ContentStartPosition;
            set => m_ContentStartPosition = value;
        }

        /// <summary>
        /// Scrollable distance along the active axis: content length minus viewport length.
        /// </summary>
        public float ScrollSize
        {
            get 
            {
                if (m_ScrollController.IsHorizontal)
                {
                    return m_ScrollController.Content.rect.width - m_ScrollController.ViewPort.rect.width;
                }
                else
                {
                    return m_ScrollController.Content.rect.height - m_ScrollController.ViewPort.rect.height;
                }
            }
        }
        public float ContainerSize
        {
            get 
            {
                if (m_ScrollController.IsHorizontal)
                {
                    return m_ScrollController.Content.rect.width;
                }
                else
                {
                    return m_ScrollController.Content.rect.height;
                }
            }
        }
        public float ViewportSize
        {
            get 
            {
                if (m_ScrollController.IsHorizontal)
                {
                    return m_ScrollController.ViewPort.rect.width;
                }
                else
                {
                    return m_ScrollController.ViewPort.rect.height;
                }
            }
        }

        /// <summary>
        /// Raised from LateUpdate once each time movement comes to rest.
        /// </summary>
        public delegate void OnScrollMovementStoppedDelegate();
        public OnScrollMovementStoppedDelegate OnScrollMovementStopped;

        private RectTransform m_CachedTrans;

        private Vector2 m_InitialPosition;
        
        private bool m_IsScrollMoving;

        /// <summary>
        /// Captures the content's starting position for RepositionContentToInitialPosition.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            m_CachedTrans = transform as RectTransform;
            m_InitialPosition = content.anchoredPosition;
        }

        /// <summary>
        /// Takes content, viewport and axis from the list controller and enables exactly one axis.
        /// It assigns the optional scrollbar to that axis. It then subscribes OnScrollValueChanged,
        /// so user scrolling keeps m_ScrollPosition and the visible views in step.
        /// </summary>
        public void Init(GARRAREXScrollListController scrollInterface, GARRAREXScrollViewController viewController)
        {
            m_ScrollViewController = viewController;
            m_ScrollController = scrollInterface;
            
            content = m_ScrollController.Content;
            viewport = m_ScrollController.ViewPort;
            
            horizontal = m_ScrollController.IsHorizontal;
            vertical = !horizontal;
            
            if (m_ScrollController.Scrollbar != null)
            {
                if (horizontal)
                {
                    horizontalScrollbar = m_ScrollController.Scrollbar;
                }
                else
                {
                    verticalScrollbar = m_ScrollController.Scrollbar;
                }
            }

            scrollSensitivity = m_ScrollController.NormalScrollSpeed;
            onValueChanged.AddListener(OnScrollValueChanged);
        }
        
        /// <summary>
        /// Snapping sets the position, clears inertia and calls back at once. Otherwise a coroutine
        /// eases there and calls back at its end.
        /// </summary>
        public void ScrollToPosition(float targetPosition, bool snap, float tweenTime, Action onScrolledToPosition)
        {
            if (snap)
            {
                ScrollPosition = targetPosition;
                StopMovement();
                onScrolledToPosition.AttemptInvoke();
            }
            else
            {
                StartCoroutine(TweenPosition(targetPosition, tweenTime, onScrolledToPosition));
            }
        }

        /// <summary>
        /// Waits until the end of the current frame, then subtracts the offset from whatever
        /// position holds by then.
        /// </summary>
        public void DelayScrollPosition(float scrollOffset)
        {
            StartCoroutine(DelayScroll(scrollOffset));
        }
        
        private IEnumerator DelayScroll(float amount)
        {
            yield return new WaitForEndOfFrame();
            ScrollPosition -= amount;
        }

        /// <summary>
        /// Eases linearly from the current distance to the target. Progress grows by deltaTime /
        /// tweenTime each frame; with tweenTime 0.5 at 60 fps that is about 30 frames. The final
        /// assignment lands exactly on the target, because the loop exits before the progress
        /// reaches 1.
        /// </summary>
        private IEnumerator TweenPosition(float handlerPosition, float tweenTime, Action onScrolledToPosition)
        {
            var timer = 0.0f;
            var origScrolPos = ScrollPosition;
            while (timer < 1.0f)
            {
                var lerpedValue = Mathf.Lerp(origScrolPos, handlerPosition, timer);
                ScrollPosition = lerpedValue;

                timer += (Time.deltaTime * (1 / tweenTime));
                yield return null;
            }
            ScrollPosition = handlerPosition;
            onScrolledToPosition.AttemptInvoke();
        }

        /// <summary>
        /// UpdateBounds lets the base class see the new size at once. StopMovement drops any
        /// velocity left over from the old bounds.
        /// </summary>
        public void UpdateContainerSize(Vector2 newSize)
        {
            content.sizeDelta = newSize;
            UpdateBounds();
            StopMovement();
        }
        

        /// <summary>
        /// The inverse of the ScrollPosition setter: val.y 0.75 with ScrollSize 600 gives (1 -
        /// 0.75) * 600 = 150.
        /// </summary>
        private void OnScrollValueChanged(Vector2 val)
        {
            if (m_ScrollController.IsHorizontal)
            {
                m_ScrollPosition = val.x * ScrollSize;
            }
            else
            {
                //NOTE: m_ScrollPosition is calculated as Y + increasing so the opposite of what is shown by
                //the normal slider. However, this means the implmented sizing methods need to reflect this. 
                m_ScrollPosition = (1 - val.y) * ScrollSize;
            }
            m_ScrollController.RefreshActiveViews(m_ScrollPosition, m_ScrollPosition/ScrollSize);
        }

        /// <summary>
        /// Moves the content directly rather than through ScrollPosition.
        /// </summary>
        private void Update()
        {
            if (AutoScroll)
            {
                content.anchoredPosition += m_AutoScrollSpeed * Time.deltaTime;
            }
        }

        /// <summary>
        /// Runs after the base class has applied inertia for this frame. LinearVelocity is never
        /// negative, so the event fires on the first frame it reads zero after any frame it was
        /// positive.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (LinearVelocity > 0)
            {
                m_IsScrollMoving = true;
            }

            if (LinearVelocity <= 0 && m_IsScrollMoving)
            { 
                m_IsScrollMoving = false;
                OnScrollMovementStopped?.Invoke();
            }
        }

        /// <summary>
        /// Unless the mode is DoNothing, a drag halts auto-scroll. A pause timer that is already
        /// running is stopped, so auto-scroll cannot resume mid-drag.
        /// </summary>
        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            m_UserScrolled = true;
            if (m_OnUserScrolled != eOnUserScrolled.DoNothing)
            {
                AutoScroll = false;
                if (m_OnUserScrolled == eOnUserScrolled.PauseAutoScrollForSeconds && AutoScrollPauseTimer.IsPlaying)
                {
                    AutoScrollPauseTimer.Stop();
                }
            }
            
        }
        
        /// <summary>
        /// In pause mode, releasing the drag starts the timer, so auto-scroll resumes
        /// m_AutoScrollPauseTime after release.
        /// </summary>
        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            
            if (m_OnUserScrolled == eOnUserScrolled.PauseAutoScrollForSeconds)
            {
                AutoScrollPauseTimer.Start();
            }
        }
        
        /// <summary>
        /// Handles wheel input. Each wheel event in pause mode starts the timer again; DoNothing
        /// matches no case and leaves auto-scroll running.
        /// </summary>
        public override void OnScroll(PointerEventData data)
        {
            base.OnScroll(data);
            m_UserScrolled = true;

            switch (m_OnUserScrolled)
            {
                case eOnUserScrolled.StopAutoScroll:
                    AutoScroll = false;
                    break;
                case eOnUserScrolled.PauseAutoScrollForSeconds:
                {
                    AutoScroll = false;
                    AutoScrollPauseTimer.Start();
                    break;
                }
            }
        }

        /// <summary>
        /// Restores the content position captured in Start.
        /// </summary>
        public void RepositionContentToInitialPosition()
        {
            content.anchoredPosition = m_InitialPosition;
        }
        
        /// <summary>
        /// Scrolls while a dragged item sits near a viewport edge. Past the trigger it moves
        /// ScrollPosition 50 units per second toward that edge. On the vertical axis the signs
        /// flip, because in Unity's y-up space a negative drag position lies below centre, where
        /// ScrollPosition is larger.
        /// </summary>
        public float CheckDraggingScroll(float dragPosition)
        {
            var endPositionTrigger = (m_ScrollController.IsHorizontal ? viewport.rect.width : viewport.rect.height) / 2f;
            var scrollMod = 0.0f;
            var scrollRequired = false;
            
            if (dragPosition < 0)
            {
                // The trigger is half the viewport size, with a 15 unit margin on each side. For
                // example, with a 400 high viewport it scrolls only when dragPosition is below
                // -185 or above 185.
                if (dragPosition + (endPositionTrigger - 15) < 0)
                {
                    scrollRequired = true;
                    if (m_ScrollController.IsHorizontal)
                    {
                        scrollMod = -50 * Time.deltaTime;
                        ScrollPosition -= (50 * Time.deltaTime);
                    }
                    else
                    {
                        scrollMod = 50 * Time.deltaTime;
                        ScrollPosition += (50 * Time.deltaTime);
                    }
                }
            }
            else if (dragPosition - (endPositionTrigger - 15) > 0)
            {
                scrollRequired = true;
                if (m_ScrollController.IsHorizontal)
                {
                    ScrollPosition += (50 * Time.deltaTime);
                    scrollMod = 50 * Time.deltaTime;
                }
                else
                {
                    ScrollPosition -= (50 * Time.deltaTime);
                    scrollMod = -50 * Time.deltaTime;
                }
            }

            // Refreshes the views at once, so they follow the drag in the same frame.
            if (scrollRequired)
            {
                m_ScrollController.RefreshActiveViews(m_ScrollPosition, m_ScrollPosition/ScrollSize);
            }

            // Returns twice the step taken, or 0 inside the dead zone. At 60 fps a step is 50/60 ≈
            // 0.83, so the result is about ±1.67.
            return scrollMod * 2;
        }
    }
}
