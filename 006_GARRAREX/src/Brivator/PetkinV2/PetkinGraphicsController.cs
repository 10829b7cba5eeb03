using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Brivator.PetkinV2
{
    /// <summary>
    /// Applies the pet's look from its bundle's custom properties: "tint" (an HTML colour) tints
    /// every renderer's material and "scale" (a number) scales the model.
    /// </summary>
    public class PetkinGraphicsController : MonoBehaviour
    {
        public void Init(Dictionary<string, string> customProperties)
        {
            if (customProperties.TryGetValue("tint", out string tint) && ColorUtility.TryParseHtmlString(tint.Trim(), out Color colour))
            {
                foreach (Renderer petRenderer in GetComponentsInChildren<Renderer>(true))
                {
                    petRenderer.material.color = colour;
                }
            }
            if (customProperties.TryGetValue("scale", out string scaleText)
                && float.TryParse(scaleText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float scale) && scale > 0f)
            {
                transform.localScale *= scale;
            }
        }
    }
}
