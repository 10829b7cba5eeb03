/*
 * Review panel for group creation. Initialise copies the name, description, language, location and
 * interests of a GroupData into labels and flag components, drawing the flags with the panel's own
 * FlagGraphicsSO. Values are copied only when Initialise runs, so later changes to the GroupData
 * show only after calling it again.
 */
#region Using Directives

using System.Collections.Generic;
using BrunoMikoski.AnimationSequencer;
using DG.Tweening;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace GARRAREX.Groups
{
    public class Panel_GroupCreateOverview : Panel_GroupCreateBase
    {
        #region Enums, Structs, Delegates & Events
        #endregion

        #region Inspector Variables
        
        [Header("Group Details"), SerializeField] 
        private GARRAREXTextMeshProUGUI m_TxtName;
        
        [SerializeField] 
        private GARRAREXTextMeshProUGUI m_TxtDescription;
        
        [Header("Flag Details"), SerializeField] 
        private GroupFlagComponent m_FlagLanguage;
        [SerializeField] private GroupFlagComponent m_FlagLocation;
        [SerializeField] private FlagGraphicsSO m_FlagGraphics;
        
        [Header("Interests"), SerializeField] 
        private List<GARRAREXTextMeshProUGUI> m_Interests;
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

        public void Initialise(GroupData newGroup)
        {
            m_TxtName.text = newGroup.Name;
            m_TxtDescription.text = newGroup.Description;
            
            m_FlagLanguage.SetLanguage(newGroup.Language, m_FlagGraphics);
            m_FlagLocation.SetLocation(newGroup.Location, m_FlagGraphics);

            SetInterests(newGroup.Interests);
        }

        private void SetInterests(IReadOnlyList<eInterests> interests)
        {
            // Label i shows interest i. For example, two interests with three labels leave the
            // third label unchanged, and more interests than labels throws
            // ArgumentOutOfRangeException.
            for (var i = 0; i < interests.Count; i++)
            {
                m_Interests[i].text = GroupData.GetInterestName(interests[i]);
            }
        }
        

        #endregion

        #region Private Methods

        #endregion
    }
}
