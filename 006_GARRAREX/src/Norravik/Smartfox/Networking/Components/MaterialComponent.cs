using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Norravik.Smartfox.Networking.Components
{
    [NetActorComponent("material", 1)]
    public class MaterialComponent : NetActorComponent
    {
        /// <summary>
        /// Material ids this component registered with the scene material manager; OnDestroy
        /// deletes each of them, and an id added twice is deleted twice.
        /// </summary>
        private List<string> _materialsCreated = new();

        private const string ACTION_ADD_MATERIAL = "add_material";
        private const string ACTION_SET_MATERIAL = "set_material";
        private const string ACTION_UPDATE_MATERIAL = "update_material";

        private Dictionary<Material, Dictionary<string, WebPImage>> m_ModifiedMaterials;

        /// <summary>
        /// The component needs no setup from its JSON data, so initialization finishes at once.
        /// </summary>
        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            yield break;
        }

        /// <summary>
        /// Registers the material named by material_id and, unless use_existing is set, assigns it
        /// to the renderer on the transform that GetObject resolves from the action.
        /// </summary>
        [NetActionProcessor(ACTION_ADD_MATERIAL)]
        private IEnumerator ActionAddMaterial
        (
            ExecutionContext context,
            LifeAction lAction)
        {
            lAction.m_Params.GetValidEntry("material_id", out string materialId);

            Transform lTargetTransform = null;

            var transformTask = GetObject(lAction);

            // The coroutine resumes once the lookup has finished, whether it succeeded or faulted.
            yield return new WaitUntil(() => transformTask.Status != UniTaskStatus.Pending);

            // The task has already finished, so the continuation runs at once and, on success,
            // assigns the transform before the null check below.
            transformTask.ContinueWith((Transform lTargetTrans) => { lTargetTransform = lTargetTrans; });
            // GetObject has already logged why it returned null, so the handler stops here without
            // logging again.
            if (lTargetTransform == null) yield break;

            var targetRenderer = lTargetTransform.GetComponent<Renderer>();

            lAction.m_Params.GetValidEntry("shader", out string shader);

            lAction.m_Params.GetValidEntry("properties", out string[] properties);

            lAction.m_Params.GetValidEntry("use_existing", out bool useExisting);

            lAction.m_Params.GetValidEntry("material_data", out Dictionary<string, object> materialData);

            // In this branch the renderer's current material is registered under the id and
            // nothing is reassigned on the renderer. The id is recorded before registration is
            // awaited.
            if (useExisting)
            {
                _materialsCreated.Add(materialId);

                // material_index picks one slot of a renderer that has several materials; without
                // it the renderer's single shared material is used.
                if (lAction.m_Params.GetValidEntry("material_index", out int materialIndex))
                {
                    var sharedMaterials = targetRenderer.materials;

                    // The index must be inside the array and the slot must hold a material. For
                    // example, a renderer with two materials accepts 0 or 1, and an index of 2 is
                    // logged and skipped.
                    if (materialIndex >= 0 && materialIndex < sharedMaterials.Length && sharedMaterials[materialIndex] != null)
                    {
                        var addMaterialTask = Services.SceneMaterialManager.AddExistingMaterial(materialId,
                            sharedMaterials[materialIndex], properties, materialData);

                        // The coroutine waits until the registration task has completed
                        // successfully before it continues.
                        yield return new WaitUntil(() => addMaterialTask.Status == UniTaskStatus.Succeeded);
                    }
                    else
                    {
                        LogService.LogError(
                            ZString.Format("Material Component - Material of index: {0} not found on transform: {1} when trying to set_material", materialIndex, lTargetTransform.name));
                    }
                }
                else
                {
                    // Without an index, the renderer's shared material, which is its first slot,
                    // is wrapped under the id.
                    var addMaterialTask = Services.SceneMaterialManager.AddExistingMaterial(materialId,
                        targetRenderer.sharedMaterial, properties, materialData);

                    yield return new WaitUntil(() => addMaterialTask.Status == UniTaskStatus.Succeeded);
                }

                yield break;
            }

            // Creates a new material from the shader, properties and material_data, then reads it
            // back by id once creation has succeeded.
            var addMatTask =
                Services.SceneMaterialManager.AddMaterial(materialId, properties, useExisting, shader, materialData);

            yield return new WaitUntil(() => addMatTask.Status == UniTaskStatus.Succeeded);

            var sceneMaterial = Services.SceneMaterialManager.GetMaterial(materialId);

            // A null lookup means the manager has not stored the material; this is logged, and the
            // renderer and _materialsCreated are left unchanged.
            if (sceneMaterial != null)
            {
                _materialsCreated.Add(materialId);

                if (lAction.m_Params.GetValidEntry("material_index", out int materialIndex))
                {
                    // Unity returns a copy of sharedMaterials, so the slot is changed in the copy
                    // and the whole array is assigned back; changing the copy alone would not
                    // affect the renderer.
                    var sharedMaterials = targetRenderer.sharedMaterials;

                    if (materialIndex >= 0 && materialIndex < sharedMaterials.Length && sharedMaterials[materialIndex] != null)
                    {
                        sharedMaterials[materialIndex] = sceneMaterial;
                        targetRenderer.sharedMaterials = sharedMaterials;
                    }
                    else
                    {
                        LogService.LogError(
                            ZString.Format("Material Component - Material of index: {0} not found on transform: {1} when trying to set_material", materialIndex, lTargetTransform.name));
                    }
                }
                else
                {
                    // Replaces only the first material slot of the renderer.
                    targetRenderer.sharedMaterial = sceneMaterial;
                }
            }
            else
            {
                LogService.LogError(
                    ZString.Format("Material Component - Material with Id: {0} , wasn't added by the SceneMaterialManager", materialId));
            }
        }

        /// <summary>
        /// Assigns a material that is already registered to the renderer resolved from the action.
        /// Unlike add_material, it does not record the id, so OnDestroy does not delete it.
        /// </summary>
        [NetActionProcessor(ACTION_SET_MATERIAL)]
        private IEnumerator ActionSetMaterial(ExecutionContext context, LifeAction lAction)
        {
            lAction.m_Params.GetValidEntry("material_id", out string materialId);
            var material = Services.SceneMaterialManager.GetMaterial(materialId);

            // The id is checked before the path is resolved, so an unknown id returns at once,
            // without waiting on the apartment or the actor.
            if (material == null)
            {
                LogService.LogWarning("Material Component - existing material cannot be found.");
                yield break;
            }
            Transform lTargetTransform = null;
            var transformTask = GetObject(lAction);
            yield return new WaitUntil(() => transformTask.Status != UniTaskStatus.Pending);
            // Copies the finished task's result, as in ActionAddMaterial.
            transformTask.ContinueWith((Transform lTargetTrans) => { lTargetTransform = lTargetTrans; });
            if (lTargetTransform == null) yield break;

            var targetRenderer = lTargetTransform.GetComponent<Renderer>();

            if (lAction.m_Params.GetValidEntry("material_index", out int materialIndex))
            {
                // The same copy-modify-reassign pattern is used because sharedMaterials returns a
                // copy.
                var sharedMaterials = targetRenderer.sharedMaterials;

                if (materialIndex >= 0 && materialIndex < sharedMaterials.Length && sharedMaterials[materialIndex] != null)
                {
                    sharedMaterials[materialIndex] = material;
                    targetRenderer.sharedMaterials = sharedMaterials;
                }
                else
                {
                    LogService.LogError(
                        ZString.Format("Material Component - Material of index: {0} not found on transform: {1} when trying to set_material", materialIndex, lTargetTransform.name));
                }
            }
            else
            {
                targetRenderer.sharedMaterial = material;
            }
        }

        /// <summary>
        /// Unity calls this when the component is destroyed. The null check lets teardown continue
        /// quietly when the manager no longer exists.
        /// </summary>
        private void OnDestroy()
        {
            if (Services.SceneMaterialManager == null)
                return;

            foreach (var materialId in _materialsCreated)
            {
                Services.SceneMaterialManager.DeleteMaterial(materialId);
            }
        }


        /// <summary>
        /// Resolves renderer_path to a transform. The part before "://" selects the root and the
        /// rest is a child path passed to Transform.Find. Each failure is logged and returns null,
        /// and callers stop on null.
        /// </summary>
        public async UniTask<Transform> GetObject(LifeAction lAction)
        {
            lAction.m_Params.GetValidEntry("renderer_path", out string rendererPath);
            Transform lTargetTransform;

            var sceneSeperatorIndex = rendererPath.IndexOf("://");

            if (sceneSeperatorIndex > 0)
            {
                // Adding 3 skips the "://" separator itself.
                var rendererNormalizedPath = rendererPath[(sceneSeperatorIndex+3)..];

                if (rendererPath.CustomStartsWith("scene://"))
                {
                    // Waits, with no timeout, until the apartment exists and reports Idle, so that
                    // sceneRoot is read only in that state.
                    await UniTask.WaitUntil(() => Services.Apartment != null && Services.Apartment.State == Apartment.eApartmentState.Idle);

                    var sceneRoot = Services.Apartment.sceneRoot;
                    if (sceneRoot == null)
                    {
                        LogService.LogError(ZString.Format("Material Component - sceneRoot was not found in apartment when trying to set_material on: {0}", rendererNormalizedPath));
                        return null;
                    }

                    lTargetTransform = sceneRoot.transform.Find(rendererNormalizedPath);
                    if (lTargetTransform == null)
                    {
                        LogService.LogError(ZString.Format(
                                "Material Component - Transform was not found at: {0}  when trying to set_material",
                                rendererNormalizedPath));
                        return null;
                    }

                    return lTargetTransform;
                }
                else
                {
                    if (!rendererPath.CustomStartsWith("actor://"))
                    {
                        LogService.LogError(
                            "Material Component - renderer_path has to start with either scene:// or actor://");
                        return null;
                    }

                    if (!lAction.m_Params.GetValidEntry("actor_id", out string actorId))
                    {
                        LogService.LogError(
                            "Material Component - No actor_id is missing from set_material");
                        return null;
                    }

                    NetActor targetActor = Services.LifeClient.NetActorSystem.GetActor(actorId);
                    if (targetActor == null)
                    {
                        LogService.LogError(ZString.Format(
                            "Material Component - Actor: {0} was not found when trying to set_material", actorId));
                        return null;
                    }

                    // Waits for the actor to initialize and then for its ModelComponent, so that
                    // MeshGo can be read afterwards; neither wait has a timeout.
                    await UniTask.WaitUntil(() => targetActor.HasInitialized);

                    var go = targetActor.gameObject;

                    var lModelComponent = go.GetComponent<ModelComponent>();
                    if (!lModelComponent)
                    {
                        LogService.LogError(ZString.Format(
                            "Material Component - ModelComponent was not found on GameObject: {0} on Actor: {1} when trying to set_material",
                            go.name, actorId));
                        return null;
                    }

                    await UniTask.WaitUntil(() => lModelComponent.IsInitialized);

                    if (lModelComponent.MeshGo == null)
                    {
                        LogService.LogError(ZString.Format(
                            "Material Component - ModelComponent has a null MeshGo on Path: {0} on Actor: {1} when trying to set_material",
                            rendererNormalizedPath, actorId));
                        return null;
                    }

                    // In the actor form, the path is relative to the model's mesh object rather
                    // than the actor's root object.
                    lTargetTransform = lModelComponent.MeshGo.transform.Find(rendererNormalizedPath);

                    if (lTargetTransform == null)
                    {
                        LogService.LogError(ZString.Format(
                            "Material Component - Transform was not found on Path: {0} on Actor: {1} when trying to set_material",
                            rendererNormalizedPath, actorId));
                        return null;
                    }

                    Vector3 targetTransPos = default;
                    if (lAction.m_Params.GetValidVector3("transform_position", ref targetTransPos))
                    {
                        lTargetTransform.localPosition = targetTransPos;
                    }

                    return lTargetTransform;
                }
            }
            else
            {
                LogService.LogError(ZString.Format("Material Component - renderer_path does not contain a path", rendererPath));
                return null;
            }
        }

        [NetActionProcessor(ACTION_UPDATE_MATERIAL)]
        private IEnumerator UpdateMaterial(ExecutionContext context, LifeAction lAction)
        {
            // The update is done only when the manager already holds materials; otherwise it is
            // logged and skipped.
            if (Services.SceneMaterialManager.HasMaterials())
            {
                // material_data maps material ids to parameter dictionaries. For example, {"wall":
                // {...}} updates the material registered as "wall".
                if (!lAction.m_Params.GetValidEntry<Dictionary<string, object>>("material_data", out var lMaterialData))
                {
                    LogService.LogWarning(
                        "Material Component - material_data not found.");
                    yield break;
                }

                foreach (var entry in lMaterialData)
                {
                    LogService.LogWarning(
                        "Material Component - iterating on material data: " + entry.Key);

                    // Ids the manager does not hold are logged and skipped, and the loop moves on
                    // to the next entry.
                    if (Services.SceneMaterialManager.HasMaterial(entry.Key) == false)
                    {
                        LogService.LogWarning(
                            "Material Component - material ID not found in configurble materials. Moving to next ID.");

                        continue;
                    }
                    else
                    {
                        LogService.Log("Material Component - Key found in Config Materials: " + entry.Key);
                    }


                    // Each update is awaited until it succeeds before the next entry starts, so
                    // updates run one after another.
                    if (lMaterialData.GetValidEntry<Dictionary<string, object>>(entry.Key, out var lParams))
                    {
                        var task = Services.SceneMaterialManager.SetMaterial(entry.Key, lParams);

                        yield return new WaitUntil(() => task.Status == UniTaskStatus.Succeeded);
                    }
                    else
                    {
                        // An entry whose value cannot be read as a dictionary ends the loop, so no
                        // entries after it are processed.
                        break;
                    }
                }
            }
            else
            {
                LogService.LogWarning(
                    "Material Component - ApplyChanges cannot be performed - no Configurable Materials.");
            }

            yield break;
        }
    }
}
