// Stand-in for UniClipboard (the Unity clipboard plugin): the system clipboard through the engine's copy buffer.
using UnityEngine;

public static class UniClipboard
{
    public static void SetText(string text)
    {
        GUIUtility.systemCopyBuffer = text ?? string.Empty;
    }

    public static string GetText()
    {
        return GUIUtility.systemCopyBuffer;
    }
}
