/*
 * An abstract slider that keeps its position as a 0..1 fraction in m_Value and can snap to
 * m_StepCount equal steps. Pointer events on the handle or the bar turn screen positions into
 * values through the subclass's GetValueFromPosition. Dragging raises the continuous change
 * events; release raises the end events, after snapping when steps are on. SetValue and
 * SetStepValue set the value from code and raise only the end events, and only when asked.
 * m_HandleOffset is set from GetHandleOffset at the start of a handle drag and cleared at drag end
 * and on bar presses.
 */
using UnityEngine;

namespace Acme.UI.Elements
{
    using GARRAREX.UI.Elements;
    using Sirenix.OdinInspector;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class SliderBaseElement : BaseElement
    {
        #region Inner classes

        [System.Serializable]
        public class OnValueChangedEvent : UnityEvent<float>
        {
        }

        [System.Serializable]
        public class OnStepValueChangedEvent : UnityEvent<int>
        {
        }

        #endregion

        #region Inspector Variables

        /// <summary>
        /// A normalized position, where 0 is the minimum end and 1 the maximum.
        /// </summary>
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        [Range(0, 1)]
        protected float m_Value = 0;
        
        /// <summary>
        /// Number of equal intervals, so the step value runs from 0 to this count. The field is
        /// only shown in the inspector when steps are enabled.
        /// </summary>
        [HideIf("@!m_UseSteps")]
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        [Range(1, 100)]
        protected int m_StepCount = 1;
         
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        protected bool m_UseSteps;

        /// <summary>
        /// Raised repeatedly while dragging, with the unsnapped 0..1 value.
        /// </summary>
        [BoxGroup("Styles", centerLabel:true)]
        [SerializeField]
        protected OnValueChangedEvent m_OnValueChanged = new();
        
        /// <summary>
        /// Raised once when an interaction ends, or from SetValue and SetStepValue when callbacks
        /// are requested.
        /// </summary>
        [BoxGroup("Styles", centerLabel:true)]
        [SerializeField]
        protected OnValueChangedEvent m_OnValueChangeEnd = new();

        /// <summary>
        /// The step counterpart of the events above, carrying the rounded step index.
        /// </summary>
        [BoxGroup("Styles", centerLabel:true)]
        [SerializeField]
        protected OnStepValueChangedEvent m_OnStepValueChanged = new();
        
        [BoxGroup("Styles", centerLabel:true)]
        [SerializeField]
        protected OnStepValueChangedEvent m_OnStepValueChangeEnd = new();

        [BoxGroup("Styles", centerLabel:true)]
        [SerializeField]
        protected UnityEvent m_OnHandleClicked = new();
        
        #endregion

        #region Variables

        /// <summary>
        /// Offset between the press point and the handle, recorded at the start of a handle drag
        /// and available to GetValueFromPosition implementations; it is zero for bar presses.
        /// </summary>
        protected Vector2 m_HandleOffset = Vector2.zero;

        #endregion

        #region Events & Trackers

        private UnityEventTracker<OnValueChangedEvent, float> m_OnValueChangedTracker;
        private UnityEventTracker<OnValueChangedEvent, float> m_OnValueChangeEndTracker;
        private UnityEventTracker<OnStepValueChangedEvent, int> m_OnStepValueChangedTracker;
        private UnityEventTracker<OnStepValueChangedEvent, int> m_OnStepValueChangeEndTracker;
        private UnityEventTracker<UnityEvent> m_OnHandleClickedTracker;
        
        /// <summary>
        /// Each tracker getter builds its wrapper on first use and builds a new one when the
        /// serialized event it wraps is no longer the one in the field.
        /// </summary>
        public UnityEventTracker<OnValueChangedEvent, float> OnValueChanged
        {
            get
            {
                if (m_OnValueChangedTracker == null || m_OnValueChangedTracker.Event != m_OnValueChanged)
                    m_OnValueChangedTracker = new UnityEventTracker<OnValueChangedEvent, float>(m_OnValueChanged);
                return m_OnValueChangedTracker;
            }
        }

        public UnityEventTracker<OnValueChangedEvent, float> OnValueChangeEnd
        {
            get
            {
                if (m_OnValueChangeEndTracker == null || m_OnValueChangeEndTracker.Event != m_OnValueChangeEnd)
                    m_OnValueChangeEndTracker = new UnityEventTracker<OnValueChangedEvent, float>(m_OnValueChangeEnd);
                return m_OnValueChangeEndTracker;
            }
        }

        public UnityEventTracker<OnStepValueChangedEvent, int> OnStepValueChanged
        {
            get
            {
                if (m_OnStepValueChangedTracker == null || m_OnStepValueChangedTracker.Event != m_OnStepValueChanged)
                    m_OnStepValueChangedTracker = new UnityEventTracker<OnStepValueChangedEvent, int>(m_OnStepValueChanged);
                return m_OnStepValueChangedTracker;
            }
        }

        public UnityEventTracker<OnStepValueChangedEvent, int> OnStepValueChangeEnd
        {
            get
            {
                if (m_OnStepValueChangeEndTracker == null || m_OnStepValueChangeEndTracker.Event != m_OnStepValueChangeEnd)
                    m_OnStepValueChangeEndTracker = new UnityEventTracker<OnStepValueChangedEvent, int>(m_OnStepValueChangeEnd);
                return m_OnStepValueChangeEndTracker;
            }
        }

        public UnityEventTracker<UnityEvent> OnHandleClicked
        {
            get
            {
                if (m_OnHandleClickedTracker == null || m_OnHandleClickedTracker.Event != m_OnHandleClicked)
                    m_OnHandleClickedTracker = new UnityEventTracker<UnityEvent>(m_OnHandleClicked);
                return m_OnHandleClickedTracker;
            }
        }

        #endregion
        
        #region Getters

        /// <summary>
        /// The value of this slider, between 0 (min) and 1 (max).
        /// </summary>
        public float Value => m_Value;

        /// <summary>
        /// The value of this slider, between 0 (min) and the step count
        /// </summary>
        public int StepValue
        {
            get
            {
                // Guards against a non-positive count; the inspector range keeps it at 1 or more.
                if(m_StepCount <= 0)
                    return 0;

                var stepValue = ValuePerStep;
                
                // Truncating division counts whole steps, and the remainder rounds up only when it
                // is above half a step. Example: with 4 steps (0.25 each) and a value of 0.6, 2.4
                // truncates to 2 and the remainder 0.1 is not above 0.125, so the step is 2. At
                // 0.7 the remainder 0.2 rounds up to 3.
                var stepValueInt = (int)(m_Value / stepValue);
                if (m_Value - (stepValue * stepValueInt) > stepValue / 2f)
                    stepValueInt++;
                
                return stepValueInt;
            }
        }

        /// <summary>
        /// The value that each step represents.
        /// Ex: 5 steps would return a value of 0.2 (1/5)
        /// </summary>
        protected float ValuePerStep
        {
            get
            {
                if (m_StepCount <= 0)
                    return 0f;
                
                return 1f / m_StepCount;
            }
        }

        /// <summary>
        /// Converts a number of steps to a 0-1 value for the slider.
        /// </summary>
        protected float GetValueFromStepValue(int step)
        {
            // Example: step 3 of 4 gives 0.75.
            return step * ValuePerStep;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Sets the value of this slider.
        /// The value will be set as-is (0-1).
        /// </summary>
        /// <param name="value">Value to set</param>
        /// <param name="invokeCallbacks">If true, callbacks will be sent after the value has been set</param>
        public void SetValue(float value, bool invokeCallbacks = false)
        {
            m_Value = value;
            SetDirty();

            // Only the end events fire, not the continuous ones, and the step event reports the
            // value rounded to the nearest step.
            if (invokeCallbacks)
            {
                m_OnValueChangeEnd?.Invoke(m_Value);
                if (m_UseSteps)
                    m_OnStepValueChangeEnd?.Invoke(StepValue);
            }
        }

        /// <summary>
        /// Sets the value of this slider based on a step value
        /// </summary>
        /// <param name="stepValue">Value to set</param>
        /// <param name="invokeCallbacks">If true, callbacks will be sent after the value has been set</param>
        public void SetStepValue(int stepValue, bool invokeCallbacks = false)
        {
            // When steps are off, the call is ignored entirely, including the callbacks.
            if (!m_UseSteps)
                return;
            
            // Example: step 2 with 4 steps stores 0.5.
            m_Value = stepValue * ValuePerStep;
            SetDirty();

            if (invokeCallbacks)
            {
                m_OnValueChangeEnd?.Invoke(m_Value);
                if(m_UseSteps)
                    m_OnStepValueChangeEnd?.Invoke(StepValue);
            }
        }

        #endregion
        
        #region Protected functions

        /// <summary>
        /// Returns the value of the slider based on the position of the pointer
        /// </summary>
        protected abstract float GetValueFromPosition(Vector2 position);
        
        /// <summary>
        /// Returns an offset from the <paramref name="screenPosition"/> to the handle's position
        /// </summary>
        protected abstract Vector2 GetHandleOffset(Vector2 screenPosition);
        #endregion
        
        #region Interaction events
        
        public virtual void OnHandleDragBegin(BaseEventData eventData)
        {
            // Only pointer events carry positions, so other event data is ignored here and in the
            // drag handlers.
            if (eventData is PointerEventData pointerEventData)
            {
                // pressPosition is where the press started, so the offset reflects the grab point
                // and not any movement since.
                m_HandleOffset = GetHandleOffset(pointerEventData.pressPosition);
            }
        }
        
        public virtual void OnHandleDrag(BaseEventData eventData)
        {
            if (eventData is PointerEventData pointerEventData)
            {
                // While dragging, the value follows the pointer unsnapped; snapping happens only
                // in OnHandleDragEnd.
                m_Value = GetValueFromPosition(pointerEventData.position);

                SetDirty();
                
                m_OnValueChanged?.Invoke(m_Value);
                if (m_StepCount > 0 )
                    m_OnStepValueChanged?.Invoke(StepValue);
                
                eventData.Use();
            }
        }
        
        public virtual void OnHandleDragEnd(BaseEventData eventData)
        {
            if (eventData is PointerEventData pointerEventData)
            {
                m_Value = GetValueFromPosition(pointerEventData.position);
                // With steps on, the released position snaps to the nearest step; with 4 steps, a
                // release at 0.6 stores 0.5 before the end events fire.
                if (m_UseSteps)
                    m_Value = GetValueFromStepValue(StepValue);

                SetDirty();
                
                m_OnValueChangeEnd?.Invoke(m_Value);
                if(m_UseSteps)
                    m_OnStepValueChangeEnd?.Invoke(StepValue);
                
                eventData.Use();
                // Cleared once the drag has finished.
                m_HandleOffset = Vector2.zero;
            }
        }

        public virtual void OnHandleClick(BaseEventData eventData)
        {
            m_OnHandleClicked?.Invoke();
        }
        
        public virtual void OnBarPointerDown(BaseEventData eventData)
        {
            // A press on the bar jumps the value straight to the pointer: the offset is cleared
            // first, then the drag handler computes and reports the new value.
            m_HandleOffset = Vector2.zero;
            OnHandleDrag(eventData);
        }
        
        public virtual void OnBarPointerUp(BaseEventData eventData)
        {
            // Releasing on the bar finishes like a handle drag, snapping the value and firing the
            // end events.
            OnHandleDragEnd(eventData);
        }

        /// <summary>
        /// Bar drags reuse the handle drag logic, and the bar's drag begin and end hooks do
        /// nothing; the release is handled by OnBarPointerUp.
        /// </summary>
        public virtual void OnBarDragBegin(BaseEventData eventData)
        {
        }
        
        public virtual void OnBarDrag(BaseEventData eventData)
        {
            OnHandleDrag(eventData);
        }
        
        public virtual void OnBarDragEnd(BaseEventData eventData)
        {
        }

        #endregion
    }
}
