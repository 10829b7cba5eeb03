/*
 * An empty subclass that keeps SimpleLayout's behaviour unchanged.
 */
using Homebrew.Components;

namespace Homebrew.Elements
{
    public class ColourPickerComponent : SimpleLayout
    {
    }
}
