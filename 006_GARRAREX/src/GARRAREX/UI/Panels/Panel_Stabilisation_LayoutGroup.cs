/*
 * Checks three GARRAREXLayoutGroup components by confirming that no RectTransform under a group
 * sits at the same anchored position as the first one found. The three public checks differ only
 * in which group they pass, and Start wires the back button.
 */
namespace GARRAREX.UI.Panels
{
    using GARRAREX.UI.Components;
    using GARRAREX.UI.Experimental;
    using UnityEngine;
    using UnityEngine.UI;

    public class Panel_Stabilisation_LayoutGroup : Panel
    {
        [SerializeField]
        GARRAREXLayoutGroup m_VerticalLayout;
        [SerializeField]
        GARRAREXLayoutGroup m_GridLayout;
        [SerializeField]
        GARRAREXLayoutGroup m_HorizontalLayout;
        [SerializeField]
        GARRAREXButton m_BackButton;
        public bool CheckHorizontal()
        {
            return CheckSpacing(m_HorizontalLayout);
        }
        public bool CheckVertical()
        {
            return CheckSpacing(m_VerticalLayout);
        }
        public bool CheckGrid()
        {
            return CheckSpacing(m_GridLayout);
        }
        /// <summary>
        /// Takes the first RectTransform found as the reference; this is the group's own
        /// RectTransform when it has one. Any later RectTransform at exactly the same anchored
        /// position sets the result to false. Equals compares the components exactly, so (0, 0.001)
        /// and (0, 0) count as different.
        /// </summary>
        bool CheckSpacing(GARRAREXLayoutGroup layoutGroup)
        {
            bool successful = true;

            RectTransform[] cells = layoutGroup.transform.GetComponentsInChildren<RectTransform>();
            Vector3 startPos = cells[0].anchoredPosition;
            for (int i = 1; i < cells.Length; i++)
            {
                if (startPos.Equals((Vector3)cells[i].anchoredPosition))
                {
                    successful = false;
                }
            }

            return successful;
        }
        void Start()
        {
            m_BackButton.AddPersistentListener(OnBack);
        }
        private void OnBack()
        {
            Services.UIManager.Pop(this);
            Services.UIManager.Push<Panel_Stabilisation>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");
        }
    }
}
