// Stand-in for I2 Localization (I2.Loc): three shop and group files import the namespace and call none of its members.
namespace I2.Loc
{
    public static partial class LocalizationManager
    {
    }
}
