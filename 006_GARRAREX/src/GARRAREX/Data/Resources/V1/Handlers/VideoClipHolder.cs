using System;
using GARRAREX.Async;
using UnityEngine;

namespace GARRAREX.Data.Resources.V1.Handlers
{
    /// <summary>
    /// Holds all required information about video clip Uri or URL.
    /// </summary>
    public struct VideoClipHolder
    {
        /// <summary>
        /// Holds only the URL. As a struct, it is copied on assignment.
        /// </summary>
        public string URL;
    }
}
