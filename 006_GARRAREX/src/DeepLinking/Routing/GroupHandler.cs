/*
 * Deep-link handler for "groups", which passes the path segments to a GroupDeeplink object and
 * lets that object act on entry. LoadParametersofURL accepts or rejects a link according to what
 * that object reports, and Reset clears it. On entry nothing happens when the group feature is
 * unavailable. In the frontend the front end is pushed before processing, and in init or loading
 * the link is dropped with an error.
 */
using System.Collections;
using GARRAREX;
using GARRAREX.Groups;

namespace DeepLinking.Routing
{
    public class GroupHandler : IRouteHandler
    {
        public string Route => "groups";

        public IEnumerator EnterCoroutine()
        {
            LogService.Log("DeepL", "Groups - Process Deeplink");
            if (!Services.GroupManager.IsFeatureAvailable)
            {
                LogService.LogError("Group feature is currently not available");
            }
            else if (Data != null)
            {
                switch (Services.Main.AppState)
                {
                    case Main.eAppState.Frontend:
                        State_FrontEnd.PushIfNotExisting();
                        break;
                    case Main.eAppState.Init:
                    case Main.eAppState.Loading:
                        LogService.LogError("Trying to JoinGame While Loading is not possible");
                        yield break;
                }

                Data.Process();
            }
        }

        public void Reset()
        {
            Data.Reset();
        }

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            return Data.LoadParameters(lPathSegments);
        }

        private GroupDeeplink Data { get; } = new GroupDeeplink();
    }
}
