/*
 * Derives from Audiomob.Banner and adds no members of its own.
 */
using UnityEngine;

namespace UI.Overhaul.Components
{
    public class GARRAREXAudioMobBanner: Audiomob.Banner
    {
    }
}
