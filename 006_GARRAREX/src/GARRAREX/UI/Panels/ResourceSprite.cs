using System;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Because this is a struct, Sprite is stored only in the copy Load was called on. Unload must
    /// be called through the same field, not through a copy.
    /// </summary>
    [Serializable]
    public struct ResourceSprite
    {
        [SerializeField] private string ResourcePath;
        [SerializeField] private GARRAREXImage ImageComponent;
        
        private Sprite Sprite { get; set; }

        /// <summary>
        /// Loads a sprite from the specified ResourcePath and assigns it to the ImageComponent.
        /// This method will attempt to load the sprite resource located at the path defined in ResourcePath.
        /// If the sprite is successfully loaded, it is assigned to the ImageComponent, overriding any previous sprite if present.
        /// </summary>
        public void Load()
        {
            // An empty path or missing image skips loading and leaves the current sprite in place.
            if (string.IsNullOrEmpty(ResourcePath) || ImageComponent == null)
            {
                DebugAssert.Message("ResourcePath or ImageComponent is null or empty.");
                return;
            }

            Sprite = Resources.Load<Sprite>(ResourcePath);
            if (Sprite == null)
            {
                DebugAssert.Message($"Failed to load sprite at path: {ResourcePath}");
                return;
            }

            ImageComponent.SetSprite(Sprite);
        }
        
        /// <summary>
        /// Unloads the loaded sprite from memory by unloading its associated resource.
        /// Subsequently, sets the loaded sprite reference to null.
        /// This method should be used to release memory resources when the sprite is no longer needed.
        /// Note that unloading a sprite does not inherently clear associated references
        /// in other parts of the application where the sprite might still be in use.
        /// </summary>
        public void Unload()
        {
            if (Sprite != null)
            {
                Resources.UnloadAsset(Sprite);
                Sprite = null;
            }
        }
    }
}
