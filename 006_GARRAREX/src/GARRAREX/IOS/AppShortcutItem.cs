/*
 * Sequential-layout struct for passing an app shortcut to native iOS code. Field order is part of
 * the native layout, and each string is marshalled as a pointer to a null-terminated ANSI string.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace GARRAREX.IOS
{
    [StructLayout(LayoutKind.Sequential)]
    public struct AppShortcutItem
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string Type;
        [MarshalAs(UnmanagedType.LPStr)]
        public string LocalizedTitle;
        [MarshalAs(UnmanagedType.LPStr)]
        public string LocalizedSubTitle;
        [MarshalAs(UnmanagedType.LPStr)]
        public string IconPath;
        [MarshalAs(UnmanagedType.LPStr)]
        public string DeepLink;
    }
}
