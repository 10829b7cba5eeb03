using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.UI;
using UnityEngine;

namespace DeepLinking.Routing
{
    /// <summary>
    /// Handles unknown routes the same way as the frontend handler
    /// </summary>
    public class UnknownHandler : FrontendHandler
    {
        /// <summary>
        /// All behaviour comes from FrontendHandler, and only the route name differs.
        /// </summary>
        public string Route => "unknown";
    }
}
