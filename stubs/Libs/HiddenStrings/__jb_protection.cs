// Stand-in for the string-hiding helper __jb_protection._d(string, int, int) that an obfuscator put into the
// parts 002 and 006: it decodes nothing and hands back its arguments as text.
public static class __jb_protection
{
    public static string _d(string text, int key, int index)
    {
        string numbers = key.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
        return string.IsNullOrEmpty(text) ? numbers : text + "," + numbers;
    }
}
