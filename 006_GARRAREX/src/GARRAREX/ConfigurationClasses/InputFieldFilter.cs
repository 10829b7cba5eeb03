/*
 * Holds one configurable string listing the characters an input field filters.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class InputFieldFilter
    {
        public string FilteredCharacters;
    }
}
