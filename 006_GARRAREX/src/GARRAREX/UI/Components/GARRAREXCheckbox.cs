namespace GARRAREX.UI.Components
{
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// UI control that supports the state overlay
    /// </summary>
    public class GARRAREXCheckbox : MonoBehaviour, IOwnableComponent
    {
        #region Properties
        public Component OwnerComponent { get; set; }
        #endregion

        #region Variables & Components References
        [SerializeField]
        private eState m_Value;

        [SerializeField]
        private GARRAREXCheckboxGroup m_ParentGroup;

        [System.Serializable]
        public class OnStateValueChangedEvent : UnityEvent<eState> { }

        [SerializeField]
        OnStateValueChangedEvent m_OnValueChanged = new OnStateValueChangedEvent();

        private UnityEventTracker<OnStateValueChangedEvent, eState> m_OnValueChangedTracker;

        /// <summary>
        /// An event emitted when the toggle value is changed.
        /// </summary>
        public UnityEventTracker<OnStateValueChangedEvent, eState> OnValueChanged
        {
            get
            {
                // The tracker wraps one specific event instance, so it is rebuilt whenever the
                // serialized event object is replaced. Listeners then always attach to the event
                // that is actually invoked.
                if (null == m_OnValueChangedTracker ||
                    false == m_OnValueChangedTracker.Event.Equals(m_OnValueChanged))
                    m_OnValueChangedTracker = new UnityEventTracker<OnStateValueChangedEvent, eState>(m_OnValueChanged);
                
                return m_OnValueChangedTracker;
            }
        }

        #region OnSelectedChanged event

        [System.Serializable]
        public class OnSelectedChangedEvent : UnityEvent<bool> { }

        [SerializeField]
        OnSelectedChangedEvent m_OnSelectedChanged = new OnSelectedChangedEvent();

        private UnityEventTracker<OnSelectedChangedEvent, bool> m_OnSelectedChangedTracker;

        /// <summary>
        /// An event emitted when the toggle value is changed.
        /// </summary>
        public UnityEventTracker<OnSelectedChangedEvent, bool> OnSelectedChanged
        {
            get
            {
                if (null == m_OnSelectedChangedTracker ||
                    false == m_OnSelectedChangedTracker.Event.Equals(m_OnSelectedChanged))
                    m_OnSelectedChangedTracker = new UnityEventTracker<OnSelectedChangedEvent, bool>(m_OnSelectedChanged);
                
                return m_OnSelectedChangedTracker;
            }
        }
        #endregion
        #endregion

        #region Init
        #endregion

        #region Properties
        /// <summary>
        /// Returns the state of the toggle
        /// </summary>
        public eState Value
        {
            get { return m_Value; }
        }

        /// <summary>
        /// Returns if the toggle is selected
        /// </summary>
        public bool Selected
        {
            get { return m_Value == eState.Selected; }
        }
        #endregion

        #region Controls
        /// <summary>
        /// Sets toggle parent
        /// </summary>
        /// <param name="parent">New parent Toggle group</param>
        public void SetParent(GARRAREXCheckboxGroup parent)
        {
            // This still runs when the parent is unchanged. AddChild ignores a checkbox it already
            // holds, so calling it again only re-registers a missing child.
            if(m_ParentGroup != parent)
            {
                // If parent group is different unregister childen
                if (m_ParentGroup != null)
                    m_ParentGroup.RemoveChild(this);

                // Set new parent
                m_ParentGroup = parent;
            }

            // Register as child to new parent
            if (m_ParentGroup != null)
                m_ParentGroup.AddChild(this);
        }

        /// <summary>
        /// Change state using true/false value
        /// </summary>
        /// <param name="selected"></param>
        public void SetSelected(bool selected)
        {
            SetStateValue(selected ? eState.Selected : eState.NotSelected);
        }

        /// <summary>
        /// Called by the child toggle before the value has changed, only one instance of the value changed method is called
        /// </summary>
        /// <param name="state">The new value of the toggle</param>
        public void SetStateValue(eState state)
        {
            if (m_Value != state)
            {
                // Can't be set so return
                if (state == eState.Selected && m_ParentGroup != null && m_ParentGroup.SelectionLimitReached())
                    return;

                bool wasSelected = Selected;
                // The value is stored before the group is told, because the group's select-all
                // recalculation reads this checkbox's new state.
                m_Value = state;

                // The group is told only when Selected flips: it adds 1 for Selected and subtracts
                // 1 otherwise.
                if (m_ParentGroup != null && wasSelected != Selected)
                    m_ParentGroup.OnChildrenValueChange(m_Value == eState.Selected);

                // Public event
                OnValueChanged.Invoke(Value);
                // This fires on every state change. Going from NotSelected to Indeterminate still
                // sends false, so listeners can get the same bool twice in a row.
                OnSelectedChanged.Invoke(Selected);
            }
        }

        /// <summary>
        /// Use for triggering the anims or visuals but not the actual value changes
        /// </summary>
        public void OnButtonPressed()
        {
            // An Indeterminate box is not Selected, so pressing it selects it.
            SetSelected(!Selected);
        }
        #endregion

        #region Structures and Enumeration
        /// <summary>
        /// Unity serializes enums as their integer values. Inserting or reordering members changes
        /// the meaning of states already saved in scenes and prefabs.
        /// </summary>
        public enum eState // Multistate states
        {
            // Shift existing ones if you add more
            NotSelected,
            Indeterminate,
            Selected,
        }
        #endregion
    }
}
