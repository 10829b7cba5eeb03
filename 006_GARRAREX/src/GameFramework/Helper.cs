/*
 * Resolves a Transform in the running game from a type string, an id and an optional child path.
 * Before it reads anything, it waits for the apartment, the networked actor or its model to finish
 * loading. Two helpers work on Unity's hierarchy: a one-second poll that fires a callback once a
 * watched Transform is destroyed, and a depth-first child search. The search is used by the
 * "avakin" case, where the name may sit at any depth below the controller.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading;
using System;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;

namespace GameFramework
{
    public static class Helper
    {
        /// <summary>
        /// Returns null for an unknown type, a missing id, an object not found or a path that
        /// matches nothing. For "scene" a path is required, while for "actor" and "avakin" an empty
        /// path returns the root itself (the mesh or the controller).
        /// </summary>
        public static async UniTask<Transform> GetObjectTransform(string objectType, string objectId = null, string transformPath = null)
        {
            Transform returnTransform = null;
            switch(objectType)
            {
                case "scene":
                                       
                    // The wait has no cancellation or time limit, so the task stays pending for as
                    // long as no apartment is Idle.
                    await UniTask.WaitUntil(() => GARRAREX.Services.Apartment != null && GARRAREX.Services.Apartment.State == Apartment.eApartmentState.Idle);

                    GameObject sceneRoot = GARRAREX.Services.Apartment.sceneRoot;
                    if (sceneRoot == null)
                        return null;

                    if (string.IsNullOrEmpty(transformPath))
                        return null;

                    // Transform.Find accepts a slash-separated path relative to the scene root,
                    // e.g. "Room/Table".
                    returnTransform = sceneRoot.transform.Find(transformPath);
                    if (returnTransform == null)
                        return null;
                    break;
                case "actor":
                    if (string.IsNullOrEmpty(objectId))
                        return null;

                    // The actor is looked up once, before any waiting, so an id not known at call
                    // time gives null rather than waiting for the actor to appear.
                    NetActor targetActor = GARRAREX.Services.LifeClient.NetActorSystem.GetActor(objectId);
                    if (targetActor == null)
                        return null;

                    //Wait until actor is initialised
                    await UniTask.WaitUntil(() => targetActor.HasInitialized);

                    GameObject actorGO = targetActor.gameObject;
                    // The two waits run in order: the actor must be initialised before its
                    // ModelComponent is read, and the model must be initialised before MeshGo is
                    // read.
                    ModelComponent lModelComponent = actorGO.GetComponent<ModelComponent>();
                    if(!lModelComponent)
                        return null;

                    //Wait for modelcomponent to load
                    await UniTask.WaitUntil(() => lModelComponent.IsInitialized);

                    //Get model
                    if (lModelComponent.MeshGo == null)
                        return null;

                    Transform meshTransform = lModelComponent.MeshGo.transform;
                    if (string.IsNullOrEmpty(transformPath))
                    {
                        returnTransform = meshTransform;
                    } else 
                    {
                        // This is a path lookup relative to the mesh, not a search at any depth as
                        // in the avakin case.
                        returnTransform = meshTransform.Find(transformPath);
                        if (returnTransform == null)
                            return null;
                    }
                    break;
                case "avakin":
                    if (string.IsNullOrEmpty(objectId))
                        return null;

                    ActionController[] allControllers = GARRAREX.Services.LifeClient.GetAllActionControllers();
                    foreach (ActionController controller in allControllers)
                    {
                        // The first controller whose SouqaId equals the id decides the result; if
                        // the path is not under it, null is returned without trying later
                        // controllers.
                        if(objectId == controller.SouqaId)
                        {
                            Transform controllerTransform = controller.transform;
                            if (string.IsNullOrEmpty(transformPath))
                            {
                                returnTransform = controllerTransform;
                                // This break leaves only the foreach; the switch's own break
                                // follows at the end of the case.
                                break;
                            }
                            Transform avakinModelTransform = FindChildRecursive(controllerTransform,transformPath);
                            if (avakinModelTransform == null)
                                return null;

                            returnTransform = avakinModelTransform;
                            break;
                        }
                    }

                    break;
                default:
                    break;    
            }
            
            return returnTransform;
        }

        /// <summary>
        /// Polls once a second in real time (unaffected by timeScale) at the Initialization stage
        /// of the player loop. Unity's overloaded null check ends the loop once the Transform is
        /// destroyed. Cancelling the token ends the delay with an OperationCanceledException, so
        /// the callback is never reached.
        /// </summary>
        public static async UniTask MonitorTransform(CancellationToken cancellationToken, Transform transformToMonitor, Action callback)
        {
            while (transformToMonitor != null)
            {
                await UniTask.Delay(1000, DelayType.Realtime, PlayerLoopTiming.Initialization, cancellationToken);
            }

            if (!cancellationToken.IsCancellationRequested)
            {
                callback?.Invoke();
            }
        }

        /// <summary>
        /// Tries a direct Find first, then recurses into the children in index order, so a direct
        /// child wins, but otherwise child 0's whole subtree is searched before child 1. A depth-3
        /// match under child 0 therefore beats a depth-2 match under child 1. Returns null if
        /// nothing matches.
        /// </summary>
        public static Transform FindChildRecursive(Transform transform, string name)
        {
            Transform child = transform.Find(name);
            if (child == null)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    child = FindChildRecursive(transform.GetChild(i), name);
                    if (child != null)
                        break;
                }
            }
            return child;
        }
    }
}
