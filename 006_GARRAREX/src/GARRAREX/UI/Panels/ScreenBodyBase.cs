/*
 * Base for screen body components; Setup does nothing unless a subclass overrides it.
 */
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public abstract class ScreenBodyBase : MonoBehaviour
    {
        public virtual void Setup(ScreenData data)
        {
        }
    }
}
