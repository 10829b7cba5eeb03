using System.Collections;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.StateMachine;

namespace DeepLinking.Routing
{
    /// <summary>
    /// Returns to the frontend from wherever the app is, marking the travel as caused by a deep
    /// link.
    /// </summary>
    public class FrontendHandler : IRouteHandler
    {
        public string Route => "frontend";

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            //currently doesn't care about route params
            return true;
        }

        public IEnumerator EnterCoroutine()
        {
            yield return null;

            var lWaitingForExit = false;
            switch (Services.Main.AppState)
            {
                case Main.eAppState.Edit:
                case Main.eAppState.Live:
                    lWaitingForExit = true;
                    // ExitScene runs without being awaited. Its callback clears the flag that the
                    // loop below polls once per frame.
                    Services.Main.ExitScene(delegate { lWaitingForExit = false; }).Forget();
                    break;
                case Main.eAppState.Init:
                case Main.eAppState.Loading:
                    LogService.LogError("Trying to JoinGame While Loading is not possible");
                    yield break;
            }

            // In Frontend state there is no scene to leave, so the loop is skipped.
            while (lWaitingForExit)
            {
                yield return null;
            }

            // Set before EnterFrontend so the frontend state is resurrected and the metrics
            // context is read as deep_link.
            State_FrontEnd.ForceResurrect = true;
            //set the context here 
            //eventually we may need a new state for this or we may want to have state data 
            //but for now use explicit value
            GARRAREX.Metrics.TravelIntentUtils.CurrentContext = GARRAREX.Metrics.TravelIntentUtils.Context.deep_link;
            Services.Main.EnterFrontend();
            yield return null;
        }

        public void Reset()
        {
        }
    }
}
