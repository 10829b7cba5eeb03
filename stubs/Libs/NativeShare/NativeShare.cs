// Stand-in for NativeShare (yasirkula's native share sheet): there is no share sheet here, so a share reports NotShared
// to its callback and says so in the log; the text, files and subject it was given are kept (LastShared).
using System.Collections.Generic;

public class NativeShare
{
    public enum ShareResult { Unknown = 0, Shared = 1, NotShared = 2 }

    public delegate void ShareResultCallback(ShareResult result, string shareTarget);

    /// <summary>The last share asked for (what would have gone to the share sheet).</summary>
    public static NativeShare LastShared { get; private set; }

    public string Subject { get; private set; } = string.Empty;
    public string Text { get; private set; } = string.Empty;
    public string Title { get; private set; } = string.Empty;
    public readonly List<KeyValuePair<string, string>> Files = new List<KeyValuePair<string, string>>();
    ShareResultCallback m_Callback;

    public NativeShare SetSubject(string subject) { Subject = subject ?? string.Empty; return this; }
    public NativeShare SetText(string text) { Text = text ?? string.Empty; return this; }
    public NativeShare SetTitle(string title) { Title = title ?? string.Empty; return this; }
    public NativeShare SetCallback(ShareResultCallback callback) { m_Callback = callback; return this; }

    public NativeShare AddFile(string filePath, string mime = null)
    {
        if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath)) Files.Add(new KeyValuePair<string, string>(filePath, mime));
        return this;
    }

    public void Share()
    {
        LastShared = this;
        UnityEngine.Debug.Log("NativeShare: no share sheet here, not shared: " + Text.Replace("\n", " "));
        m_Callback?.Invoke(ShareResult.NotShared, null);
    }
}
