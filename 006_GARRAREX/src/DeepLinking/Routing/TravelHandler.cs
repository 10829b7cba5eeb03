/*
 * Opens the travel menu from a deeplink, optionally aimed at one named subsection.
 * LoadParametersofURL resets the handler, then keeps the second path segment only if it is one of
 * the listed subsection names. EnterCoroutine runs afterwards. It stops during Init or Loading,
 * closes in-space panels or makes sure the frontend state exists, and pops Settings if present. It
 * then hands the subsection to the top bar and presses the Travel button.
 */
using System.Collections;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.UI;
using UnityEngine;
using Main = GARRAREX.Main;

namespace DeepLinking.Routing
{
    public class TravelHandler : IRouteHandler
    {
        /// <summary>
        /// Empty means no subsection. In that case the top bar's travel deeplink is left as it is.
        /// </summary>
        string m_SubSection = "";

        public string Route
        {
            get { return "travel"; }
        }

        /// <summary>
        /// Push/Enter the Travel Menu via deeplink
        /// </summary>
        public IEnumerator EnterCoroutine()
        {
            yield return null;
            
            switch (Services.Main.AppState)
            {
                case Main.eAppState.Init:
                case Main.eAppState.Loading:
                    LogService.LogError("Trying to JoinGame While Loading is not possible");
                    yield break;

                case Main.eAppState.Edit:
                case Main.eAppState.Live:
                    UIManager.Pop<Panel_SpaceInfo>(popInstantly: false); // Remove SpaceInfo (Apartment Info) Panel from view
                    UIManager.Pop<Panel_Store>(popInstantly: false);     // Remove Store Panel from view
                    UIManager.Pop<Panel_InteractionSelection>(popInstantly: false);      // Remove Interaction Selection Panel from view
                    break;

                case Main.eAppState.Frontend:
                    State_FrontEnd.PushIfNotExisting();
                    break;
            }

            FrontendController.HideFrontendPetkin(false);

            // A single Pop call is made whenever a Settings state is present.
            if (Services.GameStateManager.HasState<State_Settings>())
            {
                Services.GameStateManager.Pop(null);
            }

            if (!string.IsNullOrEmpty(m_SubSection))
            {
                UIManager.TopBarManager.TravelDeeplink = m_SubSection;
            }
            UIManager.TopBarManager.HandleButtonPress(TopBarManager.Type.Travel);

            yield return null;
        }

        /// <summary>
        /// Parse the path segments to check if we have anything that we want to improve on deeplink
        /// default (ie /Games/)
        /// </summary>
        /// <param name="lPathSegments"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            Reset();
            // A link with no subsection still succeeds and opens the default travel view.
            if (lPathSegments == null || lPathSegments.Length <= 1)
            {
                return true;
            }
            string pathSegment1 = lPathSegments[1];
            // Matching is exact and case-sensitive. Any other name, such as 'games', leaves the
            // default travel view.
            switch (pathSegment1)
            {
                case "ApartmentShop":
                case "Games":
                case "SocialSpot":
                case "Search":
                case "OpenApartments":
                case "FriendsApartments":
                case "MyApartments":
                case "Jobs":
                {
                    m_SubSection = pathSegment1;
                    break;
                }
            }

            return true;
        }

        public void Reset()
        {
            m_SubSection = "";
        }
    }
}
