/*
 * Step panel for group interests. SetInterest writes interest names into a fixed list of labels,
 * and a press on one of them reports its index through OnGroupInterestAction.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using BrunoMikoski.AnimationSequencer;
using DG.Tweening;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

#endregion

namespace GARRAREX.Groups
{
    public class Panel_GroupCreateInterests : Panel_GroupCreateBase
    {
        #region Enums, Structs, Delegates & Events

        #endregion

        #region Inspector Variables
        
        [Header("Interests"), SerializeField] 
        private List<GARRAREXTextMeshProUGUI> m_TxtInterest;
        #endregion

        #region Properties & Variables

        #endregion

        #region Unity Methods
        
        #endregion

        #region Base Class Methods

        #endregion
        
        #region Event Handling

        #endregion

        #region Buttons

        #endregion

        #region UI Methods

        #endregion

        #region Public Methods

        public Action<int> OnGroupInterestAction;
        
        public void SetInterest(eInterests[] interests)
        {
            // Label i gets interest i. Labels past the array's end keep their old text, and an
            // array longer than the label list throws ArgumentOutOfRangeException.
            for (var i = 0; i < interests.Length; i++)
            {
                m_TxtInterest[i].text = GroupData.GetInterestName(interests[i]);
            }
        }
        
        /// <summary>
        /// The index is passed on as given, with no range check.
        /// </summary>
        public void OnInterestsPressed(int index)
        {
            OnGroupInterestAction.AttemptInvoke(index);
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
