/*
 * Keeps a registry of Unity materials under string ids and applies property changes to them from
 * data dictionaries. A material enters through AddMaterial (new, from a shader name) or
 * AddExistingMaterial, and both record the type of each requested property the shader actually
 * has. SetMaterial and InitialiseMaterial route each key to SetMaterialProperty, which tweens
 * colours, floats and vectors with DOTween or downloads a texture through GetTexture. The last
 * downloaded texture per id is cached so SetTextureOnMaterial can restore it after a timed swap.
 * GetTexture, MakeTextureReadable and AddOverlayImage also produce CPU-readable, blended images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using GARRAREX;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.Utils.Extensions;
using System;

namespace GameFramework
{
    [ServiceImplementation]
    public class SceneMaterialManager : MonoBehaviour
    {
        /// <summary>
        /// Maps material id to its entry. Both add methods use Dictionary.Add, so registering an id
        /// twice throws ArgumentException.
        /// </summary>
        private Dictionary<string, MaterialData> _materials = new Dictionary<string, MaterialData>();
        /// <summary>
        /// Holds, per material id, the latest texture loaded by SetMaterialProperty; a later
        /// texture property on the same id overwrites it. SetTextureOnMaterial falls back to this
        /// texture when a timed swap ends.
        /// </summary>
        private Dictionary<string, Texture2D> _loadedTextures = new Dictionary<string, Texture2D>();

        private class MaterialData
        {
            public Material Material;
            /// <summary>
            /// Only property names the shader has, with their types; SetMaterialProperty ignores
            /// any name missing here and uses the type to choose how the value is applied.
            /// </summary>
            public Dictionary<string, ShaderPropertyType> Properties;
            /// <summary>
            /// Generation counter for SetTextureOnMaterial: each call bumps it, and a delayed
            /// revert runs only if no later call has bumped it since.
            /// </summary>
            public int TextureChangeCount;
        }

        public bool HasMaterials()
        {
            if (_materials != null && _materials.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// With a non-empty registry, a null id reaches ContainsKey and throws
        /// ArgumentNullException; an empty or null registry returns false before that.
        /// </summary>
        public bool HasMaterial(string materialId)
        {
            if (_materials == null || _materials.Count == 0)
                return false;

            if (_materials.ContainsKey(materialId))
                return true;

            return false;
        }

        /// <summary>
        /// Returns null for an unknown id, so callers can probe without calling HasMaterial first.
        /// </summary>
        public Material GetMaterial(string materialId)
        {
            if (_materials.ContainsKey(materialId))
            {
                return _materials[materialId].Material;
            }
            else
            {
                return null;
            }

        }


        /// <summary>
        /// Stores the caller's Material reference itself, so property changes made here show on
        /// every renderer already using that material.
        /// </summary>
        public async UniTask AddExistingMaterial(string materialId, Material existingMaterial, string[] properties, Dictionary<string, object> materialData = null)
        {
            if(_materials == null)
            {
                _materials = new Dictionary<string, MaterialData>();
            }

            Shader materialShader = existingMaterial.shader;

            Dictionary<string, ShaderPropertyType> materialProperties = new Dictionary<string, ShaderPropertyType>();
            if (properties != null)
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    // FindPropertyIndex returns -1 for a name the shader lacks, and such names are
                    // dropped without a log; a name listed twice makes Add throw.
                    int propertyIndex = materialShader.FindPropertyIndex(properties[i]);
                    if (propertyIndex != -1)
                    {
                        ShaderPropertyType propertyType = materialShader.GetPropertyType(propertyIndex);
                        LogService.Log(ZString.Format("SceneMaterialManager - Processing config mat property: {0} , Type is: {1}", properties[i], propertyType.ToString()));
                        materialProperties.Add(properties[i], propertyType);
                    }
                }
            }

            _materials.Add(materialId, new MaterialData { Material = existingMaterial, Properties = materialProperties, TextureChangeCount = 0 });

            // InitialiseMaterial's task is not awaited, so this method returns before any texture
            // in materialData has finished downloading.
            if (materialData != null)
            {
                //Set material properties as needed
                InitialiseMaterial(materialId, materialData);
            }
            
        }

        public async UniTask AddMaterial(string materialId, string[] properties, bool useExisting, string shader = null, Dictionary<string, object> materialData = null)
        {
            if(_materials == null)
            {
                _materials = new Dictionary<string, MaterialData>();
            }

            // With no shader name, "Avakin/SolidAlphaTexture" is used. If Shader.Find returns
            // null, the method ends here with a logged error and nothing is registered.
            Shader materialShader = shader != null ? Shader.Find(shader) : Shader.Find("Avakin/SolidAlphaTexture");
            if (materialShader == null)
            {
                LogService.LogError("SceneMaterialManager - shader cannot be found.");
                return;
            }

            // Create material
            Material material = new Material(materialShader);
            // For example, id "wall1" gives the name "SceneMaterial_wall1".
            material.name = "SceneMaterial_" + materialId;

            Dictionary<string, ShaderPropertyType> materialProperties = new Dictionary<string, ShaderPropertyType>();
            if(properties != null)
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    int propertyIndex = materialShader.FindPropertyIndex(properties[i]);
                    if (propertyIndex != -1)
                    {
                        ShaderPropertyType propertyType = materialShader.GetPropertyType(propertyIndex);
                        LogService.Log(ZString.Format("SceneMaterialManager - Processing config mat property: {0} , Type is: {1}", properties[i], propertyType.ToString()));
                        materialProperties.Add(properties[i], propertyType);
                    }
                }
            }

            // As in AddExistingMaterial, a repeated id throws here.
            _materials.Add(materialId, new MaterialData { Material = material, Properties = materialProperties, TextureChangeCount = 0});

            if(materialData != null)
            {
                //Set material properties as needed
                InitialiseMaterial(materialId, materialData);
            }
        }

        /// <summary>
        /// Every key in the data is passed on in turn, and keys that are not registered are skipped
        /// by SetMaterialProperty. Each property is awaited, so a texture download holds up the
        /// keys after it.
        /// </summary>
        public async UniTask InitialiseMaterial(string materialId, Dictionary<string, object> lMaterialDataProperties)
        {
            // Unknown ids are ignored without logging. For a known id, keys missing from
            // Properties are left to SetMaterialProperty, which logs a warning for each one.
            if (!_materials.TryGetValue(materialId, out MaterialData materialData))
            {
                return;
            }

            Material targetMaterial = materialData.Material;
            foreach (KeyValuePair<string, object> kvp in lMaterialDataProperties)
            {
                await SetMaterialProperty(materialId, materialData, targetMaterial, lMaterialDataProperties, kvp.Key);
            }
        }

        public async UniTask SetMaterial(string materialId, Dictionary<string, object> lMaterialDataProperties)
        {
            if (!_materials.TryGetValue(materialId, out MaterialData materialData))
            {
                return;
            }

            Material targetMaterial = materialData.Material;
            foreach (KeyValuePair<string,object> kvp in lMaterialDataProperties)
            {
                // Skipping here means an unregistered key never reaches SetMaterialProperty's own
                // registration check, so only this warning is logged for it.
                if (!materialData.Properties.ContainsKey(kvp.Key))
                {
                    //Handle multiple keys in two configurable material
                    LogService.LogWarning("SceneMaterialManager - property key not found in target configurble material. Moving to next key.");
                    continue;
                }

                LogService.Log(ZString.Format("SceneMaterialManager - Property Key found in Config Materials: {0}", kvp.Key));

                // Each key is awaited in turn, but colour, float and vector tweens are only
                // started, so they do not hold up the next key; only texture downloads do.
                await SetMaterialProperty(materialId, materialData, targetMaterial, lMaterialDataProperties, kvp.Key);
                
            }

        }

        /// <summary>
        /// Sets the main texture now and, for a non-zero duration, restores the cached texture for
        /// the id (or none) after duration seconds. Example: call A with duration 5 raises the
        /// count to 1; call B two seconds later raises it to 2. When A wakes at 5s, 1≠2, so A
        /// leaves B's texture, and B's own revert runs at 7s. A duration of 0 keeps the texture.
        /// </summary>
        public async UniTask SetTextureOnMaterial(string materialId, Texture texture, int duration = 0) {

            if (!_materials.TryGetValue(materialId, out MaterialData materialData))
            {
                return;
            }

            Material targetMaterial = materialData.Material;
            if (targetMaterial != null)
            {
                targetMaterial.mainTexture = texture;
                materialData.TextureChangeCount += 1;
                int currentTextureCount = materialData.TextureChangeCount;
                if(duration != 0)
                {
                    // The delay takes no cancellation token, so it also completes after
                    // DeleteMaterial. If the count is unchanged, the revert then finds no cached
                    // texture and clears the main texture.
                    await UniTask.Delay(duration * 1000);
                    if(currentTextureCount == materialData.TextureChangeCount)
                    {
                        if (_loadedTextures.TryGetValue(materialId, out Texture2D textureId))
                        {
                            // mainTexture is the shader's main texture slot, which may differ from
                            // the property this texture was originally loaded into.
                            targetMaterial.mainTexture = textureId;
                        }
                        else
                        {
                            targetMaterial.mainTexture = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects materialDataProperties[propertyID] to be a nested dictionary with "value", an
        /// optional "duration" in seconds (default 0) and an optional "tween" ease name. Example:
        /// {"_Glossiness": {"value": 0.8, "duration": 2, "tween": "OutQuad"}} tweens that float to
        /// 0.8 over two seconds.
        /// </summary>
        private async UniTask SetMaterialProperty(string materialId, MaterialData targetConfigMaterial, Material targetMaterial, Dictionary<string, object> materialDataProperties, string propertyID)
        {
            if(!materialDataProperties.GetValidEntry(propertyID, out Dictionary<string,object> propertyData, null)) {
                LogService.Log("SceneMaterialManager - material properties not found.");
                return;
            }

            if (!targetConfigMaterial.Properties.TryGetValue(propertyID, out ShaderPropertyType propertyType))
            {
                LogService.LogWarning(ZString.Format("SceneMaterialManager - property key not registered: {0}", propertyID));
                return;
            }

            // The shader's recorded type, not the shape of the data, picks the branch; a value
            // that does not read as that type leaves the property unchanged.
            switch (propertyType)
            {
                case ShaderPropertyType.Color:
                    Color valueColor = default;
                    if(propertyData.GetValidColor("value",ref valueColor))
                    {
                        propertyData.GetValidEntry("duration",out float colorDuration, 0f);
                        // Each tween sits alone in a sequence at time 0 and is not awaited, so
                        // this method returns while the tween is still playing.
                        DOTween.Sequence().Insert(0f, targetMaterial.DOColor(valueColor, propertyID, colorDuration).SetEase(GetTweenFromProperties(propertyData))).SetAutoKill();
                    }
                    break;
                case ShaderPropertyType.Float:
                    if (propertyData.GetValidEntry("value", out float valueFloat, 0f))
                    {
                        propertyData.GetValidEntry("duration", out float floatDuration, 0f);
                        DOTween.Sequence().Insert(0f, targetMaterial.DOFloat(valueFloat, propertyID, floatDuration).SetEase(GetTweenFromProperties(propertyData))).SetAutoKill();
                    }
                    break;
                case ShaderPropertyType.Vector:
                    Vector4 valueVector4 = default;
                    if (propertyData.GetValidVector4("value", ref valueVector4))
                    {
                        propertyData.GetValidEntry("duration", out float vectorDuration, 0f);
                        DOTween.Sequence().Insert(0f, targetMaterial.DOVector(valueVector4, propertyID, vectorDuration).SetEase(GetTweenFromProperties(propertyData))).SetAutoKill();
                    }
                    break;
                case ShaderPropertyType.Texture:
                    // A missing value leaves textureURL null, which is still passed on to
                    // GetTexture.
                    propertyData.GetValidEntry("value", out string textureURL, null);
                    LogService.Log(ZString.Format("SceneMaterialManager - Texture URL: {0}", textureURL));
                    Texture2D loadedTexture = await GetTexture(textureURL);
                    // After a failed load, both the material and the cache keep their previous
                    // texture.
                    if (loadedTexture == null)
                    {
                        LogService.Log(ZString.Format("SceneMaterialManager - Unable to load texture for materialId: {0}",materialId));
                        return;
                    }
                    if (_loadedTextures == null)
                    {
                        _loadedTextures = new Dictionary<string, Texture2D>();
                    }
                    // The cache key is the material id, not the property, so with two texture
                    // properties only the one loaded last is kept.
                    _loadedTextures[materialId] = loadedTexture;
                    targetMaterial.SetTexture(propertyID, loadedTexture);
                    break;
                // Range properties, and any type not listed, are left unchanged.
                case ShaderPropertyType.Range:
                    LogService.Log("SceneMaterialManager - Unsupported ShaderPropertyType: Vector");
                    break;
            }
        }

        /// <summary>
        /// Copies a texture through the GPU into a new Texture2D whose pixels are CPU-readable, so
        /// GetPixel works even when the source was not readable. The copy keeps the source's size
        /// and format, and has mipmaps only if the source had more than one level.
        /// </summary>
        private static Texture2D MakeTextureReadable(Texture2D source)
        {
            // Create a temporary RenderTexture and blit the source texture to it.
            RenderTexture tmp = RenderTexture.GetTemporary(
                source.width, source.height, 0,
                RenderTextureFormat.Default,
                RenderTextureReadWrite.Linear);

            Graphics.Blit(source, tmp);

            // Backup the currently set RenderTexture
            RenderTexture previousActiveRT = RenderTexture.active;

            // Set the RenderTexture as active
            RenderTexture.active = tmp;

            // Create a new readable Texture2D
            Texture2D readableTexture = new Texture2D(source.width, source.height, source.format, source.mipmapCount > 1);
            // ReadPixels reads from RenderTexture.active, which is why tmp is made active first
            // and the previous target is restored only after this read.
            readableTexture.ReadPixels(new Rect(0, 0, tmp.width, tmp.height), 0, 0);
            // Uploads the read pixels to the new texture's GPU copy.
            readableTexture.Apply();

            // Restore the active RenderTexture
            RenderTexture.active = previousActiveRT;

            // Release the temporary RenderTexture
            RenderTexture.ReleaseTemporary(tmp);

            // Now, readableTexture is a readable copy of the original texture.
            return readableTexture;
        }

        /// <summary>
        /// Returns originalImage unchanged when either image is null. Both inputs must be
        /// CPU-readable, since GetPixel is called on each; GetTexture with isReadable set to true
        /// gives such textures.
        /// </summary>
        public async UniTask<Texture2D> AddOverlayImage(Texture2D originalImage, Texture2D overlayImage)
        {
            if(originalImage == null || overlayImage == null) { return originalImage; }

            // Ensure both images are the same size
            if (originalImage.width != overlayImage.width || originalImage.height != overlayImage.height)
            {
                // The overlay is handed to TextureScale.Bilinear with the original's size; the
                // loop below still checks for an overlay smaller than the original.
                TextureScale.Bilinear(overlayImage, originalImage.width, originalImage.height);
            }

            await UniTask.WaitForEndOfFrame(this);

            // Create a result texture
            Texture2D result = new Texture2D(originalImage.width, originalImage.height, TextureFormat.RGBA32, false);

            // Overlay image
            for (int y = 0; y < result.height; y++)
            {
                for (int x = 0; x < result.width; x++)
                {
                    // Get pixel color from both textures
                    Color bgColor = originalImage.GetPixel(x, y);
                    Color fgColor = overlayImage.GetPixel(x, y);

                    // Pixels beyond the overlay's size copy the background unchanged.
                    if (x >= overlayImage.width || y >= overlayImage.height)
                    {
                        // If outside the bounds of overlayImage, use the color from originalImage
                        result.SetPixel(x, y, bgColor);
                        continue;
                    }
                    // Apply alpha blending
                    // The alpha of the foreground pixel determines how much of it is in the final pixel. 
                    float alpha = fgColor.a;
                    // Colour multiplication is per channel, alpha included. Example: fg
                    // (1,0,0,0.5) over bg (0,0,1,1) gives (0.5,0,0.5,0.75).
                    Color overlayedColor = (fgColor * alpha) + (bgColor * (1 - alpha)); // SrcAlpha

                    // Set the final color
                    result.SetPixel(x, y, overlayedColor);
                }
            }

            // Uploads all SetPixel writes in one step; the result is a new RGBA32 texture without
            // mipmaps, and the blend loop wrote only to it.
            result.Apply();

            return result;
        }

        /// <summary>
        /// Turns the callback-based ResourceManager.Get into an awaitable: the callback completes a
        /// UniTaskCompletionSource, and this method awaits its task. Failures resolve to null and
        /// are logged rather than thrown, so callers must check the result.
        /// </summary>
        public async UniTask<Texture2D> GetTexture(string imageURL, bool isReadable = false)
        {
            LogService.Log(ZString.Format("SceneMaterialManager - Get texture image: {0}",imageURL));

            // Callers pass the URL as it appears in the data; the path actually requested is the
            // one Globals.EvaluateCDNUrl returns.
            string imagePath = Globals.EvaluateCDNUrl(imageURL);
            UniTaskCompletionSource<Texture2D> tcs = new UniTaskCompletionSource<Texture2D>();

            // Load the image asynchronously
            Services.ResourceManager.Get<Texture2D>(imagePath, null, (result) =>
            {
                // TrySetResult ignores any completion after the first, so a repeated callback
                // cannot complete the task twice.
                if (result.IsSuccess)
                {
                    var loadedResult = result.Get();
                    if (loadedResult != null)
                    {
                        if (isReadable)
                        {
                            // When a readable copy is requested, the copy made by
                            // MakeTextureReadable is returned in place of the loaded texture.
                            loadedResult = MakeTextureReadable(loadedResult);
                        }

                        // Set the result in the completion source
                        tcs.TrySetResult(loadedResult);
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("SceneMaterialManager - Unable to load texture: {0}", result));
                        
                        // Set the result in the completion source
                        tcs.TrySetResult(null);
                    }
                }
                else
                {
                    LogService.LogError(ZString.Format("SceneMaterialManager - Unable to load texture: {0}", result));

                    // Set the result in the completion source
                    tcs.TrySetResult(null);
                }
            });

            // Await the completion source task
            return await tcs.Task;
        }

        /// <summary>
        /// Removes the material entry and its cached texture, and does nothing for an unknown id.
        /// Only the dictionary entries are removed.
        /// </summary>
        public void DeleteMaterial(string materialId)
        {
            if (_loadedTextures != null && _loadedTextures.ContainsKey(materialId))
            {
                _loadedTextures.Remove(materialId);
            }

            if (_materials != null && _materials.ContainsKey(materialId))
            {
                _materials.Remove(materialId);
            }
        }

        /// <summary>
        /// Parses "tween" case-insensitively into a DOTween Ease, e.g. "outquad" gives
        /// Ease.OutQuad; a missing or unrecognised name falls back to Ease.Linear.
        /// </summary>
        private Ease GetTweenFromProperties(Dictionary<string, object> properties)
        {
            Ease defaultEase = Ease.Linear;
            if(properties.GetValidEntry("tween",out string tweenType, null)){
                if(Enum.TryParse<Ease>(tweenType,true, out Ease tweenValue)){
                    return tweenValue;
                }
            }

            return defaultEase;
        }
    }

}
