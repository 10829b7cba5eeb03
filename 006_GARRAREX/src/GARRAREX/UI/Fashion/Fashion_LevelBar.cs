/*
 * Shows the player's star power and progress through the current fashion level. Both are read from
 * the fashion manager whenever the bar is enabled or Refresh is called, and the button forwards to
 * OnStarPowerAction.
 */
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Fashion
{
    public class Fashion_LevelBar : MonoBehaviour
    {
        [Header("Star Power")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextStarPower;

        [Header("XP")]
        [SerializeField] private LevelSlider m_Level;

        public System.Action OnStarPowerAction;

        private void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            m_TextStarPower.text = Localisation.ConvertNumber((long)Services.FashionManager.StarPower);

            var fxpData = Services.FashionManager.FXPData;
            if (fxpData != null)
            {
                // XP is shown relative to the level's range: XP 1500 with level bounds 1000 to
                // 2000 gives 500 of 1000. If FXPData is null, the slider keeps its last values.
                var xp = fxpData.XP - fxpData.LevelXPMin;
                var xpMax = fxpData.LevelXPMax - fxpData.LevelXPMin;
                m_Level.Set(fxpData.Level, xp, xpMax, fxpData.XPFill);
            }
        }
        
        public void OnButtonClicked()
        {
            OnStarPowerAction.AttemptInvoke();
        }
    }
}
