/*
 * Step panel for group language and location. It shows each one as a flag drawn with the shared
 * FlagGraphicsSO, and reports presses on either flag through two action fields. The presses carry
 * no value, and a new choice shows only when SetLanguage or SetLocation is called.
 */
#region Using Directives

using System;
using BrunoMikoski.AnimationSequencer;
using DG.Tweening;
using static Brivator.Localisation;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace GARRAREX.Groups
{
    public class Panel_GroupCreateLanguage : Panel_GroupCreateBase
    {
        #region Enums, Structs, Delegates & Events
        #endregion

        #region Inspector Variables
        [Header("Language"), SerializeField] 
        private GroupFlagComponent m_LanguageFlag;
        
        [Header("Location"), SerializeField] 
        private GroupFlagComponent m_LocationFlag;

        [Space, SerializeField] 
        private FlagGraphicsSO m_FlagGraphics;
        
        #endregion

        #region Properties & Variables

        /// <summary>
        /// Exposes the same flag graphics asset that both flags here are drawn with.
        /// </summary>
        public FlagGraphicsSO FlagData => m_FlagGraphics;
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
        public Action OnGroupLanguageAction;
        public Action OnGroupLocationAction;

        /// <summary>
        /// Both setters pass m_FlagGraphics along, so the flag images always come from that one
        /// asset.
        /// </summary>
        public void SetLanguage(Language language)
        {
            m_LanguageFlag.SetLanguage(language, m_FlagGraphics);
        }

        public void SetLocation(eFlagNames location)
        {
            m_LocationFlag.SetLocation(location, m_FlagGraphics);
        }

        public void OnLanguagePressed()
        {
            OnGroupLanguageAction.AttemptInvoke(); 
        }

        public void OnLocationPressed()
        {
            OnGroupLocationAction.AttemptInvoke(); 
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
