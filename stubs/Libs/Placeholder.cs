// Stand-ins for outside libraries live in folders beside this file, one folder a library.
namespace StubLibs
{
    internal static class Placeholder
    {
    }
}
