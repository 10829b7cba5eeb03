// Stand-in for the string-hiding helper Q.s(int, int) that an obfuscator put into the item-physics part (004):
// it decodes nothing and hands back its arguments as text.
public static class Q
{
    public static string s(int key, int index)
    {
        return key.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
