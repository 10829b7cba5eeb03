/*
 * Sequential struct passed to native iOS code for one Spotlight search entry. Its field order must
 * match the native struct exactly, so reordering or inserting fields breaks the layout.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace GARRAREX.IOS
{
    // https://docs.unity3d.com/Manual/PluginsForIOS.html
    [StructLayout(LayoutKind.Sequential)]
    public struct SpotlightSearchItem
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string ItemID;
        [MarshalAs(UnmanagedType.LPStr)]
        public string LocalizedTitle;
        [MarshalAs(UnmanagedType.LPStr)]
        public string LocalizedDescription;
        [MarshalAs(UnmanagedType.LPStr)]
        public string ImagePath;
        [MarshalAs(UnmanagedType.LPStr)]
        public string DeepLink;
        /// <summary>
        /// Plain int, marshalled as a 32-bit integer.
        /// </summary>
        public int ExpirationTimeInSeconds;
        /// <summary>
        /// UnmanagedType.Bool marshals this as a 4-byte BOOL rather than a 1-byte bool, so the
        /// native side must use the same size.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool Active;
    }
}
