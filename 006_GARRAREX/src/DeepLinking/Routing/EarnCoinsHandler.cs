/*
 * Deep-link handler for "earncoins" that ignores the URL, pushes the earn coins state on entry and
 * then yields one frame.
 */
using System.Collections;
using GARRAREX;

namespace DeepLinking.Routing
{
    public class EarnCoinsHandler : IRouteHandler
    {
        public string Route => "earncoins";

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            return true;
        }

        public IEnumerator EnterCoroutine()
        {
            Services.GameStateManager.Push<State_EarnCoins>();
            yield return null;
        }

        public void Reset()
        {
        }
    }
}
