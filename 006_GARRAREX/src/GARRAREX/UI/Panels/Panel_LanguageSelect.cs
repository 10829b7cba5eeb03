/*
 * Turns a language button press into a Language value, stores it in player prefs when it differs
 * from the saved one, hands it to the callback set by Initialise, and closes the panel.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static Brivator.Localisation;
using UnityEngine;
using UnityEngine.UI;
using ColorUtility = UnityEngine.ColorUtility;

namespace GARRAREX.UI.Panels
{
    public class Panel_LanguageSelect : Panel
    {
        Action<Language> m_Callback;

        public void Initialise( Action<Language> callback )
        {
            m_Callback = callback;
        }
        
        public void OnBtnLanguagePressed( string language )
        {
            // An empty or null argument is ignored, and the panel stays open.
            if (string.IsNullOrEmpty(language))
            {
                return;
            }

            // The string must name a Language member exactly; Enum.Parse throws on any other
            // value.
            Language chosenLanguage = (Language) Enum.Parse(typeof(Language), language);
            
            bool shouldSaveLanguage = true;
            // With no saved key the language is always written; with one, it is written only when
            // the stored name differs, but the callback and Pop run either way.
            if (PlayerPrefManager.HasKey(PlayerPrefKeys.SavedLanguage))
            {
                shouldSaveLanguage = chosenLanguage.ToString() != PlayerPrefManager.GetString(PlayerPrefKeys.SavedLanguage, "");
            }
        
            if (shouldSaveLanguage)
            {
                LogService.Log("Hub","UILanguage : SavedLanguage - " + chosenLanguage.ToString());
                PlayerPrefManager.Set(PlayerPrefKeys.SavedLanguage, chosenLanguage.ToString());
            }
            m_Callback.AttemptInvoke(chosenLanguage);
            
            Services.UIManager.Pop(this);
        }

    }
}
