/*
 * Handles one deep-link route: it loads parameters from the URL segments, then runs entry as a
 * coroutine.
 */
using System.Collections;

namespace DeepLinking.Routing
{
    public interface IRouteHandler
    {
        string Route { get; }

        bool LoadParametersofURL(string[] lPathSegments, string url);

        IEnumerator EnterCoroutine();

        void Reset();
    }
}
