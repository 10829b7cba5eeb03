/*
 * Adds nothing to SimpleLayout and inherits all its behaviour unchanged.
 */
using Homebrew.Components;
using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine;

namespace Homebrew.Elements
{
    public class SliderButtonsComponent : SimpleLayout
    {
    }
}
