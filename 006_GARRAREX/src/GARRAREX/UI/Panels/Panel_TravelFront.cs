/*
 * Front travel menu that sets up a list of category items and reports back and category choices to
 * listeners. Initialise passes OnCategorySelected to each item and registers the text each item
 * returns with the font size matcher. It then shows the Subscription item only when the
 * subscription feature is allowed.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Travel;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	public class Panel_TravelFront : Panel
    {
        public override ePanelLocation PanelLocation { get { return ePanelLocation.All; } }
        [SerializeField]
        private FontSizeMatch m_FontMatch;
        [SerializeField] 
        private List<TravelTypeItem> m_TypeItems = new List<TravelTypeItem>();
        
        public Action OnBackPressed;
        public Action<TravelTypeItem> OnCategorySelected;

        #region MonoBehaviours
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // As in the other travel panels, deregistration is skipped when the back handler does
            // not exist.
            if (Services.Ref.ApplicationBackHandler.Exists)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
            }
        }
        #endregion

        public void Initialise()
        {
            
            for (int i = 0; i < m_TypeItems.Count; i++)
            {
                // The delegate's value at this moment is what gets passed, so OnCategorySelected
                // must be assigned before Initialise; a handler assigned later does not reach the
                // items.
                m_FontMatch.AddText(m_TypeItems[i].SetupItem(OnCategorySelected));
            }

            if (TryGetTravelButtonByType(global::State_TravelFront.eTravelType.Subscription, out var travelTypeItem))
            {
                // Only the first Subscription item in the list is toggled, and if there is none
                // nothing changes.
                travelTypeItem.gameObject.SetActive(RestrictedEntries.SubscriptionSettings.AllowFeature());
            }
        }
        
        /// <summary>
        /// Returns the first TravelTypeItem in the list that has the given eTravelType
        /// </summary>
        /// <param name="eTravelType"></param>
        /// <returns></returns>
        private bool TryGetTravelButtonByType(State_TravelFront.eTravelType eTravelType, out TravelTypeItem resultTravelTypeItem)
        {
            for (int travelTypeItemIndex = 0; travelTypeItemIndex < m_TypeItems.Count; travelTypeItemIndex++)
            {
                TravelTypeItem travelTypeItem = m_TypeItems[travelTypeItemIndex];
                if (travelTypeItem.ItemType == eTravelType)
                {
                    resultTravelTypeItem = travelTypeItem;
                    return true;
                }
            }

            // With no match, the out value is null and the method returns false.
            resultTravelTypeItem = null;
            return false;
        }
        
        public void OnBtnBack()
        {
            OnBackPressed.AttemptInvoke();
        }
    }
}
