/*
 * Builds a grid of contest buttons for one contest group and passes their presses out through
 * public Action fields. GenerateList must run before RefreshCells, because GenerateList creates
 * the m_Cells list that RefreshCells walks. Each call to GenerateList destroys the previous cells
 * first. A press on a cell goes through OnCompetitionClicked to OnCompetitionAction, while a view
 * press goes straight to whatever delegate OnCompetitionViewed held when the list was built. The
 * info, back and exit handlers only fire their matching actions.
 */
namespace GARRAREX.UI.Panels
{
    using System.Collections.Generic;
    using UnityEngine;
    using Cysharp.Text;
    using TMPro;
    using Components;
    using System;
    using UI.Fashion;
    using Utils.Extensions;
    using Contests;

    public class Panel_FashionCompetitionTiers : Panel
    {
        #region - Variables

        #region Singleton Variables
        #endregion

        #region Actions
        // Declare any relevant Actions
        public Action OnExitAction;
        public Action OnBackAction;
        public Action OnInfoAction;
        public Action<Contest> OnCompetitionAction;
        
        /// <summary>
        /// GenerateList copies this delegate into each cell, so assigning it after the list is
        /// built leaves the existing cells with the old delegate.
        /// </summary>
        public Action<Contest> OnCompetitionViewed;
        #endregion

        #region Constant Variables
        #endregion

        #region Static timeType Variables
        #endregion

        #region Inspector Variables
        [Header("Contest Prefab")]
        [SerializeField] GameObject m_Prefab;
        [SerializeField] Transform m_Grid;

        [Header("Info")]
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtDescription;
        #endregion

        #region Private Variables
        // Declare any private variables you need here
        List<Button_FashionContest> m_Cells;
        #endregion

        #region Properties
        #endregion
        #endregion

        #region - Methods

        #region Unity Functions
        // Unity functions like Awake(), Start(), Update(), OnDisable(), OnEnable(), etc. go here...
        #endregion

        #region Public Functions

        public void GenerateList(ContestGroup contestGroup)
        {
            // Old cells are destroyed before the new list replaces them. Null entries are skipped
            // because a cell's object may already be gone.
            if (m_Cells != null)
            {
                for (int i = 0; i < m_Cells.Count; i++)
                {
                    if (m_Cells[i] != null)
                    {
                        GameObject.Destroy(m_Cells[i].gameObject);
                    }
                }
            }
            m_Cells = new List<Button_FashionContest>();
            // On a null or empty group the method stops with an empty list, so the title, the
            // description and the template keep their previous state.
            if (contestGroup == null || contestGroup.ContestList == null || contestGroup.ContestList.Count <= 0)
            {
                return;
            }

            m_TxtTitle.text = contestGroup.Title;
            m_TxtDescription.text = contestGroup.Description;

            Button_FashionContest button = null;
            for (int i = 0; i < contestGroup.ContestList.Count; i++)
            {
                GameObject obj = GameObject.Instantiate(m_Prefab, m_Grid);
                // Needed because the template was deactivated at the end of an earlier call, and
                // clones inherit that state.
                obj.SetActive(true);
                obj.name = ZString.Format("Group : {0}", i);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;

                button = obj.GetComponent<Button_FashionContest>();
                button.Setup(contestGroup.ContestList[i]);
                // This goes through OnCompetitionClicked, which reads OnCompetitionAction at press
                // time, unlike OnViewPressed below.
                button.OnPressed = OnCompetitionClicked;
                button.OnViewPressed = OnCompetitionViewed;
                if (!m_Cells.Contains(button))
                {
                    m_Cells.Add(button);
                }
            }
            // disable the example prefab
            m_Prefab.SetActive(false);
        }

        /// <summary>
        /// Asks each built cell to recheck its lock state. m_Cells is null until GenerateList has
        /// run once.
        /// </summary>
        public void RefreshCells()
        {
            for (int i = 0; i < m_Cells.Count; i++)
            {
                m_Cells[i].UpdateLock();
            }
        }

        #endregion

        #region Private Functions
        void OnCompetitionClicked(Contest contest)
        {
            OnCompetitionAction.AttemptInvoke(contest);
        }
        #endregion

        #region Public Functions

        public void OnButtonInfoClicked()
        {
            OnInfoAction.AttemptInvoke();
        }

        public void OnButtonBackClicked()
        {
            OnBackAction.AttemptInvoke();
        }

        /// <summary>
        /// Called via UI selection; Exit button clicked
        /// </summary>
        public void OnButtonExitClicked()
        {
            OnExitAction.AttemptInvoke();
        }
        #endregion
        #endregion
    }
}
