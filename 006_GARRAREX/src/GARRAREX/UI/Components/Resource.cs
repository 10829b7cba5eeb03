/*
 * Loads an asset by its Resources path and instantiates it as a child of this object, keeping its
 * local transform values.
 */
using UnityEngine;

namespace GARRAREX.UI.Components
{
    [System.Serializable]
    public class Resource : MonoBehaviour
    {
        public void LoadFromPath(string path)
        {
            Instantiate(Resources.Load(path), gameObject.transform, false);
        }
    }
}
