namespace GARRAREX.UI.Components
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Parent that manages check box toggles and synchronises them
    /// </summary>
    public class GARRAREXCheckboxGroup : MonoBehaviour
    {
        #region Children
        [SerializeField]
        private List<GARRAREXCheckbox> m_Children = new List<GARRAREXCheckbox>();
        #endregion

        #region Variables & Components
        /// <summary>
        /// The control that represents the check of all options
        /// </summary>
        [SerializeField]
        private GARRAREXCheckbox m_SelectAllCheckbox = null;

        [SerializeField]
        private int m_MaxSelectedLimit = 0;
        
        /// <summary>
        /// Number of childdren that are selected
        /// </summary>
        private int m_SelectedCount;

        private bool m_Initialized = false;

        /// <summary>
        /// True while the select-all state is being synchronised from the children
        /// </summary>
        private bool m_UpdatingSelectAll = false;
        #endregion

        #region Control
        /// <summary>
        /// Has the maximum number of elements been selected in the children list
        /// </summary>
        public bool SelectionLimitReached()
        {
            // A limit of zero or less means no limit. With a limit of 3, a fourth selection is
            // refused once 3 children are selected.
            return m_MaxSelectedLimit > 0 && m_SelectedCount >= m_MaxSelectedLimit;
        }

        /// <summary>
        /// Set the selected count from the children
        /// </summary>
        /// <param name="value"></param>
        public void OnChildrenValueChange( bool value )
        {

            // This is a running tally, not a recount. It stays correct only if each child reports
            // exactly once per state change.
            m_SelectedCount += value ? 1 : -1;

            // Update all check box state
            if (m_SelectAllCheckbox != null)
            {
                m_UpdatingSelectAll = true;
                m_SelectAllCheckbox.SetStateValue(GetState());
                m_UpdatingSelectAll = false;
            }
        }

        /// <summary>
        /// Set all children values
        /// </summary>
        /// <param name="selected"></param>
        public void SetChildrenValue(bool selected)
        {
            // Else set all children to the same value
            for (int i = 0; i < m_Children.Count; i++)
                if (m_Children[i] != null)
                    m_Children[i].SetSelected(selected);
        }

        /// <summary>
        /// Set multitoggle control
        /// </summary>
        /// <param name="control"></param>
        public void SetSelectAll(GARRAREXCheckbox control)
        {
            // Remove listeners if control is already engaged with a delegate
            if (m_SelectAllCheckbox != null)
                m_SelectAllCheckbox.OnSelectedChanged.RemoveListener(OnSelectAllValueChanged);

            // Change references
            m_SelectAllCheckbox = control;
            // A null control throws here, because the member access happens on the new reference.
            m_SelectAllCheckbox.OnSelectedChanged.AddListener(OnSelectAllValueChanged);
        }

        /// <summary>
        /// Add toggle as child
        /// </summary>
        /// <param name="control"></param>
        public void AddChild(GARRAREXCheckbox control)
        {
            // The child is added before SetParent so that the re-entrant AddChild call from
            // SetParent finds it and returns. Without this, the calls would recurse.
            if (control == null || m_Children.Contains(control))
                return;

            m_Children.Add(control);
            control.SetParent(this);

            // Only Selected counts toward the limit. Indeterminate children do not.
            if(control.Selected)
                ++m_SelectedCount;
        }

        public void RemoveChild(GARRAREXCheckbox control)
        {
            if (control == null || m_Children.Contains(control) == false)
                return;

            if (control.Selected)
                --m_SelectedCount;

            // The child is removed before SetParent(null) so that the re-entrant RemoveChild call
            // returns at the Contains check.
            m_Children.Remove(control);
            control.SetParent(null);
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Select all options has been changed, 
        /// </summary>
        /// <param name="selected"></param>
        private void OnSelectAllValueChanged(bool selected)
        {
            if (m_UpdatingSelectAll)
                return;

            SetChildrenValue(selected);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Get the correct state of the checkbox
        /// </summary>
        /// <returns></returns>
        private GARRAREXCheckbox.eState GetState()
        {
            var toggleVelue = false;
            var hasReference = false;

            // The last non-null child sets the reference value, and any other child that differs
            // makes the result Indeterminate. For example, [Selected, Selected, NotSelected] gives
            // Indeterminate. An empty list gives NotSelected.
            for (int i = m_Children.Count - 1; i >= 0; --i)
            {
                if (m_Children[i] == null)
                {
                    continue;
                }

                if (!hasReference)
                {
                    toggleVelue = m_Children[i].Selected;
                    hasReference = true;
                }
                else if (m_Children[i].Selected != toggleVelue)
                {
                    // Both values are in conflict state is indeterminate
                    return GARRAREXCheckbox.eState.Indeterminate;
                }
            }

            return toggleVelue 
                ? GARRAREXCheckbox.eState.Selected
                : GARRAREXCheckbox.eState.NotSelected;
        }

        /// <summary>
        /// Set up values
        /// </summary>
        private void Initialize()
        {
            // This guard keeps Awake from repeating setup. SetSelectAll removes its listener
            // before adding it, so re-running from OnValidate does not register twice.
            if (m_Initialized)
            {
                return;
            }

            if (m_SelectAllCheckbox != null)
            {
                SetSelectAll(m_SelectAllCheckbox);
            }
            
            m_SelectedCount = 0;
            for (int i = 0; i < m_Children.Count; i++)
            {
                if (m_Children[i] == null)
                {
                    continue;
                }

                m_Children[i].SetParent(this);

                if (m_Children[i].Selected)
                    ++m_SelectedCount;
            }

            m_Initialized = true;
        }
        #endregion

        #region MonoBehaviour Lifecycle
        /// <summary>
        /// Initialize
        /// </summary>
        private void Awake()
        {
            Initialize();
        }

        private void OnValidate()
        {
            // OnValidate runs after inspector edits, so the flag is cleared to re-apply the
            // serialized select-all and children.
            m_Initialized = false;
            Initialize();
        }
        #endregion
    }
}
