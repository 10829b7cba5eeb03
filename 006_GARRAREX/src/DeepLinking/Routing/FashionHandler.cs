/*
 * Deep-link handler for "fashion", which opens the fashion state at a group, the vote screen or
 * the leaderboard, as chosen by the path. EnterCoroutine first makes sure the fashion feature is
 * loaded and enabled, waiting behind a cancellable spinner while it loads. In the frontend it
 * pushes the fashion state directly. In edit or live it asks the user to leave the scene and, on
 * OK, exits to the frontend and resends the saved URL so the link is handled again.
 * LoadParametersofURL fills the route and group id that ProcessDeepLink turns into a
 * DeepLinkObject.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Coroutines;
using GARRAREX.Fashion;
using UnityEngine;

namespace DeepLinking.Routing
{
    public class FashionHandler : IRouteHandler
    {
        public string Route => "fashion";

        enum RouteType
        {
            None,
            Group,
            Vote,
            Leaderboard
        }

        RouteType m_RouteType = RouteType.None;

        int m_GroupId = 0;

        /// <summary>
        /// Set by the spinner's cancel callback and cleared by EnterCoroutine after it reads it.
        /// Reset leaves it as is.
        /// </summary>
        bool m_CancelDeeplink = false;

        /// <summary>
        /// Copy of the service's current deep-link URL, taken before any scene change so LeaveScene
        /// can resend it afterwards.
        /// </summary>
        string m_CurrentURL = string.Empty;

        public IEnumerator EnterCoroutine()
        {
            if (!Services.FashionManager.IsAvailable)
            {
                if (Services.FashionManager.IsLoading)
                {
                    Services.UIManager.PushSpinnerWithCancel("fashion", CancelDeepLink,
                        Brivator.Localisation.GetText("Loading"), 5f);
                    // A cancel ends the link at this point. The front end is pushed with
                    // ForceResurrect only when that state already exists.
                    yield return new WaitUntil(() => !Services.FashionManager.IsLoading || m_CancelDeeplink);
                    if (m_CancelDeeplink)
                    {
                        m_CancelDeeplink = false;
                        if (Services.GameStateManager.HasState<State_FrontEnd>())
                        {
                            State_FrontEnd.ForceResurrect = true;
                            Services.GameStateManager.Push<State_FrontEnd>();
                        }

                        yield break;
                    }
                    else
                        Services.UIManager.PopSpinner("fashion");
                }
                else
                {
                    // The feature is neither available nor loading, so the user sees only the
                    // disabled message.
                    PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, string.Empty,
                        LocalisationKeys.FashionFeatureDisabled.Localise());
                    yield break;
                }
            }

            // The feature can still be disabled once loaded. The manager builds the popup, and the
            // front end is either brought back with ForceResurrect or pushed if missing.
            var availability = FashionManager.IsEnabled();
            if (!availability.Enabled)
            {
                Services.FashionManager.GenerateAvailabilityPopup(availability);

                if (Services.GameStateManager.HasState<State_FrontEnd>())
                {
                    State_FrontEnd.ForceResurrect = true;
                    Services.GameStateManager.Push<State_FrontEnd>();
                }
                else
                {
                    State_FrontEnd.PushIfNotExisting();
                }

                yield break;
            }

            m_CurrentURL = Services.DeepLinkingService.DeepLinkURL;
            yield return null;
            bool lShowPopup = false;
            // In the frontend, any shop state is popped, the front end is ensured and the top bar
            // queue is cleared before fashion is pushed. Edit and live ask the user first, and
            // init or loading end the link.
            switch (Services.Main.AppState)
            {
                case Main.eAppState.Frontend:
                    if (Services.GameStateManager.HasState<State_ShopMaster>())
                    {
                        Services.GameStateManager.PopExact<State_ShopMaster>();
                    }

                    State_FrontEnd.PushIfNotExisting();
                    Services.UIManager.TopBarManager.ClearQueue();
                    break;
                case Main.eAppState.Edit:
                case Main.eAppState.Live:
                    lShowPopup = true;
                    break;
                case Main.eAppState.Init:
                case Main.eAppState.Loading:
                    LogService.LogError("Trying to JoinGame While Loading is not possible");
                    yield break;
            }

            if (lShowPopup)
            {
                // Show popup to leave apartment and go to Frontend
                PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, LocalisationKeys.Exit.Localise(),
                    LocalisationKeys.MapExitMessage.Localise(), () =>
                    {
                        // Exit apartment when we press ok
                        CoroutineService.StartCoroutine(LeaveScene());
                    }, null, true);
            }
            else
            {
                ProcessDeepLink();
            }
        }

        // Coroutine to show interstitial before leaving
        private System.Collections.IEnumerator LeaveScene()
        {
            // Runs only after OK. It shows an interstitial, then exits the scene into the
            // frontend, and only then processes the saved URL again.
            yield return Services.AppLovinInterstitial.ShowSceneInterstitial(false);
            yield return Services.Main.ExitScene(new Main.DefaultCallback(Services.Main.EnterFrontend)).ToCoroutine();
            Services.DeepLinkingService.ProcessDeepLinkAsync(m_CurrentURL, true, Service.eOrigin.None);
        }

        void CancelDeepLink()
        {
            m_CancelDeeplink = true;
        }

        void ProcessDeepLink()
        {
            DeepLinkObject lDeepLinkObject = null;

            // RouteType.None leaves the object null, so the fashion state is pushed without a
            // target.
            switch (m_RouteType)
            {
                case RouteType.Group:
                    // For segments ["fashion", "group", "12"] this becomes ("Group", 12). Without
                    // a third segment the id stays 0.
                    lDeepLinkObject = new DeepLinkObject("Group", m_GroupId);
                    break;
                case RouteType.Vote:
                    lDeepLinkObject = new DeepLinkObject("Vote", null);
                    break;
                case RouteType.Leaderboard:
                    lDeepLinkObject = new DeepLinkObject("Leaderboard", null);
                    break;
            }

            Services.GameStateManager.Push<State_Fashion>(lDeepLinkObject);
        }

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            bool lResult = false;

            Reset();
            lResult = true;
            // A missing or unknown second segment keeps RouteType.None, and the method accepts
            // every URL.
            if (lPathSegments != null && lPathSegments.Length > 1)
            {
                switch (lPathSegments[1].ToLower())
                {
                    case "group":
                        m_RouteType = RouteType.Group;
                        if (lPathSegments.Length > 2)
                        {
                            // A non-numeric id makes TryParse write 0 into m_GroupId.
                            int.TryParse(lPathSegments[2], out m_GroupId);
                        }

                        break;
                    case "vote":
                        m_RouteType = RouteType.Vote;
                        break;
                    case "leaderboard":
                        m_RouteType = RouteType.Leaderboard;
                        break;
                }
            }

            return lResult;
        }

        public void Reset()
        {
            m_RouteType = RouteType.None;
            m_GroupId = 0;
        }
    }
}
