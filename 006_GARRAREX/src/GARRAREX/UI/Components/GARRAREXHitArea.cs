/*
 * Invisible hit target: Rebuild is overridden to do nothing, so no mesh is built.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Components
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class GARRAREXHitArea  : Graphic
    {
        public override void Rebuild(CanvasUpdate update)
        {
            
        }
    }
}
