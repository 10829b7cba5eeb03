// Stand-in for Unity UI (UnityEngine.UI.GraphicRegistry): the graphics each canvas draws, found from the hierarchy.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public partial class GraphicRegistry
    {
        /// <summary>
        /// The active graphics whose nearest canvas is this one.
        /// </summary>
        public static IList<Graphic> GetGraphicsForCanvas(Canvas canvas)
        {
            var graphics = new List<Graphic>();
            if (canvas == null)
            {
                return graphics;
            }

            foreach (Graphic graphic in canvas.GetComponentsInChildren<Graphic>())
            {
                if (graphic.isActiveAndEnabled && graphic.GetComponentInParent<Canvas>() == canvas)
                {
                    graphics.Add(graphic);
                }
            }

            return graphics;
        }
    }
}
