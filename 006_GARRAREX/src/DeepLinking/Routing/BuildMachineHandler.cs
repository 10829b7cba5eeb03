/*
 * Deep-link handler for the "buildmachine" route, which takes no URL parameters. On entry it waits
 * one frame. In the frontend, edit or live app state it pops the market feed state and then
 * presses the top bar's build machine button. In the init or loading state it logs an error and
 * stops before pressing anything.
 */
using System.Collections;
using GARRAREX;
using GARRAREX.UI;

namespace DeepLinking.Routing
{
    public class BuildMachineHandler : IRouteHandler
    {
        public string Route => "buildmachine";

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            return true;
        }

        public IEnumerator EnterCoroutine()
        {
            yield return null;
            switch (Services.Main.AppState)
            {
                case Main.eAppState.Frontend:
                case Main.eAppState.Edit:
                case Main.eAppState.Live:
                    Services.GameStateManager.PopExact<State_MarketFeed>();
                    break;
                case Main.eAppState.Init:
                case Main.eAppState.Loading:
                    LogService.LogError("Trying to JoinGame While Loading is not possible");
                    yield break;
            }

            Services.UIManager.TopBarManager.HandleButtonPress(TopBarManager.Type.BuildMachine);
            yield return null;
        }

        public void Reset()
        {
        }
    }
}
